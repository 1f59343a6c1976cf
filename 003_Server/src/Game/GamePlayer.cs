/*
 * Holds a player's observable state. Id, name, health and the enabled flag raise change
 * notifications. Health is capped at MaxHealth and mirrored as a percentage into the visualizer.
 * The constructor links the player and its Device both ways.
 */
namespace Server.Game
{
    using System.Runtime.Serialization;
    using SharedCode;
    using System.Threading;
    using ShooterKinect;

    [DataContract]
    public class GamePlayer : NotifyObject
    {
        private int _Id;
        private string _Name;
        private double _CurrentHealth;
        private double _MaxHealth;
        private Device  _Device;
        private bool _IsEnabled;
        private PlayerVisualizer _Visualizer;
        private Thread _DeviceThread;
       
        /// <summary>
        /// A null device is allowed and leaves no back link. MaxHealth must be set before
        /// CurrentHealth: the health setter caps at MaxHealth, which would otherwise still be 0, so
        /// 50 would be stored as 0.
        /// </summary>
        public GamePlayer(Device playerDevice)
        {
            Device = playerDevice;
            if (playerDevice != null)
            {
                Device._Player = this;
            }
             
            IsEnabled = false;
            MaxHealth = 110;
            CurrentHealth = 50 ;
        }

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Any change of Id enables the player. Because _Id starts at 0, assigning 0 leaves
                // the player disabled.
                if (value!= _Id)
                {
                    _Id = value;
                    IsEnabled = true; //now place can be found
                    this.NotifyPropertyChanged("Id");
                }
            }
        }
        
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        [DataMember]
        public double CurrentHealth
        {
            get { return _CurrentHealth; }
            set
            {
                if (value != _CurrentHealth)
                {          
                    _CurrentHealth = value;
                    // The cap applies after the change check and only from above: 150 with a
                    // MaxHealth of 110 stores 110, while values below zero are kept.
                    _CurrentHealth = _CurrentHealth > MaxHealth ? MaxHealth  : _CurrentHealth;
                    if (Visualizer  != null)
                    {
                        // The bar value is CurrentHealth as a percentage of MaxHealth; with 110 and
                        // 55 that gives 50.
                        Visualizer.HealthPercentage = CurrentHealth / MaxHealth * 100;
                    }
                    this.NotifyPropertyChanged("CurrentHealth");
                }
            }
        }

        [DataMember]
        public double MaxHealth
        {
            get { return _MaxHealth; }
            set
            {
                // Lowering MaxHealth does not cap CurrentHealth, so the percentage can pass 100:
                // health 50 with a maximum of 40 shows 125.
                if (value != _MaxHealth)
                {
                    _MaxHealth = value;
                    if (Visualizer != null)
                    {
                        Visualizer.HealthPercentage = CurrentHealth / MaxHealth * 100;
                    }
                    this.NotifyPropertyChanged("MaxHealth");
                }
            }
        }
      
        public Device Device
        {
            get { return _Device; }
            set { _Device = value; }
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (value != _IsEnabled)
                {
                    _IsEnabled = value;
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        public PlayerVisualizer Visualizer
        {
            get { return _Visualizer; }
            set
            {
                // Assigning a visualizer does not push the current percentage. The bar changes on
                // the next change to health or to the maximum.
                if (value != _Visualizer)
                {
                    _Visualizer = value;
                    this.NotifyPropertyChanged("Visualizer");
                }
            }
        }

        public Thread DeviceThread
        {
            get { return _DeviceThread; }
            set { _DeviceThread = value; }
        }
    }
}
