/*
 * Shows a waiting overlay. Start makes LoadingRoot visible and begins the ProgressAnimation
 * storyboard, and Stop halts it and hides the root.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Transcoding.Controls
{
	/// <summary>
	/// 加载等待效果
	/// </summary>
	public partial class ucLoading : UserControl
	{
		public ucLoading()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// 开始效果
		/// </summary>
		public void Start()
		{
			LoadingRoot.Visibility = Visibility.Visible;

			var sb = this.FindResource("ProgressAnimation") as Storyboard;
			// Passing true makes the storyboard controllable, which Stop(this) needs in order to
			// halt it.
			sb.Begin(this, true);
		}

		/// <summary>
		/// 停止效果
		/// </summary>
		public void Stop()
		{
			var sb = this.FindResource("ProgressAnimation") as Storyboard;
			sb.Stop(this);

			LoadingRoot.Visibility = Visibility.Hidden;
		}
	}
}
