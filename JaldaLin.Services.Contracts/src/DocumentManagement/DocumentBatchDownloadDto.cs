namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentBatchDownloadDto
    {
        public bool ConvertToPdf { get; set; }

        public bool MergeToPdf { get; set; }

        public string[] DocumentIds { get; set; }

        /// <summary>
        /// Echoes one of the ids from DocumentBatchDownloadCapabilitiesDto so the follow-up request
        /// refers to the same batch.
        /// </summary>
        public string BatchKey { get; set; }

        /// <summary>
        /// Set whether a user can download a document with digital signatures.
        /// </summary>
        public bool IsDigitalSignaturesAllowed { get; set; }
    }
}
