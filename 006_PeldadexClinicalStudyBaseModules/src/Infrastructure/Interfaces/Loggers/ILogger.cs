/*
 * Logging contract for plain messages, exceptions tagged with a source, and format strings with
 * arguments.
 */
using System;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Loggers
{
    public interface ILogger
    {
        void Log(string msg);

        void LogException(Exception ex, string source);

        void LogFormat(string text, params object[] p);
    }
}
