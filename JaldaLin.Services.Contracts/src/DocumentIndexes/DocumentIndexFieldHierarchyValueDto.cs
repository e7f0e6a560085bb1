/*
 * Holds one value of a hierarchical index field, along with its hierarchy index and a field count
 * for that index.
 */
namespace JaldaLin.Services.Contracts.DocumentIndexes
{
  public class DocumentIndexFieldHierarchyValueDto
  {
    public int HierarchyIndex { get; set; }

    public string DocumentIndexFieldId { get; set; }

    public object Value { get; set; }

    public int HierarchyIndexFieldCount { get; set; }
  }
}
