/*
 * Declares turning an ExportReportModel into bytes and exposes the MimeType of those bytes.
 */
using ZaldaTix.Shared.Data.Common;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    public interface ReportGenerator
    {
        byte[] Create(ExportReportModel model);
        string MimeType { get; }
    }
}
