/*
 * User control that writes a skeleton's position, tracking ID, state and head and right-hand joint
 * coordinates into text fields. Values arrive through the SkeletonToShow dependency property. Its
 * change callback rebuilds the text only for a non-null skeleton, so clearing the property leaves
 * the last values on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Kinect;

namespace ShooterKinect.UI
{
    /// <summary>
    /// Interaction logic for SkeletonDataViewer.xaml
    /// </summary>
    public partial class SkeletonDataViewer : UserControl
    {
        /// <summary>
        /// Registered with a null default and a static callback; the callback casts the sender, so
        /// it acts only on SkeletonDataViewer instances.
        /// </summary>
        public static readonly DependencyProperty SkeletonToShowProperty =
            DependencyProperty.Register("SkeletonToShow", typeof(Skeleton), typeof(UserControl),new PropertyMetadata(null,new PropertyChangedCallback(SkeletonToShowChanged)));

        public SkeletonDataViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the Head and HandRight joints by index whatever their tracking state, with default
        /// float formatting.
        /// </summary>
        private void BuildData(Skeleton data)
        {
            Position.Text = string.Format("x: {0}, y: {1}, z: {2}", data.Position.X, data.Position.Y, data.Position.Z);
            ID.Text = data.TrackingId.ToString();
            State.Text = data.TrackingState.ToString();

            Head.Text = string.Format("x: {0}, y: {1}, z: {2}", data.Joints[JointType.Head].Position.X, data.Joints[JointType.Head].Position.Y, data.Joints[JointType.Head].Position.Z);
            Righthand.Text = string.Format("x: {0}, y: {1}, z: {2}", data.Joints[JointType.HandRight].Position.X, data.Joints[JointType.HandRight].Position.Y, data.Joints[JointType.HandRight].Position.Z);
        }

        public Skeleton SkeletonToShow
        {
            get { return (Skeleton)GetValue(SkeletonToShowProperty); }
            set { SetValue(SkeletonToShowProperty, value); }
        }

        public static void SkeletonToShowChanged(DependencyObject sender,DependencyPropertyChangedEventArgs e)
        {
            // Any exception from BuildData propagates unchanged to the code that set the property.
            try
            {
                if (e.NewValue != null)
                {
                    SkeletonDataViewer skelViewer = sender as SkeletonDataViewer;
                    if (skelViewer != null)
                    {
                        skelViewer.BuildData((Skeleton)e.NewValue);
                    }
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
