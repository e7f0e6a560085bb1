/*
 * Request to email documents as attachments. It holds recipient arrays for to, cc and bcc, a
 * subject, plain-text and HTML bodies, a PDF conversion flag and an array of page numbers.
 */
namespace JaldaLin.Services.Contracts.Email
{
    public class EmailDocumentsAttachmentDto
    {
        public string[] Documents { get; set; }

        public EmailRecipient[] ToRecipients { get; set; }

        public EmailRecipient[] CcRecipients { get; set; }

        public EmailRecipient[] BccRecipients { get; set; }

        public string Subject { get; set; }

        public string BodyPlainText { get; set; }

        public string BodyHtml { get; set; }

        public bool IsDocumentConvertedToPdf { get; set; }

        public int[] Pages { get; set; }
    }
}
