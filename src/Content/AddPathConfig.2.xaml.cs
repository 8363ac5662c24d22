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

        public AddPathConfig()
        {
            InitializeComponent();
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

        private void btnSrcBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("第一步，请选择任务的源文件目录。点击后该目录下的文件会被压缩上传/或下载后解压。请注意：不能使用或在该目录下新建“zip/”目录。");
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择源目录";
            dialog.ShowNewFolderButton = true;
            dialog.SelectedPath = this.txtSrcBrowse.Text;

            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string foldPath = dialog.SelectedPath;
                this.txtSrcBrowse.Text = foldPath;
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
            dialog.SelectedPath = this.txtDestBrowse.Text;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string foldPath = dialog.SelectedPath;
                this.txtDestBrowse.Text = foldPath;
                if (System.IO.Directory.Exists(foldPath + "\\zip") == true)
                {
                    CustomMessageBox.Show("请出错，该目录下存在名称为“zip”的目录，您必须选择一个下级目录。");
                }
            }


        }

        private void btnTempBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("第三步，请选择zip中间文件的临时存放目录。点击后该目录下的文件会被压缩上传。请注意：千万不能是“源文件目录”和“目标目录”任意一个或者该目录下的“zip/”目录。处理完成后，将自动删除该目录下的zip。");

            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择临时目录";
            dialog.ShowNewFolderButton = true;
            dialog.SelectedPath = this.txtTempBrowse.Text;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.txtTempBrowse.Text = dialog.SelectedPath;
            }

        }




        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            //验证必填信息

            if (string.IsNullOrEmpty(txtSrcBrowse.Text) == true)
            {
                CustomMessageBox.Show("请输入源目录！");
                return;
            }
            if (string.IsNullOrEmpty(txtDestBrowse.Text) == true)
            {
                CustomMessageBox.Show("请输入目标目录！");
                return;
            }
            if (string.IsNullOrEmpty(txtTempBrowse.Text) == true)
            {
                CustomMessageBox.Show("请输入临时目录！");
                return;
            }
            if (txtSrcBrowse.Text == txtTempBrowse.Text)
            {
                CustomMessageBox.Show("源目录和临时目录不可以为同一目录！");
                return;
            }

                //如果新建文件夹
                 var isSave=true;
                if (!Directory.Exists(this.txtSrcBrowse.Text))
                {
                    string tempPath = this.txtSrcBrowse.Text;
                    isSave = CustomMessageBox.Confirm("指定的文件夹路径“"+tempPath+"”不存在，是否创建？");
                    if (isSave)
                    {
                        try
                        {
                            new DirectoryInfo(tempPath).Create();
                        }
                        catch (Exception ex)
                        {
                            CustomMessageBox.Show("创建文件夹失败。错误信息：" + ex.Message);
                            return;
                        }
                    }
                }


                if (!Directory.Exists(this.txtDestBrowse.Text))
                {
                    string tempPath = this.txtDestBrowse.Text;
                    isSave = CustomMessageBox.Confirm("指定的文件夹路径“" + tempPath + "”不存在，是否创建？");
                    if (isSave)
                    {
                        try
                        {
                            new DirectoryInfo(tempPath).Create();
                        }
                        catch (Exception ex)
                        {
                            CustomMessageBox.Show("创建文件夹失败。错误信息：" + ex.Message);
                            return;
                        }
                    }
                }

                if (!Directory.Exists(this.txtTempBrowse.Text))
                {
                    string tempPath = this.txtTempBrowse.Text;
                    isSave = CustomMessageBox.Confirm("指定的文件夹路径“" + tempPath + "”不存在，是否创建？");
                    if (isSave)
                    {
                        //创建文件夹            
                        try
                        {
                            Directory.CreateDirectory(tempPath);
                    }
                        catch (Exception ex)
                        {
                            CustomMessageBox.Show("创建文件夹失败。错误信息：" + ex.Message);
                            return;
                        }
                    }
                }

                if (!isSave)
                {
                    return;
                }
            if (this.txtSrcBrowse.Text == this.txtDestBrowse.Text)
            {
                CustomMessageBox.Show("源目录和目标目录不能为同一目录。");
                return;
            }

            if (this.txtTempBrowse.Text == this.txtSrcBrowse.Text || this.txtTempBrowse.Text == this.txtDestBrowse.Text)
            {
                CustomMessageBox.Show("临时目录不能指定为源目录或目标目录。");
                return;
            }

            //保存
            PathConfig cfg = new PathConfig();
            cfg.TargetPath = this.txtDestBrowse.Text;
            cfg.SourcePath = this.txtSrcBrowse.Text;
            cfg.TempPath = this.txtTempBrowse.Text;
            CustomerInfo.TranscodingConfig.PathConfigList.Add(cfg);
            UserLocalInfo<TranscodingConfig>.Save(CustomerInfo.TranscodingConfig, CONSTANT.CONFIGURATION_LOACALFILENAME);
            this.Close();
        }

        private void btnCanael_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



    }
}
