namespace JaldaLin.Services.Contracts.Accounts
{
    /// <summary>
    /// Adds no members to UserAccountDto.
    /// </summary>
    public class UserAccountCompanyDto : UserAccountDto
    {
    }
}
