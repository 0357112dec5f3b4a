/*
 * Maps an export type to a new generator: CSV text, binary XLS or XLSX.
 */
using ZaldaTix.Shared.API.Services.Interfaces;
using System;

namespace ZaldaTix.Shared.API.Services.Export
{
    public static class ReportGeneratorProvider
    {
        public static ReportGenerator GetGenerator(ExportType type)
        {
            switch(type)
            {
                case ExportType.CSV:
                    return new CsvReportGenerator();
                case ExportType.XLS:
                    return new ExcelReportGenerator(false);
                case ExportType.XLSX:
                    return new ExcelReportGenerator(true);
                // Any other export type throws, so each new ExportType value needs its own case
                // here.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
