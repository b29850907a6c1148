using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel to the application server: net.tcp without security, at
    /// net.tcp://{server}/{serviceName}, where server is given as host:port. The
    /// contract requires a session, which net.tcp provides.
    /// </summary>
    public class ServiceWrapper<T>
    {
        ChannelFactory<T> factory;

        public ServiceWrapper(string server, string serviceName)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + "/" + serviceName));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
