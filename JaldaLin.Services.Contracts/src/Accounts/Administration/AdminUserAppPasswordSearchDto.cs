/*
 * Extends the app password search with a target account and a flag that includes system-reserved
 * entries.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.Preferences;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.Accounts.Administration
{
  public class AdminUserAppPasswordSearchDto : UserAppPasswordSearchDto
  {
    public string AccountId { get; set; }
    public bool IncludeSystemReserved { get; set; }
  }
}
