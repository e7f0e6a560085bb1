/*
 * Groups the client security settings an administrator edits: remember-me, lockout, password rules
 * and expiry, an IP whitelist, and session lengths.
 */
using JaldaLin.Services.Contracts.Security;
using JaldaLin.Services.Contracts.Authentication;

namespace JaldaLin.Services.Contracts.Administration
{
  public class AdminClientSecuritySettingsDto
  {
    public bool EnableRememberMe { get; set; }

    public int AccountLockoutAfterAttempts { get; set; }

    public int ReleaseAccountLockAfterMinutes { get; set; }

    public int PasswordExpiresInDays { get; set; }

    public int PasswordHistoryCount { get; set; }

    public bool PasswordRequiresUpperAndLower { get; set; }

    public bool PasswordRequiresDigit { get; set; }

    public bool PasswordRequiresSpecialCharacter { get; set; }

    public int PasswordMinimumLength { get; set; }

    /// <summary>
    /// Array of address ranges, each an IpAddressRange from the Security contracts.
    /// </summary>
    public IpAddressRange[] IpAddressWhitelist { get; set; }

    /// <summary>
    /// A flag with the same name also sits on ClientConfigurationDto, which is the configuration
    /// sent to clients.
    /// </summary>
    public bool IsUserPasswordResetDisabled { get; set; }

    public int SessionTimeoutMinutes { get; set; }

    public int RememberMeTimeoutDays { get; set; }
  }
}
