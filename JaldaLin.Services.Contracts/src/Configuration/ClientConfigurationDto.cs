/*
 * Base configuration sent to clients: user messages, restriction and password-reset flags, and how
 * often to refresh the configuration.
 */
using System;

namespace JaldaLin.Services.Contracts.Configuration
{
  public class ClientConfigurationDto
  {
    public ClientConfigurationUserMessageDto[] UserMessages { get; set; }

    public bool IsRestricted { get; set; }

    /// <summary>
    /// Marked obsolete in favour of the millisecond integer below, which expresses the same
    /// interval; for example, 30 seconds there is 30000.
    /// </summary>
    [Obsolete("Time spans should not be used in DTOs. Use ConfigurationRefreshIntervalMilliseconds instead")]
    public TimeSpan ConfigurationRefreshInterval { get; set; }

    public int ConfigurationRefreshIntervalMilliseconds { get; set; }

    public bool IsUserPasswordResetDisabled { get; set; }
  }
}
