using System;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);

            // Error and Fatal events are written as Error and keep their exception when one is present;
            // Information maps to Info, and every other level, including Debug and Verbose, is written as Warn.
            if (logEvent.Level >= LogEventLevel.Error && logEvent.Exception != null)
            {
                Resto.Front.Api.PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level >= LogEventLevel.Error)
            {
                Resto.Front.Api.PluginContext.Log.Error(message);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                Resto.Front.Api.PluginContext.Log.Info(message);
            }
            else
            {
                Resto.Front.Api.PluginContext.Log.Warn(message);
            }
        }
    }
}
