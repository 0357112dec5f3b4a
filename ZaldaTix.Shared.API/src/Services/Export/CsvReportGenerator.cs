using ZaldaTix.Shared.API.Services.Interfaces;
using System.Linq;
using System.Text;

namespace ZaldaTix.Shared.API.Services.Export
{
    /// <summary>
    /// Writes the header, then one line per body row, encoded as UTF-8.
    /// </summary>
    public class CsvReportGenerator : ReportGenerator
    {
        public string MimeType => "text/csv";

        public byte[] Create(ExportReportModel model)
        {
            var builder = new StringBuilder(100000);
            builder.AppendJoin(',', model.Header.Select(safeWrite));
            builder.AppendLine();
            foreach (var row in model.Body)
            {
                builder.AppendJoin(',', row.Select(safeWrite));
                builder.AppendLine();
            }            
            return Encoding.UTF8.GetBytes(builder.ToString());
        }

        private string safeWrite(string s)
        {
            // Values holding a comma, a quote or a line break are quoted, and inner quotes are
            // doubled there, so "a,\"b\"" becomes "\"a,\"\"b\"\"\"". A null value throws here.
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            }
            return s;
        }
    }
}
