/*
 * Holds an address range as two strings; ToString gives "start-end", or only the start when the
 * two are equal.
 */
using System;

namespace JaldaLin.Services.Contracts.Security
{
    public class IpAddressRange
    {
        public string StartIpAddress { get; set; }
        public string EndIpAddress { get; set; }

        public override string ToString()
        {
            // Uses ordinal comparison. When both ends are null they count as equal and the result
            // is empty; when only the end is null, a start A gives "A-".
            if (!string.Equals(StartIpAddress, EndIpAddress, StringComparison.Ordinal))
            {
                return StartIpAddress + "-" + EndIpAddress;
            }
            return StartIpAddress ?? "";
        }
    }
}
