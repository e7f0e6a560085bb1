namespace JaldaLin.Services.Contracts.Accounts
{
    /// <summary>
    /// User account view that the admin user view extends.
    /// </summary>
    public class UserAccountDto
    {
    }
}
