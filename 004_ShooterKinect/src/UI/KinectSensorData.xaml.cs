/*
 * Shows the data of one SingleSensorHandler, given through the SensorHandler dependency property.
 * The property's change callback moves the SkeletonsUpdated subscription from the old handler to
 * the new one. On each update the control shows or hides the debug skeleton viewer and redraws an
 * overlay with a label for every player that has a skeleton, plus a health bar while a game runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ShooterKinect.Kinect;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;

namespace ShooterKinect.UI
{
    public partial class KinectSensorData : UserControl
    {
        #region Properties
        /// <summary>
        /// Default null; every change goes through SensorHandlerChanged, the one place the event
        /// subscription is managed.
        /// </summary>
        public static readonly DependencyProperty SensorHandlerProperty =
       DependencyProperty.Register(
       "SensorHandler",
       typeof(SingleSensorHandler),
       typeof(UserControl),
       new UIPropertyMetadata(null,
           new PropertyChangedCallback(SensorHandlerChanged)));

        public SingleSensorHandler SensorHandler
        {
            get { return (SingleSensorHandler)GetValue(SensorHandlerProperty); }
            set { SetValue(SensorHandlerProperty, value); }
        }
        #endregion

        #region Constructors
        public KinectSensorData()
        {
            InitializeComponent();
            // Bindings inside LayoutRoot resolve against this control's own properties, such as
            // SensorHandler, rather than an inherited data context.
            LayoutRoot.DataContext = this;
        }
        #endregion

        #region Event Handlers
        void SensorHandler_SkeletonsUpdated(object sender, PropertyChangedEventArgs e)
        {
            if (SensorsHandler.CurrentInstance.Debugmode)
            {
                skeletonsViewer1.Visibility = System.Windows.Visibility.Visible;
                skeletonsViewer1.UpdateSkeletons(SensorHandler);
            }
            else
            {
                skeletonsViewer1.Visibility = System.Windows.Visibility.Hidden;
            }

            // Labels and bars are rebuilt on every update, so the canvas is cleared first or
            // elements from earlier frames would pile up.
            ImageOverlay.Children.Clear();
         
            foreach (PlayerVisualizer pv in Visualizers.CurrentInstance.AllVisualizers)
            {
                if (pv.HasSkeleton && pv.PlayerSkeleton != null)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = pv.Display;
                    tb.FontSize = 70;
                    tb.Background = Brushes.White;

                    // During a game the label shrinks from 70 to 30 and loses its white
                    // background.
                    if (SensorsHandler.CurrentInstance.GameIsRunning)
                    {
                        tb.Background = null;
                        tb.FontSize = 30;
                    }


                    // The label's top-left corner sits 30 units up and left of the player's
                    // display position.
                    Canvas.SetTop(tb, pv.DisplayPosition.Y - 30);
                    Canvas.SetLeft(tb, pv.DisplayPosition.X - 30);

                    ImageOverlay.Children.Add(tb);

                    if (SensorsHandler.CurrentInstance.GameIsRunning)
                    {
                        ProgressBar pb = new ProgressBar();
                        // A maximum of 100 lets HealthPercentage be used directly as the bar
                        // value.
                        pb.Maximum = 100;
                        pb.Value = pv.HealthPercentage;
                        pb.Height = 10;
                        pb.Width = 100;
                        pb.BorderBrush = Brushes.Transparent;
                        pb.Background = Brushes.Green;
                        pb.Foreground = Brushes.Lime;


                        // With width 100 and a left offset of 50 the bar is centred on the player:
                        // for DisplayPosition.X 200 it spans 150 to 250.
                        Canvas.SetTop(pb, pv.DisplayPosition.Y - 30);
                        Canvas.SetLeft(pb, pv.DisplayPosition.X - 50);

                        ImageOverlay.Children.Add(pb); 
                    }
                }
            }

        }

        public void ListenToSkeletonUpdate(SingleSensorHandler sensorhandler)
        {
            if (sensorhandler != null)
            {
                sensorhandler.SkeletonsUpdated += SensorHandler_SkeletonsUpdated;
            }
        }

        public void StopListeningToSkeletonUpdate(SingleSensorHandler sensorhandler)
        {
            try
            {
                if (sensorhandler != null)
                {
                    sensorhandler.SkeletonsUpdated -= SensorHandler_SkeletonsUpdated;
                }
            }
            catch (Exception)
            {

            } 
        }
        #endregion

        #region Get/Set Properties

        public static void SensorHandlerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            KinectSensorData ksd = sender as KinectSensorData;
            if (ksd != null)
            {
                // The new handler is subscribed before the old one is released; the as casts turn
                // a missing value into null, which both methods ignore.
                ksd.ListenToSkeletonUpdate(e.NewValue as SingleSensorHandler);
                ksd.StopListeningToSkeletonUpdate(e.OldValue as SingleSensorHandler);
            }

        }

        #endregion
    }
}
