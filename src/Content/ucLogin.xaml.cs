/*
 * Runs the login dialog. The constructor creates local folders, binds the language list, clears
 * the current-user file and prefills the fields from the most recently used saved account. On
 * click, input is checked on the UI thread, then ValidateUser posts a hashed password to the
 * server on a thread-pool thread. The callback stores the returned UserInfo in CustomerInfo, calls
 * UserLogin to save the account list and the current-user file, and goes back to the dispatcher to
 * stop the loading overlay and either set DialogResult or show an error.
 * CustomerInfo.LoginUserNames is the shared list that is read at startup and rewritten on each
 * successful login.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;
using Transcoding.Utility;
using Transcoding.Controls;
using Transcoding.ClassLib;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Transcoding.Content
{
	/// <summary>
	/// 用户登录窗口
	/// </summary>
	public partial class ucLogin : Window
	{
		public ucLogin()
		{
            this.InitializeComponent();
            //创建文件夹
            LocalFileHelper.CreateDir();
#region 设置语言

            // The selection handler is attached after ItemsSource is set, so binding the list does
            // not call SwitchLang. Setting SelectedValue from the saved account further down does
            // call it.
            cboLang.ItemsSource = LangHelper.GetLangs();

            cboLang.SelectionChanged += (s, e) =>
            {
                // AddedItems is empty when the selection is cleared, so only a newly chosen item
                // switches the language, using that item's ToString as the key.
                if (e.AddedItems.Count > 0)
                    LangHelper.SwitchLang(e.AddedItems[0].ToString());
            };          

#endregion

            // 初始化当前登录用户信息
            Helper.SaveFile(CONSTANT.CURRENTLOGINUSER_GLOBALFILENAME, string.Empty);

            // 加载本机登录用户记录
            string filename = CONSTANT.LOGINUSERNAMES_GLOBALFILENAME;
            // Load may yield null, and the next line replaces that with an empty list, so later
            // code can rely on a list being present.
            CustomerInfo.LoginUserNames = LocalInfo<List<LoginUserName>>.Load(filename);
            if (CustomerInfo.LoginUserNames == null) CustomerInfo.LoginUserNames = new List<LoginUserName>();

            if (CustomerInfo.LoginUserNames.Count > 0)
            {
                // Prefills from the entry with the latest LastLoginTime, and First picks the
                // earlier entry in list order on a tie. For example, entries at 09:00 and 10:30
                // give the 10:30 one.
                DateTime maxTime = CustomerInfo.LoginUserNames.Max(u => u.LastLoginTime);
                LoginUserName currentUser = CustomerInfo.LoginUserNames.First(u => u.LastLoginTime == maxTime);
                txtUserName.Text               = currentUser.UserName;
                cboLang.SelectedValue          = currentUser.LangType;
                ckbRememberMe.IsChecked        = currentUser.IsSavePassword;
                // This is an empty string when that account did not keep its password, because
                // UserLogin stores "" in that case.
                txtPassword.Password           = currentUser.Password;
                // This handler exists only if some account was saved at startup. Leaving the name
                // box with an exact, case-sensitive match restores that account's settings, and
                // fills the password only while the box is still empty, so typed input is kept.
                txtUserName.LostFocus         += (s, e) =>
                {
                    LoginUserName target = CustomerInfo.LoginUserNames.FirstOrDefault(u => u.UserName == txtUserName.Text);
                    if (target != null)
                    {
                        ckbRememberMe.IsChecked = target.IsSavePassword;
                        if (txtPassword.Password.Length == 0) txtPassword.Password = target.Password;
                        cboLang.SelectedValue   = target.LangType;
                    }
                };
            }
		}

        #region UI Event

        #region 存储用户名和密码及相应语言
        /// <summary>
        /// Keeps one entry per user name: a matching entry is removed and a fresh one is appended
        /// with the current time, so the next startup prefills this account. It runs on the worker
        /// thread and reads CustomerInfo.UserInfo, so it must come after the validated user is
        /// assigned.
        /// </summary>
        private void UserLogin(string username, string password, string langtype,bool issavepassword, bool rememberme)
        {
            // 更新登录用户记录
            LoginUserName localUser = CustomerInfo.LoginUserNames.FirstOrDefault(u => u.UserName == username);
            if (localUser != null)
                CustomerInfo.LoginUserNames.Remove(localUser);

            // The password is kept only when rememberme is true; otherwise "" is stored, so the
            // next prefill leaves the box blank.
            CustomerInfo.LoginUserNames.Add(new ClassLib.LoginUserName()
            {
                UserName        = username,
                LangType        = langtype,
                IsSavePassword  = issavepassword,
                Password        = rememberme ? password : "",
                NickName        = CustomerInfo.UserInfo.NickName,
                LastLoginTime = DateTime.Now
            });

            string filename = CONSTANT.LOGINUSERNAMES_GLOBALFILENAME;
            // The whole list is rewritten. The current-user file then gets "name :: nick", so
            // user01 with nickname N gives "user01 :: N".
            LocalInfo<List<LoginUserName>>.Save(CustomerInfo.LoginUserNames, filename);

            // 记录当前登录用户信息
            Helper.SaveFile(CONSTANT.CURRENTLOGINUSER_GLOBALFILENAME, string.Format("{0} :: {1}", CustomerInfo.UserInfo.UserName, CustomerInfo.UserInfo.NickName));
        }
        #endregion

		/// <summary>
		/// Each outcome stops the overlay, and then either closes the dialog on success or
		/// re-enables both buttons and shows a message.
		/// </summary>
		private void btnLogin_Click(object sender, RoutedEventArgs e)
		{
            // 用户名和密码检查
            string username = txtUserName.Text;
            string password = txtPassword.Password;
            string langtype = cboLang.SelectedValue.ToString();
            // Both flags read the same checkbox, so the saved IsSavePassword always equals whether
            // the password is stored.
            bool issavepassword = (bool)ckbRememberMe.IsChecked;
            bool rememberme = (bool)ckbRememberMe.IsChecked;

            // The checks stop at the first failure, in this order: an empty field (L7), a password
            // under 6 characters (L13), then a user name under 6 characters. For example, user01
            // with password abc shows L13.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                CustomMessageBox.Show(LangHelper.GetLiteral("Content.ucLogin.L7"));
                return;
            }
            // 密码长度验证
            else if(password.Length < 6)
            {
                CustomMessageBox.Show(LangHelper.GetLiteral("Content.ucLogin.L13"));
                return;
            }
            else if(txtUserName.Text.Count() < 6)
            {
                CustomMessageBox.Show("用户名长度不能低于6位");
                return;
            }

            try
            {
                // Both buttons are disabled so a second request cannot start while one is pending,
                // and each failure path re-enables them.
                loading.Start();
                btnLogin.IsEnabled = false;
                btnRegistration.IsEnabled = false;

                Func<string, string, UserInfo> fn = (s1, s2) =>
                {
                    return ValidateUser(s1, s2);
                };

                // BeginInvoke runs the delegate on a thread-pool thread and runs the callback
                // there too, so every UI change inside it goes through a dispatcher.
                IAsyncResult iar = fn.BeginInvoke(username, password, r =>
                                                                      {
                                                                          try
                                                                          {
                                                                              // EndInvoke returns ValidateUser's result or
                                                                              // rethrows its exception into the catch below. A
                                                                              // null result means the server turned the
                                                                              // credentials down.
                                                                              CustomerInfo.UserInfo = fn.EndInvoke(r);
                                                                              if (CustomerInfo.UserInfo != null)
                                                                              {
                                                                                  UserLogin(username, password, langtype, issavepassword, rememberme);
                                                                                  Dispatcher.Invoke(() =>
                                                                                                    {
                                                                                                        loading.Stop();

                                                                                                        // Setting DialogResult closes this modal window, and
                                                                                                        // the caller's ShowDialog returns true.
                                                                                                        DialogResult = true;
                                                                                                    });
                                                                              }
                                                                              else
                                                                                  Dispatcher.Invoke(() =>
                                                                                                    {
                                                                                                        btnLogin.IsEnabled = true;
                                                                                                        btnRegistration.IsEnabled = true;
                                                                                                        loading.Stop();
                                                                                                        CustomMessageBox.Show(LangHelper.GetLiteral("Content.ucLogin.L9"));
                                                                                                    });//接口中返回Null
                                                                          }
                                                                          catch (Exception)
                                                                          {
                                                                              Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                                  {
                                                                                      loading.Stop();

                                                                                      btnLogin.IsEnabled        = true;
                                                                                      btnRegistration.IsEnabled = true;

                                                                                      CustomMessageBox.Show(LangHelper.GetLiteral("Content.ucLogin.L8"));
                                                                                  }));//验证用户出错
                                                                          }
                                                                      }, null);
            }
            catch (Exception)
            {
                // This is reached only if starting the request throws, which still happens on the
                // UI thread, so the controls are reset directly.
                loading.Stop();
                btnLogin.IsEnabled = true;
                btnRegistration.IsEnabled = true;

                CustomMessageBox.Show(LangHelper.GetLiteral("Content.ucLogin.L8"));//异步验证用户出错
            } 
		}

        #region 访问服务器端验证用户

        /// <summary>
        /// Returns null when the server answers with a failure status or the body parses to null.
        /// Network and parse exceptions are not caught here and reach the caller.
        /// </summary>
        private UserInfo ValidateUser(string username, string password)
        {
            // A fixed prefix is added to the password before MD5 hashing. The server receives only
            // the hash, which is also kept as VerityPara.
            string md5Password                    = "jalsalio" + password;
            md5Password                           = MD5Helper.GetMD5String(md5Password);
            var objPara                           = new { loginName = username, password = md5Password };
            string result                         = RestfulHelper.PostJsonData(CONSTANT.RA_USERVERIFY, Helper.ToJson(objPara));
            // The body is first read for its status field alone, and a status of failure in any
            // letter case, such as FAILURE, means rejected. Any other body is read in full as
            // ResponseUserJson.
            var failureObject                     = JsonConvert.DeserializeAnonymousType(result, new { status = "", msg = "" });
            if (failureObject != null && failureObject.status != null && failureObject.status.ToLower() == "failure")
            {
                return null;
            }
            ResponseUserJson loginStatus          = JsonConvert.DeserializeObject<ResponseUserJson>(result);

            if (loginStatus != null)
            {
                UserInfo currentUser = new UserInfo()
                {
                    UserName      = username,
                    Password      = password,
                    NickName      = loginStatus.user.nickName,
                    AccountSID    = loginStatus.user.userSid,
                    Email         = loginStatus.user.email,
                    VerityPara    = md5Password,
                    Token         = loginStatus.user.token,
                    account       = loginStatus.user.account
                };

                // 登录成功后提取登录返回的FTP信息
                CONSTANT.FTPREMOTEHOST = loginStatus.ftpInternetUrl.Split(new Char[]{':' })[0];
                // The FTP host above keeps only the text before the first colon, so host:port
                // yields host. These shared FTP settings change here, on the worker thread, before
                // the caller sees the result.
                CONSTANT.FTPUSERNAME = loginStatus.clientFtpUsername;
                CONSTANT.FTPPASSWORD = loginStatus.clientFtpPassword;

                return currentUser;
            }
            else
                return null; 
        } 
        #endregion
        private void btnRegistration_Click(object sender, RoutedEventArgs e)
		{
            Process.Start(CONSTANT.SERVERREGISTRATIONURL);
		}

		private void btnForgetPassword_Click(object sender, RoutedEventArgs e)
		{
            Process.Start(CONSTANT.SERVERFORGETPASSWORDURL);
		}

        private void btnWindowsSmall_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(CONSTANT.SERVERREGISTRATIONURL);
        }
        #endregion
	}
}
