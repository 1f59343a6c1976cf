using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Server.Game;
using ShooterKinect;
using ShooterKinect.Kinect;
using Xunit;

namespace ARShooter.Tests
{
    /// <summary>
    /// The one Server of the test run, started as "Start Game!" starts it: it binds fixed ports.
    /// </summary>
    public class ServerFixture
    {
        public ServerFixture()
        {
            Server = new Server.Server(SensorsHandler.CurrentInstance, 2);
            new Thread(Server.StartNewGame) { IsBackground = true }.Start();
        }

        public Server.Server Server { get; private set; }
    }

    /// <summary>
    /// A phone on the game's TCP line protocol.
    /// </summary>
    internal class Phone
    {
        private readonly TcpClient _Client = new TcpClient();
        private readonly StreamReader _Reader;
        private readonly Stream _Stream;

        public Phone()
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (true)
            {
                try
                {
                    _Client.Connect(IPAddress.Loopback, 1234);
                    break;
                }
                catch (SocketException) when (DateTime.Now < deadline)
                {
                    Thread.Sleep(100);
                }
            }
            _Client.ReceiveTimeout = 10000;
            _Stream = _Client.GetStream();
            _Reader = new StreamReader(_Stream, Encoding.ASCII);
        }

        public string Read()
        {
            return _Reader.ReadLine();
        }

        public void Send(string message)
        {
            byte[] data = Encoding.ASCII.GetBytes(message + "\n");
            _Stream.Write(data, 0, data.Length);
        }

        public void Close()
        {
            _Client.Close();
        }

        /// <summary>
        /// Drops the connection at once with a reset rather than a plain close.
        /// </summary>
        public void Reset()
        {
            _Client.Client.LingerState = new LingerOption(true, 0);
            _Client.Client.Close();
        }

