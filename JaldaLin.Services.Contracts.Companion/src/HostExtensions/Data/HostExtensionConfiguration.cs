/*
 * Plain data: a display text and a target folder path, both strings.
 */
namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Data
{
	public class HostExtensionConfiguration
	{
		public string DisplayText { get; set; }
		
		public string TargetFolderPath { get; set; }
	}
}
