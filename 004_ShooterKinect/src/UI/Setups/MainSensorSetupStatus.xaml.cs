#region namespaces

using System.Windows;
using System.Windows.Controls;
using Microsoft.Xna.Framework;
using ShooterKinect.Kinect;
using System.ComponentModel;

#endregion

namespace ShooterKinect.UI.Setups
{

    /// <summary>
    /// Interaction logic for MainSensorSetupStatus.xaml
    /// </summary>
    public partial class MainSensorSetupStatus : UserControl
    {

        SetupsWindow window;
        /// <summary>
        /// Initializes a new instance of the <see cref="MainSensorSetupStatus"/> class.
        /// </summary>
        public MainSensorSetupStatus()
        {
            InitializeComponent();
            // Subscribes to every property change of the setup; the handler is never removed, so
            // the setup keeps this control alive.
            SensorsHandler.CurrentInstance.CurrentSetup.PropertyChanged += new PropertyChangedEventHandler(CurrentSetup_PropertyChanged);
             SetSetupStatus();
        }

        private void SetSetupStatus()
        {
            Setup s = SensorsHandler.CurrentInstance.CurrentSetup;

            if (s.SetupCompleted)
            {
                // Loaded-from-file is checked only once the setup is complete; an incomplete setup
                // reads as incomplete even if it came from a file.
                if (s.SetupLoadedFromFile)
                {
                    textblockCurrentstatus.Text = "setup loaded from file";
                }
                else
                {
                    textblockCurrentstatus.Text = "setup complete";
                }
            }
            else
            {
                textblockCurrentstatus.Text = "setup incomplete";
            }
        }

        private void CurrentSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetSetupStatus();
        }

        #region events

        /// <summary>
        /// Handles the Click event of the buttonSetup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonSetup_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle. A new window opens when there is none, when it was closed through
            // the OK path (which clears ShowInTaskbar), or when it is no longer loaded; otherwise
            // the open window is closed.
            if (window == null || !window.ShowInTaskbar || !window.IsLoaded)
            {
                window = new SetupsWindow();
                window.Show();
                // Set after Show so that the toggle above sees this window as open.
                window.ShowInTaskbar = true;
            }
            else
            {
                window.ShowInTaskbar = false;
                window.Close();
            }
        }

        #endregion
    }
}
