using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the WCF client channel of contract T on the Kactus application server valueA (host), port valueB.
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(String valueA, String valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel
        {
            get { return channel; }
        }
    }
}
