/*
 * Builds the main window, then marks the shared SensorsHandler as a client sensor and turns its
 * debug mode off.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Kinect;
using System.ServiceModel;
using ShooterKinect.Kinect;
using SharedCode;
using ShooterKinect.UI;
using System.ServiceModel.Description;

namespace KinectClient
{
    public partial class MainWindow : Window
    {

        public MainWindow()
        {
            InitializeComponent();
            SensorsHandler.CurrentInstance.IsClientSensor = true;
            SensorsHandler.CurrentInstance.Debugmode = false;
        }

    }
}
