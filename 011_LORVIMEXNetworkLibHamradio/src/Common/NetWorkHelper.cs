using System;
using System.Net.Sockets;

namespace LORVIMEX.NetworkLib.Hamradio.Common
{
    public static class NetWorkHelper
    {
        private const int TimeoutMs = 3000;

        /// <summary>
        /// True when a TCP connection to host:port opens within a few seconds.
        /// </summary>
        public static bool IsNetworkPortOpen(string host, int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    IAsyncResult result = client.BeginConnect(host, port, null, null);
                    if (!result.AsyncWaitHandle.WaitOne(TimeoutMs))
                    {
                        return false;
                    }
                    client.EndConnect(result);
                    return client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
