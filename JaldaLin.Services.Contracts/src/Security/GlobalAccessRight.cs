namespace JaldaLin.Services.Contracts.Security
{
    /// <summary>
    /// This enumeration defines the fixed list of system access
    /// rights that can be granted to user groups. They control
    /// what a user can do in the Admin tab of the JaldaLin
    /// desktop or web client, and also determine what reports the
    /// user can view within the Reports tab.
    /// The SystemAccessRights section of a client's settings needs
    /// to map numeric bit numbers and human readable user-friendly
    /// access right names to the numeric enumeration values provided
    /// below. For example:
    /// 
    ///   ReportAdmin=6
    ///   UserAdmin=7
    ///   ViewUserReports=12
    /// 
    /// In addition, localized values for these access right names can
    /// be mapped in the resource file for a translation of the client
    /// program:
    /// 
    ///   6=Administer Reports
    ///   7=Administer Users
    ///   12=View Reports
    /// </summary>
    public enum GlobalAccessRight : int
    {
        /// <summary>
        /// Users can configure and run reports.
        /// </summary>
        ReportAdmin = 6,

        /// <summary>
        /// Users can configure other users, access rights and groups.
        /// </summary>
        UserAdmin = 7,

        /// <summary>
        /// Users can view some (all) reports.
        /// </summary>
        ViewUserReports = 12,

        /// <summary>
        /// Users can configure clients.
        /// </summary>
        SiteAdmin = 23,

        /// <summary>
        /// Users can configure which document states will be shown
        /// in the default workflow visibility for definition. Users
        /// with this access right will also be able to handle
        /// documents whose states are not yet final in workflow.
        /// </summary>
        DocumentStateAdmin = 24,

        /// <summary>
        /// Users can access name and email information about any
        /// user for the client. This allows all users to fetch
        /// basic user information about other users via the Web
        /// API if appropriate, or desktop client, etc., so it
        /// is off by default and must be explicitly granted.
        /// </summary>
        AccessBasicUserGroupInfo = 25,

        /// <summary>
        /// Users can manage index definitions and values for
        /// the client.
        /// </summary>
        IndexAdmin = 26
    }
}
