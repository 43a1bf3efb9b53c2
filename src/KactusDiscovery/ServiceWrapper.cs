using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel to the back end's service for the contract T. The contract needs a
    /// session, so the binding is net.tcp, without security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel;

        /// <summary>
        /// The endpoint is net.tcp://host:port/ followed by the contract's name.
        /// </summary>
        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
