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
                String madAddress = "";
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                ManagementObjectCollection moc2 = mc.GetInstances();
                foreach (ManagementObject mo in moc2)
                {
                   
                    // Takes the first adapter with IP enabled; on machines with several adapters
                    // the order WMI returns decides which MAC is used.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        madAddress = mo["MacAddress"].ToString();
                        mo.Dispose();
                        break;
                    }
                }

                moc2 = null;
                mc = null;
                return madAddress;



            }
            catch
            {
                // Any WMI failure gives "unknow", never an exception.
                return "unknow";
            }
        }

        public string GetIP()
        {
            System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            // Index 1 is the second address; with only one address this throws
            // IndexOutOfRangeException, and it may be an IPv6 address.
            string sAddr = ipEntry.AddressList[1].ToString();

            return sAddr;
        }
        public ComputerInfo()
        { }
    }
}
