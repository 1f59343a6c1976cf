/*
 * When the application exits, the shared SensorsHandler instance disconnects from all sensors, so
 * the Kinect devices are released as the process ends.
 */
using System.Windows;
using System.Windows.Media.Animation;
using ShooterKinect.Kinect;

namespace KinectClient
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ShooterKinect.Kinect.SensorsHandler.CurrentInstance.DisconnectFromAllSensors();
        }
    }
}
