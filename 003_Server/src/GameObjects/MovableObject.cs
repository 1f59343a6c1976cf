/*
 * Game object with a position. Each time Position is set, the serialized DevicePosition is
 * recomputed from it through the Kinect rotation.
 */
namespace Server.GameObjects
{
    using System.Runtime.Serialization;

    using global::Server.DataStructure;

    [DataContract]
    public abstract class MovableObject   : GameObjectBase
    {
        public MovableObject()
        {
            // The field is set directly, bypassing the setter, so construction does not call
            // RotateWithKinect. DevicePosition stays null until Position is first assigned.
            _Position = new XYZPosition();
            LatestAction = MovableObjectAction.Added;
        }

        [DataMember]
        public XYZPosition DevicePosition
        {
            get;
            set;
        }

        [DataMember]
        public MovableObjectAction LatestAction
        {
            get;
            set;
        }

        private XYZPosition _Position;
        public XYZPosition Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
                // A null Position leaves the previous DevicePosition in place.
                if (_Position != null)
                {
                    this.DevicePosition = this.Position.xyzDeviceCoordinate();
                }
            }
       
        }

     }
}
