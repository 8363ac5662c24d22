/*
 * Uploads the zip left at Temp\<FileName>.zip under the base directory to the FTP remote path,
 * with resume, and deletes the local zip afterwards. DoJob does the transfer. GetProgress and
 * GetInstantMessaging read byte counts from the same FTPConnection and are polled by
 * ScheduleTasks.DoUploadTask while it runs.
 */
using FTPClient;
using System;
using System.IO;
using Transcoding.Utility;

namespace Transcoding.ClassLib
{
    public class UploadJob : IJob
    {
        /// <summary>
        /// 判断当前文件是否上传完毕
        /// </summary>
        public bool IsUpload { get => isUpload; set => isUpload = value; }

        private bool isUpload;

        /// <summary>
        /// 最近已完成的数据流的长度
        /// </summary>
        public long lastCompletedStreamLength { get => lastStreamLength; set => lastStreamLength = value; }

        private long lastStreamLength;

        public string FileName { get => fileName; set => fileName = value; }

        private string fileName;

        public override decimal GetProgress()
        {
            base.GetProgress();
            // The job's IsSuspended flag reaches the connection only through this call. Example:
            // 300 of 1200 bytes gives 0.25, and a total of 0 gives 0.
            ftp.IsSuspended = IsSuspended;
            long total = ftp.TotalStreamLength;
            long completed = ftp.CompletedStreamLength;
            if (total != 0)
                return (decimal)completed / total;
            else return 0;
        }

        private FTPConnection ftp = new FTPConnection();

        public UploadJob() { }

        public UploadJob(string fileName)
        {
            FileName = fileName;
        }

        protected override bool DoJob()
        {
            // Reset so the first GetInstantMessaging of this run counts from zero.
            lastCompletedStreamLength = 0;
            IsUpload = false;
            string zipPath = AppDomain.CurrentDomain.BaseDirectory + "Temp";
            string fileName = string.Format("{0}\\{1}.zip", zipPath, FileName);

            // With no zip at that path, nothing is sent and false is returned.
            if (File.Exists(fileName))
            {
                lock (new object())
                {
                    try
                    {
                        ftp.Open(CONSTANT.FTPREMOTEHOST, CONSTANT.FTPPORT, CONSTANT.FTPUSERNAME, CONSTANT.FTPPASSWORD, (FTPMode)Enum.Parse(typeof(FTPMode), CONSTANT.FTPMODE));
                        ftp.SendResumingFile(fileName, CONSTANT.FTPREMOTEPATH);
                        // The local zip is removed only after SendResumingFile has returned.
                        if(File.Exists(fileName))File.Delete(fileName);
                        return true;

                    }
                    catch (Exception ex)
                    {
                        ErrorMsg = ex.Message;
                        IsRunning = false;
                        LogHelper.WriteLog(ex, "UploadJob.DoJob");
                        // ErrorMsg and IsRunning are set first; the new exception carries only the
                        // message text.
                        throw new Exception(ex.Message);
                    }
                    finally
                    {
                        ftp.Close();
                        // Set on failure too, so IsUpload marks that the attempt ended, not that
                        // it succeeded.
                        IsUpload = true;
                    }
                }
            }
            return false;
        }

        protected override void DoJobCompleted(IAsyncResult ar)
        {
            base.DoJobCompleted(ar);
        }


        public override string GetInstantMessaging()
        {
            long total = ftp.TotalStreamLength;
            long completed = ftp.CompletedStreamLength;
            // Same previous/completed/total scheme as the download job, without a file name. The
            // stored value becomes this call's completed count.
            string result = lastCompletedStreamLength + "," + completed + "," + total;
            lastCompletedStreamLength = completed;
            return result;
        }
    }
}
