/*
 * Main window of the app. The constructor starts an update check on a thread-pool thread, then
 * shows the login dialog, and builds its UI only after a successful login. It loads the saved
 * config and the upload and download task lists into the shared CustomerInfo state, substituting
 * defaults when loading yields null. It then starts three background threads for progress updates
 * and the upload and download schedules. Button handlers edit the shared state and save it back to
 * local files, while Start and Stop only toggle CustomerInfo.IsStartListen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using Newtonsoft.Json;
using Transcoding.ClassLib;
using Transcoding.ClassLib.Transmission;
using Transcoding.Content;
using Transcoding.Controls;
using Transcoding.ClassLib.Entity;
using Transcoding.Utility;

namespace Transcoding
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Shape of the XML update descriptor. LoadAutoUpdater reads both the local copy and the
        /// downloaded copy into this type, and this window uses only Version and URLAddres.
        /// </summary>
        public class AutoUpdater
        {
            private string url;
            public string URLAddres
            {
                get { return url; }
                set { url = value; }
            }
            private DateTime updateTime;
            public DateTime UpdateTime
            {
                get { return updateTime; }
                set { updateTime = value; }
            }
            private string version;
            public string Version
            {
                get { return version; }
                set { version = value; }
            }
            private string updateFile;
            public string UpdateFile
            {
                get { return updateFile; }
                set { updateFile = value; }
            }
        }
        public MainWindow()
        {
            // BeginInvoke runs Update on a thread-pool thread so the network check does not block
            // the login dialog. Update reaches the UI thread through Dispatcher.Invoke.
            new Action(Update).BeginInvoke(null, null);
            //打开授权窗口
            var login = new Content.ucLogin();
            // ShowDialog blocks until the login closes; only true continues, while false or null
            // shuts the application down.
            var isOK = login.ShowDialog();
            if (isOK == true)
            {
                // InitializeComponent runs only after a successful login, so the named controls
                // are never created on the shutdown path.
                InitializeComponent();

                this.Show();
                this.Activate();

                //加载本地配置信息
                CustomerInfo.TranscodingConfig = UserLocalInfo<TranscodingConfig>.Load(CONSTANT.CONFIGURATION_LOACALFILENAME);
                CustomerInfo.UploadTasks = UserLocalInfo<ObservableCollection<TranscodingUploadTask>>.Load(CONSTANT.USER_UPLOAD_TASK);
                CustomerInfo.DownloadTasks = UserLocalInfo<ObservableCollection<TranscodingDownloadTask>>.Load(CONSTANT.USER_DOWNLOAD_TASK);
                // A null result from Load becomes an empty collection, so the grids below always
                // bind to a real list.
                if (CustomerInfo.UploadTasks == null)
                {
                    CustomerInfo.UploadTasks = new ObservableCollection<TranscodingUploadTask>();
                }
                if (CustomerInfo.DownloadTasks == null)
                {
                    CustomerInfo.DownloadTasks = new ObservableCollection<TranscodingDownloadTask>();
                }
                if (CustomerInfo.TranscodingConfig == null)
                {
                    // Defaults for a missing config: no paths, no suffix filter, and a polling
                    // cycle of 1 (minutes, per the prompt text). A cycle of 1 also passes the
                    // non-zero check in btnStart_Click.
                    CustomerInfo.TranscodingConfig = new TranscodingConfig();
                    CustomerInfo.TranscodingConfig.PathConfigList = new ObservableCollection<PathConfig>();
                    CustomerInfo.TranscodingConfig.SuffixFilter = "";
                    CustomerInfo.TranscodingConfig.PollingCycle = 1;

                }




                this.RightTip.DataContext = CustomerInfo.UserInfo;
                this.txtPollingCycle.Text = CustomerInfo.TranscodingConfig.PollingCycle.ToString();
                this.txtSuffixFilter.Text = CustomerInfo.TranscodingConfig.SuffixFilter;
                // The title text is the version field, which Update fills from the local updater
                // descriptor.
                this.txtTitle.Text = version;
                this.dgPathConfig.ItemsSource = CustomerInfo.TranscodingConfig.PathConfigList;
                //开启线程不断更新上传下载进度
                new Thread((e) =>
                {
                    // Each of these threads is marked IsBackground, so none of them keeps the
                    // process alive after Shutdown.
                    ScheduleTasks.UpdateTask();
                }) { IsBackground = true }.Start();

                //定时上传任务线程
                new Thread((e) =>
                {
                    ScheduleTasks.DoUploadTask();
                }) { IsBackground = true }.Start();

                //定时下载任务线程
                new Thread((e) =>
                {
                    ScheduleTasks.DoDownloadTask();
                }) { IsBackground = true }.Start();
                //绑定本地任务列表
                this.dgUploadTasks.ItemsSource = CustomerInfo.UploadTasks;
                this.dgDownloadTasks.ItemsSource = CustomerInfo.DownloadTasks;


            }
            else
            {
                Application.Current.Shutdown();
            }

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
           var MsgReturn = CustomMessageBox.Show("是否最小化到托盘？（是：最小化到托盘，否:关闭程序）", "关闭提示", MessageBoxButton.YesNoCancel);

            // No returns without cancelling, so the window closes; Cancel keeps the window open;
            // Yes hides the window and also cancels the close.
            switch (MsgReturn)
            {
                case MessageBoxResult.No:
                    return;
                case MessageBoxResult.Cancel:
                    e.Cancel = true;
                    break;
                case MessageBoxResult.Yes:
                    this.Hide();
                    e.Cancel = true;break;
            }

        }

        //开始
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Only nulls and a zero cycle are rejected here. An empty path list passes, and so
            // does a negative cycle.
            if (CustomerInfo.TranscodingConfig != null &&CustomerInfo.TranscodingConfig.PathConfigList != null && CustomerInfo.TranscodingConfig.PollingCycle != 0)
            {
                this.btnStop.IsEnabled = true;
                this.btnStart.IsEnabled = false;
                // Starting only swaps the two buttons and sets the shared IsStartListen flag; no
                // work is launched in this handler.
                CustomerInfo.IsStartListen = true;

            }
            else
            {
                CustomMessageBox.Show("您必须先设置系统参数，才能执行开始监听操作！");
                return;
            }
        }





        //停止
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            //停止
            this.btnStop.IsEnabled = false;
            this.btnStart.IsEnabled = true;
            CustomerInfo.IsStartListen = false;
        }

        //添加源目录
        private void btnAddPath_Click(object sender, RoutedEventArgs e)
        {

            // The main window is dimmed while the modal dialog is up and restored after ShowDialog
            // returns. The Owner setting keeps the dialog in front of this window.
            this.Opacity = 0.50;
            var AddPath = new AddPathConfig() { Owner = this };
            AddPath.ShowDialog();
            this.Opacity = 1;
        }

        //删除源目录
        private void btnDelPath_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == CustomMessageBox.Show("您确定要删除吗，删除后将无法恢复?", "删除确认", MessageBoxButton.YesNoCancel))
            {
                // With nothing selected, Remove gets null, removes nothing and returns false, but
                // the config is still saved.
                CustomerInfo.TranscodingConfig.PathConfigList.Remove((PathConfig)dgPathConfig.SelectedItem);
                UserLocalInfo<TranscodingConfig>.Save(CustomerInfo.TranscodingConfig, CONSTANT.CONFIGURATION_LOACALFILENAME);
            }


        }

        //设置后缀名过滤
        private void btnSuffixFilter_Click(object sender, RoutedEventArgs e)
        {
            //弹出窗体
            InputStringWindow win = new InputStringWindow();
            this.Opacity = 0.50;
            win.TitleString = "请输入要过滤文件的后缀名,如：*.exe,*.txt";
            win.InputString = txtSuffixFilter.Text;

            // The filter is saved only when the prompt is confirmed. It is stored exactly as
            // typed, for example "*.exe,*.txt", with no parsing here.
            if (win.ShowDialog() == true)
            {
                CustomerInfo.TranscodingConfig.SuffixFilter = win.InputString;
                UserLocalInfo<TranscodingConfig>.Save(CustomerInfo.TranscodingConfig, CONSTANT.CONFIGURATION_LOACALFILENAME);
                this.txtSuffixFilter.Text = CustomerInfo.TranscodingConfig.SuffixFilter;
            }
            this.Opacity = 1;
        }

        //设置轮询间隔时间
        private void btnPollingCycle_Click(object sender, RoutedEventArgs e)
        {

            //弹出窗体
            InputStringWindow win = new InputStringWindow();
            this.Opacity = 0.50;
            win.TitleString = "请输入轮询间隔时间（单位：分钟）";
            win.InputString = txtPollingCycle.Text;
            int pollingCycle = 0;
            if (win.ShowDialog() == true)
            {
                // Non-numeric input is dropped without a message. For example, "5" saves 5, and
                // "0" parses and saves too, after which btnStart_Click refuses to start.
                if (int.TryParse(win.InputString, out pollingCycle))
                {
                    CustomerInfo.TranscodingConfig.PollingCycle = pollingCycle;
                    UserLocalInfo<TranscodingConfig>.Save(CustomerInfo.TranscodingConfig, CONSTANT.CONFIGURATION_LOACALFILENAME);
                    this.txtPollingCycle.Text = CustomerInfo.TranscodingConfig.PollingCycle.ToString();
                }
            }
            this.Opacity = 1;
        }


        //隐藏上传下载任务栏
        private void btnHideTask_Click(object sender, RoutedEventArgs e)
        {
            this.gdTaskList.Visibility = System.Windows.Visibility.Collapsed;
            this.btnShowTask.Visibility = System.Windows.Visibility.Visible;
        }

        //显示上传下载任务栏
        private void btnShowTask_Click(object sender, RoutedEventArgs e)
        {
            this.gdTaskList.Visibility = System.Windows.Visibility.Visible;
            this.btnShowTask.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnWindowsSmall_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnWindowsClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void windowsMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnDeleteRecord(object sender, RoutedEventArgs e)
        {

            // The two grids are checked independently. If both have a selection, one row is
            // removed from each list and both files are saved.
            if (this.dgUploadTasks.SelectedItem != null)
            {
                CustomerInfo.UploadTasks.Remove((TranscodingUploadTask)this.dgUploadTasks.SelectedItem);
                // The collection is copied with ToList, and that copy is what gets saved.
                UserLocalInfo<List<TranscodingUploadTask>>.Save(CustomerInfo.UploadTasks.ToList(), CONSTANT.USER_UPLOAD_TASK);
            }
            if (this.dgDownloadTasks.SelectedItem != null)
            {
                CustomerInfo.DownloadTasks.Remove((TranscodingDownloadTask)this.dgDownloadTasks.SelectedItem);
                UserLocalInfo<List<TranscodingDownloadTask>>.Save(CustomerInfo.DownloadTasks.ToList(), CONSTANT.USER_DOWNLOAD_TASK);
            }

        }

        /// <summary>
        /// Reads the local TranscodingAutoUpdater.xml, then downloads the server copy from its
        /// URLAddres into the Temp folder and reads that copy back. If the two Version values
        /// differ, it asks on the UI thread whether to run TranscodingUpdate.exe and exit. Any
        /// failure ends the check silently in the empty catch, although LoadAutoUpdater shows its
        /// own message box first.
        /// </summary>
        private void Update()
        {
            try
            {
                //自动更新功能 
                AutoUpdater update = LoadAutoUpdater(rootPath + "TranscodingAutoUpdater.xml");
                if (update != null)
                {
                    version = "龙渲转码平台 " + update.Version;
                }
                GetServerXML(update.URLAddres + "TranscodingAutoUpdater.xml");
                AutoUpdater newupdate = LoadAutoUpdater(temp + "\\TranscodingAutoUpdater.xml");
                if (update != null && newupdate != null)
                {
                    // Versions are compared as plain strings, so any difference, older or newer,
                    // offers the update.
                    if (update.Version != newupdate.Version)
                    {
                        // Dispatcher.Invoke runs the prompt on the UI thread and blocks this pool
                        // thread until the user answers.
                        this.Dispatcher.Invoke(() =>
                        {
                            if (MessageBoxResult.OK == CustomMessageBox.Show("检测到程序有新的版本，是否开始更新？", "更新提示", MessageBoxButton.OKCancel))
                            {
                                System.Diagnostics.Process.Start("TranscodingUpdate.exe");
                                Application.Current.Shutdown();
                            }
                        });
                    }
                }
            }
            catch
            {

            }
        }
        private string version = string.Empty;
        private string temp = AppDomain.CurrentDomain.BaseDirectory + "\\Temp";
        /// <summary>
        /// The executable's folder. The server copy goes to its Temp subfolder, which must already
        /// exist, or XmlDocument.Save throws.
        /// </summary>
        private string rootPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Returns null instead of throwing: a missing file or unreadable XML is shown in a message
        /// box, and null is returned.
        /// </summary>
        public AutoUpdater LoadAutoUpdater(string filename)
        {
            try
            {
                if (File.Exists(filename) == true)
                {
                    XmlSerializer ser = new XmlSerializer(typeof(AutoUpdater));
                    using (FileStream fs = new FileStream(filename, FileMode.Open))
                    {
                        AutoUpdater update = (AutoUpdater)ser.Deserialize(fs);
                        fs.Close();

                        return update;
                    }
                }
                else
                    throw new FileNotFoundException(filename);
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show(exp.Message);
                return null;
            }
        }
        public void GetServerXML(string URL)
        {
            WebRequest request = WebRequest.Create(URL);
            WebResponse response = null;
            Stream reader = null;
            try
            {
                response = request.GetResponse();
                reader = response.GetResponseStream();

                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops the parser from fetching external DTDs or entities
                // named in the server response.
                doc.XmlResolver = null;
                doc.Load(reader);
                doc.Save(temp + @"\TranscodingAutoUpdater.xml");
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // The finally block closes the stream and the response even when loading or saving
                // fails.
                if (reader != null)
                    reader.Close();
                if (response != null)
                    response.Close();
            }
        }


        //暂停下载或上传
        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgUploadTasks.SelectedItem != null)
            {
                var model = (TranscodingUploadTask)this.dgUploadTasks.SelectedItem;
                // A task that is not uploading yet has no job to pause.
                if (model.UploadJob == null) return;
                // This toggles the job: a running job is suspended and a suspended one resumed, so
                // two presses return it to its earlier state. Only the upload grid is handled, and
                // a selected download is ignored.
                if (model.UploadJob.IsSuspended == false)
                {

                    model.UploadJob.Suspend();
                }
                else
                {
                    model.UploadJob.Resume();
                }
            }
        }

        // 重新开始: a paused upload goes on; a running one is left running.
        private void ReStart_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgUploadTasks.SelectedItem != null)
            {
                var model = (TranscodingUploadTask)this.dgUploadTasks.SelectedItem;
                if (model.UploadJob == null) return;
                model.UploadJob.Resume();
            }
        }
    }
}
