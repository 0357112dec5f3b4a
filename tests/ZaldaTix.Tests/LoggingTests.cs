/*
 * Checks that LogService.WriteAsync reaches Serilog. Each test replaces the global Log.Logger with
 * a logger that writes into an in-memory ListSink, calls WriteAsync once, and then inspects the
 * captured events. Because Log.Logger is process-wide, the class joins the "Serilog" collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Tests
{
    /// <summary>
    /// xUnit never runs classes in the same collection in parallel, so no other Serilog test can
    /// swap Log.Logger while these run.
    /// </summary>
    [Collection("Serilog")]
    public class LoggingTests
    {
        private class ListSink : ILogEventSink
        {
            public readonly List<LogEvent> Events = new List<LogEvent>();
            /// <summary>
            /// Emit and the test's reads touch the same list, so adding is done under a lock on it.
            /// </summary>
            public void Emit(LogEvent logEvent) { lock (Events) Events.Add(logEvent); }
        }

        [Theory]
        [InlineData(LogType.Information, LogEventLevel.Information)]
        [InlineData(LogType.Error, LogEventLevel.Error)]
        [InlineData(LogType.Critical, LogEventLevel.Warning)]
        [InlineData(LogType.Debug, LogEventLevel.Warning)]
        public async Task WriteAsync_ReachesSerilogAtMappedLevel(LogType type, LogEventLevel level)
        {
            var sink = new ListSink();
            // Verbose drops the default Information floor, so the Warning mapping is seen as it is
            // and not hidden by filtering.
            Log.Logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.Sink(sink).CreateLogger();
            await new LogService().WriteAsync(type, "tester", "source", "action", "the message", "details");
            var logEvent = Assert.Single(sink.Events);
            Assert.Equal(level, logEvent.Level);
            Assert.Contains("the message", logEvent.RenderMessage());
        }

        [Fact]
        public async Task WriteAsync_Exception_WritesOneErrorPerInnerException()
        {
            var sink = new ListSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
            var ex = new System.Exception("outer", new System.Exception("inner"));
            await new LogService().WriteAsync(LogType.Information, "tester", "source", "action", ex);
            // The outer exception plus its one inner exception give two events, each at Error even
            // though Information was requested.
            Assert.Equal(2, sink.Events.Count);
            Assert.All(sink.Events, e => Assert.Equal(LogEventLevel.Error, e.Level));
        }
    }
}
