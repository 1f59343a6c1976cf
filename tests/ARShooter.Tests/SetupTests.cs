using System.IO;
using Microsoft.Xna.Framework;
using Server.GameObjects;
using ShooterKinect;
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

        [Fact]
        public void SavedSetupLoadsBackComplete()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var saved = new Setup { KinectSensorPosition = new Vector3(0.1f, 1.25f, -3f), KinectOrientation = new Vector3(0f, 0.7f, 0.05f) };
            saved.Save(file);

            var loaded = new Setup();
            loaded.Load(file);
            File.Delete(file);

            Assert.Equal(saved.KinectSensorPosition, loaded.KinectSensorPosition);
            Assert.Equal(saved.KinectOrientation, loaded.KinectOrientation);
            Assert.Equal(saved.TransformMatrix, loaded.TransformMatrix);
            Assert.True(loaded.SetupCompleted);
            Assert.True(loaded.SetupLoadedFromFile);
        }

        [Fact]
        public void LoadOfMissingFileChangesNothing()
        {
            var setup = new Setup { KinectOrientation = new Vector3(0f, 0.5f, 0f) };
            Matrix before = setup.TransformMatrix;
            setup.Load(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Assert.Equal(new Vector3(0f, 0.5f, 0f), setup.KinectOrientation);
            Assert.Equal(before, setup.TransformMatrix);
            Assert.False(setup.SetupOrientation);
            Assert.False(setup.SetupLoadedFromFile);
        }
    }
}
