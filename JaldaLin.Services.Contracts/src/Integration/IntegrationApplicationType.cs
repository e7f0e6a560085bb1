/*
 * Enumerates the kinds of external application; Unknown is the zero default.
 */
using System.ComponentModel.DataAnnotations;

namespace JaldaLin.Services.Contracts.Integration
{
  public enum IntegrationApplicationType
  {
    Unknown,
    DocuSign,
    SignNow,
    PandaDoc,
    Jotform
  }
}
