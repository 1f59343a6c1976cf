/*
 * Debug view for one PlayerVisualizer set as its DataContext; its button asks that visualizer to
 * take a picture.
 */
#region namespaces

using System.Windows;
using System.Windows.Controls;
using SharedCode;
using Microsoft.Kinect;

#endregion

namespace ShooterKinect.UI.Debug
{
    /// <summary>
    /// Interaction logic for DebugViewPlayerVisualizer.xaml
    /// </summary>
    public partial class DebugViewPlayerVisualizer : UserControl
    {
        public DebugViewPlayerVisualizer()
        {
            InitializeComponent();
        }


        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // If the DataContext is null or not a PlayerVisualizer, the click does nothing.
            PlayerVisualizer playervisualizer = this.DataContext as PlayerVisualizer;
            if (playervisualizer != null)
                playervisualizer.TakePic();
        }
    }
}
