/*
 * Abstract base describing an available report: its id, name, description, ReportAreaType area and
 * a creation time held as DateTime without an offset.
 */
using System;

namespace JaldaLin.Services.Contracts.Reporting
{
    public abstract class BaseAvailableReportDto
    {
        public string ReportId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public ReportAreaType ReportArea { get; set; }

        public DateTime CreationDate { get; set; }
    }
}
