/*
 * Describes one comment on a document: its ids, text, creation time and the user who wrote it.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    using Services.Contracts.Security;

    public class DocumentCommentDto
    {
        public int DocumentId { get; set; }
        public int CommentId { get; set; }
        public string Comment { get; set; }
        public DateTime CreationDate { get; set; }
        public UserDto User { get; set; }
    }
}
