/*
 * Process-wide state shared through static members: the current user, login names, local and
 * server file lists, configuration, the upload and download task collections, and a flag for
 * directory listening. Each member is a plain get/set over a static field with no validation or
 * change notification, and nothing here gives a starting value except the flag, which starts
 * false.
 */
using System.Collections.Generic;
using Transcoding.ClassLib;
using System.Collections.ObjectModel;

namespace Transcoding.Utility
{
    /// <summary>
    /// 定制游客
    /// </summary>
    public static class CustomerInfo
    {
        private static UserInfo _UserInfo;
        private static List<LoginUserName> _LoginUserNames;
        /// <summary>
        /// Plain lists: adding to or removing from them notifies no one, unlike the task
        /// collections.
        /// </summary>
        private static List<string> _LocalFileList;
        private static List<string> _ServerFileList;
        private static TranscodingConfig _TranscodingConfig;
        /// <summary>
        /// Adding or removing tasks raises CollectionChanged for bound views, but assigning a new
        /// collection through the setter raises nothing, so views bound to the old instance keep
        /// showing it.
        /// </summary>
        private static ObservableCollection<TranscodingUploadTask> _UploadTasks;
        private static ObservableCollection<TranscodingDownloadTask> _DownloadTasks;

        /// <summary>
        /// 用户
        /// </summary>
        public static UserInfo UserInfo
        {
            get { return _UserInfo; }
            set { _UserInfo = value; }
        }

        /// <summary>
        /// 用户登录名
        /// </summary>
        public static List<LoginUserName> LoginUserNames
        {
            get { return _LoginUserNames; }
            set { _LoginUserNames = value; }
        }


        /// <summary>
        /// 本地文件列表
        /// </summary>
        public static List<string> LocalFileList
        {
            get { return _LocalFileList; }
            set { _LocalFileList = value; }
        }
        /// <summary>
        /// 服务器上有效文件列表
        /// </summary>
        public static List<string> ServerFileList
        {
            get { return _ServerFileList; }
            set { _ServerFileList = value; }
        }
        /// <summary>
        /// 配置
        /// </summary>
        public static TranscodingConfig TranscodingConfig
        {
            get { return _TranscodingConfig; }
            set { _TranscodingConfig = value; }
        }

        /// <summary>
        /// 上传任务
        /// </summary>
        public static ObservableCollection<TranscodingUploadTask> UploadTasks
        {
            get { return _UploadTasks; }
            set { _UploadTasks = value; }
        }
        /// <summary>
        /// 下载任务
        /// </summary>
        public static ObservableCollection<TranscodingDownloadTask> DownloadTasks
        {
            get { return _DownloadTasks; }
            set { _DownloadTasks = value; }
        }

        /// <summary>
        /// 是否启动了目录监听
        /// </summary>
        public static bool IsStartListen = false;
    }
}
