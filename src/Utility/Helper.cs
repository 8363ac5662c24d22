/*
 * Static extension helpers: XML and JSON conversion of objects, saving and loading XML or text
 * files under the application's InfoFiles folder, formatting and parsing byte sizes in GB, MB and
 * KB, silencing script errors in a WPF WebBrowser, and finding a TreeViewItem's parent item. Apart
 * from ToXML, the serialization and file helpers catch exceptions and return null, default(T) or
 * false, so callers learn of failure only through those values. ToGBMBKB is also the formatter
 * behind the byte-size converters.
 */
using System;
using System.Linq;
using System.Text;

using System.Data; 

using System.Xml;
using System.Xml.Serialization;

using System.IO;

using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Transcoding.Utility
{
    /// <summary>
    /// 帮助类
    /// </summary>
    public static class Helper
    {
        #region 序列化

        public static string ToXML(this object o)
        {
            var xs = new XmlSerializer(o.GetType());
            using (var stream = new MemoryStream())
            {
                var xtw = new XmlTextWriter(stream, Encoding.UTF8);
                xs.Serialize(xtw, o);
                // Closing flushes the writer's buffered output into the stream; ToArray still
                // works on the closed MemoryStream, so the full document is read after.
                xtw.Close();
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// 反序列化对象（失败时返回默认值）
        /// </summary>
        public static T XMLToObject<T>(this string xml)
        {
            try
            {
                var xs = new XmlSerializer(typeof(T));
                // The string is turned back into UTF-8 bytes so the serializer can read it through
                // a stream; a null xml throws here and ends as default(T).
                var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)), Encoding.UTF8);
                return (T)xs.Deserialize(reader);
            }
            catch
            {
                // For reference types this is null, so callers must null-check the result.
                return default(T);
            }
        }

        public static string ToJson(this object o)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(o);
            }
            catch
            {
                return null;
            }
        }

        public static T JsonToObject<T>(this string json)
        {
            try
            {
                return (T)Newtonsoft.Json.JsonConvert.DeserializeObject(json, typeof(T));
            }
            catch
            {
                return default(T);
            }
        }


        /// <summary>
        /// 保存对象到文件（Xml文件）
        /// </summary>
        /// <param name="o">当前实体</param>
        /// <param name="filename">文件名</param>
        /// <returns></returns>
        public static bool ToXmlFile(this object o, string filename)
        {
            try
            {
                // A path without ":\" counts as relative and goes under BaseDirectory\InfoFiles\
                // after leading backslashes are trimmed, e.g. "\User\a.xml" → BaseDirectory +
                // "InfoFiles\User\a.xml"; the folder part, up to the last backslash, is created if
                // missing.
                if (!filename.Contains(":\\"))
                    filename = AppDomain.CurrentDomain.BaseDirectory + "InfoFiles\\" + filename.TrimStart(@"\".ToCharArray());
                //检测路径
                string dirpath = filename.Substring(0, filename.LastIndexOf(@"\") + 1);
                if (!Directory.Exists(dirpath))
                    Directory.CreateDirectory(dirpath);
                //创建文件
                var xs = new XmlSerializer(o.GetType());
                // Written to a temporary file first: if Serialize throws, the method returns false
                // and the earlier content stays.
                using (var xtw = new XmlTextWriter(filename + ".tmp", System.Text.Encoding.UTF8))
                    xs.Serialize(xtw, o);
                //删除指定文件
                if (File.Exists(filename))
                    File.Delete(filename);
                File.Move(filename + ".tmp", filename);
                return true;
            }
            catch (Exception ex)
            {
                // Unlike SaveFile, a failure here is logged with the full exception before
                // returning false.
                LogHelper.WriteLog(ex);
                return false;
            }
        }


        /// <summary>
        /// 将文件反序列化到对象（假设文件在本机上） - Xml格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filename">文件名</param>
        /// <returns></returns>
        public static T XmlFileToObject<T>(this string filename)
        {
            try
            {
                // Relative names resolve under InfoFiles in the base directory, as in ToXmlFile.
                if (!filename.Contains(":\\"))
                    filename = AppDomain.CurrentDomain.BaseDirectory + "\\InfoFiles\\" + filename.TrimStart(@"\".ToCharArray());
                if (File.Exists(filename))
                {
                    var xs = new XmlSerializer(typeof(T));
                    using (FileStream fs = new FileStream(filename, FileMode.Open))
                    {
                        var temp = (T)xs.Deserialize(fs);
                        fs.Close();
                        return temp;
                    }
                }
                // Thrown only to reach the catch, so a missing file and a malformed one both
                // return default(T).
                throw new FileNotFoundException(filename);
            }
            catch
            {
                return default(T);
            }
        }

        #endregion

        /// <summary>
        /// 把字符信息保存到指定文件（配置文件）
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="content">字符串信息</param>
        public static bool SaveFile(string filename, string content)
        {
            try
            {
                // Relative names resolve under InfoFiles as in ToXmlFile, and a file name without
                // a dot gets ".xhy", e.g. "config" → ...\InfoFiles\config.xhy.
                if (!filename.Contains(":\\"))
                    filename = AppDomain.CurrentDomain.BaseDirectory + "\\InfoFiles\\" + filename.TrimStart(@"\".ToCharArray());
                //检测路径
                string dirpath = filename.Substring(0, filename.LastIndexOf(@"\") + 1);
                // Only the file name is tested for a dot, so a dot in a folder name does not skip
                // the ".xhy" suffix.
                if (!Path.GetFileName(filename).Contains("."))
                    filename += ".xhy";
                if (!Directory.Exists(dirpath))
                    Directory.CreateDirectory(dirpath);
                //删除指定文件
                if (File.Exists(filename))
                    File.Delete(filename);
                // Deleting first matters because File.OpenWrite does not truncate: shorter content
                // over an existing file would keep its old trailing bytes. The text is written as
                // UTF-8 with no byte-order mark.
                using (FileStream fi = System.IO.File.OpenWrite(filename))
                {
                    byte[] item = System.Text.Encoding.UTF8.GetBytes(content);
                    fi.Write(item, 0, item.Length);
                }
                return true;
            }
            catch
            {
                // Any failure returns false without logging.
                return false;
            }
        }


        /// <summary>
        /// 隐藏系统操作脚本错误（WebBrowser）
        /// </summary>
        public static void  SuppressScriptErrors(this System.Windows.Controls.WebBrowser webBrowser, bool hide)
        {
            // Reads the WPF control's non-public field holding the underlying ActiveX browser and
            // sets its Silent property by late binding; true hides script error dialogs. If the
            // field is absent or still null, nothing changes, so a call made before that object
            // exists has no effect.
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { hide });
        }

        /// <summary>
        /// 字节单位自动转换(用GB,MB,KB)
        /// </summary>
        /// <param name="KSize"></param>
        /// <returns></returns>
        public static string ToGBMBKB(this long KSize)
        {
            // Integer division picks the largest unit with a quotient of at least 1, then float
            // division rounded to two places gives the figure, e.g. 1536 → 1536/1024 = 1 → 1.5 →
            // "1.5KB"; 1023 → "1023Byte". The number is formatted in the current culture.
            if (Convert.ToInt64(KSize / 1073741824) >= 1)
                return System.Math.Round(Convert.ToDouble(KSize / 1073741824f), 2) + "GB";
            else if (Convert.ToInt64(KSize / 1048576) >= 1)
                return System.Math.Round(Convert.ToDouble(KSize / 1048576f), 2) + "MB";
            else if (Convert.ToInt64(KSize / 1024) >= 1)
                return System.Math.Round(Convert.ToDouble(KSize / 1024f), 2) + "KB";
            else 
                return KSize + "Byte";
        }

        /// <summary>
        /// GB\MB\KB等转换为Long
        /// </summary>
        /// <param name="Size"></param>
        /// <returns></returns>
        public static long ToByteSize(this string Size)
        {
            long returnSize = 0;
            try
            {
                // KB is tested before MB and GB, and anything else is read as bytes after "Byte"
                // is removed, e.g. "1.5MB" → 1.5 × 1024 × 1024 = 1572864, and "1.5KB" gives back
                // 1536, reversing ToGBMBKB. Convert.ToInt64 rounds to the nearest whole number;
                // unparsable text leaves 0.
                if (Size.IndexOf("KB") != -1)
                {
                    returnSize = Convert.ToInt64(Convert.ToDecimal(Size.Replace("KB", "")) * 1024);
                }
                else if (Size.IndexOf("MB") != -1)
                {
                    returnSize = Convert.ToInt64(Convert.ToDecimal(Size.Replace("MB", "")) * 1024 * 1024);
                }
                else if (Size.IndexOf("GB") != -1)
                {
                    returnSize = Convert.ToInt64(Convert.ToDecimal(Size.Replace("GB", "")) * 1024 * 1024 * 1024);
                }
                else
                {
                    returnSize = Convert.ToInt64(Convert.ToDecimal(Size.Replace("Byte", "")));
                }
            }
            catch
            {
            }
            return returnSize;
        }

        /// <summary>
        /// Skips non-TreeViewItem elements on the way up the visual tree; null when item sits in no
        /// other TreeViewItem.
        /// </summary>
        public static TreeViewItem GetParentItem(this TreeViewItem item)
        {
            if (item != null)
            {
                // Starts from the item's own visual parent, so the item itself is never returned.
                DependencyObject parent = VisualTreeHelper.GetParent(item);
                TreeViewItem parentItem = parent as TreeViewItem;
                while (parentItem == null && parent != null)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    parentItem = parent as TreeViewItem;
                }
                return parentItem;
            }
            else
                return null;
        }
    }
}
