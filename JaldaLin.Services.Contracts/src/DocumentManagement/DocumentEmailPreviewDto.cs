/*
 * Describes an email for preview. The sender and the To and Cc lists are EmailAddressDto pairs of
 * address and display name. It also holds the subject, body, attachment file names and a nullable
 * sent time that may stay unset.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class EmailAddressDto
    {
        public string Address { get; set; }

        public string DisplayName { get; set; }
    }

    public class DocumentEmailPreviewDto
    {
        public EmailAddressDto From { get; set; }

        public EmailAddressDto[] To { get; set; }

        public EmailAddressDto[] Cc { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string[] AttachmentFileNames { get; set; }

        public DateTimeOffset? SentDate { get; set; }
    }
}
