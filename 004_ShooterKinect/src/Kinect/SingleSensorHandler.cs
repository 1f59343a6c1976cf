#region namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Kinect;
using SharedCode;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.ComponentModel;

#endregion

namespace ShooterKinect.Kinect
{
    /// <summary>
    /// HANDLES AND SINGLE Kinect sensor! gives CLEAN skeleton access!
    /// </summary>
    public class SingleSensorHandler : NotifyObject, IProvideKinectData
    {
        #region fields

        /// <summary>
        /// let's assume we hold 6 skeletons max! do we need more? no :)
        /// </summary>
        const int skeletonCount = 6;

        /// <summary>
        /// Null is not guarded against here; Start, Stop and DrawSkeletons all dereference it.
        /// </summary>
        private KinectSensor _Sensor;

        private KinectStatus _SensorStatus;

        /// <summary>
        /// Set when the sensor was not ready or failed to start, so that a later Connected status
        /// retries Start.
        /// </summary>
        private bool _startwhenconnected;

        /// <summary>
        /// All Skeletons! is the eval, not the delta
        /// </summary>
        private Skeleton[] _allSkeletons = new Skeleton[skeletonCount];

        /// <summary>
        /// _ bitmap to show
        /// </summary>
        private System.Windows.Media.Imaging.WriteableBitmap _BitmapToShow;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleSensorHandler"/> class.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        public SingleSensorHandler(KinectSensor sensor)
        {
            Sensor = sensor;
        }

        /// <summary>
        /// The skeletons we are tracking.
        /// </summary>
        private Skeleton[] _TrackedSkeletons;

        /// <summary>
        /// Gets or sets the tracked skeletons.
        /// </summary>
        /// <value>
        /// The tracked skeletons.
        /// </value>
        public Skeleton[] TrackedSkeletons
        {
            get { return _TrackedSkeletons; }
            set
            {
                _TrackedSkeletons = value;
            }
        }

        /// <summary>
        /// The skeletons that are tracked or have a position.
        /// </summary>
        private Skeleton[] _SkeletonsWithPosition;

        /// <summary>
        /// Gets or sets the skeletons that are tracked or have a position.
        /// </summary>
        /// <value>
        /// The skeletons with position.
        /// </value>
        public Skeleton[] SkeletonsWithPosition
        {
            get { return _SkeletonsWithPosition; }
            set
            {
                _SkeletonsWithPosition = value;
            }
        }
        /// <summary>
        /// Gets or sets all skeletons.
        /// </summary>
        /// <value>
        /// All skeletons.
        /// </value>
        public Skeleton[] AllSkeletons
        {
            get { return _allSkeletons; }
            set
            {
                _allSkeletons = value;
                NotifyPropertyChanged("AllSkeletons");
            }
        }

