/*
 * Packs files and folders into ZIP archives with SharpZipLib and unpacks them. Each path-list
 * method first expands its inputs through GetDirectoryFiles into one flat list, in which an empty
 * folder appears as a path ending in "\". It then sets TotalZipFileCount to the list's length,
 * resets CompletedZipFileCount, writes one entry per item and adds one to the completed count
 * after each success. The methods differ in how they form entry names and in how they end on
 * failure: ZipRenderFiles logs and rethrows, while the other path-list methods skip items that
 * fail and return false on other errors. UnZipFile extracts each entry whose resolved path stays
 * inside the target folder.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Transcoding.Utility
{
    /// <summary>
    /// 压缩类
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// 压缩文件总数
        /// </summary>
        int totalZipFileCount;
        /// <summary>
        /// Set at the start of each path-list method to the number of expanded items, empty folders
        /// included; compared with CompletedZipFileCount it shows how far a run has got.
        /// </summary>
        public int TotalZipFileCount
        {
            get => this.totalZipFileCount;
            set => this.totalZipFileCount = value;
        }

        /// <summary>
        /// 已经完成压缩的文件数量
        /// </summary>
        int completedZipFileCount;
        /// <summary>
        /// Reset to zero before the loop and raised once per item handled; an item that fails is
        /// not counted.
        /// </summary>
        public int CompletedZipFileCount
        {
            get => this.completedZipFileCount;
            set => this.completedZipFileCount = value;
        }

        /// <summary>
        /// 将字符串转换成UTF-8编码
        /// </summary>
        /// <param name="s">需要转换的字符串</param>
        /// <returns>转换完成后的字符串</returns>
        private string GetString(string s)
        {
            // Encodes the name to UTF-8 bytes and decodes those bytes back into a string, which is
            // then used as the entry name.
            byte[] b = System.Text.Encoding.UTF8.GetBytes(s);

            return System.Text.Encoding.UTF8.GetString(b);

        }

        /// <summary>
        /// 压缩渲染文件
        /// </summary>
        /// <param name="strZipPath">压缩包路径</param>
        /// <param name="strZipTopDirectoryPath">压缩根目录路径</param>
        /// <param name="intZipLevel">压缩等级</param>
        /// <param name="strPassword">解压密码</param>
        /// <param name="filesOrDirectoriesPaths">需要压缩的文件或者目录对象路径集合</param>
        /// <returns>压缩成功或者失败</returns>
        public bool ZipRenderFiles( string strZipPath, string strZipTopDirectoryPath, int intZipLevel, string strPassword, string[] filesOrDirectoriesPaths)
        {
            // Any failure is logged and rethrown rather than returned as false; false means only
            // that no existing file or directory was found. The archive is closed either way.
            ZipOutputStream objZipOutputStream = null;
            try
            {
                List<string> strAllFilePaths = new List<string>();
                // Each input that is an existing file is kept as it is, and each existing folder
                // is expanded; a path that is neither is dropped without error. An empty array
                // leaves the list empty, so no archive is created and false is returned.
                if (filesOrDirectoriesPaths.Length > 0)
                {
                    for (int i = 0; i < filesOrDirectoriesPaths.Length; i++)
                    {
                        if (System.IO.File.Exists(filesOrDirectoriesPaths[i]))
                        {
                            strAllFilePaths.Add(filesOrDirectoriesPaths[i]);
                        }
                        else if (System.IO.Directory.Exists(filesOrDirectoriesPaths[i]))
                        {
                            GetDirectoryFiles(filesOrDirectoriesPaths[i], strAllFilePaths);
                        }
                    }
                }

                // 需要完整压缩的文件总数,包括目录对象(空目录对象)
                this.TotalZipFileCount = strAllFilePaths.Count;

                this.CompletedZipFileCount = 0;

                if (strAllFilePaths.Count > 0)
                {
                    // File.Create overwrites any file already at strZipPath. Compression levels
                    // run from 0 (no compression) to 9 (smallest).
                    objZipOutputStream = new ZipOutputStream(System.IO.File.Create(strZipPath));
                    objZipOutputStream.SetLevel(intZipLevel);
                    objZipOutputStream.Password = strPassword;

                    for (int i = 0; i < strAllFilePaths.Count; i++)
                    {
                        //以下带*的是为了不把整个路径的信息写入ZIP而加
                        string strCurrentFilePath = strAllFilePaths[i].ToString();
                        // Items ending in "\" (empty directories) get no entry but still count as
                        // completed.
                        try
                        {
                            // 检测是否存在空目录 要特别注意这个 / 左右顺序和 ！=null
                            if (strCurrentFilePath.Substring(strCurrentFilePath.Length - 1) == @"\")
                            {
                                //不做任何处理,因为在渲染过程中，肯定会生成相应的目录结构，这些目录是空目录
                            }
                            else
                            {
                                string strCurrentPath4SharpZipLib = strCurrentFilePath;

                                //*1
                                if (strCurrentPath4SharpZipLib.StartsWith(@"\"))
                                {
                                    strCurrentPath4SharpZipLib = strCurrentPath4SharpZipLib.Substring(0);
                                }
                                // Only the file name is kept, so entries carry no folder:
                                // "D:\r\frame\0001.png" becomes "0001.png", and two files with the
                                // same name in different folders get the same entry name.
                                strCurrentPath4SharpZipLib = System.IO.Path.GetFileName(strCurrentPath4SharpZipLib);

                                ZipEntry objZipEntry = new ZipEntry(GetString(strCurrentPath4SharpZipLib));
                                //解决中文乱码
                                objZipEntry.IsUnicodeText = true;
                                // Entries are stamped with the time of zipping, not the file's own
                                // modified time.
                                objZipEntry.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(objZipEntry);
                                // Copies in 4096-byte blocks until Read returns 0. A 10000-byte
                                // file is read as 4096, 4096, 1808 and then 0, and the last Write
                                // adds nothing.
                                byte[] btempt = new byte[4096];
                                using (System.IO.FileStream objFileStream = System.IO.File.OpenRead(strCurrentFilePath))
                                {
                                    int intByteCount;
                                    do
                                    {
                                        intByteCount = objFileStream.Read(btempt, 0, btempt.Length);
                                        objZipOutputStream.Write(btempt, 0, intByteCount);
                                    } while (intByteCount > 0);
                                    objFileStream.Close();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The message is logged here and, after the rethrow, logged again by
                            // the outer catch.
                            LogHelper.WriteLog(e.Message);

                            throw e;
                        }

                        // Reached only when the item was written or was an empty folder.
                        this.CompletedZipFileCount += 1;

                    }
                    // Finish writes the archive's central directory, without which the file is not
                    // a readable ZIP.
                    objZipOutputStream.Finish();
                    objZipOutputStream.Close();

                    return true;
                }

                // Reached when the expanded list is empty, before any archive file has been
                // created.
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);

                throw ex;
            }
            finally
            {
                // Runs on every exit, including the rethrow, so the archive's file handle is
                // released.
                if (objZipOutputStream != null) objZipOutputStream.Dispose();
            }
        }


        /// <summary>
        /// 压缩手动上传的文件或文件夹
        /// </summary>
        /// <param name="strZipPath">压缩包路径</param>
        /// <param name="strZipTopDirectoryPath">压缩根目录路径</param>
        /// <param name="intZipLevel">压缩等级</param>
        /// <param name="strPassword">解压密码</param>
        /// <param name="filesOrDirectoriesPaths">需要压缩的文件或者目录对象路径集合</param>
        /// <returns>压缩成功或者失败</returns>
        public bool ZipManualUploadFiles(string strZipPath, string strZipTopDirectoryPath, int intZipLevel, string strPassword, string[] filesOrDirectoriesPaths, bool WithRootPath)
        {
            // Unlike ZipRenderFiles, a failure outside the per-item catch is not rethrown and is
            // reported only as false.
            try
            {
                List<string> strAllFilePaths = new List<string>();
                if (filesOrDirectoriesPaths.Length > 0)
                {
                    for (int i = 0; i < filesOrDirectoriesPaths.Length; i++)
                    {
                        if (System.IO.File.Exists(filesOrDirectoriesPaths[i]))
                        {
                            strAllFilePaths.Add(filesOrDirectoriesPaths[i]);
                        }
                        else if (System.IO.Directory.Exists(filesOrDirectoriesPaths[i]))
                        {
                            GetDirectoryFiles(filesOrDirectoriesPaths[i], strAllFilePaths);
                        }
                    }
                }

                // 需要完整压缩的文件总数,包括目录对象(空目录对象)
                this.TotalZipFileCount = strAllFilePaths.Count;

                this.CompletedZipFileCount = 0;

                if (strAllFilePaths.Count > 0)
                {
                    ZipOutputStream objZipOutputStream = new ZipOutputStream(System.IO.File.Create(strZipPath));
                    objZipOutputStream.SetLevel(intZipLevel);
                    objZipOutputStream.Password = strPassword;
                    var specialDir = string.Empty;
                    // With WithRootPath, a folder entry named after the last folder of
                    // strZipTopDirectoryPath is written first. For example, "D:\work\clips\" is
                    // trimmed to "D:\work\clips", the last "\" is at index 7, and the entry
                    // becomes "clips\". A top path with no "\" is used whole.
                    if (WithRootPath)
                    {
                        int splitIndex = strZipTopDirectoryPath.TrimEnd('\\').LastIndexOf('\\');
                        string HeaderFolder = strZipTopDirectoryPath.TrimEnd('\\').Substring(splitIndex + 1) + @"\";
                        ZipEntry entry = new ZipEntry(HeaderFolder);
                        entry.DateTime = DateTime.Now;
                        objZipOutputStream.PutNextEntry(entry);
                        specialDir = HeaderFolder;
                    }

                    for (int i = 0; i < strAllFilePaths.Count; i++)
                    {
                        //以下带*的是为了不把整个路径的信息写入ZIP而加
                        string strCurrentFilePath = strAllFilePaths[i].ToString();
                        try
                        {
                            // 检测是否存在空目录 要特别注意这个 / 左右顺序和 ！=null
                            if (strCurrentFilePath.Substring(strCurrentFilePath.Length - 1) == @"\")
                            {
                                // An empty folder keeps its path below the top folder. With top
                                // "D:\work\clips" and item "D:\work\clips\raw\", Replace leaves
                                // "\raw\" and the leading "\" is removed. The entry becomes
                                // "clips\raw\" with WithRootPath, or "raw\" without it.
                                var target = strCurrentFilePath.Replace(strZipTopDirectoryPath, "");
                                if (target.StartsWith(@"\"))
                                {
                                    target = target.Substring(1);
                                }
                                target = specialDir + target;
                                ZipEntry item = new ZipEntry(target);
                                item.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(item);
                            }
                            else
                            {
                                // String.Replace throws on an empty search string, so an empty top
                                // path keeps the full path here instead.
                                var target = strZipTopDirectoryPath.Length > 0 ? strCurrentFilePath.Replace(strZipTopDirectoryPath, "") : strCurrentFilePath;

                                if (target.StartsWith(@"\"))
                                {
                                    target = target.Substring(0);
                                }
                                // Files keep only their name and are written at the archive root;
                                // only the header folder and empty-folder entries go under
                                // specialDir.
                                target = Path.GetFileName(target);
                                ZipEntry item = new ZipEntry(target);
                                item.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(item);

                                byte[] buffer = new byte[4096];
                                using (FileStream fileStream = File.OpenRead(strCurrentFilePath))
                                {
                                    int length;
                                    do
                                    {
                                        length = fileStream.Read(buffer, 0, buffer.Length);
                                        objZipOutputStream.Write(buffer, 0, length);
                                    } while (length > 0);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A file that cannot be opened or read is skipped and not counted, so
                            // CompletedZipFileCount can end below TotalZipFileCount while the
                            // method still returns true.
                            continue;
                        }

                        this.CompletedZipFileCount += 1;

                    }
                    objZipOutputStream.Finish();
                    objZipOutputStream.Close();

                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 压缩手动上传的项目文件或者项目文件目录
        /// </summary>
        /// <param name="strZipPath">压缩包路径</param>
        /// <param name="strZipTopDirectoryPath">压缩根目录路径</param>
        /// <param name="intZipLevel">压缩等级</param>
        /// <param name="strPassword">解压密码</param>
        /// <param name="filesOrDirectoriesPaths">需要压缩的文件或者目录对象路径集合</param>
        /// <returns>压缩成功或者失败</returns>
        public bool ZipManualUploadProject(string strZipPath, string strZipTopDirectoryPath, int intZipLevel, string strPassword, string[] filesOrDirectoriesPaths)
        {
            // Lays out the archive as a project: an "Assets\" folder entry is written first, every
            // item goes under it, and an empty "Output\" folder entry is added after the last
            // item.
            try
            {
                List<string> strAllFilePaths = new List<string>();
                if (filesOrDirectoriesPaths.Length > 0)
                {
                    for (int i = 0; i < filesOrDirectoriesPaths.Length; i++)
                    {
                        if (System.IO.File.Exists(filesOrDirectoriesPaths[i]))
                        {
                            strAllFilePaths.Add(filesOrDirectoriesPaths[i]);
                        }
                        else if (System.IO.Directory.Exists(filesOrDirectoriesPaths[i]))
                        {
                            GetDirectoryFiles(filesOrDirectoriesPaths[i], strAllFilePaths);
                        }
                    }
                }

                // 需要完整压缩的文件总数,包括目录对象(空目录对象)
                this.TotalZipFileCount = strAllFilePaths.Count;

                this.CompletedZipFileCount = 0;

                if (strAllFilePaths.Count > 0)
                {
                    ZipOutputStream objZipOutputStream = new ZipOutputStream(System.IO.File.Create(strZipPath));
                    objZipOutputStream.SetLevel(intZipLevel);
                    objZipOutputStream.Password = strPassword;
                    ZipEntry entry1 = new ZipEntry("Assets\\");
                    entry1.DateTime = DateTime.Now;
                    objZipOutputStream.PutNextEntry(entry1);
                    var specialDir = "Assets\\";
                    for (int i = 0; i < strAllFilePaths.Count; i++)
                    {
                        //以下带*的是为了不把整个路径的信息写入ZIP而加
                        string strCurrentFilePath = strAllFilePaths[i].ToString();
                        try
                        {
                            // 检测是否存在空目录 要特别注意这个 / 左右顺序和 ！=null
                            if (strCurrentFilePath.Substring(strCurrentFilePath.Length - 1) == @"\")
                            {
                                var target = strCurrentFilePath.Replace(strZipTopDirectoryPath, "");
                                if (target.StartsWith(@"\"))
                                {
                                    target = target.Substring(1);
                                }
                                target = specialDir + target;
                                ZipEntry item = new ZipEntry(target);
                                item.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(item);
                            }
                            else
                            {
                                // Unlike in ZipManualUploadFiles, files keep their path below the
                                // top folder. Top "D:\proj" and file "D:\proj\tex\a.png" give
                                // "\tex\a.png", then "tex\a.png", then "Assets\tex\a.png".
                                var target = strCurrentFilePath.Replace(strZipTopDirectoryPath, "");

                                if (target.StartsWith(@"\"))
                                {
                                    target = target.Substring(1);
                                }
                                target = specialDir + target;
                                ZipEntry item = new ZipEntry(target);
                                item.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(item);

                                byte[] buffer = new byte[4096];
                                using (FileStream fileStream = File.OpenRead(strCurrentFilePath))
                                {
                                    int length;
                                    do
                                    {
                                        length = fileStream.Read(buffer, 0, buffer.Length);
                                        objZipOutputStream.Write(buffer, 0, length);
                                    } while (length > 0);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A failed item is skipped without being counted, as in
                            // ZipManualUploadFiles.
                            continue;
                        }

                        this.CompletedZipFileCount += 1;

                    }
                    // Written after the loop so the Output folder entry follows all asset entries;
                    // it holds no data and is added even if every item failed.
                    ZipEntry entry2 = new ZipEntry("Output\\");
                    entry2.DateTime = DateTime.Now;
                    objZipOutputStream.PutNextEntry(entry2);
                    objZipOutputStream.Finish();
                    objZipOutputStream.Close();

                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="strZipPath">压缩包路径</param>
        /// <param name="strZipTopDirectoryPath">压缩根目录路径</param>
        /// <param name="intZipLevel">压缩等级</param>
        /// <param name="strPassword">解压密码</param>
        /// <param name="filesOrDirectoriesPaths">需要压缩的文件或者目录对象路径集合</param>
        /// <returns>压缩成功或者失败</returns>
        public bool ZipFile(string strZipPath, string strZipTopDirectoryPath, int intZipLevel, string strPassword, string[] filesOrDirectoriesPaths)
        {
            // Keeps each item's path relative to strZipTopDirectoryPath, so the folder layout
            // below it is kept in the archive; failures are handled as in ZipManualUploadFiles.
            try
            {
                List<string> strAllFilePaths = new List<string>();
                if (filesOrDirectoriesPaths.Length > 0)
                {
                    for (int i = 0; i < filesOrDirectoriesPaths.Length; i++)
                    {
                        if (System.IO.File.Exists(filesOrDirectoriesPaths[i]))
                        {
                            strAllFilePaths.Add(filesOrDirectoriesPaths[i]);
                        }
                        else if (System.IO.Directory.Exists(filesOrDirectoriesPaths[i]))
                        {
                            GetDirectoryFiles(filesOrDirectoriesPaths[i], strAllFilePaths);
                        }
                    }
                }

                // 需要完整压缩的文件总数,包括目录对象(空目录对象)
                this.TotalZipFileCount = strAllFilePaths.Count;

                this.CompletedZipFileCount = 0;

                if (strAllFilePaths.Count > 0)
                {
                    ZipOutputStream objZipOutputStream = new ZipOutputStream(System.IO.File.Create(strZipPath));
                    objZipOutputStream.SetLevel(intZipLevel);
                    objZipOutputStream.Password = strPassword;

                    for (int i = 0; i < strAllFilePaths.Count; i++)
                    {
                        //以下带*的是为了不把整个路径的信息写入ZIP而加
                        string strCurrentFilePath = strAllFilePaths[i].ToString();
                        try
                        {
                            // 检测是否存在空目录 要特别注意这个 / 左右顺序和 ！=null
                            if (strCurrentFilePath.Substring(strCurrentFilePath.Length - 1) == @"\")
                            {
                                string strCurrentPath4SharpZipLib = strCurrentFilePath.Replace(strZipTopDirectoryPath, "");

                                if (strCurrentPath4SharpZipLib.StartsWith(@"\"))
                                {
                                    strCurrentPath4SharpZipLib = strCurrentPath4SharpZipLib.Substring(1);
                                }
                                // If a drive such as "C:\" is still in the path (the item was not
                                // under the top directory), the drive is dropped. Example:
                                // "C:\data\empty\" becomes "data\empty\", and "C:\data\a.mp4" "data\a.mp4".
                                Regex reg = new Regex(@"\w\:\\(.*)");
                                if (reg.IsMatch(strCurrentPath4SharpZipLib))
                                    strCurrentPath4SharpZipLib = reg.Match(strCurrentPath4SharpZipLib).Groups[1].Value;

                                ZipEntry objZipEntry = new ZipEntry(strCurrentPath4SharpZipLib);
                                objZipEntry.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(objZipEntry);
                            }
                            else
                            {
                                // Top "D:\out" and file "D:\out\hd\a.mp4" give "\hd\a.mp4" and
                                // then "hd\a.mp4"; the drive pattern below changes only paths that
                                // still contain a drive.
                                string strCurrentPath4SharpZipLib = strCurrentFilePath.Replace(strZipTopDirectoryPath, "");

                                if (strCurrentPath4SharpZipLib.StartsWith(@"\"))
                                {
                                    strCurrentPath4SharpZipLib = strCurrentPath4SharpZipLib.Substring(1);
                                }
                                Regex reg = new Regex(@"\w\:\\(.*)");
                                if (reg.IsMatch(strCurrentPath4SharpZipLib))
                                    strCurrentPath4SharpZipLib = reg.Match(strCurrentPath4SharpZipLib).Groups[1].Value;

                                ZipEntry objZipEntry = new ZipEntry(strCurrentPath4SharpZipLib);
                                objZipEntry.DateTime = DateTime.Now;
                                objZipOutputStream.PutNextEntry(objZipEntry);

                                byte[] btempt = new byte[4096];
                                using (System.IO.FileStream objFileStream = System.IO.File.OpenRead(strCurrentFilePath))
                                {
                                    int intByteCount;
                                    do
                                    {
                                        intByteCount = objFileStream.Read(btempt, 0, btempt.Length);
                                        objZipOutputStream.Write(btempt, 0, intByteCount);
                                    } while (intByteCount > 0);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        this.CompletedZipFileCount += 1;

                    }
                    objZipOutputStream.Finish();
                    objZipOutputStream.Close();

                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取目录下的所有文件
        /// </summary>
        /// <param name="strParentDirectoryPath">父级目录路径</param>
        /// <param name="AllFilesPath">所有文件路径集合</param>
        private void GetDirectoryFiles(string strParentDirectoryPath, List<string> AllFilesPath)
        {
            // 获取父级目录下的所有文件
            string[] strFilesPath = System.IO.Directory.GetFiles(strParentDirectoryPath);

            // A folder's own files are added before anything from its subfolders, which are walked
            // depth first by recursion.
            for (int i = 0; i < strFilesPath.Length; i++)
            {
                AllFilesPath.Add(strFilesPath[i]);
            }

            // 获取父级目录下的所有子目录
            string[] strParenetDirectoryPath = System.IO.Directory.GetDirectories(strParentDirectoryPath);

            // A folder whose only contents are empty subfolders is not marked itself: for "D:\a"
            // holding only the empty "D:\a\b", the list gets "D:\a\b\" and nothing for "D:\a".
            for (int i = 0; i < strParenetDirectoryPath.Length; i++)
            {
                GetDirectoryFiles(strParenetDirectoryPath[i], AllFilesPath);
            }

            // A directory with neither files nor subdirectories is added with a trailing "\", which
            // the Zip* methods take as an empty directory, so it still gets counted.
            if (strFilesPath.Length == 0 && strParenetDirectoryPath.Length == 0)
            {
                // TrimEnd followed by one "\" leaves exactly one trailing separator, whether or
                // not the input had any.
                AllFilesPath.Add(strParentDirectoryPath.TrimEnd('\\') + @"\");
            }
        }

        /// <summary>
        /// 压缩文件夹(压缩指定目录下的文件,不包括子文件夹)
        /// </summary>
        /// <param name="dirPath">需要压缩的文件夹路径</param>
        /// <param name="zipFilePath">压缩后的文件路径,若为空则保存至dirPath相同目录处</param>
        /// <param name="err">压缩错误信息</param>
        /// <returns>压缩是否成功</returns>
        [Obsolete]
        public bool ZipFile(string dirPath, string zipFilePath, out string err)
        {
            // Reports failure through err and the return value rather than by throwing; the
            // messages come from LangHelper keys.
            err = "";
            if (dirPath == string.Empty)//若需要压缩的文件夹为空
            {
                err = LangHelper.GetLiteral("Utility.ZipHelper.L1");
                return false;
            }
            // Directory.Exists returns false for null, so a null dirPath also ends here.
            if (!Directory.Exists(dirPath))//若文件路径不存在
            {
                err = LangHelper.GetLiteral("Utility.ZipHelper.L2");
                return false;
            }
            // With no target given, the archive goes beside the folder: "D:\clips\" loses its
            // trailing "\" and gives "D:\clips.zip".
            if (zipFilePath == string.Empty)//若未指定压缩后的文件路径,则自动保存至被压缩文件夹同级目录下
            {
                if (dirPath.EndsWith(@"\"))//如果是根目录
                {
                    dirPath = dirPath.Substring(0, dirPath.Length - 1);
                }
                zipFilePath = dirPath + ".zip";
            }
            try
            {
                // The file list is read before the archive is created, so an archive placed inside
                // dirPath is not zipped into itself.
                string[] filenames = Directory.GetFiles(dirPath);
                using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
                {
                    // The level is fixed at 9 and no password is set; subfolders are not included,
                    // and entry names hold only the file name.
                    s.SetLevel(9);//设置压缩程度

                    #region 采用循环的方法压缩当前目录下的文件,不包括子文件夹

                    byte[] btempt = new byte[4096];
                    foreach (string strCurrentFilePath in filenames)//遍历所有的文件
                    {

                        ZipEntry objZipEntry = new ZipEntry(Path.GetFileName(strCurrentFilePath));
                        objZipEntry.DateTime = DateTime.Now;
                        s.PutNextEntry(objZipEntry);

                        using (System.IO.FileStream objFileStream = System.IO.File.OpenRead(strCurrentFilePath))
                        {
                            int intByteCount;
                            do
                            {
                                intByteCount = objFileStream.Read(btempt, 0, btempt.Length);
                                s.Write(btempt, 0, intByteCount);
                            } while (intByteCount > 0);
                        }
                    }

                    #endregion

                    s.Finish();
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 解压ZIP文件(解压zip包中的所有文件,注意zip包本身也可能是一个"文件夹".其中的文件可能处于zip包的根目录下或其子文件夹中)
        /// </summary>
        /// <param name="zipFilePath">待解压的ZIP文件路径(包含文件名)</param>
        /// <param name="unZipDir">解压目录路径(这里为具体的一个文件夹,一般为跟zip包相同的名称，但不包括zip后缀)</param>
        /// <param name="err">解压过程中所产生的异常信息</param>
        /// <returns>解压是否成功</returns>
        public bool UnZipFile(string zipFilePath, string unZipDir, out string err)
        {
            err = "";
            if (zipFilePath == string.Empty)
            {
                err = LangHelper.GetLiteral("Utility.ZipHelper.L3");
                LogHelper.WriteLog(err);
                return false;
            }
            if (!File.Exists(zipFilePath))//若ZIP包不存在
            {
                err = LangHelper.GetLiteral("Utility.ZipHelper.L4");
                LogHelper.WriteLog(err);
                return false;
            }
            //若未指定解压目录,则以压缩包的名字创建目录名,解压至该目录下
            if (unZipDir == string.Empty) unZipDir = zipFilePath.Replace(Path.GetFileName(zipFilePath), Path.GetFileNameWithoutExtension(zipFilePath));
            // With no target folder, one named after the archive is used beside it, so
            // "D:\in\pack.zip" gives "D:\in\pack". A trailing "\" is then ensured because entry
            // names are appended to unZipDir directly.
            if (!unZipDir.EndsWith("\\"))
                unZipDir += "\\";
            if (!Directory.Exists(unZipDir))
                Directory.CreateDirectory(unZipDir);
            try
            {
                // Resolved once, keeping its trailing "\", for the check made on each entry below.
                string unZipFullDir = Path.GetFullPath(unZipDir);
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
                {
                    //解压缩整个ZIP文件
                    ZipEntry theEntry;

                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        string entryFullPath = Path.GetFullPath(unZipDir + theEntry.Name);
                        // An entry whose resolved path leaves the target folder is logged and
                        // skipped. With target "D:\in\pack\", the entry "..\x.txt" resolves to
                        // "D:\in\x.txt" and is refused. The trailing "\" also stops
                        // "D:\in\pack2\y" from passing the check.
                        if (!entryFullPath.StartsWith(unZipFullDir, StringComparison.OrdinalIgnoreCase))
                        {
                            LogHelper.WriteLog(theEntry.Name);
                            continue;
                        }

                        // A folder entry such as "Assets\" has an empty file name, so only its
                        // folder is created; CreateDirectory does nothing when the folder already
                        // exists.
                        string directoryName = Path.GetDirectoryName(theEntry.Name);
                        string fileName = Path.GetFileName(theEntry.Name);
                        //生成解压目录
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(unZipDir + directoryName);
                        }
                        if (!directoryName.EndsWith("\\"))
                            directoryName += "\\";
                        //解压文件到指定的目录
                        if (fileName != string.Empty)
                        {
                            // File.Create overwrites any file of the same name already in the
                            // target folder.
                            using (FileStream streamWriter = File.Create(unZipDir + theEntry.Name))
                            {

                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Read on a ZipInputStream returns 0 at the end of the current
                                    // entry, which ends this copy before the next GetNextEntry.
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                streamWriter.Close();
                            }
                        }

                    }
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                // Files extracted before the error stay on disk; the message goes to the log and
                // to err.
                LogHelper.WriteLog(ex.Message);
                err = ex.Message;
                return false;
            }
            return true;
        }
    }
}
