/*
 * Used by the version and finalize DTOs; NotSet is the zero default.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public enum DocumentSpecificAccessInheritanceMethod
  {
    NotSet,
    Migrate,
    Leave
  }
}
