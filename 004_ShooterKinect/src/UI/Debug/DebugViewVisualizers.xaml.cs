/*
 * Debug view whose XAML bindings resolve against the shared Visualizers.CurrentInstance, set as
 * its data context in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ShooterKinect.Kinect;

namespace ShooterKinect.UI.Debug
{
    public partial class DebugViewVisualizers : UserControl
    {
        #region Constructors
        public DebugViewVisualizers()
        {
            InitializeComponent();

            this.DataContext = Visualizers.CurrentInstance;
        }
        #endregion
    }
}
