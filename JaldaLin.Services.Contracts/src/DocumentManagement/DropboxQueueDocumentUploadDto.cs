/*
 * Empty type marked obsolete with the error flag false, so any use compiles with a warning, not an
 * error.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  [Obsolete("Deprecated as of 3.7; use DocumentDto.", false)]
  public class DropboxQueueDocumentUploadDto
  {
  }
}
