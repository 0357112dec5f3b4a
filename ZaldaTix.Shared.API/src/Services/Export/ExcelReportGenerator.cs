/*
 * Renders an export model as one Excel sheet named Sheet1, in the binary XLS format or the
 * XML-based XLSX format chosen at construction. The header fills row 0 and each body row follows
 * in order, with cells placed left to right from column 0. Header columns are then auto-sized and
 * the workbook is written to a byte array.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ZaldaTix.Shared.API.Services.Interfaces;
using System.IO;

namespace ZaldaTix.Shared.API.Services.Export
{
    public class ExcelReportGenerator : ReportGenerator
    {
        private bool isXlsx;

        public ExcelReportGenerator(bool isXlsx)
        {
            this.isXlsx = isXlsx;
        }

        public string MimeType => isXlsx ? "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" : "application/vnd.ms-excel"; 

        public byte[] Create(ExportReportModel model)
        {
            IWorkbook workbook;
            if (isXlsx)
                workbook = new XSSFWorkbook();
            else
                workbook = new HSSFWorkbook();

            var sheet = workbook.CreateSheet("Sheet1");
            int cellIndex = 0;
            int rowIndex = 0;
            
            var row = sheet.CreateRow(rowIndex++);
            foreach (var cell in model.Header)
            {
                row.CreateCell(cellIndex++).SetCellValue(cell);
            }
            foreach (var rowValues in model.Body)
            {
                // Reset for each row so every body row starts at column 0; without it, cells would
                // keep shifting right after the header's last column.
                cellIndex = 0;
                row = sheet.CreateRow(rowIndex++);
                foreach (var cell in rowValues)
                {
                    row.CreateCell(cellIndex++).SetCellValue(cell);
                }
            }
     
            // Only as many columns as the header has are sized, so cells beyond that width in
            // longer body rows keep the default width.
            for (int i = 0; i < model.Header.Count; i++)
            {
                sheet.AutoSizeColumn(i);
            }
            using (var ms = new MemoryStream())
            {
                workbook.Write(ms);
                return ms.ToArray();
            }
        }
    }
}
