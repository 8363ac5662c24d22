/*
 * Logs plain messages as Info and exceptions as Error, with the exception attached and either its
 * own message or the caller's text as the log message. The logger is created once with the class.
 */
using System;
using log4net;

namespace Transcoding.Utility
{
    /// <summary>
    /// 日志（log4net，配置见 App.config）
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogHelper));

        public static void WriteLog(string message)
        {
            log.Info(message);
        }

        public static void WriteLog(Exception ex)
        {
            log.Error(ex.Message, ex);
        }

        public static void WriteLog(Exception ex, string message)
        {
            log.Error(message, ex);
        }
    }
}
