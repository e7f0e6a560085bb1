/// <summary>
/// Names one column to sort by and whether that sort runs descending.
/// </summary>
public class DefaultSortDescription
{
    public string ColumnName { get; set; }

    public bool Descending { get; set; }
}
