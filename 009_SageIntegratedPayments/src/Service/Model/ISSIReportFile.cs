/*
 * Named, dated report file holding an array of ISSIReport rows.
 */
using System;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface ISSIReportFile
    {
        string Name { get; set; }
        DateTime Date { get; set; }
        ISSIReport[] ReportRows { get; set; }
    }
}
