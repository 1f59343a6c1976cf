/*
 * Lets the user enter the server address and connect. The click stores the text in the shared
 * handler's ServerAddress, calls ConnectToServer and shows its result, which is empty on success
 * or the exception text on failure.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ShooterKinect.Kinect;

namespace KinectClient.SetupUI
{
    public partial class InputServerData : UserControl
    {
        public InputServerData()
        {
            InitializeComponent();
            this.DataContext = ClientKinectHandler.CurrentInstance;
            TextBoxServerIP.Text = ClientKinectHandler.CurrentInstance.ServerAddress;
        }
      

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            ClientKinectHandler.CurrentInstance.ServerAddress = TextBoxServerIP.Text;
            this.textBlockResult.Text = ClientKinectHandler.CurrentInstance.ConnectToServer();
        }
    }
}
