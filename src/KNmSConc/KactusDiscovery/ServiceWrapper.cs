using System.ServiceModel;

namespace KactusDiscovery
{
    ///<summary>
    ///Abre el canal WCF hacia el servicio del contrato T en el servidor de aplicaciones
    ///</summary>
    public class ServiceWrapper<T>
    {
        private readonly T channel;

        ///<summary>
        ///Abre un canal con sesion a net.tcp://host:puerto/servicio, donde el servicio es el
        ///nombre del contrato sin su I inicial
        ///</summary>
        ///<param name="pStHost">Host del servidor de aplicaciones</param>
        ///<param name="pStPuerto">Puerto TCP del servidor de aplicaciones</param>
        public ServiceWrapper(string pStHost, string pStPuerto)
        {
            // The first character is dropped from the contract name: IKNmSConcWCF gives
            // KNmSConcWCF.
            string servicio = typeof(T).Name.Substring(1);
            // SecurityMode.None must match the binding the host listens with.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + pStHost + ":" + pStPuerto + "/" + servicio));
            // The channel is opened here, so an unreachable server fails in the constructor.
            channel = factory.CreateChannel();
            ((IClientChannel)channel).Open();
        }

        ///<summary>
        ///Canal abierto al servicio
        ///</summary>
        public T Channel
        {
            get { return channel; }
        }
    }
}
