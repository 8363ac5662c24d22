/*
 * Handles the path-setup window's close and drag actions and its two folder pickers. Each Browse
 * button first shows an instruction message. It then opens a WinForms folder dialog that starts at
 * the folder already in its text box. On OK, the chosen folder is written back to that text box. A
 * chosen folder that already contains a "zip" subfolder only triggers an error message, and the
 * selection stays in the box.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Transcoding.ClassLib;
using Transcoding.Controls;
using Transcoding.Utility;

namespace Transcoding.Content
{
    /// <summary>
    /// AddPathConfig.xaml 的交互逻辑
    /// </summary>
    public partial class AddPathConfig : Window
    {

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
            // DragMove lets the borderless window be dragged, and it must be called while the left
            // mouse button is down.
            DragMove();
        }

        private void btnSrcBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("第一步，请选择任务的源文件目录。点击后该目录下的文件会被压缩上传/或下载后解压。请注意：不能使用或在该目录下新建“zip/”目录。");
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择源目录";
            dialog.ShowNewFolderButton = true;
            // Starting at the current text reopens the dialog where the user left off; an empty
            // box leaves the dialog at its default location.
            dialog.SelectedPath = this.txtSourcepath.Text;

            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string foldPath = dialog.SelectedPath;
                this.txtSourcepath.Text = foldPath;
                // This is only a warning: the text box already holds the chosen path, and nothing
                // here clears it.
                if (System.IO.Directory.Exists(foldPath + "\\zip") == true)
                {
                    CustomMessageBox.Show("请出错，该目录下存在名称为“zip”的目录，您必须选择一个下级目录。");
                }
            }


        }

        private void btnDestBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("第二步，请选择任务的目标文件目录，可以是给oss转码的临时目录。点击后该目录下的文件会被压缩上传/或下载后解压。请注意：不能使用或在该目录下新建“zip/”目录，不能是以OSS命名的子目录。");
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择目标目录";
            dialog.ShowNewFolderButton = true;
            // Same pattern as the source picker: start at the folder already in the destination
            // box.
            dialog.SelectedPath = this.txtSavePath.Text;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string foldPath = dialog.SelectedPath;
                this.txtSavePath.Text = foldPath;
                // The zip check matches the source picker and likewise leaves the chosen path in
                // place.
                if (System.IO.Directory.Exists(foldPath + "\\zip") == true)
                {
                    CustomMessageBox.Show("请出错，该目录下存在名称为“zip”的目录，您必须选择一个下级目录。");
                }
            }


        }
    }
}
