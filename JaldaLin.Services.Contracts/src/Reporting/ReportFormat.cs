namespace JaldaLin.Services.Contracts.Reporting
{
    /// <summary>
    /// An enumeration that specifies the format of a report, such as
    /// HTML, PDF, Excel or CSV.
    /// </summary>
    public enum ReportFormat
    {
        /// <summary>
        /// An HTML-format report.
        /// </summary>
        Html = 0,

        /// <summary>
        /// A PDF-format report.
        /// </summary>
        Pdf = 1,

        /// <summary>
        /// An Excel-format report.
        /// </summary>
        Excel = 2,

        /// <summary>
        /// A CSV-format (comma-separated value) report.
        /// </summary>
        Csv = 3
    }
}
