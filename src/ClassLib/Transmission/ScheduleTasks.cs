/*
 * Runs three endless polling loops that drive transfers while CustomerInfo.IsStartListen is set.
 * UpdateTask scans local folders and the server, which queues upload and download tasks.
 * DoUploadTask and DoDownloadTask advance each queued task through its status machine every five
 * seconds. They start a job with DoJobAsync, copy its progress while it runs, and move the status
 * on once the job reports IsCompleted. An exception in any step marks that task Abnormal, and no
 * case moves a task out of Abnormal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Transcoding.Utility;
using System.Windows;
using Transcoding.ClientTask;
using Transcoding.Content;
using Transcoding.Controls;
using System.Linq;

namespace Transcoding.ClassLib.Transmission
{
    public static class ScheduleTasks
    {
        /// <summary>
        /// 更新计划任务
        /// </summary>
        public static void UpdateTask()
        {
            while (true)
            {
                if (CustomerInfo.IsStartListen)
                {
                    // New scanner instances are made each time. Nothing carries between scans
                    // except what they save or put into CustomerInfo. The local scan runs before
                    // the server scan.
                    UpLoad up = new UpLoad();
                    up.GetLocalNewFileList();                       //获取本地文件更新列表

                    DownLoad dl = new DownLoad();
                    dl.GetServerNewFileList();                    //获取服务端文件列表 

                    // 按设置的轮询间隔（分钟）等待下一次扫描
                    Thread.Sleep(TimeSpan.FromMinutes(CustomerInfo.TranscodingConfig.PollingCycle));
                }
                // This wait runs on every pass. With listening off, the flag is rechecked about
                // once a second. After a scan, the next one starts PollingCycle minutes plus one
                // second later; for example, 10 gives about 10 min 1 s.
                Thread.Sleep(1000);
            }

        }

        /// <summary>
        /// 处理并发转码传输任务队列任务的
        /// </summary>
        public static void DoUploadTask()
        {
            while (true)
            {
                if (CustomerInfo.IsStartListen)
                {
                    // UploadTasks is added to through the dispatcher by UpLoad, so a snapshot is
                    // enumerated; tasks added meanwhile are taken on the next pass.
                    foreach (TranscodingUploadTask transcodingUploadTask in CustomerInfo.UploadTasks.ToList())
                    {
                        try
                        {
                            // A task moves at most one status forward per five-second pass. Work
                            // inside a step, such as the space check or the final report, is
                            // repeated on later passes while the status stays the same.
                            switch (transcodingUploadTask.Status)
                            {
                                // Only the catch below sets this status, and once set the task is
                                // never touched again.
                                case UploadStatus.Abnormal: { } break;

                                case UploadStatus.Init:
                                    {
                                        SingleValueParameter<string> parameter = new SingleValueParameter<string>(transcodingUploadTask.ExtendInfo.UserSID);
                                        // The user SID is posted to RA_CHECKSPACE. Only the exact
                                        // reply "True" counts as enough space; any other text,
                                        // including other casing, takes the else branch.
                                        string rs = RestfulHelper.PostJsonData(CONSTANT.RA_CHECKSPACE, Helper.ToJson(parameter));
                                        if (rs == "True")
                                        {
                                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                            {
                                                MessageWindow.Show("消息", "您启动了一个上传任务");
                                            }));
                                            List<string> strList = transcodingUploadTask.AssetFileList.ConvertAll(o => o.Path);
                                            //开始压缩

                                            transcodingUploadTask.ZipJob = new ZipJob(strList, transcodingUploadTask.ID, false, "");
                                            transcodingUploadTask.ZipJob.DoJobAsync();
                                            // Status is set after the job is created and started,
                                            // so the Compression case on the next pass always has
                                            // a ZipJob to poll.
                                            transcodingUploadTask.Status = UploadStatus.Compression;
                                        }
                                        else
                                        {
                                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                            {
                                                CustomMessageBox.Show("消息", "服务器空间不足，请购买服务器空间或清理服务器空间。");
                                            }));
                                            // This thread sleeps 300000 ms (five minutes), which
                                            // also holds back every other upload task. The task
                                            // stays Init, so the space check is repeated
                                            // afterwards.
                                            System.Threading.Thread.Sleep(300000);
                                        }
                                    }
                                    break;

                                case UploadStatus.Compression:
                                    {
                                        transcodingUploadTask.ZipJob.Progress = transcodingUploadTask.ZipJob.GetProgress();
                                        // Progress is only copied for readers; IsCompleted alone
                                        // moves the task to CompressionCompleted.
                                        if (transcodingUploadTask.ZipJob.IsCompleted)
                                        {
                                            transcodingUploadTask.Status = UploadStatus.CompressionCompleted;
                                        }
                                    }
                                    break;

                                case UploadStatus.CompressionCompleted:
                                    {
                                        // Built from the same ID so it looks for the zip the
                                        // ZipJob just wrote.
                                        transcodingUploadTask.UploadJob = new UploadJob(transcodingUploadTask.ID);
                                        transcodingUploadTask.UploadJob.DoJobAsync();
                                        transcodingUploadTask.Status = UploadStatus.Uploading;
                                    }
                                    break;

                                case UploadStatus.Uploading:
                                    {
                                        transcodingUploadTask.UploadJob.Progress = transcodingUploadTask.UploadJob.GetProgress();
                                        // GetInstantMessaging is called once per pass, so each
                                        // reply covers the bytes sent since the previous
                                        // five-second poll.
                                        transcodingUploadTask.UploadJob.InstantMessaging = transcodingUploadTask.UploadJob.GetInstantMessaging();
                                        if (transcodingUploadTask.UploadJob.IsCompleted)
                                        {
                                            transcodingUploadTask.Status = UploadStatus.Uploaded;
                                        }
                                    }
                                    break;

                                case UploadStatus.Uploaded:
                                    {
                                        // The whole task is posted as JSON to RA_UPLOADED. Until
                                        // the reply is exactly "True", the status stays Uploaded
                                        // and the post is repeated on the next pass.
                                        string result = RestfulHelper.PostJsonData(CONSTANT.RA_UPLOADED, Helper.ToJson(transcodingUploadTask));
                                        if (result == "True")
                                        {
                                            transcodingUploadTask.Status = UploadStatus.Completed;
                                            transcodingUploadTask.EndTime = DateTime.Now;
                                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                            {
                                                MessageWindow.Show("消息", "任务上传完毕！");
                                            }));
                                        }

                                    }
                                    break;

                                default: { } break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception from a REST call, job creation or a progress read parks
                            // the task in Abnormal, and the loop moves on to the next task.
                            transcodingUploadTask.Status = UploadStatus.Abnormal;
                            LogHelper.WriteLog(ex);
                            continue;
                        }
                    }
                }
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 驱动并发的下载传输任务
        /// </summary>
        public static void DoDownloadTask()
        {
            while (true)
            {
                if (CustomerInfo.IsStartListen)
                {
                    PathConfig currentDownloadPath;
                    // The list is walked by index and Count is reread on each iteration, so tasks
                    // appended during the pass are reached in the same pass.
                    for (int i = 0; i < CustomerInfo.DownloadTasks.Count; i++)
                    {
                        try
                        {
                            switch (CustomerInfo.DownloadTasks[i].Status)
                            {
                                case DownloadStatus.Abnormal: { } break;

                                // Init resolves the save folder, loads the completed list once per
                                // task, and starts a DownloadJob for the files left. First throws
                                // when no PathConfig has the task's ZipRootPath, and the catch
                                // turns that into Abnormal.
                                case DownloadStatus.Init:
                                    {
                                        // Every pair of one account shares its ServerPath: the first
                                        // pair is the one whose scan queued these files.
                                        currentDownloadPath = CustomerInfo.TranscodingConfig.PathConfigList.First(o => o.ServerPath == CustomerInfo.DownloadTasks[i].ZipRootPath);
                                        //读取本地已下载文件列表
                                        if (CustomerInfo.DownloadTasks[i].DownCompletFileList == null)
                                        {
                                            // The file is loaded only while the task has no list
                                            // yet, so later Init passes keep the list in memory.
                                            // The checked path is
                                            // BaseDirectory\InfoFiles\<UserName>\<CompletFileList>.xhy,
                                            // with the format's leading backslash trimmed before
                                            // joining. UserInfo must be set here, or this step
                                            // throws and the task goes Abnormal.
                                            string fileName = string.Format("\\{0}\\{1}.xhy", CustomerInfo.UserInfo.UserName, CONSTANT.CompletFileList);
                                            fileName = AppDomain.CurrentDomain.BaseDirectory + "\\InfoFiles\\" + fileName.TrimStart("\\".ToCharArray());
                                            if (File.Exists(fileName))
                                            {
                                                CustomerInfo.DownloadTasks[i].DownCompletFileList = UserLocalInfo<System.Collections.Generic.List<string>>.Load(CONSTANT.CompletFileList);
                                            }
                                            else
                                            {
                                                //新建本地已下载文件列表
                                                CustomerInfo.DownloadTasks[i].DownCompletFileList = new System.Collections.Generic.List<string>();
                                            }
                                        }

                                        //待下载文件，排除已经下载完毕的文件
                                        System.Collections.Generic.List<string> listDownloadFile = CustomerInfo.DownloadTasks[i].DownloadFileList.ConvertAll(o => o.FilePath);
                                        if (CustomerInfo.DownloadTasks[i].DownCompletFileList != null)
                                        {
                                            foreach (var item in CustomerInfo.DownloadTasks[i].DownCompletFileList)
                                            {
                                                    // List.Remove drops only the first matching entry,
                                                    // so a path queued twice still leaves one copy to
                                                    // download.
                                                    listDownloadFile.Remove(item);
                                            }
                                        }
                                        
                                        // A job starts only when files are left to download.
                                        if (listDownloadFile.Count > 0)
                                        {
                                            // When nothing is left, no job starts and the task
                                            // stays Init, so the lists are compared again on every
                                            // pass.
                                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                            {
                                                MessageWindow.Show("消息", "您启动了一个下载任务");
                                            }));
                                            // The folder's SavePath becomes the job's
                                            // LocalFilePath.
                                            CustomerInfo.DownloadTasks[i].DownloadJob = new DownloadJob(listDownloadFile, currentDownloadPath.SavePath, CustomerInfo.DownloadTasks[i].DownCompletFileList);
                                            CustomerInfo.DownloadTasks[i].DownloadJob.DoJobAsync();
                                            CustomerInfo.DownloadTasks[i].Status = DownloadStatus.Downloading;
                                        }
                                    }
                                    break;

                                case DownloadStatus.Downloading:
                                    {
                                        CustomerInfo.DownloadTasks[i].DownloadJob.Progress = CustomerInfo.DownloadTasks[i].DownloadJob.GetProgress();
                                        // Same polling as for uploads: progress and the byte delta
                                        // since the last pass are copied onto the job.
                                        CustomerInfo.DownloadTasks[i].DownloadJob.InstantMessaging = CustomerInfo.DownloadTasks[i].DownloadJob.GetInstantMessaging();
                                        if (CustomerInfo.DownloadTasks[i].DownloadJob.IsCompleted)
                                        {
                                            CustomerInfo.DownloadTasks[i].Status = DownloadStatus.Downloaded;
                                        }
                                    }
                                    break;

                                case DownloadStatus.Downloaded:
                                    {
                                        // The lookup is repeated because currentDownloadPath is
                                        // shared across the loop and may still hold another task's
                                        // config from earlier in this pass.
                                        currentDownloadPath = CustomerInfo.TranscodingConfig.PathConfigList.First(o => o.ServerPath == CustomerInfo.DownloadTasks[i].ZipRootPath);
                                        // Unzips the files this task's job downloaded, not those of
                                        // earlier tasks, into the configured save path.
                                        DownloadJob downloadJob = (DownloadJob)CustomerInfo.DownloadTasks[i].DownloadJob;
                                        // FindAll keeps server-list order. Example: server list
                                        // [a, b, c] with completed list [x, a, c] gives [a, c]. A
                                        // path whose download failed is missing from
                                        // CompletFileList and is not unzipped.
                                        CustomerInfo.DownloadTasks[i].UnZipJob = new UnZipJob(downloadJob.ServerFilePathList.FindAll(downloadJob.CompletFileList.Contains), currentDownloadPath.SavePath);
                                        CustomerInfo.DownloadTasks[i].UnZipJob.DoJobAsync();
                                        CustomerInfo.DownloadTasks[i].Status = DownloadStatus.DeCompression;
                                    }
                                    break;

                                case DownloadStatus.DeCompression:
                                    {
                                        CustomerInfo.DownloadTasks[i].UnZipJob.Progress = CustomerInfo.DownloadTasks[i].UnZipJob.GetProgress();
                                        if (CustomerInfo.DownloadTasks[i].UnZipJob.IsCompleted)
                                        {
                                            CustomerInfo.DownloadTasks[i].Status = DownloadStatus.DeCompressioned;
                                        }
                                    }
                                    break;

                                case DownloadStatus.DeCompressioned:
                                    {
                                        // EndTime is stamped one pass after unzipping finishes.
                                        // The Completed case then does nothing.
                                        CustomerInfo.DownloadTasks[i].EndTime = DateTime.Now;
                                        CustomerInfo.DownloadTasks[i].Status = DownloadStatus.Completed;
                                    }
                                    break;

                                case DownloadStatus.Completed: { } break;

                                default: { } break;
                            }

                        }
                        catch (Exception ex)
                        {
                            // The task keeps its job references but is not polled again.
                            CustomerInfo.DownloadTasks[i].Status = DownloadStatus.Abnormal;
                            LogHelper.WriteLog(ex);
                            continue;
                        }
                    }
                }

                // Five-second pause between passes, taken whether or not listening is on.
                Thread.Sleep(5000);
            }
        }
    }
}
