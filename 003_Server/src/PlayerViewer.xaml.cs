namespace Server
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PlayerViewer.xaml
    /// </summary>
    public partial class PlayerViewer : UserControl
    {
        /// <summary>
        /// Loads the XAML layout with name, portrait and a 0 to 100 health bar.
        /// </summary>
        public PlayerViewer()
        {
            InitializeComponent();
        }
    }
}
