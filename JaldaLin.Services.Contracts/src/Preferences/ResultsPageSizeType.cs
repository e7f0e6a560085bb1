namespace JaldaLin.Services.Contracts.Preferences
{
    /// <summary>
    /// An enumeration that specifies the result pages size that can be configured for user preferences.
    /// </summary>
    public enum ResultsPageSizeType
    {
        /// <summary>
        /// The page size is 50.
        /// </summary>
        Fifty = 50,

        /// <summary>
        /// The page size is 100.
        /// </summary>
        OneHundred = 100,

        /// <summary>
        /// The page size is 200.
        /// </summary>
        TwoHundred = 200
    }
}
