/*
 * Holds one file name as a mutable property; the parameterless constructor sets nothing, so Name
 * starts null.
 */
namespace FTPClient
{
    /// <summary>
    /// FTP连接文件信息录入类
    /// </summary>
    public class FTPFile
    {
        private string name;
        public FTPFile()
        {
            
        }
        /// <summary>
        /// 文件名
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
