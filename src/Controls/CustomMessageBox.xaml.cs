/*
 * Shows a modal, topmost message window with a title, a message and a chosen set of buttons. The
 * constructors only make buttons visible. Each button handler writes its choice to the static
 * messageBoxResult, sets DialogResult and closes the window. The three-argument Show resets that
 * shared value, blocks in ShowDialog and returns the value, while the other overloads return
 * ShowDialog's bool? instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Transcoding.Controls
{
    /// <summary>
    /// 自定义的消息提示框类
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public CustomMessageBox()
        {
            InitializeComponent();
            this.Topmost = true;
            this.btnConfirmation.Visibility = Visibility.Visible;        
        }
        /// <summary>
        /// 带消息类型的构造函数
        /// </summary>
        public CustomMessageBox(MessageBoxButton type)
        {
            InitializeComponent();
            this.Topmost = true;
            // OK shows confirm, OKCancel adds cancel, YesNo shows yes and no, and YesNoCancel adds
            // cancel to those. Any other value makes no button visible here.
            switch (type)
            {
                case MessageBoxButton.OK:
                    {
                        this.btnConfirmation.Visibility = Visibility.Visible;
                        break;
                    }
                case MessageBoxButton.OKCancel:
                    {
                        this.btnConfirmation.Visibility = Visibility.Visible;
                        this.btnCancel.Visibility = Visibility.Visible;
                        break;
                    }
                case MessageBoxButton.YesNo:
                    {
                        this.btnYes.Visibility = Visibility.Visible;
                        this.btnNo.Visibility = Visibility.Visible;
                        break;
                    }
                case MessageBoxButton.YesNoCancel:
                    {
                        this.btnYes.Visibility = Visibility.Visible;
                        this.btnNo.Visibility = Visibility.Visible;
                        this.btnCancel.Visibility = Visibility.Visible;
                        break;
                    }
            }

        }
        /// <summary>
        /// 自定义消息提示框标题
        /// </summary>
        public string Title
        {
            // This property hides Window.Title, so it reads and sets the lblTitle text and leaves
            // the window caption alone.
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// 自定义消息提示框消息内容
        /// </summary>
        public string Message
        {
            get { return lblMsg.Text; }
            set { lblMsg.Text = value; }
        }

        /// <summary>
        /// 按钮点击后返回值
        /// </summary>
        public static MessageBoxResult messageBoxResult { get; set; }

        /// <summary>
        /// 消息提示框按钮方法输出
        /// </summary>
        public static bool? Show(string title, string msg)
        {
            bool? r = null;
            // CurrentDispatcher.Invoke runs the lambda synchronously on the calling thread's
            // dispatcher, so r is set before it is returned.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                                                                         {
                                                                             var win = new CustomMessageBox();
                                                                             win.Title = title;
                                                                             win.Message = msg;
                                                                             r = win.ShowDialog();
                                                                         });
            return r;
        }
        /// <summary>
        /// 消息提示框窗口方法输出
        /// </summary>
        public static bool? Show(string msg)
        {
            var win = new CustomMessageBox();
            win.Title = "提示";
            win.Message = msg;
            // ShowDialog returns true after any button, since each handler sets DialogResult to
            // true. Closing the window another way returns false.
            return win.ShowDialog();
        }
        /// <summary>
        /// 动态设定标题与消息提示框按钮类型
        /// </summary>
        public static MessageBoxResult Show(string msg, string title, MessageBoxButton type)
        {
            CustomMessageBox win = new CustomMessageBox(type);
            win.Title = title;
            win.Message = msg;
            // Closed without a button (Alt+F4), the box answers Cancel, not the last box's answer.
            messageBoxResult = MessageBoxResult.Cancel;
            win.ShowDialog();
            // All Show calls share this one static value, which holds the answer of the box that
            // was just closed.
            return messageBoxResult;
        }

        /// <summary>
        /// 确定按钮监听方法
        /// </summary>
        private void btnConfirmation_Click(object sender, RoutedEventArgs e)
        {
            // Every handler records its answer first and then sets DialogResult, which ends
            // ShowDialog for the waiting Show call.
            messageBoxResult = MessageBoxResult.OK;
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 否按钮监听方法
        /// </summary>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            messageBoxResult = MessageBoxResult.No;
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 是按钮监听方法
        /// </summary>
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            messageBoxResult = MessageBoxResult.Yes;
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// 取消按钮监听方法
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            messageBoxResult = MessageBoxResult.Cancel;
            this.DialogResult = true;
            this.Close();
        }
    }
}
