namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentBatchDownloadCapabilitiesDto
    {

        /// <summary>
        /// Represents whether or not all the documents in the batch are PDFs
        /// </summary>
        public bool IsAllDocumentsPdf { get; set; }

        /// <summary>
        /// Represents whether or not all the documents in the batch can be converted into PDFs
        /// It is possible that not all the documents in the batch are alrady pdfs, but all can be converted
        /// </summary>
        public bool IsAllDocumentsConvertable { get; set; }

        /// <summary>
        /// This represents whether or not a user's document is digitally signed
        /// </summary>
        public string[] DocumentSelectionsWithSignatures { get; set; }

        /// <summary>
        /// Need to pass documentBatchIds through once we have returned that the client needs to take action 
        /// for the batch
        /// </summary>
        public string[] DocumentBatchIds { get; set; }
    }
}
