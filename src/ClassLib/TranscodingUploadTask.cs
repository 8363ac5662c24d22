/*
 * Holds one upload task: an id, a target root path, start and end times, a status, the zip and
 * upload jobs, the list of files with their sizes and the user details in ExtendInfo. Scalar and
 * job setters raise PropertyChanged with the property's own name; the AssetFileList and ExtendInfo
 * setters raise nothing. JSON output keeps only ID, TargetRootPath, AssetFileList and ExtendInfo.
 * XML writes every public property, including the IJob-typed jobs, which XmlSerializer can only
 * write as the derived types named in XmlInclude. ExtendInfo and Asset, defined below, are also
 * used by download tasks and carry the per-user and per-file data.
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
    /// 压缩任务实体.
    /// </summary>
    [XmlRoot("TranscodingUploadTask")]
    [XmlInclude(typeof(UploadJob)), XmlInclude(typeof(ZipJob))
        , XmlInclude(typeof(IJob)), XmlInclude(typeof(List<Asset>)), XmlInclude(typeof(ExtendInfo))]
    public class TranscodingUploadTask: INotifyPropertyChanged
    {
        #region Private Fields
        /// <summary>
        /// 任务ID
        /// </summary>
        [JsonIgnore]
        private string id;

        /// <summary>
        /// 目标根路径
        /// </summary>
        [JsonIgnore]
        private string targetRootPath;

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
        /// 压缩状态
        /// </summary>
        [JsonIgnore]
        private UploadStatus status;

        /// <summary>
        /// 压缩Job
        /// </summary>
        private IJob zipJob;

        /// <summary>
        /// 上传Job
        /// </summary>
        private IJob uploadJob ;

        /// <summary>
        /// 上传xml文件列表
        /// </summary>
        private List<Asset> assetFileList;
        /// <summary>
        /// 扩展信息
        /// </summary>
        private ExtendInfo extendInfo;

        /// <summary>
        /// Raised by NotifyPropertyChanged, which skips the call while no handler is attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Private Fields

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
        /// 目标根路径
        /// </summary>
        public string TargetRootPath
        {
            get
            {
                return targetRootPath;
            }
            set
            {
                targetRootPath = value;
                this.NotifyPropertyChanged("TargetRootPath");
            }
        }


        /// <summary>
        /// Files to upload. Replacing this list raises no PropertyChanged, so bound views are not
        /// refreshed by it.
        /// </summary>
        public List<Asset> AssetFileList { get => assetFileList; set => assetFileList = value; }
        public ExtendInfo ExtendInfo { get => extendInfo; set => extendInfo = value; }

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
        /// 压缩状态
        /// </summary>
        [JsonIgnore]
        public UploadStatus Status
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
        /// 压缩Job
        /// </summary>
        [JsonIgnore]
        public IJob ZipJob
        {
            get
            {
                return zipJob;
            }
            set
            {
                zipJob = value;
                this.NotifyPropertyChanged("ZipJob");
            }
        }

        /// <summary>
        /// 上传Job
        /// </summary>
        [JsonIgnore]
        public IJob UploadJob
        {
            get
            {
                return uploadJob;
            }
            set
            {
                uploadJob = value;
                this.NotifyPropertyChanged("UploadJob");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Leaves all fields at their defaults, so AssetFileList and ExtendInfo stay null until
        /// set; XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public TranscodingUploadTask()
        {
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Public Methods
    }

    /// <summary>
    /// 扩展信息
    /// </summary>
    public class ExtendInfo
    {
        private string _userSID;
        private string _userName;
        private bool _IsSpaceNotEnough;

        /// <summary>
        /// For download tasks the scan fills this from the account's AccountSID.
        /// </summary>
        public string UserSID { get => _userSID; set => _userSID = value; }

        /// <summary>
        /// For download tasks the scan copies UserInfo.account here, not UserInfo.UserName.
        /// </summary>
        public string UserName { get => _userName; set => _userName = value; }

        /// <summary>
        /// Set to true on every download task the scan creates.
        /// </summary>
        public bool IsSpaceNotEnough { get => _IsSpaceNotEnough; set => _IsSpaceNotEnough = value; }
    }
    /// <summary>
    /// 文件实体
    /// </summary>
    public class Asset
    {
        private long _Size;
        private string _Path;

        /// <summary>
        /// Size is written as an XML attribute and Path as the element's text, so an Asset with
        /// Size 1024 and Path v/a.mp4 serializes as &lt;Asset Size="1024"&gt;v/a.mp4&lt;/Asset&gt;;
        /// JsonProperty keeps Size in JSON under its own name.
        /// </summary>
        [JsonProperty, XmlAttribute]
        public long Size { get => _Size; set => _Size = value; }
        [XmlText]
        public string Path { get => _Path; set => _Path = value; }
    }

}
