/*
 * Ascending is zero, so an unset direction sorts ascending.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.General;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.General
{
  public enum SortDirection
  {
    Ascending,
    Descending
  }
}
