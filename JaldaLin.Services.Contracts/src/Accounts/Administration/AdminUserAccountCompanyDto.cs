/*
 * Administrative subclass of UserAccountCompanyDto that declares no members of its own.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
    public class AdminUserAccountCompanyDto : UserAccountCompanyDto
    {
    }
}
