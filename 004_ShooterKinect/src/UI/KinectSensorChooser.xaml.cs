/*
 * User control whose data context is the SensorsHandler singleton. The first access there may
 * create it and start every sensor, and unloading the control disconnects all sensors.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Kinect;
using ShooterKinect.Kinect;

namespace ShooterKinect.UI
{
    /// <summary>
    /// Interaction logic for KinectSensorChooser.xaml
    /// </summary>
    public partial class KinectSensorChooser : UserControl
    {

        private SensorsHandler _CurrentHandler;

        public KinectSensorChooser()
        {
            InitializeComponent();
            _CurrentHandler = SensorsHandler.CurrentInstance;
            this.DataContext = _CurrentHandler;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SensorsHandler.CurrentInstance.DisconnectFromAllSensors();
        }
    }
}
