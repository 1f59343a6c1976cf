using System.Windows;
using System.Windows.Controls;

namespace Server
{
    /// <summary>
    /// Interaction logic for GameViewer.xaml
    /// </summary>
    public partial class GameViewer : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; there is no other logic here.
        /// </summary>
        public GameViewer()
        {
            InitializeComponent();
        }
    }
}
