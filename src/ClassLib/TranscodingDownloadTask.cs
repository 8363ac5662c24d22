/*
 * Holds one download task: the server folder and local paths of a folder mapping, the FTP paths of
 * the zip files to fetch, user details and references to its download and unzip jobs. The scan in
 * DownLoad creates one per configured folder, fills DownloadFileList with full FTP paths and adds
 * the task to the shared task list only when it holds at least one file. The ID, path, time,
 * status and job setters raise PropertyChanged with the property's own name so bound views
 * refresh; the list and ExtendInfo setters raise nothing. JSON output keeps only ID, the three
 * paths, DownloadFileList and ExtendInfo. XML also writes the jobs, so the job types are listed in
 * XmlInclude.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Transcoding.Utility;

namespace Transcoding.ClassLib
{
    /// <summary>
    /// 下载任务实体.
    /// </summary>
    [XmlInclude(typeof(IJob)), XmlInclude(typeof(ZipJob)), XmlInclude(typeof(DownloadJob)), XmlInclude(typeof(UnZipJob))]
    [XmlRoot("TranscodingDownloadTask")]
    public class TranscodingDownloadTask : INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// 任务ID
        /// </summary>
        [JsonIgnore]
        private string id;
        /// <summary>
        /// zip根路径
        /// </summary>
        [JsonIgnore]
        private string zipRootPath;

        [JsonIgnore]
        private string savePath;
        [JsonIgnore]
        private string sourcePath;

        /// <summary>
        /// 开始时间
        /// </summary>
        [JsonIgnore]
        private DateTime startTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        [JsonIgnore]
        private DateTime endTime;
        /// <summary>
        /// 下载状态
        /// </summary>
        [JsonIgnore]
        private DownloadStatus status;

        /// <summary>
        /// 解压缩Job
        /// </summary>
        private IJob unZipJob;

        /// <summary>
        /// 下载Job
        /// </summary>
        private IJob downloadJob;

        /// <summary>
        /// Full FTP paths of the .zip files this task fetches, each built from the root, account,
        /// download folder, server folder and file name joined by slashes.
        /// </summary>
        private List<DownloadFile> _DownloadFileList;
        private ExtendInfo _extendInfo;
        /// <summary>
        /// Kept out of JSON by the attribute on its property, but XmlSerializer still writes it
        /// because it is a public read/write list.
        /// </summary>
        private List<string> _DownCompletFileList;
        #endregion Private Fields

        #region Events

        /// <summary>
        /// Raised by NotifyPropertyChanged; it is null while nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Public Properties

        /// <summary>
        /// 任务ID
        /// </summary>
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                this.NotifyPropertyChanged("ID");
            }
        }

        /// <summary>
        /// zip根路径
        /// </summary>
        public string ZipRootPath
        {
            get
            {
                return zipRootPath;
            }
            set
            {
                zipRootPath = value;
                this.NotifyPropertyChanged("ZipRootPath");
            }
        }
        /// <summary>
        /// 本地保存路径
        /// </summary>
        public string SavePath
        {
            get
            {
                return savePath;
            }
            set
            {
                savePath = value;
                this.NotifyPropertyChanged("SavePath");
            }
        }
        /// <summary>
        /// 本地扫描路径
        /// </summary>
        public string SourcePath
        {
            get
            {
                return sourcePath;
            }
            set
            {
                sourcePath = value;
                this.NotifyPropertyChanged("SourcePath");
            }
        }
        public List<DownloadFile> DownloadFileList { get => _DownloadFileList; set => _DownloadFileList = value; }
        public ExtendInfo ExtendInfo { get => _extendInfo; set => _extendInfo = value; }
        [JsonIgnore]
        public List<string> DownCompletFileList { get => _DownCompletFileList; set => _DownCompletFileList = value; }


        /// <summary>
        /// 开始时间
        /// </summary>
        [JsonIgnore]
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                this.NotifyPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [JsonIgnore]
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                this.NotifyPropertyChanged("EndTime");
            }
        }
        /// <summary>
        /// 下载状态
        /// </summary>
        [JsonIgnore]
        public DownloadStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                this.NotifyPropertyChanged("Status");
            }
        }

        /// <summary>
        /// 解压缩Job
        /// </summary>
        [JsonIgnore]
        public IJob UnZipJob
        {
            get
            {
                return unZipJob;
            }
            set
            {
                unZipJob = value;
                this.NotifyPropertyChanged("UnZipJob");
            }
        }

        /// <summary>
        /// 下载Job
        /// </summary>
        [JsonIgnore]
        public IJob DownloadJob
        {
            get
            {
                return downloadJob;
            }
            set
            {
                downloadJob = value;
                this.NotifyPropertyChanged("DownloadJob");
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Leaves every field at its default, so DownloadFileList and ExtendInfo are null until the
        /// caller sets them; XmlSerializer needs this public parameterless constructor to rebuild a
        /// task.
        /// </summary>
        public TranscodingDownloadTask()
        {
        }

        /// <summary>
        /// Does nothing when no handler is attached, so setters can run before any view binds to
        /// the task.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion Public Methods
    }
    /// <summary>
    /// One entry of DownloadFileList. FilePath is marked XmlText, so the path is written as the
    /// element's text rather than as a child element, e.g.
    /// &lt;DownloadFile&gt;root/acct/dl/videos/a.zip&lt;/DownloadFile&gt;.
    /// </summary>
    public class DownloadFile
    {
        private string _Path;
        /// <summary>
        /// 文件路径
        /// </summary>
        [XmlText]
        public string FilePath { get => _Path; set => _Path = value; }
    }

}
