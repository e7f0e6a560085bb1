namespace JaldaLin.Services.Contracts.DocumentManagement
{
  /// <summary>
  /// These numbers are stored or sent, so do not renumber them.
  /// </summary>
  public enum DocumentStateTransitionType
  {
    Unknown = 0,
    Blocked = 1, // The state Transition may not be performed
    Direct = 2, // State transition without the need for processing
    BarcodeScanning = 3, // State transition wiht barcode scanning
    DocumentIntelligence = 4, // Either a classification or extraction
    DirectEditAndSplit = 5 // Editing or splitting only
  }
}
