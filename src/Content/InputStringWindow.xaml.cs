/*
 * Prompt window: on load it shows TitleString as the heading and puts InputString in the text box,
 * selected and focused. OK stores the trimmed text back into InputString and returns true. Close
 * leaves InputString unchanged and returns false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Transcoding.Content
{
    /// <summary>
    /// InputStringWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InputStringWindow : Window
    {
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            InputString = tbContent.Text.Trim();
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtTitle.Text = TitleString;
            tbContent.Text = InputString;
            tbContent.SelectAll();
            FocusManager.SetFocusedElement(this, tbContent);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
