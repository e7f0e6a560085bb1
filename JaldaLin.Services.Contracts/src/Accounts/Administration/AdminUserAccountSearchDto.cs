/*
 * Subclasses UserAccountSearchDto without adding members, so it keeps the inactive-user flag, name
 * and exact usernames.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
    public class AdminUserAccountSearchDto : UserAccountSearchDto
    {
    }
}
