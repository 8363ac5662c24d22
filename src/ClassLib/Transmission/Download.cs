/*
 * Scans the FTP server for new zip files and queues download tasks for them. GetServerNewFileList
 * loads two stored name lists, walks each configured folder mapping, lists the matching FTP folder
 * and builds one TranscodingDownloadTask holding the zip files whose names are not yet recorded.
 * Tasks with at least one file are added to the shared task list on the WPF dispatcher thread.
 * Every queued name is added to CustomerInfo.ServerFileList, which is saved back at the end so
 * later scans skip those names.
 */
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Xml.Serialization;
using Transcoding.ClassLib.Entity;
using Transcoding.Utility;

namespace Transcoding.ClassLib.Transmission
{
    public class DownLoad
    {
        /// <summary>
        /// Remote download folder placed between the account folder and each mapping's server
        /// folder in every FTP path built below.
        /// </summary>
        string path = CONSTANT.FTPREMOTEDOWNLOADPATH;
        /// <summary>
        /// 获取服务端新文件列表
        /// </summary>
        /// <returns></returns>
        public void GetServerNewFileList()
        {
            List<string> downloadedFile = new List<string>();
            lock (new object()) 
            { 
                CustomerInfo.ServerFileList= UserLocalInfo<List<string>>.Load(CONSTANT.DOWNLOADED_FILE_LIST);
                // Names of finished downloads. When this load returns null, the per-folder skip
                // check below is bypassed and only ServerFileList filters files.
                downloadedFile = UserLocalInfo<List<string>>.Load(CONSTANT.CompletFileList);
            }

            if (CustomerInfo.ServerFileList == null)
            {
                CustomerInfo.ServerFileList = new List<string>();
            }
            // This is the same list object as CustomerInfo.ServerFileList, so names added in the
            // loop are seen by Contains at once. A name queued from one folder is not queued again
            // from any later folder, in this scan or in later scans.
            List<string> serverFileList= CustomerInfo.ServerFileList;
            lock (new object())
            {
                try
                {
                    //追加压缩包根路径
                    List<PathConfig> list = CustomerInfo.TranscodingConfig.PathConfigList.ToList();
                    foreach (var item in list)
                    {
                        TranscodingDownloadTask tdt = new TranscodingDownloadTask();
                        tdt.DownloadFileList = new List<DownloadFile>();
                        tdt.ExtendInfo = new ExtendInfo();
                        tdt.ExtendInfo.UserSID = CustomerInfo.UserInfo.AccountSID;
                        tdt.ExtendInfo.UserName = CustomerInfo.UserInfo.account;
                        tdt.ExtendInfo.IsSpaceNotEnough = true;
                        tdt.ID = System.Guid.NewGuid().ToString();
                        tdt.StartTime = System.DateTime.Now;
                        tdt.Status = DownloadStatus.Init;
                        tdt.ZipRootPath = item.ServerPath;
                        tdt.SourcePath = item.SourcePath;
                        tdt.SavePath = item.SavePath;

                        

                        // Keys are file names, compared below against the bare names taken from
                        // the finished list.
                        Dictionary<string, long> fileList = FtpHelper.GetFileList(CONSTANT.FTP_ROOTPATH + CustomerInfo.UserInfo.account + "/" + path + "/" + item.ServerPath);
                        if (downloadedFile != null && fileList != null)
                        {
                            // The folder is skipped only when every file in it is already
                            // downloaded; all files of an account share this one folder.
                            if (fileList.Keys.Except(downloadedFile.Select(System.IO.Path.GetFileName)).Any())
                            {
                                foreach (var file in fileList)
                                {
                                    // Only .zip files, in any letter case, whose names are not yet
                                    // recorded are queued. For example, with a.zip recorded and a
                                    // folder holding a.zip, B.ZIP and c.txt, only B.ZIP is queued
                                    // and recorded.
                                    if (!serverFileList.Contains(file.Key) && System.IO.Path.GetExtension(file.Key).ToLower() == ".zip")
                                    {
                                        CustomerInfo.ServerFileList.Add(file.Key);
                                        tdt.DownloadFileList.Add(new DownloadFile() { FilePath = CONSTANT.FTP_ROOTPATH + CustomerInfo.UserInfo.account + "/" + path + "/" + item.ServerPath + "/" + file.Key });
                                    }
                                }
                            }
                        }
                        else if (fileList!=null)
                        {
                            foreach (var file in fileList)
                            {
                                if (!serverFileList.Contains(file.Key) && System.IO.Path.GetExtension(file.Key).ToLower() == ".zip")
                                {
                                    CustomerInfo.ServerFileList.Add(file.Key);
                                    tdt.DownloadFileList.Add(new DownloadFile() { FilePath = CONSTANT.FTP_ROOTPATH + CustomerInfo.UserInfo.account + "/" + path + "/" + item.ServerPath + "/" + file.Key });
                                }
                            }
                        }
                        // Folders with nothing new add no task. Invoke blocks until the add runs
                        // on the application's dispatcher thread, where the shared task list is
                        // changed.
                        if(tdt.DownloadFileList.Count > 0)
                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { CustomerInfo.DownloadTasks.Add(tdt); }));
                    }
                }
                catch (System.Exception e)
                {
                    LogHelper.WriteLog(e,"Download.GetServerNewFileList");
                    // An error on any folder ends the scan of the folders after it; the names
                    // already added this run are still stored below.
                }
            }
            // Saves the recorded names, including any added before an exception stopped the scan,
            // so those names are not queued again next time.
            lock (new object()) { UserLocalInfo<List<string>>.Save(CustomerInfo.ServerFileList, CONSTANT.DOWNLOADED_FILE_LIST); }
        }



    }

}
