namespace JaldaLin.Services.Contracts.Preferences
{
    /// <summary>
    /// An enumeration that specifies the type of Email Connection Provider, such as Google (for Gmail)
    /// and Microsoft (for Office 365).
    /// </summary>
    public enum EmailConnectionProviderType
    {
        /// <summary>
        /// The provider type is unknown or undefined.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The email provider is Google, corresponding to Gmail.
        /// </summary>
        Google = 1,

        /// <summary>
        /// The email provider is Microsoft, corresponding to Office 365.
        /// </summary>
        Microsoft = 2
    }
}
