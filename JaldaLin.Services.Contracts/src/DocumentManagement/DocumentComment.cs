/*
 * One comment on a document, with integer document and comment ids, the comment text, its creation
 * time and an AccountDto.
 */
using JaldaLin.Services.Contracts.Accounts;
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentComment
    {
        public int DocumentId { get; set; }

        public int CommentId { get; set; }

        public string Comment { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        public AccountDto Account { get; set; }
    }
}
