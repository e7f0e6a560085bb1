namespace JaldaLin.Services.Contracts.Reporting
{
    public class ReportParameter
    {
        //
        //READ THIS BEFORE MODIFYING PROPERTIES IN THIS CLASS
        //We are using this class as an interface to funnel report paramter values to an SSRS server
        //Therefore, make no changes to the names or property types as they must match the SSRS server
        //
        public string Name { get; set; }

        public string Prompt { get; set; }

        public string ParameterType { get; set; }

        public string DefaultValue { get; set; }

        public bool Optional { get; set; }

        public bool AllowBlank { get; set; }

        public bool Nullable { get; set; }

        public bool IsDropDown { get; set; }

        /// <summary>
        /// Only meaningful when IsDropDown is true.
        /// </summary>
        public ReportParameterDropdownChoice[] Choices { get; set; }
    }
}
