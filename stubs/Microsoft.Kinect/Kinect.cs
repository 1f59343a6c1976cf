// STAND-IN for the Kinect for Windows SDK 1.x (Microsoft.Kinect), a device that no package
// serves. It holds only the members that the project calls. No sensor is attached on these
// machines, so KinectSensor.KinectSensors is empty and no frame ever arrives; the skeleton
// types are plain data that the project's transforms, the WCF link and the tests fill in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Kinect
{
    public enum KinectStatus
    {
        /// <summary>
        /// Disconnected is 0 here; the SDK starts with Undefined and has more states.
        /// </summary>
        Disconnected,
        Connected
    }

    public enum ColorImageFormat
    {
        Undefined,
        RgbResolution640x480Fps30
    }

    public enum SkeletonTrackingState
    {
        NotTracked,
        PositionOnly,
        Tracked
    }

    public enum JointTrackingState
    {
        NotTracked,
        Inferred,
        Tracked
    }

    /// <summary>
    /// The joints that the project reads.
    /// </summary>
    public enum JointType
    {
        /// <summary>
        /// Five joint types, numbered from 0 with Head; the SDK has twenty, starting with
        /// HipCenter, so Head is 3 there.
        /// </summary>
        Head,
        ShoulderLeft,
        ElbowLeft,
        WristLeft,
        HandRight
    }

    /// <summary>
    /// A point in the sensor's space, in meters.
    /// </summary>
    [Serializable]
    public struct SkeletonPoint
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    /// <summary>
    /// A pixel of the colour image.
    /// </summary>
    public struct ColorImagePoint
    {
        public int X { get; set; }
        public int Y { get; set; }

        public static bool operator ==(ColorImagePoint a, ColorImagePoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(ColorImagePoint a, ColorImagePoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is ColorImagePoint && this == (ColorImagePoint)obj;
        }

        public override int GetHashCode()
        {
            return X * 397 ^ Y;
        }
    }

    [Serializable]
    public struct Joint
    {
        public JointType JointType { get; set; }
        public SkeletonPoint Position { get; set; }
        public JointTrackingState TrackingState { get; set; }
    }

    /// <summary>
    /// One joint of each JointType, indexed by the type.
    /// </summary>
    [Serializable]
    public class JointCollection : IEnumerable<Joint>
    {
        private readonly Joint[] _Joints;

        public JointCollection()
        {
            var types = (JointType[])Enum.GetValues(typeof(JointType));
            _Joints = new Joint[types.Length];
            foreach (JointType type in types)
            {
                _Joints[(int)type] = new Joint { JointType = type };
            }
        }

        public Joint this[JointType type]
        {
            get { return _Joints[(int)type]; }
            set { _Joints[(int)type] = value; }
        }

        public IEnumerator<Joint> GetEnumerator()
        {
            return ((IEnumerable<Joint>)_Joints).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [Serializable]
    public class Skeleton
    {
        public Skeleton()
        {
            Joints = new JointCollection();
        }

        public int TrackingId { get; set; }
        public SkeletonTrackingState TrackingState { get; set; }
        public SkeletonPoint Position { get; set; }
        public JointCollection Joints { get; set; }
    }

    public class ColorImageStream
    {
        public bool IsEnabled { get; private set; }
        public ColorImageFormat Format { get; private set; }

        public void Enable(ColorImageFormat format)
        {
            Format = format;
            IsEnabled = true;
        }
    }

    public class DepthImageStream
    {
        public void Enable()
        {
        }
    }

    public class SkeletonStream
    {
        public void Enable()
        {
        }
    }

    public class KinectAudioSource
    {
        public void Stop()
        {
        }
    }

    public class ColorImageFrame : IDisposable
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int PixelDataLength { get { return Width * Height * 4; } }

        /// <summary>
        /// Leaves the array unchanged, unlike the SDK, which copies the frame's pixels into it.
        /// </summary>
        public void CopyPixelDataTo(byte[] pixelData)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SkeletonFrame : IDisposable
    {
        /// <summary>
        /// Leaves the array unchanged; the SDK fills it with the frame's skeletons.
        /// </summary>
        public void CopySkeletonDataTo(Skeleton[] skeletons)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AllFramesReadyEventArgs : EventArgs
    {
        /// <summary>
        /// No sensor sends frames here, so there is never a frame to open.
        /// </summary>
        public ColorImageFrame OpenColorImageFrame()
        {
            return null;
        }

        public SkeletonFrame OpenSkeletonFrame()
        {
            return null;
        }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public KinectSensor Sensor { get; private set; }
        public KinectStatus Status { get; private set; }
    }

    /// <summary>
    /// The sensors attached to this machine: none.
    /// </summary>
    public class KinectSensorCollection : IEnumerable<KinectSensor>
    {
        private readonly List<KinectSensor> _Sensors = new List<KinectSensor>();

        /// <summary>
        /// Never raised here; the SDK raises it when a sensor's status changes.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public IEnumerator<KinectSensor> GetEnumerator()
        {
            return _Sensors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class KinectSensor
    {
        private static readonly KinectSensorCollection _KinectSensors = new KinectSensorCollection();

        private KinectSensor()
        {
            ColorStream = new ColorImageStream();
            DepthStream = new DepthImageStream();
            SkeletonStream = new SkeletonStream();
            AudioSource = new KinectAudioSource();
        }

        public static KinectSensorCollection KinectSensors { get { return _KinectSensors; } }

        public KinectStatus Status { get; private set; }
        public ColorImageStream ColorStream { get; private set; }
        public DepthImageStream DepthStream { get; private set; }
        public SkeletonStream SkeletonStream { get; private set; }
        public KinectAudioSource AudioSource { get; private set; }

        public event EventHandler<AllFramesReadyEventArgs> AllFramesReady;

        /// <summary>
        /// Does nothing; the SDK starts the enabled streams.
        /// </summary>
        public void Start()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// A plain pinhole projection onto a 640x480 image.
        /// </summary>
        public ColorImagePoint MapSkeletonPointToColor(SkeletonPoint point, ColorImageFormat format)
        {
            // The format argument is ignored, unlike the SDK, which maps into the given format's
            // resolution.
            const float focal = 525f;
            float z = point.Z > 0 ? point.Z : 1;
            return new ColorImagePoint { X = (int)(320 + focal * point.X / z), Y = (int)(240 - focal * point.Y / z) };
        }
    }
}
