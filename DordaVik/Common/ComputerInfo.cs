/*
 * Reads two host identifiers: the MAC address of the first IP-enabled adapter through WMI, and the
 * first IPv4 address found by resolving the machine's own host name.
 */
using System;
using System.Management;
using System.Net;

namespace DordaVik.Common
{
    class ComputerInfo
    {
        public string GetMAC()
        {
            try
            {
                String macAddress = "";
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                ManagementObjectCollection moc2 = mc.GetInstances();
                foreach (ManagementObject mo in moc2)
                {
                   
                    // Adapters come in WMI enumeration order and the first IP-enabled one wins.
                    // With none, the empty string is returned, and any exception yields "unknow".
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        macAddress = mo["MacAddress"].ToString();
                        mo.Dispose();
                        break;
                    }
                }

                moc2 = null;
                mc = null;
                return macAddress;



            }
            catch
            {
                return "unknow";
            }
        }

        public string GetIP()
        {
            // No error handling here: DNS failures propagate, and a host with no IPv4 address
            // makes Array.Find return null, so ToString throws.
            System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            // Takes the first IPv4 address of the host.
            return Array.Find(ipEntry.AddressList, a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToString();
        }
        public ComputerInfo()
        { }
    }
}
