/*
 * On shutdown, disconnects all sensors and then ends the process; any exception the UI dispatcher
 * leaves unhandled is shown in a message box.
 */
using System;
using System.Windows;

namespace ARShooter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ShooterKinect.Kinect.SensorsHandler.CurrentInstance.DisconnectFromAllSensors();

            // Ends the process even while MainWindow's server thread is still running, since that
            // thread is created as a foreground thread.
            System.Environment.Exit(0);
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString());
        }
    }
}
