/*
 * Edits the Kinect sensor's position as three numbers. Vector3D updates fill the text boxes in
 * en-US format. The Set button parses the boxes into the shared setup's KinectSensorPosition and
 * marks position as configured, and the property itself is never updated from the boxes.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ShooterKinect;
using ShooterKinect.Kinect;
using Microsoft.Xna.Framework;

namespace KinectClient.SetupUI
{
    public partial class InputPosition : UserControl
    {

        public Vector3 Vector3D
        {
            get { return (Vector3)GetValue(Vector3DProperty); }
            set { SetValue(Vector3DProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Vector.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty Vector3DProperty =
            DependencyProperty.Register("Vector3D", typeof(Vector3), typeof(InputPosition), new UIPropertyMetadata(Vector3.Zero, VectorChanged));



        private static void VectorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                InputPosition inputO = sender as InputPosition;
                if (inputO != null)
                {

                    inputO.ContentPanel.DataContext = e.NewValue;
                    Vector3 vec = (Vector3)e.NewValue;
                    // en-US formatting keeps a '.' decimal separator on any system locale, so 1.5
                    // shows as "1.5", matching the culture that StringToFloat parses with.
                    inputO.textBoxX.Text = vec.X.ToString(new CultureInfo("en-US").NumberFormat);
                    inputO.textBoxY.Text = vec.Y.ToString(new CultureInfo("en-US").NumberFormat);
                    inputO.textBoxZ.Text = vec.Z.ToString(new CultureInfo("en-US").NumberFormat);
                }
            }
        }


        public InputPosition()
        {
            InitializeComponent();
            ContentPanel.DataContext = this.Vector3D;
        }

        /// <summary>
        /// Any text that fails to parse becomes 0. NumberStyles.Float allows a sign, exponent and
        /// decimal point but no thousands separator, so "1,5" gives 0 while "1.5e2" gives 150.
        /// </summary>
        private float StringToFloat(string val)
        {
            float result = 0;
            if (float.TryParse(val, NumberStyles.Float, new CultureInfo("en-US").NumberFormat, out result))
                return result;
            else
                return 0;

        }

        private void buttonSet_Click(object sender, RoutedEventArgs e)
        {
            if (Vector3D != null)
            {
                // An unparsable box still sets the flag below, with 0 for that component.
                ClientKinectHandler.CurrentInstance.CurrentSetup.KinectSensorPosition = new Vector3(StringToFloat(textBoxX.Text), StringToFloat(textBoxY.Text), StringToFloat(textBoxZ.Text));
                ClientKinectHandler.CurrentInstance.CurrentSetup.SetupPosition = true;
            }
        }
    }
}
