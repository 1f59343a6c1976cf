using System.Windows;
using System.Windows.Controls;

namespace ARShooter
{
    /// <summary>
    /// Interaction logic for DebugWindow.xaml
    /// </summary>
    public partial class DebugWindow : Window
    {

        /// <summary>
        /// Holds only the sensor and network skeleton views declared in its XAML.
        /// </summary>
        public DebugWindow()
        {
            InitializeComponent();
        }
    }
}