        /// <summary>
        /// Reads state lines until one fulfils the condition.
        /// </summary>
        public JsonElement ReadStateUntil(Func<JsonElement, bool> condition)
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < deadline)
            {
                JsonElement state = JsonDocument.Parse(Read()).RootElement;
                if (condition(state))
                {
                    return state;
                }
            }
            throw new TimeoutException("No such state arrived.");
        }

        public static int Health(JsonElement state)
        {
            return state.GetProperty("CurrentPlayer").GetProperty("HealthLevel").GetInt32();
        }

        public static JsonElement[] Packages(JsonElement state)
        {
            return state.GetProperty("MovableObjectsList").EnumerateArray().ToArray();
        }
    }

    public class ServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _Fixture;

        public ServerTests(ServerFixture fixture)
        {
            _Fixture = fixture;
        }

        private static PlayerVisualizer SeenBySensor(Microsoft.Kinect.Skeleton skeleton)
        {
            PlayerVisualizer visualizer = Visualizers.CurrentInstance.AddVisualizer();
            visualizer.MultipleKinectSkeletons.Add(new PlayerKinectSkeletonWrapper { Source = SensorsHandler.CurrentInstance, Skeleton = skeleton });
            visualizer.KinectTrackingID = skeleton.TrackingId;
            visualizer.HasSkeleton = true;
            return visualizer;
        }

        [Fact]
        public void RoundBetweenTwoPhonesEndsInWinForTheShooter()
        {
            // Ann stands off the packages with her arm pointing away from Bob, who stands 2 m
            // ahead of her along +z.
            var annBody = Bodies.Make(11, 1f, 2f, -1);
            PlayerVisualizer ann = SeenBySensor(annBody);
            PlayerVisualizer bob = SeenBySensor(Bodies.Make(22, 1f, 4f, -1));
            string ids = "ID:" + ann.ID + ":" + bob.ID;

            var annPhone = new Phone();
            Assert.StartsWith("Welcome!", annPhone.Read());
            var bobPhone = new Phone();
            Assert.StartsWith("Welcome!", bobPhone.Read());

            // A reply without an id is refused, and the phone is asked again.
            Assert.Equal(ids, annPhone.Read());
            annPhone.Send("Ann");
            Assert.Equal(ids, annPhone.Read());
            annPhone.Send("Ann:" + ann.ID);
            Assert.Equal(ids, bobPhone.Read());
            bobPhone.Send("Bob:" + bob.ID);
            foreach (Phone phone in new[] { annPhone, bobPhone })
            {
                Assert.Equal("READY", phone.Read());
                phone.Send("yes");
            }
            Assert.Equal("GO", annPhone.Read());
            Assert.Equal("GO", bobPhone.Read());

            JsonElement first = annPhone.ReadStateUntil(s => true);
            Assert.Equal("Ann", first.GetProperty("CurrentPlayer").GetProperty("Name").GetString());
            Assert.Equal(ann.ID, first.GetProperty("CurrentPlayer").GetProperty("Id").GetInt32());
            Assert.Equal(50, Phone.Health(first));
            Assert.Equal(GameStatus.GAMEPLAY, ShooterGame.CurrentInstance.Status);

            // Ann steps onto the package at (1, 0, 1): its health counts up to MaxHealth only.
            ShooterGame.CurrentInstance.GetPlayersList().Single(p => p.Name == "Ann").CurrentHealth = 105;
            annBody.Position = Bodies.Point(1f, 0.9f, 1.2f);
            JsonElement taken = annPhone.ReadStateUntil(s => Phone.Packages(s).Any(p => p.GetProperty("Id").GetInt32() == 1 && p.GetProperty("LatestAction").GetInt32() == 3));
            Assert.Equal(110, Phone.Health(taken));
            Assert.Equal(100, ann.HealthPercentage);
            Assert.DoesNotContain(Phone.Packages(annPhone.ReadStateUntil(s => true)), p => p.GetProperty("Id").GetInt32() == 1);
            Assert.DoesNotContain(ShooterGame.CurrentInstance.Field.HealthPackagesList, p => p.Id == 1);

            // Ann turns her arm at Bob: each shot costs him 10, and the fifth one leaves her alone.
            annBody.Joints[Microsoft.Kinect.JointType.ElbowLeft] = new Microsoft.Kinect.Joint { JointType = Microsoft.Kinect.JointType.ElbowLeft, Position = Bodies.Point(1.1f, 0.4f, 2.2f) };
            annBody.Joints[Microsoft.Kinect.JointType.WristLeft] = new Microsoft.Kinect.Joint { JointType = Microsoft.Kinect.JointType.WristLeft, Position = Bodies.Point(1.1f, 0.4f, 2.4f) };
            for (int health = 40; health >= 10; health -= 10)
            {
                annPhone.Send("shoot");
                Assert.Equal(health, Phone.Health(bobPhone.ReadStateUntil(s => Phone.Health(s) <= health)));
            }
            annPhone.Send("shoot");
            string line;
            while ((line = annPhone.Read()) != "win")
            {
                Assert.StartsWith("{", line);
            }
            Assert.Equal(1, ShooterGame.CurrentInstance.PlayersCount);
            Assert.True(SpinWait.SpinUntil(() => ShooterGame.CurrentInstance.Status == GameStatus.TOREPLAYE, 5000));

            // The phones leave, the loser first: the winner is still served. Her connection then
            // breaks, and the server still serves discovery.
            bobPhone.Close();
            for (int state = 0; state < 3; state++)
            {
                annPhone.ReadStateUntil(s => true);
            }
            annPhone.Reset();
            Thread.Sleep(200);
            DiscoveryDatagramComesBackUnchanged();
        }

        [Fact]
        public void DiscoveryDatagramComesBackUnchanged()
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.ReceiveTimeout = 500;
                byte[] message = Encoding.ASCII.GetBytes("where is the server?");
                var from = new IPEndPoint(IPAddress.Any, 0);
                for (int attempt = 0; ; attempt++)
                {
                    udp.Send(message, message.Length, new IPEndPoint(IPAddress.Loopback, 1235));
                    try
                    {
                        Assert.Equal(message, udp.Receive(ref from));
                        return;
                    }
                    catch (SocketException) when (attempt < 20)
                    {
                    }
                }
            }
        }
    }
}
