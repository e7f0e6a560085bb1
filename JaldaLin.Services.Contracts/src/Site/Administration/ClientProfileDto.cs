/*
 * Client profile held entirely as strings: company name, website and logo path, plus the
 * administrator's name, email and phone number.
 */
namespace JaldaLin.Services.Contracts.Site.Administration
{
    public class ClientProfileDto
    {
        public string CompanyName { get; set; }

        public string CompanyWebsite { get; set; }

        public string CompanyLogoPath { get; set; }

        public string AdministratorName { get; set; }

        public string AdministratorEmail { get; set; }

        public string AdministratorPhoneNumber { get; set; }
    }
}
