/*
 * Wraps one index field value, typed as object so any kind of value fits.
 */
namespace JaldaLin.Services.Contracts.DocumentIndexes
{
  public class DocumentIndexFieldTextValueDto
  {
    public object Value { get; set; }
  }
}
