using System;
using System.Text;
using System.Net.NetworkInformation;

namespace NetworkTest
{
    // Estructura para guardar la información en el archivo

    [Serializable()]
    public class maquina
    {
        public string IpAddress; // Dirección IP
        public string nombre; // Nombre
        public bool alerta_sonido; // Alerta de sonido
        public bool alerta_mail;   // Alerta de mail
        public int top;            // posición en el mapa
        public int left;           // posición en el mapa
        public int tipo;           // tipo de maquina
        /// <summary>
        /// This is the wait in milliseconds passed to Ping.Send.
        /// </summary>
        public int timeout = 120;
        public string contenido_mail = "Se perdió enlace con el host <<IP>>, el día <<FECHA>>";

        public maquina() { }
        public maquina(string IpAddress)
        {
            this.IpAddress = IpAddress;
        }
        public maquina(string IpAddress, string PcName)
        {
            this.IpAddress = IpAddress;
            nombre = PcName;
        }

        public string GetRecord()
        {
            string TextoRetorno = IpAddress + "|" + nombre + "|" + alerta_sonido.ToString() + "|" + alerta_mail.ToString() + "|" + top.ToString() + "|" + left.ToString() + "|" + timeout.ToString() + "|" + tipo.ToString() + "|" + contenido_mail.Replace('\r', '~').Replace('\n', '\x1A');
            return TextoRetorno;
        }

        public string GetMailBody()
        {
            string texto;
            texto = contenido_mail;
            texto = texto.Replace("<<IP>>", IpAddress);
            // The date is formatted with the current culture at the moment the body is built.
            texto = texto.Replace("<<FECHA>>", DateTime.Now.ToString());
            return texto;
        }

        public bool SendPing()
        {
            bool responde = false;
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);

            PingReply reply = pingSender.Send(this.IpAddress, this.timeout, buffer, options);
            // Any status other than Success, such as TimedOut, counts as no response. Exceptions
            // thrown by Send, for example for an unresolvable host, reach the caller.
            if (reply.Status == IPStatus.Success)
            {
                responde = true;
            }
            return responde;
        }
        public bool SendPingRetardo()
        {
            bool responde = false;
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            // This is three times the normal wait, so the default 120 ms becomes 360 ms.
            int timeout = this.timeout * 3;

            PingReply reply = pingSender.Send(this.IpAddress, timeout, buffer, options);
            if (reply.Status == IPStatus.Success)
            {
                responde = true;
            }
            return responde;
        }
    }
}
