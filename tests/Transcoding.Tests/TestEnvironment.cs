using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Transcoding.ClassLib;
using Transcoding.Utility;

namespace Transcoding.Tests
{
    /// <summary>
    /// What the tests share: the program folder as the client sees it, the FTP server that
    /// tests/run starts, and the polling that ScheduleTasks does.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string FtpRoot = Environment.GetEnvironmentVariable("FTP_ROOT");
        public static readonly string FtpUser = Environment.GetEnvironmentVariable("FTP_USER");
        public static readonly string FtpPassword = Environment.GetEnvironmentVariable("FTP_PASSWORD");

        /// <summary>
        /// Under Mono the test domain's base folder lacks the trailing separator that the
        /// client's paths (BaseDirectory + "Temp") expect, as on Windows; then Temp is made as
        /// the login window does.
        /// </summary>
        public static void PrepareProgramFolder()
        {
            var setup = (AppDomainSetup)typeof(AppDomain)
                .GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(AppDomain.CurrentDomain);
            if (!setup.ApplicationBase.EndsWith("/")) setup.ApplicationBase += "/";
            LocalFileHelper.CreateDir();
        }

        public static string TempFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + "Temp"; }
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "transcoding-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Starts a job and polls it as ScheduleTasks does, until it completes or time runs out.
        /// </summary>
        public static void Run(IJob job, int seconds = 30)
        {
            job.DoJobAsync();
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!job.IsCompleted && DateTime.Now < end)
            {
                job.Progress = job.GetProgress();
                job.InstantMessaging = job.GetInstantMessaging();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The FTP settings that a login hands to the transfer jobs.
        /// </summary>
        public static void LogInToFtp()
        {
            CONSTANT.FTPREMOTEHOST = "127.0.0.1";
            CONSTANT.FTPUSERNAME = FtpUser;
            CONSTANT.FTPPASSWORD = FtpPassword;
        }
    }
}
