/*
 * Window that stores the most recently constructed instance in a static property so other code can
 * reach it. Each new window replaces the reference, and closing one does not clear it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ShooterKinect.UI.Setups
{
    /// <summary>
    /// Interaction logic for SetupsWindow.xaml
    /// </summary>
    public partial class SetupsWindow : Window
    {

        private static SetupsWindow _CurrentWindow;
        public static SetupsWindow CurrentWindow
        {
            get { return _CurrentWindow; }
            set
            {
                if (value != _CurrentWindow)
                {
                    _CurrentWindow = value;
                }
            }
        }

        public SetupsWindow()
        {
            InitializeComponent();
            _CurrentWindow = this;
        }
    }
}
