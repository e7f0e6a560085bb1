namespace JaldaLin.Services.Contracts.Logging
{
	/// <summary>
	/// An enumeration that reflects the complete list of application log event
	/// types in theory. The actual generated application log event types are
	/// a subset of these values.
	/// </summary>
	public enum LogEventType
	{
		/// <summary>
		/// Zero is the default, so an unset event type reads as None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Low values are generic actions that apply to any entity kind.
		/// </summary>
		CommonCreated = 1,
		CommonViewed = 2,
		CommonModified = 3,
		CommonDeleted = 4,

		/// <summary>
		/// Each hundred range groups one area: 100s user, 200s group, 300s document, 400s document
		/// state.
		/// </summary>
		UserLoggedInUsingBasicAuth = 100,
		UserLoggedInUsingToken = 101,
		UserLoggedInUsingExternalAuth = 102,
		UserLoggedOut = 110,
		UserPasswordChanged = 111,
		UserPasswordResetRequested = 112,
		UserPasswordReset = 113,
		UserPasswordForcedToExpire = 114,
		UserGroupMembershipAdded = 115,
		UserSettingsUpdated = 116,
		UserCompanyUpdated = 117,	
		UserGlobalAccessRightsUpdated = 118,

		GroupGlobalAccessRightsUpdated = 200,

		DocumentCreatedAsVersionByFileUpdate = 300,
		DocumentCreatedAsVersionByContentManipulation = 301,
		DocumentSecuritySet = 302,
		DocumentEmailedAsAttachment = 303,
		DocumentEmailedAsLink = 304,
		DocumentTransitioned = 305,
		DocumentDownloaded = 306,

		DocumentStateSecuritySet = 400,

		/// <summary>
		/// Document link events take the 700 range and index value events the 900 range.
		/// </summary>
		DocumentLinkMigrated = 700,

		DocumentIndexValueRenamed = 900
	}
}
