/*
 * Central values for the client: name keys for stored lists, tasks and settings, server page and
 * API addresses, and FTP connection settings. Addresses are built once, when the class
 * initializes, from App.config settings, so later changes to those settings are not picked up. The
 * FTP host, user name and password are the only writable fields; they start empty and must be
 * assigned before FtpHelper first uses them, because FtpHelper keeps its own copies. FTPMODE must
 * name an FTPMode member, since FtpHelper parses it with Enum.Parse.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
namespace Transcoding.Utility
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class CONSTANT
    {
        /// <summary>
        /// 启动目录
        /// </summary>
        public static readonly string ROOTPATH = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 本地文件列表（用来跟踪哪些已经解压过后就不在解压，提高效率）
        /// </summary>
        public static readonly string LOCAL_FILE_LIST = "LocalFileList";
        /// <summary>
        /// 已下载文件文件列表（用来跟踪哪些已经解压过后就不在解压，提高效率）
        /// </summary>
        public static readonly string DOWNLOADED_FILE_LIST = "DownLoadedFileList";
        /// <summary>
        /// 用户上传任务
        /// </summary>
        public static readonly string USER_UPLOAD_TASK = "User_Upload_Task";
        public static readonly string CompletFileList = "CompletFileList"; //压缩完成后的本地文件（由于在定制游客服务端上传文件时，需要告诉服务端每个文件的大小，以前压缩是压缩一个文件，
        // 因此大小不成问题，自从把多个文件夹压缩成一个压缩包上传后，文件的大小等于：总压缩包/要处理的文件个数）
        /// <summary>
        /// 用户下载任务
        /// </summary>
        public static readonly string USER_DOWNLOAD_TASK = "User_Download_Task";
        /// <summary>
        /// 全局用户登录名
        /// </summary>
        public static readonly string LOGINUSERNAMES_GLOBALFILENAME = "LoginUserNames";
        /// <summary>
        /// 当前登入用户全局文件名格式
        /// </summary>
        public static readonly string CURRENTLOGINUSER_GLOBALFILENAME = "CurrLoginUser";
        /// <summary>
        /// 多语言设置
        /// </summary>
        public static readonly string USERLANGSETTINGS_GLOBALFILENAME = "UserLangSettings";

        public static readonly string CONFIGURATION_LOACALFILENAME = "UserConfig";

        /// <summary>
        /// A missing Internet setting concatenates as an empty string, leaving just
        /// "/register.html" rather than throwing.
        /// </summary>
        public static readonly string SERVERREGISTRATIONURL = ConfigurationManager.AppSettings["Internet"]+"/register.html";
        public static readonly string SERVERFORGETPASSWORDURL = ConfigurationManager.AppSettings["Internet"]+"/getpwd.html";

        #region
        /// <summary>
        /// ftp连接参数
        /// </summary>
        public static string FTPREMOTEHOST = String.Empty;
        /// <summary>
        /// ftp连接用户名
        /// </summary>
        public static string FTPUSERNAME = String.Empty;
        /// <summary>
        /// ftp连接密码
        /// </summary>
        public static string FTPPASSWORD = String.Empty;
        /// <summary>
        /// FTP端口
        /// </summary>
        public static readonly int FTPPORT = 21;
        /// <summary>
        /// 远程路径
        /// </summary>
        public static readonly string FTPREMOTEPATH = "uploaded";
        /// <summary>
        /// 客户端远程目录=Download本地目录
        /// </summary>
        public static readonly string FTPREMOTEDOWNLOADPATH = "download";
        /// <summary>
        /// FTP连接模式
        /// </summary>
        public static readonly string FTPMODE = "Passive";
        #endregion
        /// <summary>
        /// 服务器目录
        /// </summary>
        public static readonly string FTP_ROOTPATH = "transcoding/";

        #region
        //服务器端接口
        public static readonly string RA_USERVERIFY = ConfigurationManager.AppSettings["Internet"] + ConfigurationManager.AppSettings["ServerLoginHost"] + "/user/verify";
        /// <summary>
        /// Each API address joins three parts with no separator added between them: the Internet
        /// setting, the APIServerHost setting and the route, e.g. Internet X and host Y give X + Y
        /// + "/filediff/updateRequest".
        /// </summary>
        public static readonly string RA_UPDATESTATUS = ConfigurationManager.AppSettings["Internet"] + ConfigurationManager.AppSettings["APIServerHost"] + "/filediff/updateRequest";
        public static readonly string RA_GETFILELIST = ConfigurationManager.AppSettings["Internet"] + ConfigurationManager.AppSettings["APIServerHost"] + "/getFileList";
        public static readonly string RA_CHECKSPACE = ConfigurationManager.AppSettings["Internet"] + ConfigurationManager.AppSettings["APIServerHost"] + "/TranscodingTask/checkSpace";
        public static readonly string RA_UPLOADED = ConfigurationManager.AppSettings["Internet"] + ConfigurationManager.AppSettings["APIServerHost"] + "/TranscodingTask/upload";
        #endregion
    }
}
