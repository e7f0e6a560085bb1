/*
 * Numbers entity kinds from None, which is zero, up to TransientFile at 13.
 */
namespace JaldaLin.Services.Contracts.Logging
{
	public enum LogEventEntityType
	{
		None = 0,
		User = 1,
		Group = 2,
		Document = 3,
		DocumentState = 4,
		/// <summary>
		/// The numbering skips 5, so no name maps to that code.
		/// </summary>
		DocumentLink = 6,
		DocumentRetentionPolicy = 7,
		DocumentIndex = 8,
		DocumentIndexValue = 9,
		BarcodeDataSet = 10,
		ClientSettings = 11,
		ClientGeneral = 12,
		TransientFile = 13
	}
}
