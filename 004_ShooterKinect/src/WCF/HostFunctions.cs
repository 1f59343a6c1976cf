/*
 * WCF contract for remote sensor clients: RegisterClient returns an int id, and SendSkeletons
 * delivers a client's skeletons together with that id.
 */
using System.ServiceModel;
using Microsoft.Kinect;
using ShooterKinect.Kinect;
using ShooterKinect.UI;


namespace ShooterKinect.WCF
{
    [ServiceContract(Namespace = "http://ShooterKinect.WCF")]
    public interface HostFunctions
    {
        [OperationContract()]
        int RegisterClient();

        [OperationContract()]
        void SendSkeletons(int clientid, Microsoft.Kinect.Skeleton[] skeletonswithposition);
    }
}
