/*
 * Describes an allow or deny rule for one IP address or a start-to-end range.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class IpAddressesDto
    {
        public int IpAddressId { get; set; }
        public string StartIpAddress { get; set; }
        public string EndIpAddress { get; set; }
        public bool Allow { get; set; }

        public override string ToString()
        {
            string ipAddressString;
            string allowDescription = Allow ? "Allow" : "Deny";

            if (string.IsNullOrEmpty(EndIpAddress))
            {
                ipAddressString = string.Format("{0} {1}", allowDescription, StartIpAddress);
            }
            else
            {
                ipAddressString = string.Format("{0} {1}-{2}", allowDescription, StartIpAddress, EndIpAddress);
            }

            return ipAddressString;
        }
    }
}
