/*
 * Has the same documents, recipients, subject and bodies as EmailDocumentsAttachmentDto, but adds
 * link settings in place of page numbers: link type, expiry, password and a one-time-access flag.
 */
using System;
using JaldaLin.Services.Contracts.DocumentManagement;

namespace JaldaLin.Services.Contracts.Email
{
    public class EmailDocumentsLinkDto
    {
        public string[] Documents { get; set; }

        public EmailRecipient[] ToRecipients { get; set; }

        public EmailRecipient[] CcRecipients { get; set; }

        public EmailRecipient[] BccRecipients { get; set; }

        public string Subject { get; set; }

        public string BodyPlainText { get; set; }

        public string BodyHtml { get; set; }

        public DocumentLinkType LinkType { get; set; }

        /// <summary>
        /// Nullable, so a link may be sent without an expiration date.
        /// </summary>
        public DateTimeOffset? ExpirationDate { get; set; }

        /// <summary>
        /// Plain string; nothing in this type encrypts it.
        /// </summary>
        public string Password { get; set; }

        public bool IsLimitedToOneTimeAccess { get; set; }

        public bool IsDocumentConvertedToPdf { get; set; }
    }
}
