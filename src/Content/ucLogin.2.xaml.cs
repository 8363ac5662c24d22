using System.Net.WebSockets;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Transcoding.ClassLib;
using Transcoding.Controls;
using Transcoding.Entity;
using Transcoding.Utility;


namespace Transcoding.Content
{
    /// <summary>
    /// ucLogin.xaml 的交互逻辑
    /// </summary>
    public partial class ucLogin : Window
    {
        public ucLogin()
        {
            InitializeComponent();
            //创建文件夹
            LocalFileHelper.CreateDir();
        }
        #region  属性
        #endregion
        /// <summary>
        /// 越权验证
        /// </summary>
        /// <returns></returns>
        private bool CheckUserLogin()
        {
            if (this.txtAccount.Text == "")
            {
                CustomMessageBox.Show("账号不能为空！");
                return false;
            }
            if (this.txtPassWord.Password == "")
            {
                CustomMessageBox.Show("密码不能为空");
                return false;
            }
            string account = this.txtAccount.Text;
            string password = this.txtPassWord.Password;

            var obj = WebSocketHelper.UserLogin(account, password);
            if (obj.Status == true)
            {
                //本地存储
                LoginUserInfo userInfo = new LoginUserInfo();
                userInfo = obj.Result as LoginUserInfo;
                userInfo.Password = password;
                CustomerInfo.UserInfo = userInfo;
                UserLocalInfo<LoginUserInfo>.Save(userInfo, CONSTANT.USER_LOGIN_INFO);
                WebSocketHelper.ConnectWebSocket();
                return true;
            }
            else
            {
                CustomMessageBox.Show(obj.Message);
                return false;
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            this.txtAccount.Text = "";
            this.txtPassWord.Password = "";
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (CheckUserLogin() == true)
            {
                this.DialogResult = true;
            }
        }

        private void btnWindowsClose_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == CustomMessageBox.Show("您确定要退出系统吗？", "提示", MessageBoxButton.YesNoCancel))
            {
                Application.Current.Shutdown();
            }

        }

        private void windowsMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //判断是否已经登录
            if (CustomerInfo.UserInfo != null)
            {
                this.DialogResult = true;
            }
            if (System.IO.File.Exists("success.txt") == true)
            {
                System.IO.File.Delete("success.txt");
            }
        }

    }
}
