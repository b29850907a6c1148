using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel to the application server: net.tcp without security, at
    /// net.tcp://{valueA}/{valueB}, where valueA is the server as host:port and valueB the
    /// service's name. The contract requires a session, which net.tcp provides.
    /// </summary>
    public class ServiceWrapper<T>
    {
        ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
