/*
 * Only loads its XAML-defined content, because the constructor does nothing beyond
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Kinect;
using Microsoft.Xna.Framework;
using System.ServiceModel;


namespace KinectClient
{
    /// <summary>
    /// Interaction logic for NetworkTestUI.xaml
    /// </summary>
    public partial class NetworkTestUI : UserControl
    {



        public NetworkTestUI()
        {
            InitializeComponent();
        }
    }
}
