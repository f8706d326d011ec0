namespace Branetor.Common
{
    #region Using Directives
    using System;
    using System.Net.Sockets;
    using System.Text;
    #endregion

    /// <summary>
    /// Class SilverlightPolicyConnection.
    /// </summary>
    public class SilverlightPolicyConnection
    {
        #region Private members

        /// <summary>
        /// The request a Silverlight client sends before it receives the policy
        /// </summary>
        private const string PolicyRequest = "<policy-file-request/>";
        /// <summary>
        /// The client socket
        /// </summary>
        private Socket m_connection;
        /// <summary>
        /// The policy
        /// </summary>
        private byte[] m_policy;
        /// <summary>
        /// The received request
        /// </summary>
        private byte[] m_buffer;
        /// <summary>
        /// The number of bytes received
        /// </summary>
        private int m_received;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SilverlightPolicyConnection"/> class.
        /// </summary>
        /// <param name="client">The client socket.</param>
        /// <param name="policy">The policy.</param>
        public SilverlightPolicyConnection(Socket client, byte[] policy)
        {
            this.m_connection = client;
            this.m_policy = policy;
            this.m_buffer = new byte[PolicyRequest.Length];
            try
            {
                // The request is received asynchronously, so the server's accept loop goes on.
                this.m_connection.BeginReceive(this.m_buffer, 0, this.m_buffer.Length, SocketFlags.None, OnReceive, null);
            }
            catch (SocketException)
            {
                this.m_connection.Close();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called when [receive].
        /// </summary>
        /// <param name="res">The asynchronous result.</param>
        protected void OnReceive(IAsyncResult res)
        {
            try
            {
                int received = this.m_connection.EndReceive(res);
                this.m_received += received;
                // The request may arrive in parts; receiving goes on until it is complete or the
                // client stops sending.
                if (received > 0 && this.m_received < this.m_buffer.Length)
                {
                    this.m_connection.BeginReceive(this.m_buffer, this.m_received, this.m_buffer.Length - this.m_received, SocketFlags.None, OnReceive, null);
                    return;
                }

                // Only the exact request is answered with the policy.
                if (Encoding.UTF8.GetString(this.m_buffer, 0, this.m_received) == PolicyRequest)
                {
                    this.m_connection.Send(this.m_policy);
                }
            }
            catch (SocketException)
            {
            }
            this.m_connection.Close();
        }
        #endregion
    }
}
