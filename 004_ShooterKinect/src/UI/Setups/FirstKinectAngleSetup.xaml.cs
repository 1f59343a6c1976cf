#region namespaces

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework;
using ShooterKinect.Kinect;
using SharedCode;

#endregion

namespace ShooterKinect.UI.Setups
{
    /// <summary>
    /// Interaction logic for FirstKinectAngleSetup.xaml
    /// </summary>
    public partial class FirstKinectAngleSetup : UserControl
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FirstKinectAngleSetup"/> class.
        /// </summary>
        public FirstKinectAngleSetup()
        {
            // Resolves the named elements from the XAML, so it must run before image1 and Angle
            // are touched below.
            InitializeComponent();
            try
            {
                this.image1.Source = new BitmapImage(new System.Uri(System.Environment.CurrentDirectory + "\\Resources\\KinectAngleSetupPicture.jpg"));
            }
            catch (System.Exception)
            { 
                
            }
            // The text box edits only the Y component of the orientation, shown in degrees while
            // stored in radians.
            Angle.Text = SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation.Y.ToDegreeString();
        }

        #region events

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            float x = SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation.X;
            float z = SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation.Z;
            // X and Z are read back and kept as they are, so only the Y angle changes; assigning
            // the property also rebuilds the transform matrix.
            SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation = new Vector3(x, Angle.Text.ToRadianFromDegreeString(), z);
            SensorsHandler.CurrentInstance.CurrentSetup.SetupOrientation = true;
            // Loaded again by MultipleKinectHandler at the next start.
            SensorsHandler.CurrentInstance.CurrentSetup.Save("MainSettings.txt");
            // ShowInTaskbar is cleared before closing because MainSensorSetupStatus reads it to
            // decide whether its window is still open. The debug view's copy may have no setup
            // window to close.
            if (SetupsWindow.CurrentWindow != null)
            {
                SetupsWindow.CurrentWindow.ShowInTaskbar = false;
                SetupsWindow.CurrentWindow.Close();
            }
        }


        #endregion
    }
}
