/*
 * Packs a list of files into Temp\<ZipFileName>.zip under the application base directory through
 * ZipHelper, first removing any zip already at that path. ScheduleTasks names it with the upload
 * task's ID, so UploadJob can find the result. GetProgress encodes the helper's completed and
 * total file counts into one decimal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Transcoding.Utility;

namespace Transcoding.ClassLib
{
    public class ZipJob : IJob
    {
        /// <summary>
        /// 压缩文件列表
        /// </summary>
        public List<string> FileNames { get => fileNames; set => fileNames = value; }

        private List<string> fileNames;

        /// <summary>
        /// 最终压缩文件名
        /// </summary>
        public string ZipFileName { get => zipFileName; set => zipFileName = value; }

        private string zipFileName;
        /// <summary>
        /// 上传是否为手动上传
        /// </summary>
        public bool IsManual { get => isManual; set => isManual = value; }

        private bool isManual;
        /// <summary> 
        /// 压缩文件顶层目录
        /// </summary>
        public string ZipTopDirectoryPath { get => zipTopDirectoryPath; set => zipTopDirectoryPath = value; }

        private string zipTopDirectoryPath;

        /// <summary>
        /// 压缩目标是否为文件夹
        /// </summary>
        public bool IsFolder { get => isFolder; set => isFolder = value; }

        private bool isFolder;

        /// <summary>
        /// 压缩目标是否为项目
        /// </summary>
        public bool IsProject { get => isProject; set => isProject = value; }

        private bool isProject;

        private ZipHelper zipHelper = new ZipHelper();

        public override decimal GetProgress()
        {
            base.GetProgress();

            Func<string, int, string> fill = (s, n) =>
            {
                string result = string.Empty;
                for (int i = 0; i < n; i++) result += s;
                return result;
            };

            // This is not a ratio. Both counts are packed into the fraction digits, each
            // left-padded to eight. Example: 3 of 12 files gives "0." + "00000003" + "00000012" =
            // 0.0000000300000012, and a reader splits the 16 digits back into 3 and 12. A count
            // longer than eight digits gets no padding, because fill returns an empty string for
            // zero or negative n.
            string progress = string.Format("0.{0}{1}{2}{3}", fill("0", 8 - zipHelper.CompletedZipFileCount.ToString().Length), zipHelper.CompletedZipFileCount.ToString(), fill("0", 8 - zipHelper.TotalZipFileCount.ToString().Length), zipHelper.TotalZipFileCount);
            Progress = Convert.ToDecimal(progress);
            return Progress;
        }

        public ZipJob() { }

        public ZipJob(List<string> fileNames, string zipFileName, bool isManual = false, string zipTopDirectoryPath = "", bool isFolder = false, bool isProject = false)
        {
            FileNames = fileNames;
            ZipFileName = zipFileName;
            IsManual = isManual;
            IsFolder = isFolder;
            IsProject = isProject;
            ZipTopDirectoryPath = zipTopDirectoryPath;
        }

        protected override bool DoJob()
        {
            string targetFilePath = string.Format("{0}{1}{2}.zip", AppDomain.CurrentDomain.BaseDirectory, "Temp\\", ZipFileName);

            string fileRootName = ZipTopDirectoryPath;
            int cps = 6;
            string password = "";
            // FileNames must be set before the run, or ToArray throws.
            string[] fileNames = FileNames.ToArray();
            // Deleting first leaves no earlier zip of that name at the target path.
            if (File.Exists(targetFilePath)) File.Delete(targetFilePath);
            // ZipTopDirectoryPath goes in as the root name, with cps 6 and the password string as
            // given.
            if (zipHelper.ZipRenderFiles(targetFilePath,fileRootName,cps,password,fileNames))
                return true;
            return false;
        }

        protected override void DoJobCompleted(IAsyncResult ar)
        {
            base.DoJobCompleted(ar);
        }
    }
}
