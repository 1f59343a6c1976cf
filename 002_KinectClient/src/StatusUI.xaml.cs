/*
 * Shows a one-line status built from the shared handler's connection flags and its setup's
 * completion flags. It subscribes to PropertyChanged on both objects and rebuilds the text on
 * every change, starting once in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ServiceModel;
using SharedCode;

namespace KinectClient
{
    /// <summary>
    /// Interaction logic for StatusUI.xaml
    /// </summary>
    public partial class StatusUI : UserControl
    {
        public StatusUI()
        {
            InitializeComponent();
            ClientKinectHandler.CurrentInstance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(CurrentInstance_PropertyChanged);
            // The setup flags change on their own object, so without this second subscription the
            // text would not follow orientation and position edits.
            ClientKinectHandler.CurrentInstance.CurrentSetup.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(CurrentInstance_PropertyChanged);
            BuildStatusString();
        }

        public void BuildStatusString()
        {
            string stat = "";
            
                ClientKinectHandler instance = ClientKinectHandler.CurrentInstance;
                // For example, a client that is not connected and has no orientation set gives
                // "Waiting for: connection, orientation setup" after the trailing comma and space
                // are cut.
                if (!instance.isClientConnected || !instance.isClientRunning || !instance.CurrentSetup.SetupCompleted)
                {
                    stat += "Waiting for: ";
                    if (!instance.isClientConnected)
                        stat += "connection, ";
                    if (!instance.CurrentSetup.SetupOrientation)
                        stat += "orientation setup, ";
                    if (!instance.CurrentSetup.SetupPosition)
                        stat += "position setup, ";
                    // Removes the last two characters, which are the ", " after the final item.
                    stat = stat.Substring(0, stat.Length - 2);
                    this.textBlockStatus.Text = stat;
                }
                else
                {
                    this.textBlockStatus.Text = "setup complete, connected to server";
                }
        }

        void CurrentInstance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            BuildStatusString();
        }
    }
}
