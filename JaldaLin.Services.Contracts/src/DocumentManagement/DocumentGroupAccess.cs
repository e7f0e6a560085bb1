namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentGroupAccess
    {
        /// <summary>
        /// A Guid / groupInfo.
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// True indicates the group has been removed from the document,
        /// so if it was participating in the document, it should be removed.
        /// </summary>
        public bool IsRemoved { get; set; }
    }
}
