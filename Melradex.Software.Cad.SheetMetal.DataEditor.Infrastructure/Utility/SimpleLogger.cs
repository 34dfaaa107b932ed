/*
 * Writes each log message to System.Diagnostics.Trace as the fixed prefix, a category tag and the
 * text, so Log("x", Category.Warn, p) writes "-> LogMsg (WARN): x". Priority does not change the
 * output, Debug messages are dropped, and a null or empty message is replaced by fixed placeholder
 * text.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Utility
{
    using System.Diagnostics;

    using Microsoft.Practices.Prism.Logging;

    public class SimpleLogger : ILoggerFacade
    {
        public SimpleLogger()
        {
        }

        private readonly string _logPrefix = "-> LogMsg";

        public void Log(string message, Category category, Priority priority)
        {
            string text = message;

            if (string.IsNullOrEmpty(message))
            {
                text = "Empty message";
            }

            switch (category)
            {
                case Category.Info:
                    Trace.WriteLine(_logPrefix + " (INFO): " + text);
                    break;
                case Category.Warn:
                    Trace.WriteLine(_logPrefix + " (WARN): " + text);
                    break;
                case Category.Exception:
                    Trace.WriteLine(_logPrefix + " (ERROR): " + text);
                    break;
                case Category.Debug:
                    break;
                // Any category value outside the four named ones is written with the tag (???).
                default:
                    Trace.WriteLine(_logPrefix + " (???): " + text);
                    break;
            }
        }
    }
}
