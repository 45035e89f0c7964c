/*
 * Reports internet reachability by first checking whether any network interface is available, then
 * pinging a fixed host with a two-second timeout. Only a successful reply returns true.
 */
namespace Norbezo.Utils
{
    using System;
    using System.Net.NetworkInformation;

    public static class Common
    {
        #region Public Methods and Operators

        public static bool CheckForInternetConnection()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            const string HOST = "8.8.8.8";

            using var pingSender = new Ping();

            try
            {
                PingReply reply = pingSender.Send(HOST, 2000);
                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Send are written to the console and then reported as no
                // connection.
                Console.WriteLine(@"Réseau indisponible " + ex);
            }

            return false;
        }

        #endregion
    }
}
