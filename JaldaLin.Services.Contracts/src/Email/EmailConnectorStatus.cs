/*
 * Connector states ordered from Unknown, the zero default, to Authenticated.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JaldaLin.Services.Contracts.Email
{
  public enum EmailConnectorStatus
  {
    Unknown,
    NotCreated,
    NotAuthenticated,
    Authenticated
  }
}
