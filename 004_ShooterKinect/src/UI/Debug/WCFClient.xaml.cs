#region namespaces

using System.Windows;
using System.Windows.Controls;
using SharedCode;
using ShooterKinect.WCF;
using ShooterKinect.UI;

#endregion

namespace ShooterKinect.UI.Debug
{
    /// <summary>
    /// Interaction logic for WCFClient.xaml
    /// </summary>
    public partial class WCFClient : UserControl
    {
        #region fields

        /// <summary>
        /// The client
        /// </summary>
        private WCFClientDataProvider client;

        #endregion

        public WCFClient()
        {
            InitializeComponent();
        }

        #region event handler

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The control only hooks up when its data context is a client provider; with any other
            // context nothing is shown.
            if (this.DataContext is WCFClientDataProvider)
            {
                client = this.DataContext as WCFClientDataProvider;
                if (client != null)
                {
                    // Stored in a field so Unloaded can detach from the same provider, keeping the
                    // provider from holding a reference to this control after it is gone.
                    client.SkeletonsUpdated += new System.ComponentModel.PropertyChangedEventHandler(client_SkeletonsUpdated);
                }
            }
        }

        /// <summary>
        /// Handles the SkeletonsUpdated event of the client control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void client_SkeletonsUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Passes the whole provider through; the viewer reads its AllSkeletons on each update.
            skeletonsViewer1.UpdateSkeletons(client);
        }

        /// <summary>
        /// Handles the Unloaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (client != null)
            {
                // Removing a newly created delegate still detaches the handler, because delegates
                // to the same method on the same target compare equal.
                client.SkeletonsUpdated -= new System.ComponentModel.PropertyChangedEventHandler(client_SkeletonsUpdated);
            }

        }
        #endregion
    }
}
