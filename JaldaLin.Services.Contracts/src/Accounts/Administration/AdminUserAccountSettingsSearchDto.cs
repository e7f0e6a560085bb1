/*
 * Reuses the fields of AdminUserAccountSearchDto unchanged and declares no members of its own.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
    public class AdminUserAccountSettingsSearchDto : AdminUserAccountSearchDto
    {
    }
}
