using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal de sesión WCF hacia el servidor de aplicaciones.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="direccion">Dirección del endpoint del servidor.</param>
        /// <param name="nombreEndpoint">Nombre del endpoint cliente en la configuración del programa que llama.</param>
        public ServiceWrapper(string direccion, string nombreEndpoint)
        {
            // The binding comes from the caller's configuration entry named nombreEndpoint. Only
            // the address is taken from direccion.
            Channel = new ChannelFactory<T>(nombreEndpoint, new EndpointAddress(direccion)).CreateChannel();
        }
    }
}
