using Microsoft.Xna.Framework;
using Server.GameObjects;
using ShooterKinect.Kinect;
using Xunit;

namespace ARShooter.Tests
{
    public class SetupTests
    {
        [Fact]
        public void HealthPackageDevicePositionFollowsMainSensorOrientation()
        {
            SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation = new Vector3(0, (float)System.Math.PI / 2, 0);
            var package = new HealthPackage(10, 1f, 0f, 0f);
            Assert.Equal(0f, package.DevicePosition.X, 4);
            Assert.Equal(-1f, package.DevicePosition.Y, 4);
        }
    }
}
