using Microsoft.Xna.Framework;
using Server.Game;
using Xunit;

namespace ARShooter.Tests
{
    /// <summary>
    /// The rules under a round: who a shot hits, and which packages a player reaches.
    /// </summary>
    public class GeometryTests
    {
        [Fact]
        public void ShotWithTheArmPointingAwayDoesNotHit()
        {
            var target = Bodies.Make(2, 0f, 4f, -1);
            Assert.False(GeometryHandlers.CheckPlayerShooted(Bodies.Make(1, 0f, 2f, -1), target));
        }

        [Fact]
        public void PackageIsReachedOnlyWithin40CentimetersAcrossTheFloor()
        {
            Assert.False(GeometryHandlers.CheckPlayerMovableObjectCollision(new Vector3(1.5f, 0f, 1f), new Vector3(1f, 0f, 1f)));
            Assert.True(GeometryHandlers.CheckPlayerMovableObjectCollision(new Vector3(1.3f, 1f, 1f), new Vector3(1f, 0f, 1f)));
        }
    }
}