        /// <summary>
        /// Gets or sets the bitmap to show.
        /// </summary>
        /// <value>
        /// The bitmap to show.
        /// </value>
        public System.Windows.Media.Imaging.WriteableBitmap BitmapToShow
        {
            get { return _BitmapToShow; }
            set
            {
                if (value != _BitmapToShow)
                {
                    _BitmapToShow = value;
                    NotifyPropertyChanged("BitmapToShow");
                }
            }
        }
        /// <summary>
        /// Gets or sets the sensor.
        /// </summary>
        /// <value>
        /// The sensor.
        /// </value>
        public KinectSensor Sensor
        {
            get { return _Sensor; }
            set
            {
                if (value != _Sensor)
                {
                    _Sensor = value;
                    NotifyPropertyChanged("Sensor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensor status.
        /// </summary>
        /// <value>
        /// The sensor status.
        /// </value>
        public KinectStatus SensorStatus
        {
            get { return _SensorStatus; }
            set
            {
                if (value != _SensorStatus)
                {
                    _SensorStatus = value;
                    NotifyPropertyChanged("SensorStatus");
                }
            }
        }

        /// <summary>
        /// Handles the new status.
        /// </summary>
        /// <param name="status">The status.</param>
        public void HandleNewStatus(KinectStatus status)
        {
            // Other status values are ignored, and so is Connected unless an earlier start was
            // deferred.
            if (status == KinectStatus.Connected && _startwhenconnected)
                Start();
        }

        /// <summary>
        /// Starts the sensor, but only if connected.
        /// </summary>
        public void Start()
        {
            // Skipped when the host process is the Visual Studio designer, so the sensor is not
            // opened at design time.
            if (!System.Diagnostics.Process.GetCurrentProcess().ProcessName.StartsWith("devenv"))
            {
                try
                {
                    if (Sensor.Status == KinectStatus.Connected)
                    {
                        Sensor.ColorStream.Enable(ColorImageFormat.RgbResolution640x480Fps30);
                        Sensor.DepthStream.Enable();
                        Sensor.SkeletonStream.Enable();
                        // Start can run again after a deferred retry or a Stop, so the handler is
                        // taken off first and each frame is processed once.
                        Sensor.AllFramesReady -= Sensor_AllFramesReady;
                        Sensor.AllFramesReady += new EventHandler<AllFramesReadyEventArgs>(Sensor_AllFramesReady);
                        Sensor.Start();
                    }
                    else
                        _startwhenconnected = true;
                }
                catch (Exception e)
                {
                    // Any failure is treated like a sensor that is not ready: the start is retried
                    // on the next Connected status. The error is logged, since a sensor that
                    // already reports Connected (held by another program) sends no new status.
                    Logger.Error("SingleSensorHandler.Start()", e.Message);
                    _startwhenconnected = true;
                }
            }
        }

        /// <summary>
        /// Stops sensor, and sound caption.
        /// </summary>
        public void Stop()
        {
            try
            {
                Sensor.Stop();
                // Both calls share one try, so a failure in Sensor.Stop means AudioSource.Stop is
                // not reached.
                Sensor.AudioSource.Stop();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws the skeletons.
        /// </summary>
        /// <param name="persons">The persons to draw.</param>
        public void DrawSkeletons(List<PlayerVisualizer> persons)
        {
            
            // BitmapToShow exists only after the first color frame; before that there is nothing
            // to draw on.
            WriteableBitmap bitmap =  this.BitmapToShow ;
            if (bitmap == null)
                return;
            bitmap.Lock();
              // Wraps the WPF back buffer without copying, so GDI+ draws straight into it while it
              // is locked. The 32bpp RGB format matches the Bgr32 layout.
              Bitmap b2 = new Bitmap(bitmap.PixelWidth, bitmap.PixelHeight, bitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppRgb, bitmap.BackBuffer);
              System.Drawing.Graphics g2 = System.Drawing.Graphics.FromImage(b2);
            foreach (var item in persons)
            {
                if (item.HasSkeleton && item.PlayerSkeleton != null && item.PlayerSkeleton.TrackingState!= SkeletonTrackingState.NotTracked)
                {
                    foreach (var joints in item.PlayerSkeleton.Joints)
                    {
                        if (joints.TrackingState == JointTrackingState.Tracked)
                        {
                                // Joints are mapped into the color image's pixel space, using the
                                // format the color stream is running with.
                                ColorImagePoint point = Sensor.MapSkeletonPointToColor(joints.Position, Sensor.ColorStream.Format);
                                // Points on the edge (0) or outside the frame are skipped. A dot
                                // 20 px wide centred on (5,5) may still be clipped at the border.
                                if (point.X > 0 && point.X < BitmapToShow.Width && point.Y > 0 && point.Y < BitmapToShow.Height)
                                {
                                    g2.FillEllipse(Brushes.Gray, point.X - 10, point.Y - 10, 20, 20);
                                }
                        }
                    }
                }
            }
            // The GDI+ objects must be released before Unlock, because they point into the back
            // buffer.
            g2.Dispose();
            b2.Dispose();
            // Marks the whole frame dirty so WPF repaints every dot drawn this pass.
            bitmap.AddDirtyRect(new Int32Rect { X = 0, Y = 0, Height = (int)bitmap.Height, Width = (int)bitmap.Width });
            bitmap.Unlock();
        }

        #region EVENTS

        /// <summary>
        /// Handles the AllFramesReady event of the Sensor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Microsoft.Kinect.AllFramesReadyEventArgs"/> instance containing the event data.</param>
        void Sensor_AllFramesReady(object sender, AllFramesReadyEventArgs e)
        {
            //image data:
            using (ColorImageFrame colorFrame = e.OpenColorImageFrame())
            {
                if (colorFrame != null)
                {
                    var pixeldata = new byte[colorFrame.PixelDataLength];
                    colorFrame.CopyPixelDataTo(pixeldata);

                    // Four bytes per pixel to match Bgr32; for example a 640 px wide row is 2560
                    // bytes.
                    int stride = colorFrame.Width * 4;
                    // The bitmap is reused across frames and rebuilt only when the width changes;
                    // a change in height alone keeps the old bitmap.
                    if (BitmapToShow == null || BitmapToShow.Width != colorFrame.Width)
                    {
                        BitmapToShow = new WriteableBitmap(colorFrame.Width, colorFrame.Height, 96, 96,
                       System.Windows.Media.PixelFormats.Bgr32, null);
                    }
                    BitmapToShow.WritePixels(new System.Windows.Int32Rect(0, 0, colorFrame.Width, colorFrame.Height),
                        pixeldata, stride, 0);
                }
            }

            //skeleton
            using (SkeletonFrame skeletonFrame = e.OpenSkeletonFrame())
            {
                if (skeletonFrame != null)
                {
                    // Requires the array length to match the frame's skeleton count, which is 6
                    // here.
                    skeletonFrame.CopySkeletonDataTo(_allSkeletons);
                    NotifyPropertyChanged("AllSkeletons");
                    // Both filtered arrays are rebuilt as new arrays on each frame, so readers
                    // holding an earlier array keep stale data.
                    TrackedSkeletons = _allSkeletons.Where(s => s.TrackingState == SkeletonTrackingState.Tracked).ToArray();
                    SkeletonsWithPosition = _allSkeletons.Where(s => s.TrackingState == SkeletonTrackingState.Tracked || s.TrackingState== SkeletonTrackingState.PositionOnly).ToArray();
                    if (SkeletonsUpdated != null)
                        SkeletonsUpdated(this, new PropertyChangedEventArgs("SkeletonsUpdated"));
                }
            }
        }

        /// <summary>
        /// Occurs when [skeletons updated].
        /// </summary>
        public event PropertyChangedEventHandler SkeletonsUpdated;

        #endregion
    }
}
