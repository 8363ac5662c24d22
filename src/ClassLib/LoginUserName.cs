/*
 * Plain property containers with no logic of their own: LoginUserName holds the login details kept
 * on this machine, including whether the password is saved and when the user last logged in, while
 * ResponseUserJson and user model a login reply that carries FTP connection fields and one nested
 * user record.
 */
using System;

namespace Transcoding.ClassLib
{
    /// <summary>
    /// 用户登录本机上的用户名信息
    /// </summary>
    public class LoginUserName
    {
        #region 属性
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 是否保存密码
        /// </summary>
        public bool IsSavePassword { get; set; }
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public DateTime LastLoginTime { get; set; }
        /// <summary>
        /// 语言类型
        /// </summary>
        public string LangType { get; set; }
        #endregion
    }
    /// <summary>
    /// 请求登录用户json返回的结果
    /// </summary>
    public class ResponseUserJson
    {
        public string id { get; set; }
        public string ftpInternetUrl { get; set; }
        /// <summary>
        /// FTP credentials come with the reply and are held as plain strings next to
        /// ftpInternetUrl.
        /// </summary>
        public string clientFtpUsername { get; set; }
        public string clientFtpPassword { get; set; }
        public user user { get; set; }
    }
    public class user
    {
        public string userSid { get; set; }
        public string account { get; set; }
        public string email { get; set; }
        public string token { get; set; }
        public string nickName { get; set; }
    }
}
