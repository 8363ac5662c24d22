/*
 * Pops a timed notification at the bottom right of the work area. The titled constructor fills in
 * the text, places the window, points the show storyboard's first animation at the work-area edge
 * and starts a 10-second timer that closes the window. The static Show then displays the window
 * and begins that storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Transcoding.Content
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        public string MessageTitle { get; set; }

        public string MessageContent { get; set; }

        /// <summary>
        /// Static, so each new window replaces it. Show begins it right after the constructor sets
        /// it, which ties it to the window just created.
        /// </summary>
        static Storyboard ShowAnimation { get; set; }
        Storyboard HideAnimation { get; set; }
        DispatcherTimer hideTimer = new DispatcherTimer();

        public MessageWindow()
        {
            InitializeComponent();
        }

        public MessageWindow(string title,string message)
        {
            InitializeComponent();

            this.MessageTitle = title;

            this.MessageContent = message;

            this.txtTitle.Text = MessageTitle;

            this.txtContent.Text = MessageContent;

            // For a 1920 by 1040 work area and a 300 by 150 window, Left is 1620 and Top is 1040,
            // and the animation runs from 1040 to 890.
            this.Left = SystemParameters.WorkArea.Width - this.Width;
            this.Top = SystemParameters.WorkArea.Height;
            //出现动画 
            ShowAnimation = (Storyboard)FindResource("showMW");
            (ShowAnimation.Children[0] as DoubleAnimation).From = SystemParameters.WorkArea.Height;
            (ShowAnimation.Children[0] as DoubleAnimation).To = SystemParameters.WorkArea.Height - this.Height;

            //隐藏动画 
            hideTimer.Interval = new TimeSpan(0, 0, 10);
            hideTimer.Tick += (s, e1) =>
            {
                hideTimer.Stop();
                this.Dispatcher.Invoke(new Action(() => { Close(); }));
            };
            hideTimer.Start();
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public static void Show(string title, string message)
        {
            var win =new MessageWindow(title, message);
            win.Show();

            ShowAnimation.Begin();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
