/*
 * Represents the local computer as an IODSDevice, reporting a fixed name and an IP address found
 * by resolving its own host name, with no credentials and no status page by default.
 */
using System.Net;

namespace ALTEREL.ODSDevices
{
    public class LocalPC : IODSDevice
    {
        private string _StatusPageURL;
        private bool _HasStatusURL;

        public string StatusPageURL
        {
            get
            {
                return _StatusPageURL;
            }
            set
            {
                _StatusPageURL = value;
            }
        }

        public bool HasStatusURL
        {
            get
            {
                return _HasStatusURL;
            }
            set
            {
                _HasStatusURL = value;
            }
        }
        /// <summary>
        /// These credential properties always return an empty string, and their setters discard the
        /// value.
        /// </summary>
        public string Username { get { return ""; } set { } }
        public string Password { get { return ""; } set { } }
        public string Domain { get { return ""; } set { } }


        public LocalPC()
        {
            // A new instance starts with no status page URL.
            this.HasStatusURL = false;
        }
     

        public string Name()
        {
            return "Local PC";
        }

        public string CurrentIP()
        {
            string hostname = System.Net.Dns.GetHostName();
            string ipString="0.0.0.0";

            IPHostEntry host = Dns.GetHostByName(hostname);

            IPAddress[] ips = host.AddressList;

            for (int i = 0; i < ips.Length; i++)
            {
                if (!IPAddress.IsLoopback(ips[i]))
                {
                    ipString = ips[i].ToString();
                }
            }

            return ipString;
        }
    }
}
