using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://ShooterKinect.WCF", ConfigurationName="HostFunctions")]
public interface HostFunctions
{
    
    [System.ServiceModel.OperationContractAttribute(Action="http://ShooterKinect.WCF/HostFunctions/RegisterClient", ReplyAction="http://ShooterKinect.WCF/HostFunctions/RegisterClientResponse")]
    int RegisterClient();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://ShooterKinect.WCF/HostFunctions/SendSkeletons", ReplyAction="http://ShooterKinect.WCF/HostFunctions/SendSkeletonsResponse")]
    void SendSkeletons(int clientid, Microsoft.Kinect.Skeleton[] skeletonswithposition);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public interface HostFunctionsChannel : HostFunctions, System.ServiceModel.IClientChannel
{
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public partial class HostFunctionsClient : System.ServiceModel.ClientBase<HostFunctions>, HostFunctions
{
    
    public HostFunctionsClient()
    {
    }
    
    public HostFunctionsClient(string endpointConfigurationName) : 
            base(endpointConfigurationName)
    {
    }
    
    public HostFunctionsClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }
    
    public HostFunctionsClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }
    
    public HostFunctionsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress)
    {
    }
    
    public int RegisterClient()
    {
        return base.Channel.RegisterClient();
    }
    
    public void SendSkeletons(int clientid, Microsoft.Kinect.Skeleton[] skeletonswithposition)
    {
        base.Channel.SendSkeletons(clientid, skeletonswithposition);
    }
}
