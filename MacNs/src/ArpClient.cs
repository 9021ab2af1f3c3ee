/*
 * Resolves an IPv4 address string to the hardware address that the Windows SendARP call reports.
 * It returns a name made of "MAC" followed by each byte as two uppercase hex digits.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace MacNs
{
    public class ArpClient
    {
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(int DestIP, int SrcIP, byte[] pMacAddr, ref uint PhyAddrLen);

        public static string IpToMacName(string IpAddress)
        {
            byte[] lOutData = new byte[6];
            uint lOutDataLength = (uint)lOutData.Length;
            if (SendARP((int)IPAddress.Parse(IpAddress).Address, 0, lOutData, ref lOutDataLength) != 0)
                throw new InvalidOperationException("SendARP failed.");

            // Uses the length that SendARP wrote back, so a six-byte reply gives twelve hex
            // digits.
            string[] lMacSegments = new string[lOutDataLength];
            for (int i = 0; i < lOutDataLength; i++)
            {
                lMacSegments[i] = lOutData[i].ToString("X2");
            }
            return "MAC" + string.Concat(lMacSegments);
        }
    }
}
