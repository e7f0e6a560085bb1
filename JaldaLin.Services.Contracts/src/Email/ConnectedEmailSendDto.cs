/*
 * Outgoing email whose To, CC and BCC fields are each a single string rather than a list, plus
 * subject, body and an array of document attachment strings.
 */
namespace JaldaLin.Services.Contracts.Email
{
    public class ConnectedEmailSendDto
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string CC { get; set; }

        public string BCC { get; set; }

        public string[] DocumentAttachments { get; set; }
    }
}
