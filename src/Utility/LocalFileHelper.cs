/*
 * Creates Temp directly under the program's base folder, which must end in a separator; an
 * existing folder is left as is.
 */
using System;
using System.IO;

namespace Transcoding.Utility
{
    public static class LocalFileHelper
    {
        /// <summary>
        /// 创建程序目录下的 Temp（压缩、上传、下载、解压的中间文件都放在这里）
        /// </summary>
        public static void CreateDir()
        {
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Temp");
        }
    }
}
