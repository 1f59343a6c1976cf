/*
 * Owns the WCF ServiceHost that exposes HostFunctions over TCP. Calls must go CreateService, then
 * StartService, then StopService; each step checks the host's state and logs through
 * SharedCode.Logger instead of throwing on a wrong state or a communication error.
 */
using System;
using System.Linq;
using System.ServiceModel;
using ShooterKinect.Kinect;
using ShooterKinect.UI.Debug;
using ShooterKinect.UI;



namespace ShooterKinect.WCF
{
    public class KinectServiceHandler
    {
        #region Properties

        private ServiceHost _Hostservice;
        public ServiceHost Hostservice
        {
            get { return _Hostservice; }
            set
            {
                if (value != _Hostservice)
                {
                    _Hostservice = value;
                }
            }
        }
        #endregion

        #region Constructors
        public KinectServiceHandler()
        {

        }  
        #endregion

        public void CreateService()
        {
            // A second call logs and keeps the existing host.
            if (Hostservice != null)
            {
                SharedCode.Logger.Error("KinectServiceHandler.CreateService()", "Service already created");
                return;
            }


            Uri baseaddress = new Uri("net.tcp://localhost:8000/ShooterKinect/Service");
            // The host wraps the single object Host.CurrentInstance rather than a service type,
            // which WCF accepts only when the instance context mode is Single, hence the lines
            // below.
            Hostservice = new ServiceHost(Host.CurrentInstance, new Uri[] { baseaddress });
            try
            {
                var mb = new System.ServiceModel.Description.ServiceMetadataBehavior();

                // Reuses the service behavior attribute when present, otherwise adds one, then
                // forces Single mode.
                ServiceBehaviorAttribute serviceAttribute = Hostservice.Description.Behaviors.FirstOrDefault(b => b is ServiceBehaviorAttribute) as ServiceBehaviorAttribute;

                if (serviceAttribute == null)
                {
                    serviceAttribute = new ServiceBehaviorAttribute();
                    Hostservice.Description.Behaviors.Add(serviceAttribute);
                }

                serviceAttribute.InstanceContextMode = InstanceContextMode.Single;

                // The metadata behavior lets the "mex" endpoint publish service metadata.
                Hostservice.Description.Behaviors.Add(mb);
                // Endpoint addresses are relative to the base address; the TCP binding runs with
                // security mode None.
                Hostservice.AddServiceEndpoint(typeof(HostFunctions), new NetTcpBinding(SecurityMode.None), "Host");
                Hostservice.AddServiceEndpoint(typeof(System.ServiceModel.Description.IMetadataExchange), System.ServiceModel.Description.MetadataExchangeBindings.CreateMexTcpBinding(), "mex");

            }
            catch (CommunicationException ce)
            {
                // After Abort the host is Closed, so a following StartService logs the wrong-state
                // message instead of opening.
                SharedCode.Logger.Error("KinectServiceHandler: " + ce.Source, ce.Message);
                Hostservice.Abort();
            }
            catch (Exception ee)
            {
                SharedCode.Logger.Error("KinectServiceHandler: " + ee.Source, ee.Message);
                Hostservice.Abort();
            }
        }

        public void StartService()
        {
            // Requires CreateService to have run first; only a host still in the Created state can
            // be opened.
            if (Hostservice.State == CommunicationState.Created)
            {
                try
                {
                    Hostservice.Open();
                }
                catch (CommunicationException ce)
                {
                    SharedCode.Logger.Error("KinectServiceHandler: " + ce.Source, ce.Message);
                    Hostservice.Abort();
                }
            }
            else
            {
                SharedCode.Logger.Error("KinectServiceHandler.StartService()", "Service status is not correct. Status has to be \"created\". Current status: " + Hostservice.State);
            }
        }

        public void StopService()
        {
            // Only an opened host is closed; a close that fails is logged and the host aborted.
            if (Hostservice.State == CommunicationState.Opened)
            {
                try
                {
                    Hostservice.Close();
                }
                catch (CommunicationException ce)
                {
                    SharedCode.Logger.Error("KinectServiceHandler: " + ce.Source, ce.Message);
                    Hostservice.Abort();
                }
            }
            else
            {
                SharedCode.Logger.Error("KinectServiceHandler.StartService()", "Service status is not correct. Status has to be \"created\". Current status: " + Hostservice.State);
            }
        }
    }
}
