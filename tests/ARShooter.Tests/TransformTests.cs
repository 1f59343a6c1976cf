using System;
using Microsoft.Kinect;
using Microsoft.Xna.Framework;
using ShooterKinect;
using Xunit;

namespace ARShooter.Tests
{
    /// <summary>
    /// A second sensor's skeletons on their way into the room, and how they are tied to players.
    /// </summary>
    public class TransformTests
    {
        [Fact]
        public void SkeletonOfAPlacedAndTurnedSensorComesOutInRoomCoordinates()
        {
            // The sensor stands at (1, 0, 2), turned by 90 degrees about the vertical axis.
            var setup = new Setup { KinectSensorPosition = new Vector3(1f, 0f, 2f), KinectOrientation = new Vector3(0f, "90".ToRadianFromDegreeString(), 0f) };
            var seen = Bodies.Make(7, 0f, 1f, 1);

            Skeleton room = seen.NewCoordinateSystem(setup.TransformMatrix);

            Assert.Equal(7, room.TrackingId);
            Assert.Equal(SkeletonTrackingState.Tracked, room.TrackingState);
            Assert.Equal(2f, room.Position.X, 4);
            Assert.Equal(0f, room.Position.Y, 4);
            Assert.Equal(2f, room.Position.Z, 4);
            Joint head = room.Joints[JointType.Head];
            Assert.Equal(JointTrackingState.Tracked, head.TrackingState);
            Assert.Equal(2f, head.Position.X, 4);
            Assert.Equal(0.7f, head.Position.Y, 4);
            Assert.Equal(2f, head.Position.Z, 4);
            Assert.Equal(0f, seen.Position.X);
        }

        [Fact]
        public void EqualProxMatchesOneBodySeenTwiceButNotTwoBodies()
        {
            var mainSensorView = Bodies.Make(1, 2f, 3f, 1);
            var secondSensorView = Bodies.Make(40, 2.1f, 3.15f, 1);
            var otherBody = Bodies.Make(41, 2f, 4f, 1);

            Assert.True(mainSensorView.EqualProx(secondSensorView));
            Assert.False(mainSensorView.EqualProx(otherBody));
        }

        [Fact]
        public void DegreeTextGoesToRadiansAndBack()
        {
            float radians = "30".ToRadianFromDegreeString();
            Assert.Equal(Math.PI / 6, radians, 5);
            Assert.Equal("30", radians.ToDegreeString());
            Assert.Equal("-12.5", "-12.5".ToRadianFromDegreeString().ToDegreeString());
            Assert.Equal(0f, "thirty".ToRadianFromDegreeString());
        }
    }
}
