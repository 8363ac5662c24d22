/*
 * Scans each configured source folder for files not seen on the previous scan and queues one
 * upload task per folder that has any. The set of seen paths is loaded from and saved to local
 * storage under LOCAL_FILE_LIST. New tasks are added to CustomerInfo.UploadTasks on the UI thread,
 * where ScheduleTasks.DoUploadTask picks them up. The class can also zip an asset list with its
 * own ZipHelper and report that helper's file counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Transcoding.Utility;
using FTPClient;
using Transcoding.Content;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Transcoding;

namespace Transcoding.ClassLib.Transmission
{
    /// <summary>
    /// 上传转码类
    /// </summary>
    public class UpLoad
    {
        private ZipHelper zipHelper = new ZipHelper();

        public void GetLocalNewFileList()
        {
            try
            {
                lock (new object())
                {
                    CustomerInfo.LocalFileList = UserLocalInfo<List<String>>.Load(CONSTANT.LOCAL_FILE_LIST);
                }
                string pattern = CustomerInfo.TranscodingConfig.SuffixFilter;
                // When the loaded list is null, every matching file counts as new.
                List<string> existingFile = CustomerInfo.LocalFileList;
                List<string> lists = new List<string>();

                foreach (var item in CustomerInfo.TranscodingConfig.PathConfigList.ToList())
                {
                    // A task with a fresh GUID as ID is built for every folder, but it is queued
                    // only if it ends up with at least one asset.
                    TranscodingUploadTask transcodingUploadTask = new TranscodingUploadTask()
                    {
                        AssetFileList = new List<Asset>(),
                        ExtendInfo = new ExtendInfo()
                        {
                            UserSID = CustomerInfo.UserInfo.AccountSID,
                            UserName = CustomerInfo.UserInfo.account,
                            IsSpaceNotEnough = true
                        },
                        ID = Guid.NewGuid().ToString(),
                        StartTime = DateTime.Now,
                        Status = UploadStatus.Init,
                        TargetRootPath = item.ServerPath
                    };
                    string SourcePath = item.SourcePath;
                    DirectoryInfo directoryInfo = new DirectoryInfo(SourcePath);
                    // GetFiles lists only the folder's top level; subfolders are not scanned.
                    foreach (FileInfo fi in directoryInfo.GetFiles())
                    {
                        String fullName = fi.FullName;
                        // Every file is recorded, filtered or not, and the saved list replaces the
                        // old one. So a file seen once is not queued again, even if the filter
                        // later changes to match it.
                        lists.Add(fullName);
                        Console.WriteLine(Path.GetExtension(fullName));
                        // A file is taken if it is new and either the filter is empty, or its
                        // extension is one of the filter's comma-separated patterns (such as
                        // "*.mp4,*.mov"), or the filter contains "*.*".
                        if ((existingFile == null || !existingFile.Contains(fullName)) && (pattern == "" || pattern.Replace(" ", "").Split(',').Contains("*" + Path.GetExtension(fullName)) || pattern.Contains("*.*")))
                        {
                            // Example: filter "*.mp4, *.mov" becomes ["*.mp4", "*.mov"]. clip.mp4
                            // yields "*.mp4" and is taken; clip.MP4 yields "*.MP4" and is not,
                            // because Contains compares case-sensitively.
                            transcodingUploadTask.AssetFileList.Add(new Asset() { Size = fi.Length, Path = fullName });
                        }
                    }
                    if (transcodingUploadTask.AssetFileList.Count > 0)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            // Invoke waits until the UI thread has added the task.
                            CustomerInfo.UploadTasks.Add(transcodingUploadTask);
                        }));
                    }
                }
                lock (new object())
                {
                    // The save comes only after every folder is scanned. An exception in any
                    // folder skips it, so that scan's files count as new again next time.
                    UserLocalInfo<List<String>>.Save(lists, CONSTANT.LOCAL_FILE_LIST);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex, "读取本地文件列表错误");
            }
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="fileList"></param>
        public string CompressionFile(List<Asset> fileList,string code)
        {
            // Returns Temp\<code>.zip under the base directory when ZipRenderFiles reports
            // success, or an empty string otherwise.
            string targetFilePath = string.Format(AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\{0}.zip", code);
            string fileRootName = "";
            int cps = 6;
            string password = "";
            if(zipHelper.ZipRenderFiles(targetFilePath,fileRootName,cps,password,fileList.ConvertAll(o=>o.Path).ToArray()))
                return targetFilePath;
            return string.Empty;
        }

        /// <summary>
        /// 获取压缩进度
        /// </summary>
        /// <returns></returns>
        public string GetCompressionProgress()
        {
            // Formats the helper's counts as "completed/total", for example "3/12". Only
            // CompressionFile drives this instance's ZipHelper.
            string result = string.Format("{0}/{1}", zipHelper.CompletedZipFileCount, zipHelper.TotalZipFileCount);
            return result;
        }

        /// <summary>
        /// 上传压缩好的文件，成功后删除本地文件。
        /// </summary>
        /// <param name="filePath"></param>
        public void UploadFile(string filePath)
        {
            bool isDelete = false;
            if (isDelete)
            {
                File.Delete(filePath);
            }

        }

        /// <summary>
        /// 获取上传压缩包进度
        /// </summary>
        /// <returns></returns>
        public string GetUploadProgress()
        {
            string result = string.Empty;
            return result;
        }
    }
}
