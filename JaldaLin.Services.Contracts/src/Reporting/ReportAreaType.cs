namespace JaldaLin.Services.Contracts.Reporting
{
    /// <summary>
    /// An enumeration that specifies whether a particular report is for the
    /// client site, or for the shared site. Most of the reports will be client
    /// site reports, based on client site data. But there may also be advanced
    /// reporting features that allow a site administrator for the shared site
    /// to run reports about client site data.
    /// </summary>
    public enum ReportAreaType
    {
        /// <summary>
        /// The report is to be run on a client site database.
        /// </summary>
        Client = 0,

        /// <summary>
        /// The report is to be run on the shared site database.
        /// </summary>
        Shared = 1
    }
}
