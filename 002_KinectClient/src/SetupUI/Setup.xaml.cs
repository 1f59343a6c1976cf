/*
 * Hosts the setup tabs and gives the tab control and both input controls the shared handler's
 * Setup object as DataContext, so their bindings resolve against that one instance.
 */
using ShooterKinect.Kinect;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Kinect;



namespace KinectClient.SetupUI
{
    public partial class Setup : UserControl
    {


        public Setup()
        {
            InitializeComponent();


            tabControl1.DataContext = ClientKinectHandler.CurrentInstance.CurrentSetup;
            inputOrientation1.DataContext =  ClientKinectHandler.CurrentInstance.CurrentSetup;
            inputPosition1.DataContext = ClientKinectHandler.CurrentInstance.CurrentSetup;
        }

    }
}
