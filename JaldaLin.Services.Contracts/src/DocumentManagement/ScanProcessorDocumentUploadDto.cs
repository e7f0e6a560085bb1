/*
 * Empty type marked obsolete; any use compiles with a warning, not an error.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  [Obsolete("Deprecated as of 3.7; use DocumentDto.", false)]
  public class ScanProcessorDocumentUploadDto
  {
  }
}
