/*
 * Carries a client's company details, administrator contact, login lockout and password rules, and
 * a default sort order as plain settable properties; nothing here checks the values, so ranges
 * such as a zero or negative attempt count are left to whatever code reads them.
 */
namespace JaldaLin.Services.Contracts.Administration
{
    public class ClientInformationDto
    {
        public string CompanyName { get; set; }
        public string CompanyWebsite { get; set; }
        public string CompanyLogo { get; set; }

        public string AdministratorName { get; set; }
        public string AdministratorEmail { get; set; }
        public string AdministratorPhoneNumber { get; set; }

        // Login Security
        public bool DisableRememberMe { get; set; }
        public int AttemptsForLockout { get; set; }
        public int ReleaseLockoutMinutes { get; set; }

        // Password Security
        public int PasswordExpirationDays { get; set; }
        public int CheckPasswordHistoryCount { get; set; }
        public bool RequireUpperAndLower { get; set; }
        public bool RequireDigit { get; set; }
        public bool RequireSpecialCharacter { get; set; }
        public int MinimumPasswordLength { get; set; }

        public DefaultSortDescription[] DefaultSort { get; set; }
    }
}
