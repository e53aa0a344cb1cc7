/*
 * Implements ILogger by sending every call to one static log4net logger named after this class:
 * exceptions at Error level, plain and formatted messages at Info level.
 */
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Loggers;
using log4net;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Loggers
{
    public class Log4NetAdapter: ILogger
    {
        static readonly ILog log = LogManager.GetLogger(typeof (Log4NetAdapter));
        public void LogException(System.Exception ex, string msg)
        {
            log.Error(msg, ex);
        }

        public void Log(string msg)
        {
            log.Info(msg);
        }

        public void LogFormat(string text, params object[] p)
        {
            log.InfoFormat(text, p);
        }
    }
}
