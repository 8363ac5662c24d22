/*
 * Window events for the login dialog. Reset clears both fields, and close shuts down the whole
 * application after a Yes confirmation. On load, the dialog selects the first language, deletes
 * any leftover success.txt in the working directory, and ends itself at once if user info is
 * already present.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Transcoding.Controls;
using Transcoding.Utility;


namespace Transcoding.Content
{
    /// <summary>
    /// ucLogin.xaml 的交互逻辑
    /// </summary>
    public partial class ucLogin : Window
    {
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            this.txtUserName.Text = "";
            this.txtPassword.Password = "";
        }

        private void btnWindowsClose_Click(object sender, RoutedEventArgs e)
        {
            // Only Yes exits; No and Cancel both leave the login open.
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
            cboLang.SelectedIndex = 0;
            //判断是否已经登录
            if (CustomerInfo.UserInfo != null)
            {
                // Setting DialogResult during load ends the dialog immediately, so the caller's
                // ShowDialog returns true without a new login.
                this.DialogResult = true;
            }
            if (System.IO.File.Exists("success.txt") == true)
            {
                System.IO.File.Delete("success.txt");
            }
        }

    }
}
