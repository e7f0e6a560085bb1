/*
 * Obsolete set of file-upload feature flags; any use compiles with a warning that points to
 * ClientSiteSettingsDto.
 */
using System;

namespace JaldaLin.Services.Contracts.Configuration
{
  [Obsolete("Use ClientSiteSettingsDto instead")]
  public class ClientSiteCapabilitiesDto
  {
    public bool IsFileUploadBatchProcessingEnabled { get; set; }

    public bool IsFileUploadBarcodeProcessingEnabled { get; set; }

    public bool IsFileUploadDropboxEnabled { get; set; }
  }
}
