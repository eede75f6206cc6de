using System.Net.NetworkInformation;

namespace Ixtetor.Common.Utility;

public static class MachineUtils
{
    /// <summary>
    /// The MAC address of the first working non-loopback interface, as text; empty where there is
    /// none.
    /// </summary>
    public static string GetDefaultMacAddress()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString())
            .FirstOrDefault(a => a.Length > 0) ?? string.Empty;
    }
}
