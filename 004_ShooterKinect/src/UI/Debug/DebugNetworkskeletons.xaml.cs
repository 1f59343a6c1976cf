/*
 * Debug view bound to the shared Host, so its XAML can show the network clients.
 */
using System.Windows.Controls;
using ShooterKinect.WCF;

#region using

#endregion

namespace ShooterKinect.UI.Debug
{
    /// <summary>
    /// Interaction logic for DebugNetworkskeletons.xaml
    /// </summary>
    public partial class DebugNetworkskeletons : UserControl
    {
        public DebugNetworkskeletons()
        {
            InitializeComponent();
            // CurrentInstance creates a Host if none exists yet.
            this.DataContext = Host.CurrentInstance;
        }


    }
}
