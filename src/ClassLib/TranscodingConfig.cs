/*
 * Describes the scan configuration: a list of folder mappings, a suffix filter string and a
 * polling cycle number. Each PathConfig ties a server folder to a local source folder and save
 * folder, and the download scan turns each entry into one candidate download task.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Transcoding.ClassLib
{
    public class TranscodingConfig
    {
        private ObservableCollection<PathConfig> pathConfigList;

        /// <summary>
        /// 配置
        /// </summary>
        public ObservableCollection<PathConfig> PathConfigList { get => pathConfigList; set => pathConfigList = value; }
        private string suffixFilter;

        /// <summary>
        /// 过滤后缀
        /// </summary>
        public string SuffixFilter { get => suffixFilter; set => suffixFilter = value; }
        private int pollingCycle;

        /// <summary>
        /// 轮询周期
        /// </summary>
        public int PollingCycle { get => pollingCycle; set => pollingCycle = value; }
    }

    /// <summary>
    /// 扫描路径自定义类
    /// </summary>
    public class PathConfig 
    {
        private string sourcePath;

        /// <summary>
        ///本地扫描路径
        /// </summary>
        public string SourcePath { get => sourcePath; set => sourcePath = value; }

        private string savePath;
        /// <summary>
        /// 本地保存路径
        /// </summary>
        public string SavePath { get => savePath; set => savePath = value; }

        /// <summary>
        /// Appended after the account folder and the remote download folder to form the FTP folder
        /// that is listed for new zip files; it is also copied into the task's ZipRootPath.
        /// </summary>
        private string serverPath;
        /// <summary>
        /// FTP上传路径
        /// </summary>
        public string ServerPath { get => serverPath; set => serverPath = value; }
    }
    
}
