/*
 * Starts the WPF program as a single instance, shows the main window and keeps a system tray icon
 * that can restore the window or end the program. OnStartup stops when another process with the
 * same name is running; otherwise it creates the main window and then the tray icon. The icon is
 * held in one static field. AddTrayIcon fills that field only when it is empty and RemoveTrayIcon
 * clears it, so to replace the icon, remove it first and then add it. On exit the icon is removed,
 * the signed-in user's task lists are saved and the current-user file is overwritten with an empty
 * string.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using Transcoding.Controls;
using Transcoding.ClassLib;
using System.Linq;

using System.Security.Cryptography;
using Transcoding.Utility;

namespace Transcoding
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Shows the window and restores it from minimized or maximized.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        //托盘
        static NotifyIcon trayIcon;
        /// <summary>
        /// Win32 calls; HandleRunningInstance uses ShowWindowAsync and SetForegroundWindow to
        /// restore a window and bring it to the front.
        /// </summary>
        [DllImport("User32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpszClass, string lpszWindow);

        /// <summary>
        /// Builds the tray icon with a Show item and a Close item. Click, double-click and Show all
        /// set the state to Normal before calling Show, so a minimized window comes back restored.
        /// </summary>
        private void AddTrayIcon()
        {
            if (trayIcon != null)
            {
                return;
            }
            trayIcon = new NotifyIcon()
            {
                Icon = new System.Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + @"\Images\logoc.ico"),
                Text = "云转码"
            };
            trayIcon.Visible = true;
            trayIcon.Click += (_, __) =>
            {
                this.MainWindow.WindowState = WindowState.Normal;
                this.MainWindow.Show();
            };
            trayIcon.DoubleClick += (_, __) =>
            {
                this.MainWindow.WindowState = WindowState.Normal;
                this.MainWindow.Show();
            };
            ContextMenu ctxMenu = new System.Windows.Forms.ContextMenu();
            System.Windows.Forms.MenuItem close = new System.Windows.Forms.MenuItem();
            close.Text = "关闭";
            // The icon is hidden and disposed before Shutdown is called, so it is gone before the
            // process ends.
            close.Click += delegate
            {
                RemoveTrayIcon();
                System.Windows.Application.Current.Shutdown();
            };
            System.Windows.Forms.MenuItem show = new System.Windows.Forms.MenuItem();
            show.Text = "显示";
            show.Click += delegate
            {
                this.MainWindow.WindowState = WindowState.Normal;
                this.MainWindow.Show();
            };
            ctxMenu.MenuItems.Add(show);
            ctxMenu.MenuItems.Add(close);
            // 把菜单控件分配给托盘控件
            trayIcon.ContextMenu = ctxMenu;
        }

        private void RemoveTrayIcon()
        {
            if (trayIcon != null)
            {
                trayIcon.Visible = false;
                trayIcon.Dispose();
                // Cleared so that a later AddTrayIcon builds a new icon instead of returning
                // early.
                trayIcon = null;
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            LangHelper.SwitchLang("");
            log4net.Config.XmlConfigurator.Configure();

            Process current = Process.GetCurrentProcess();
            // Any other running process with this process's name counts as a running instance;
            // this one then shows a message and shuts down.
            if (Process.GetProcessesByName(current.ProcessName).Length > 1)
            {
                CustomMessageBox.Show("实例已经启动!");
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                try
                {

                    MainWindow mainWindow = new MainWindow();
                    mainWindow.Show();
                    // Removing first makes AddTrayIcon create the icon even if one is still held
                    // in the static field.
                    RemoveTrayIcon();
                    AddTrayIcon();
                }
                catch (Exception ex)
                {
                    // Startup failures are logged and shown, and the program ends: without its
                    // window and tray icon nothing else could end it.
                    Utility.LogHelper.WriteLog(ex.Message);
                    CustomMessageBox.Show(ex.Message);
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        public static void HandleRunningInstance(IntPtr intPtr)
        {
            ShowWindowAsync(intPtr, SW_SHOWNORMAL);
            SetForegroundWindow(intPtr);
        }


        private void Application_Startup(object sender, StartupEventArgs e)
        {
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            RemoveTrayIcon();

            // Task lists are saved only while a user is signed in; ToList takes copies of the
            // collections to save.
            if (CustomerInfo.UserInfo != null)
            {
                UserLocalInfo<System.Collections.Generic.List<TranscodingUploadTask>>.Save(CustomerInfo.UploadTasks.ToList(), CONSTANT.USER_UPLOAD_TASK);
                UserLocalInfo<System.Collections.Generic.List<TranscodingDownloadTask>>.Save(CustomerInfo.DownloadTasks.ToList(), CONSTANT.USER_DOWNLOAD_TASK);
            }

            // Runs whether or not a user was signed in, after the task lists have been saved.
            Helper.SaveFile(CONSTANT.CURRENTLOGINUSER_GLOBALFILENAME, string.Empty);
        }
    }
}
