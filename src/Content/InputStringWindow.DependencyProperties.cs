/*
 * A small modal prompt whose caller sets TitleString and InputString before ShowDialog and reads
 * InputString back afterwards. The window binds its XAML to its own dependency properties. Save
 * closes the prompt with a true result only when some text was entered.
 */
using System.Windows;
using System.Windows.Input;
using Transcoding.Controls;

namespace Transcoding.Content
{
    /// <summary>
    /// InputStringWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InputStringWindow : Window
    {
        public InputStringWindow()
        {
            InitializeComponent();
            // Using the window itself as DataContext lets the XAML bind straight to TitleString
            // and InputString.
            this.DataContext = this;
        }

        #region  属性

        public string TitleString
        {
            get { return (string)GetValue(TitleStringProperty); }
            set { SetValue(TitleStringProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TitleString.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleStringProperty =
            DependencyProperty.Register("TitleString", typeof(string), typeof(InputStringWindow), new PropertyMetadata(""));


        public string InputString
        {
            get { return (string)GetValue(InputStringProperty); }
            set { SetValue(InputStringProperty, value); }
        }

        // Using a DependencyProperty as the backing store for InputString.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputStringProperty =
            DependencyProperty.Register("InputString", typeof(string), typeof(InputStringWindow), new PropertyMetadata(""));

        #endregion

        #region 事件

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the exact empty string is rejected, so whitespace-only text is accepted.
            if (this.InputString == "")
            {
                CustomMessageBox.Show("请输入字符!");
                return;
            }
            else
            {
                // Setting DialogResult closes the modal window and makes ShowDialog return true.
                // Closing through the close button returns false instead, so callers skip saving.
                this.DialogResult = true;
            }
        }

        private void btnWindowsClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void windowsMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion


    }
}
