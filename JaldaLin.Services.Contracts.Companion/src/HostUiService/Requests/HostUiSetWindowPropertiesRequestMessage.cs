/*
 * A request that mirrors the window properties notification, with every field nullable. An unset
 * field reads as null, so it can be told apart from false or zero. The notification's non-nullable
 * fields cannot make that distinction.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostUiService.Requests
{
	public class HostUiSetWindowPropertiesRequestMessage : RequestMessage
	{
		public bool? IsVisible { get; set; }
		
		public bool? HasFocus { get; set; }

		public bool? IsMaximized { get; set; }
		
		public bool? IsMinimized { get; set; }
		
		public int? LocationLeft { get; set; }
		
		public int? LocationTop { get; set; }
		
		public int? SizeWidth { get; set; }
		
		public int? SizeHeight { get; set; }

		public int? MinSizeWidth { get; set; }
		
		public int? MinSizeHeight { get; set; }
		
		public int? MaxSizeWidth { get; set; }
		
		public int? MaxSizeHeight { get; set; }
	}
}
