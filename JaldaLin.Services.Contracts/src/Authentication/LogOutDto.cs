namespace JaldaLin.Services.Contracts.Authentication
{
    /// <summary>
    /// Empty request body for logout.
    /// </summary>
    public class LogOutDto
    {
        // No data required for logout
    }
}
