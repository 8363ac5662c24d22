/*
 * Holds the signed-in account's details as plain properties over private fields, with no checks or
 * change notification. JSON and XML serializers write property names as declared by default, so
 * the lowercase accountName and account appear in that form. The download scan uses account as the
 * account folder in every FTP path and copies AccountSID into each task's ExtendInfo.UserSID.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Transcoding.ClassLib
{
    /// <summary>
    /// 用户实体.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 用户名.
        /// </summary>
        private string _userName;

        /// <summary>
        /// 密码.
        /// </summary>
        private string _password;

        /// <summary>
        /// 密码确认码.
        /// </summary>
        private string _verityPara;

        /// <summary>
        /// 昵称.
        /// </summary>
        private string _nickName;

        /// <summary>
        /// 账户SID.
        /// </summary>
        private string _AccountSID;

        /// <summary>
        /// Email 地址.
        /// </summary>
        private string _email;

        /// <summary>
        /// token.
        /// </summary>
        private string _token;

        /// <summary>
        /// 用户名
        /// </summary>
        private string _accountName;

        /// <summary>
        /// 账户
        /// </summary>
        private string _account;

        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }
        public string Password
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
            }
        }
        public string VerityPara
        {
            get
            {
                return this._verityPara;
            }
            set
            {
                this._verityPara = value;
            }
        }
        public string NickName
        {
            get
            {
                return this._nickName;
            }
            set
            {
                this._nickName = value;
            }
        }
        /// <summary>
        /// Copied into ExtendInfo.UserSID of each download task the scan creates.
        /// </summary>
        public string AccountSID
        {
            get
            {
                return this._AccountSID;
            }
            set
            {
                this._AccountSID = value;
            }
        }
        public string Email
        {
            get
            {
                return this._email;
            }
            set
            {
                this._email = value;
            }
        }
        public string Token
        {
            get
            {
                return this._token;
            }
            set
            {
                this._token = value;
            }
        }
        public string accountName
        {
            get
            {
                return this._accountName;
            }
            set
            {
                this._accountName = value;
            }
        }
        /// <summary>
        /// Used as the account folder name in FTP paths and as ExtendInfo.UserName on download
        /// tasks; changing it changes which server folder the scan lists.
        /// </summary>
        public string account
        {
            get
            {
                return this._account;
            }
            set
            {
                this._account = value;
            }
        }
    }
}
