using System.Windows;
using System.Windows.Controls;
using ShooterKinect.Kinect;
using System.Threading;
using Server;

namespace ARShooter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created each time debug mode is checked and closed when it is unchecked or the main
        /// window unloads; null until debug mode is first turned on.
        /// </summary>
        private DebugWindow debug;


        /// <summary>
        /// Set once the first game thread starts; after that the button resets rather than creates
        /// the server.
        /// </summary>
        bool _GameStarted = false;
        private System.Threading.Thread _ServerThread;

        Server.Server game;


        public MainWindow()
        {
            InitializeComponent();

        }
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (debug != null)
            {
                debug.Hide();
                debug.Close();
            }

            SensorsHandler.CurrentInstance.DisconnectFromAllSensors();
        }

        private void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            gameViewer.Visibility = System.Windows.Visibility.Hidden;
            
            // Reading CurrentInstance when the window loads makes the handler before any game is
            // started: it opens the host for remote sensors and loads MainSettings.txt.
            _ = MultipleKinectHandler.CurrentInstance;
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // On reset the running server thread is aborted and a new thread runs StartNewGame on
            // the same Server object, once the old one has ended. A thread that waits in Accept for
            // a phone takes the abort only when the new round closes the listening socket, so the
            // wait for it is bounded.
            if (_GameStarted)
            {
                _ServerThread.Abort();
                _ServerThread.Join(1000);
                this.StartNewGame();

                // Lets the sensor handler make visualizers for the players of the new round.
                SensorsHandler.CurrentInstance.StopandResetAll();

                ShooterKinect.Visualizers.CurrentInstance.Reset();
            }
            else
            {
                btnStartGame.Content = "Reset Game!";
                
                // The server is built only on the first click, so later resets reuse this instance
                // and its sensor handler.
                this.game = new Server.Server(MultipleKinectHandler.CurrentInstance, ComCode.DEFAULT_NUMBER_OF_PLAYERS);
                this.StartNewGame();
            }
            this.DataContext = this.game;
            
            this.gameViewer.Visibility = System.Windows.Visibility.Visible;

            // Follows the server's game, which StartNewGame replaces on its own thread.
            this.gameViewer.SetBinding(DataContextProperty, "SGame");

        }
        void StartNewGame()
        {
            // The game runs on its own thread so the UI thread stays responsive; this field always
            // holds the latest thread.
            this._ServerThread = new System.Threading.Thread(this.game.StartNewGame);
            this._ServerThread.Start();

            this._GameStarted = true;
        }

        private void CurrentInstance_SkeletonsUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
        }

        private void checkBox1_debugmode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.debug != null)
            {
                this.debug.Hide();
                this.debug.Close();

            }
            SensorsHandler.CurrentInstance.Debugmode = false;
        }

        private void checkBox1_debugmode_Checked(object sender, RoutedEventArgs e)
        {
            // A new window is made on every check, replacing any reference to an earlier one.
            this.debug = new DebugWindow();
            this.debug.Show();
            SensorsHandler.CurrentInstance.Debugmode = true;
        }


    }
}
