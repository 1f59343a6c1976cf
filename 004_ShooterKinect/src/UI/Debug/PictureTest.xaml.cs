/*
 * Debug window showing a player's cropped head picture, read once at construction, so later
 * captures are not shown.
 */
using System.Windows;

namespace ShooterKinect.UI.Debug
{
    /// <summary>
    /// Interaction logic for PictureTest.xaml
    /// </summary>
    public partial class PictureTest : Window
    {
        public PictureTest(PlayerVisualizer visualizer)
        {
            InitializeComponent();
            image1.Source = visualizer.Picture;
        }
    }
}
