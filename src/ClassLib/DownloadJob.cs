/*
 * Downloads the first server path that is not yet in the completed list over FTP, with resume,
 * into the Temp folder under the application base directory, one file per DoJob call. DoJob
 * chooses the file. DownLoad opens a connection, fetches the file, adds the path to
 * CompletFileList, saves the lists and closes the connection. GetProgress and GetInstantMessaging
 * read byte counts from the same FTPConnection while the transfer runs;
 * ScheduleTasks.DoDownloadTask polls them.
 */
using FTPClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using Transcoding.Content;
using Transcoding.Utility;

namespace Transcoding.ClassLib
{
    public class DownloadJob : IJob
    {
        /// <summary>
        /// 下载文件总数
        /// </summary>
        public int TotalCount { get=>totalCount;set=> totalCount=value; }
        private int totalCount;

        /// <summary>
        /// 当前部署的文件根文件夹名称
        /// </summary>
        public string ProjectDirName { get => projectDirName; set => projectDirName = value; }

        private string projectDirName;

        /// <summary>
        /// 当前下载文件
        /// </summary>
        public string FileName { get => fileName; set => fileName = value; }

        private string fileName;

        /// <summary>
        ///  被完成下载的文件List
        /// </summary>
        public List<string> CompletFileList { get => completFileList; set => completFileList = value; }

        private List<string> completFileList;
        /// <summary>
        /// 服务端待下载文件List
        /// </summary>
        public List<string> ServerFilePathList { get => serverFilePathList; set => serverFilePathList = value; }

        private List<string> serverFilePathList;

        /// <summary>
        /// 下载文件到本地的路径
        /// </summary>
        public string LocalFilePath { get => localFilePath; set => localFilePath = value; }

        private string localFilePath;

        private FTPConnection ftp = new FTPConnection();

        /// <summary>
        /// 判断当前文件是否下载完毕
        /// </summary>
        public bool IsDownload { get => isDownload; set => isDownload = value; }

        private bool isDownload;

        public DownloadJob() { }

        /// <summary>
        /// The list reference is stored, not copied. ScheduleTasks passes the task's own
        /// DownCompletFileList, so every path DownLoad adds is visible there as well.
        /// </summary>
        public DownloadJob(List<string> serverFilePathList, string localFilePath, List<string> completFile)
        {
            ServerFilePathList = serverFilePathList;
            LocalFilePath = localFilePath;
            CompletFileList = completFile;
        }

        protected override bool DoJob()
        {
            lock (new object())
            {
                if (ServerFilePathList != null)
                {
                    bool found;
                    // Only the first pending path is fetched per call. Example: server list [a, b,
                    // c] with completed [a] skips a, downloads b and returns true, and c waits for
                    // a later call. When every path is already completed the loop ends and false
                    // is returned.
                    foreach (string file in ServerFilePathList)
                    {
                        // CompletFileList must be non-null here whenever the server list has
                        // entries, or reading Count throws.
                        if (CompletFileList.Count == 0)
                        {
                            DownLoad(file);
                            return true;
                        }
                        found = false;
                        foreach (string fileName in CompletFileList)
                        {
                            if (fileName.Equals(file))
                                found = true;
                        }
                        if (!found)
                        {
                            // DownLoad catches its own exceptions, so true is returned even when
                            // the transfer failed.
                            DownLoad(file);
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public static int CompletedCount = 0;
        /// <summary>
        /// A failure is logged and kept as ErrorMsg, so the job does not complete. The file is then
        /// not added to CompletFileList, so a later run picks it again. tryCount is never read here.
        /// </summary>
        private void DownLoad(string ServerFilePath, int tryCount = 0)
        {
            try
            {
                FileName = Path.GetFileName(ServerFilePath);
                // FTPMODE must name an FTPMode member, or Enum.Parse throws into the catch.
                ftp.Open(CONSTANT.FTPREMOTEHOST, CONSTANT.FTPPORT, CONSTANT.FTPUSERNAME, CONSTANT.FTPPASSWORD, (FTPMode)Enum.Parse(typeof(FTPMode), CONSTANT.FTPMODE));
                ftp.GetResumingFile(ServerFilePath, AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + Path.GetFileName(ServerFilePath));
                CompletFileList.Add(ServerFilePath);
                if (CustomerInfo.UserInfo != null)
                {
                    // The completed list is persisted only when CustomerInfo.UserInfo is set;
                    // otherwise the new entry lives only in memory.
                    UserLocalInfo<List<string>>.Save(CompletFileList, CONSTANT.CompletFileList);
                }

                //删除当前下载列表
                CustomerInfo.ServerFileList.Clear();
                // After each successful file, the shared server file list is emptied and the empty
                // list is saved under DOWNLOADED_FILE_LIST.
                UserLocalInfo<List<string>>.Save(CustomerInfo.ServerFileList, CONSTANT.DOWNLOADED_FILE_LIST);

                // 提示下载完毕
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    // Invoke runs this on the UI thread and waits for it, once per downloaded
                    // file.
                    MessageWindow.Show("消息", "下载完毕");
                }));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                ErrorMsg = ex.Message;
            }
            finally
            {
                // Runs on success and failure alike, so each file gets a fresh connection.
                ftp.Close();
            }
        }

        protected override void DoJobCompleted(IAsyncResult ar)
        {
            base.DoJobCompleted(ar);
        }

        public override decimal GetProgress()
        {
            base.GetProgress();
            // Example: 250 of 1000 bytes gives 0.25. A total of 0 returns 0 instead of dividing by
            // zero.
            long total = ftp.TotalStreamLength;
            long completed = ftp.CompletedStreamLength;
            return total == 0 ? 0 : (decimal)completed / total;
        }

        /// <summary>
        /// 最近已完成的数据流的长度
        /// </summary>
        public long lastCompletedStreamLength { get => lastStreamLength; set => lastStreamLength = value; }
        private long lastStreamLength;

        /// <summary>
        /// Returns "previous,completed,total,FileName" and then stores completed as previous, so
        /// each call reports the bytes moved since the last call. Example: with 0 stored and 400 of
        /// 1000 done it returns "0,400,1000,a.zip"; a later call at 900 returns
        /// "400,900,1000,a.zip".
        /// </summary>
        public override string GetInstantMessaging()
        {
            long total = ftp.TotalStreamLength;
            long completed = ftp.CompletedStreamLength;
            string result = lastCompletedStreamLength + "," + completed + "," + total + "," + FileName;
            lastCompletedStreamLength = completed;
            return result;
        }
    }
}
