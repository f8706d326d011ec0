namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    #endregion

    /// <summary>
    /// Class SilverlightPolicyServer.
    /// </summary>
    public class SilverlightPolicyServer
    {
        #region Private members

        /// <summary>
        /// The port
        /// </summary>
        private const int port = 943;
        /// <summary>
        /// The listener
        /// </summary>
        private Socket m_listener;
        /// <summary>
        /// The policy
        /// </summary>
        private byte[] m_policy;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SilverlightPolicyServer"/> class.
        /// </summary>
        public SilverlightPolicyServer()
        {
            // The default policy allows any domain to open sockets on ports 4502 to 4532, so Open
            // works without Load.
            this.Parse("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
                       "<access-policy>\r\n" +
                       "\t<cross-domain-access>\r\n" +
                       "\t\t<policy>\r\n" +
                       "\t\t\t<allow-from http-request-headers=\"*\">\r\n" +
                       "\t\t\t\t<domain uri=\"*\"/>\r\n" +
                       "\t\t\t</allow-from>\r\n" +
                       "\t\t\t<grant-to>\r\n" +
                       "\t\t\t\t<resource path=\"/\" include-subpaths=\"true\"/>\r\n" +
                       "\t\t\t\t<socket-resource port=\"4502-4532\" protocol=\"tcp\" />\r\n" +
                       "\t\t\t</grant-to>\r\n" +
                       "\t\t</policy>\r\n" +
                       "\t</cross-domain-access>\r\n" +
                       "</access-policy>"
                       );
        }
        #endregion

        #region Properties

        #endregion

        #region Methods

        /// <summary>
        /// Loads the specified policy file.
        /// </summary>
        /// <param name="policyFile">The policy file.</param>
        public void Load(string policyFile)
        {
            // Loading replaces the default policy; the bytes are sent exactly as in the file.
            using (FileStream fs = new FileStream(policyFile, FileMode.Open))
            {
                this.m_policy = new Byte[fs.Length];
                // A single Read may return fewer bytes than requested, leaving the tail of the
                // buffer zero.
                fs.Read(this.m_policy, 0, this.m_policy.Length);
            }
        }

        /// <summary>
        /// Parses the specified policy content.
        /// </summary>
        /// <param name="policyContent">Content of the policy.</param>
        public void Parse(string policyContent)
        {
            // Encoded without a BOM, as GetBytes adds no preamble.
            this.m_policy = System.Text.Encoding.UTF8.GetBytes(policyContent);
        }
        #endregion

        #region Open, Close

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            // Null only after Load or Parse was given nothing, since the constructor always sets a
            // default.
            if (this.m_policy == null)
            {
                throw new ArgumentNullException("m_policy", "Load policy file before calling Open() method.");
            }

            m_listener = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
            // Clearing IPv6Only makes the one socket accept IPv4 clients as mapped addresses as
            // well.
            m_listener.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, 0);
            // Port 943 is where Silverlight clients ask for the socket policy; binding fails if
            // another process holds it.
            m_listener.Bind(new IPEndPoint(IPAddress.IPv6Any, port));
            m_listener.Listen(10);
            // Only one accept is pending at a time; each callback starts the next.
            m_listener.BeginAccept(OnConnection, null);
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            if (m_listener != null)
            {
                m_listener.Close();
            }
        }

        /// <summary>
        /// Called when [connection].
        /// </summary>
        /// <param name="res">The asynchronous result.</param>
        protected void OnConnection(IAsyncResult res)
        {
            Socket clientSocket = null;
            try
            {
                // Close makes the pending accept complete with an exception, which ends the accept
                // loop.
                clientSocket = m_listener.EndAccept(res);
            }
            catch (SocketException)
            {
                // Returning without BeginAccept stops accepting, so any socket error on accept
                // ends the server.
                return;
            }
            catch (ObjectDisposedException)
            {
                // On Close the accept completes on the disposed listener; returning ends the loop.
                return;
            }

            // The connection object is not kept here; it is responsible for answering and closing
            // the client socket.
            new SilverlightPolicyConnection(clientSocket, m_policy);
            // The next accept starts only after the connection object is created, so a throwing
            // constructor ends the loop.
            m_listener.BeginAccept(OnConnection, null);
        }
        #endregion
    }
}
