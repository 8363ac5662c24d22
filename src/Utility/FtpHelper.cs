/*
 * Runs single FTP operations (listing, deleting a file, removing a folder, creating a folder) over
 * one shared static connection. Host, user name, password and port are copied from CONSTANT when
 * this class's static fields initialize, no later than first use, so CONSTANT's FTP fields must be
 * set before then and later changes to them are not seen here. Each method opens the connection
 * with those values, performs one call, logs any exception's message and rethrows it, and closes
 * the connection in finally, so no connection stays open between calls.
 */
using System;
using FTPClient;
using System.Collections.Generic;

namespace Transcoding.Utility
{
    /// <summary>
    /// FTP上传下载
    /// </summary>
    public static class FtpHelper
    {
         #region
        /// <summary>
        /// FTP连接
        /// </summary>
        private static FTPConnection ftp = new FTPConnection();
        /// <summary>
        /// ftp地址
        /// </summary>
        private static string ftpServer = CONSTANT.FTPREMOTEHOST;
        /// <summary>
        /// 用户名
        /// </summary>
        private static string userName = CONSTANT.FTPUSERNAME;
        /// <summary>
        /// 密码
        /// </summary>
        private static string password = CONSTANT.FTPPASSWORD;
        /// <summary>
        /// 端口21
        /// </summary>
        private static int port = CONSTANT.FTPPORT;
        #endregion

        /// <summary>
        /// 获取指定目录的文件列表
        /// </summary>
        public static Dictionary<string, long> GetFileList(string path)
        {
            try
            {
                // The mode is parsed from CONSTANT.FTPMODE on every call; a string naming no
                // FTPMode member throws inside the try, so it is logged and rethrown like a
                // connection failure.
                ftp.Open(ftpServer, port, userName, password, (FTPMode)Enum.Parse(typeof(FTPMode), CONSTANT.FTPMODE));
                // The list is fetched before finally runs Close, so the caller receives it after
                // the connection has been closed.
                return ftp.GetFileList(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                throw ex;
            }
            finally
            {
                ftp.Close();
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public static void DeleteFile(string path)
        {
            try
            {
                ftp.Open(ftpServer, port, userName, password, (FTPMode)Enum.Parse(typeof(FTPMode), CONSTANT.FTPMODE));
                ftp.DeleteFile(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                throw ex;
            }
            finally
            {
                ftp.Close();
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public static void DeleteDir(string path)
        {
            try
            {
                ftp.Open(ftpServer, port, userName, password, (FTPMode)Enum.Parse(typeof(FTPMode), CONSTANT.FTPMODE));
                ftp.RemoveDir(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                throw ex;
            }
            finally
            {
                ftp.Close();
            }

        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        public static void CreateDir(string path)
        {
            try
            {
                ftp.Open(ftpServer, port, userName, password, (FTPMode)Enum.Parse(typeof(FTPMode), CONSTANT.FTPMODE));
                ftp.MakeDir(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                throw ex;
            }
            finally
            {
                ftp.Close();
            }
        }
    }
}
