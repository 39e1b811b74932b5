// Stand-in for the Xam.Plugin.Connectivity package (not served by any registry here). The connection is read
// from this machine's network interfaces (loopback counts: the shop server runs on it here); the setting
// SELLEREL_CONNECTIVITY=none reports the network down, as a phone without signal would.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Abstractions.IConnectivity Current { get; } = new MachineConnectivity();

        class MachineConnectivity : Abstractions.IConnectivity
        {
            public bool IsConnected
            {
                get
                {
                    if (string.Equals(Environment.GetEnvironmentVariable("SELLEREL_CONNECTIVITY"), "none", StringComparison.OrdinalIgnoreCase))
                        return false;
                    return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                        || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
                }
            }
        }
    }
}
