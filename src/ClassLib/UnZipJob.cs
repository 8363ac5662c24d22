/*
 * Extracts a list of zip archives and then removes them. DoJob looks up each listed archive by
 * file name only, under the Temp folder of the application base directory. It extracts each one
 * into UnZipDir through the private ZipHelper and then deletes it. GetProgress reads that same
 * helper's counters, so it reports only the work done by this instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Transcoding.Utility;

namespace Transcoding.ClassLib
{
    public class UnZipJob : IJob
    {
        /// <summary>
        /// 已经完成的文件列表
        /// </summary>
        public List<string> CompletFileList { get; set; }
        /// <summary>
        /// 解压缩文件列表
        /// </summary>
        public List<string> ZipFileList { get; set; }
        /// <summary>
        /// 解压缩目录
        /// </summary>
        public string UnZipDir { get; set; }

        private ZipHelper zipHelper = new ZipHelper();

        public override decimal GetProgress()
        {
            base.GetProgress();

            // Repeats s n times. When n is zero or negative the loop never runs and the result is
            // empty.
            Func<string, int, string> fill = (s, n) =>
                {
                    string res = string.Empty;
                    for (int i = 0; i < n; i++)
                        res += s;

                    return res;
                };

            // Packs both counters into one decimal rather than a ratio: each is left-padded to 8
            // digits, with the completed count first. With 3 of 12 done the string is
            // 0.0000000300000012.
            var progress = string.Format("0.{0}{1}{2}{3}",
                fill.Invoke("0", 8 - this.zipHelper.CompletedZipFileCount.ToString().Length),
                this.zipHelper.CompletedZipFileCount.ToString(), 
                fill.Invoke("0", 8 - this.zipHelper.TotalZipFileCount.ToString().Length),
                this.zipHelper.TotalZipFileCount);

            // Invariant culture keeps the dot as the decimal separator whatever the system locale.
            this.Progress = Convert.ToDecimal(progress, CultureInfo.InvariantCulture);
 
            return this.Progress;
        }

        public UnZipJob()
        {

        }

        public UnZipJob(List<string> zipFileList,string unZipDir="")
        {
            this.ZipFileList = zipFileList;
            this.UnZipDir = unZipDir;
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        /// <returns></returns>
        protected override bool DoJob()
        {
            foreach (var file in this.ZipFileList)
            {
                //解压缩前文件路径
                var zipFilePath = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory + "Temp\\", Path.GetFileName(file));

                //解压缩前文件存在
                if (File.Exists(zipFilePath))
                {
                    //解压缩
                    string log=string.Empty;
                    // Archives not found in Temp are skipped without notice. An existing one is
                    // deleted in both branches below, whether extraction succeeds or fails.
                    if (zipHelper.UnZipFile(zipFilePath, UnZipDir, out log))
                    {
                        //解压缩完成删除zip文件
                        if (File.Exists(zipFilePath))
                        {
                            File.Delete(zipFilePath);
                        }
                    }
                    else //解压缩失败,删除zip文件
                    {
                        if (File.Exists(zipFilePath))
                        {
                            File.Delete(zipFilePath);
                        }
                    }
                }
            }//end foreach

            // Returns true in every case, even when no archive was found or extraction failed.
            return true;
        }

        protected override void DoJobCompleted(IAsyncResult ar)
        {
            base.DoJobCompleted(ar);

        }
    }
}
