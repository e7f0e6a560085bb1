/*
 * One dropdown option, made of its display text and its data value.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class ReportParameterDropdownChoice
    {
        public string DisplayValue { get; set; }

        public string DataValue { get; set; }
    }
}
