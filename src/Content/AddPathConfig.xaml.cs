/*
 * Dialog that adds one folder mapping to the transcoding configuration. Two browse buttons fill
 * the source and save path boxes from a folder picker. OK requires both boxes and rejects a
 * mapping whose source path, save path and current user account all match an existing entry. It
 * then appends a new PathConfig, writes the whole configuration to the local file and closes with
 * DialogResult true. Close returns false without saving.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Transcoding.Utility;
using Transcoding.ClassLib;
using Transcoding.Controls;

namespace Transcoding.Content
{
    /// <summary>
    /// AddPathConfig.xaml 的交互逻辑
    /// </summary>
    public partial class AddPathConfig : Window
    {
        public AddPathConfig()
        {
            InitializeComponent();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A cancelled or empty selection leaves the box unchanged.
                if (dialog.SelectedPath != string.Empty)
                {
                    this.txtSourcepath.Text = dialog.SelectedPath;
                }
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dialog.SelectedPath != string.Empty)
                {
                    this.txtSavePath.Text = dialog.SelectedPath;
                }
            }
        }
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtSourcepath.Text != "" && this.txtSavePath.Text != "")
            {
                // The duplicate check uses exact, case-sensitive string equality on all three
                // fields, so the same folders under a different account count as a new entry.
                if (!CustomerInfo.TranscodingConfig.PathConfigList.ToList().Exists(o =>
                {
                    if (o.SavePath == this.txtSavePath.Text && o.ServerPath == CustomerInfo.UserInfo.account && o.SourcePath == this.txtSourcepath.Text)
                        return true;
                    else return false;
                }))
                {
                    var pathConfig = new PathConfig();
                    pathConfig.SourcePath = this.txtSourcepath.Text;
                    // ServerPath is not typed by the user; it is always the logged-in account.
                    pathConfig.ServerPath = CustomerInfo.UserInfo.account;
                    pathConfig.SavePath = this.txtSavePath.Text;
                    CustomerInfo.TranscodingConfig.PathConfigList.Add(pathConfig);

                    // If Save throws, the entry already added stays in the in-memory list and the
                    // dialog stays open.
                    UserLocalInfo<TranscodingConfig>.Save(CustomerInfo.TranscodingConfig, CONSTANT.CONFIGURATION_LOACALFILENAME);


                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    CustomMessageBox.Show("源文件路径，回传文件路径或服务器路径已重复！");
                }

            }
            else
            {
                CustomMessageBox.Show("源文件路径，回传文件路径不能为空！");
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        
    }
}
