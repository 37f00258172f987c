using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the WCF client channel of contract T on the Kactus application server at host:port.
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(String host, String port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel
        {
            get { return channel; }
        }
    }
}
