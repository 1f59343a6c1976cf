/*
 * Edits the Kinect sensor's orientation as three angles. The Vector3D dependency property fills
 * the X, Y and Z text boxes through VectorChanged. The Set button reads the boxes back, not the
 * property, into the shared setup's KinectOrientation and marks orientation as configured.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SharedCode;
using ShooterKinect;
using ShooterKinect.Kinect;
using Microsoft.Xna.Framework;

namespace KinectClient.SetupUI
{
    public partial class InputOrientation : UserControl
    {

        public Vector3 Vector3D
        {
            get { return (Vector3)GetValue(Vector3DProperty); }
            set { SetValue(Vector3DProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Vector.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty Vector3DProperty =
            DependencyProperty.Register("Vector3D", typeof(Vector3), typeof(InputOrientation), new UIPropertyMetadata(Vector3.Zero, VectorChanged));



        /// <summary>
        /// Rebinds the content panel to the new vector and rewrites all three boxes, replacing
        /// anything the user had typed.
        /// </summary>
        private static void VectorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                InputOrientation inputO = sender as InputOrientation;
                if (inputO != null)
                {
                    if (e.NewValue is Vector3)
                    {
                        inputO.ContentPanel.DataContext = e.NewValue;
                        Vector3 vec = (Vector3)e.NewValue;
                        // The boxes show each component through ToDegreeString, and
                        // buttonSet_Click parses them with ToRadianFromDegreeString, so displayed
                        // text and stored values pass through that matching pair.
                        inputO.textBoxX.Text = vec.X.ToDegreeString();
                        inputO.textBoxY.Text = vec.Y.ToDegreeString();
                        inputO.textBoxZ.Text = vec.Z.ToDegreeString();
                    }
                }
            }
        }


        public InputOrientation()
        {
            InitializeComponent();
            // Binds to the property's default, Vector3.Zero, until a value is set.
            ContentPanel.DataContext = this.Vector3D;
        }

        private void buttonSet_Click(object sender, RoutedEventArgs e)
        {
            if (Vector3D != null)
            {
                ClientKinectHandler.CurrentInstance.CurrentSetup.KinectOrientation = new Vector3(textBoxX.Text.ToRadianFromDegreeString(), textBoxY.Text.ToRadianFromDegreeString(), textBoxZ.Text.ToRadianFromDegreeString());
                ClientKinectHandler.CurrentInstance.CurrentSetup.SetupOrientation = true;
                
            }
        }
    }
}
