/*
 * Subclasses UserAccountSearchDto without adding members, so it reuses all three of its search
 * fields.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class UserAccountCompanySearchDto : UserAccountSearchDto
    {
    }
}
