/*
 * Empty type whose Obsolete attribute points callers to DocumentDto instead.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    [Obsolete("Deprecated as of 3.7; use DocumentDto.")]
    public class BatchProcessorDocumentUploadDto
    {
    }
}
