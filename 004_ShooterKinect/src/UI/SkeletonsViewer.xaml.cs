/*
 * Shows the skeletons of any IProvideKinectData source in a list box, refreshed each time
 * UpdateSkeletons is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Kinect;
using ShooterKinect.Kinect;
using ShooterKinect.WCF;

namespace ShooterKinect.UI
{
    /// <summary>
    /// Interaction logic for SkeletonsViewer.xaml
    /// </summary>
    public partial class SkeletonsViewer : UserControl
    {
        public SkeletonsViewer()
        {
            InitializeComponent();
        }

        public void UpdateSkeletons(IProvideKinectData sensorhandler)
        {
            // Clearing first forces a rebind, because the source may hand back the same array
            // refilled in place.
            this.skeletonlistbox.ItemsSource = null;
            this.skeletonlistbox.ItemsSource = sensorhandler.AllSkeletons;
        }
    }
}
