/*
 * Setup form that turns three text boxes into the sensor position of the current setup and flags
 * the position as set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ShooterKinect.Kinect;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace ShooterKinect.UI.Setups
{
    public partial class InputPosition : UserControl
    {
        public InputPosition()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Parses with en-US rules so '.' is the decimal separator whatever the UI culture;
        /// anything unparsable becomes 0, for example "1,5", which NumberStyles.Float rejects.
        /// </summary>
        private float StringToFloat(string val)
        {
            float res = 0;
            if (float.TryParse(val, NumberStyles.Float, new CultureInfo("en-US").NumberFormat, out res))
                return res;

            return 0;
        }

        private void buttonSet_Click(object sender, RoutedEventArgs e)
        {
            SensorsHandler.CurrentInstance.CurrentSetup.KinectSensorPosition = new Vector3(StringToFloat(textBoxX.Text), StringToFloat(textBoxY.Text), StringToFloat(textBoxZ.Text));
            SensorsHandler.CurrentInstance.CurrentSetup.SetupPosition = true;
        }
    }
}
