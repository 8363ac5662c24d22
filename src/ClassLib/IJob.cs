using System;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;
using Transcoding.ClassLib.Transmission;
using Transcoding.Utility;

namespace Transcoding.ClassLib
{
    /// <summary>
    /// 工作.
    /// </summary>
    public abstract class IJob : INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// 是否正在运行.
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// 是否成功.
        /// </summary>
        private bool isCompleted;

        /// <summary>
        /// 通知信息.
        /// </summary>
        private string instantMessaging;

        /// <summary>
        /// 错误信息.
        /// </summary>
        private string errorMsg;

        /// <summary>
        /// 进度、已经完成百分比，指整个job进度的一部分.
        /// </summary>
        private decimal progress;

        /// <summary>
        /// 创建时间.
        /// </summary>
        private DateTime createTime;

        /// <summary>
        /// 完成时间.
        /// </summary>
        private DateTime? completeTime;

        /// <summary>
        /// 是否已挂起.
        /// </summary>
        private bool isSuspended;

        #endregion Private Fields

 

        #region Events

        /// <summary>
        /// Raised from worker threads as well as the UI thread, since the completion handlers set
        /// properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Public Properties

        /// <summary>
        /// 是否在running. Not saved: a job that ran when the program closed starts again on the
        /// next poll.
        /// </summary>
        [XmlIgnore]
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
                this.NotifyPropertyChanged("IsRunning");
            }
        }

        /// <summary>
        /// 是否完成.
        /// </summary>
        public bool IsCompleted { get { return isCompleted; } set { isCompleted = value; this.NotifyPropertyChanged("IsCompleted"); } }

        /// <summary>
        /// 通知信息.
        /// </summary>
        public string InstantMessaging
        {
            get
            {
                return instantMessaging;
            }
            set
            {
                instantMessaging = value;
                NotifyPropertyChanged("InstantMessaging");
            }
        }

        /// <summary>
        /// 错误信息.
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
                this.NotifyPropertyChanged("ErrorMsg");
            }
        }


        /// <summary>
        /// 进度、已经完成百分比，指整个job进度的一部分.
        /// </summary>
        public decimal Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                this.NotifyPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// 创建时间.
        /// </summary>
        public DateTime CreateTime { get => createTime; set { createTime = value; this.NotifyPropertyChanged("CreateTime"); } }

        /// <summary>
        /// 完成时间.
        /// </summary>
        public DateTime? CompleteTime { get => completeTime; set { completeTime = value; this.NotifyPropertyChanged("CompleteTime"); } }

        /// <summary>
        /// 是否已挂起.
        /// </summary>
        public bool IsSuspended { get => isSuspended; set { isSuspended = value; this.NotifyPropertyChanged("IsSuspended"); } }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// 默认构造函数.
        /// </summary>
        public IJob()
        {
            // Setters raise change events here, but no handler can be attached yet, so none fire.
            this.CreateTime = System.DateTime.Now;
            this.CompleteTime = null;
            this.isRunning = false;
            this.isCompleted = false;
            this.ErrorMsg = string.Empty;
            this.Progress = 0;
            this.IsSuspended = false;
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Only asks the worker to stop; the running job keeps going, because the polling loop
        /// merely flags cancellation.
        /// </summary>
        public virtual void Suspend()
        {
            if (bw != null) bw.CancelAsync();
            this.IsSuspended = true;
            // The field is set directly, so no change notification is raised for it.
            isRunning = false;
        }

        public virtual void Resume()
        {
            this.IsSuspended = false;
        }
        #endregion Public Methods

        #region Protected  Methods

        protected abstract bool DoJob();

        private BackgroundWorker bw = null;
        protected void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            Func<bool> func = DoJob;
            // The job runs on a pool thread through the delegate's BeginInvoke, which is supported
            // on .NET Framework.
            IAsyncResult result = func.BeginInvoke(null, null);
            while (!result.IsCompleted)
            {
                // Cancellation only marks the result; the loop still waits until the job itself
                // returns.
                if (bw.CancellationPending) { e.Cancel = true; }
                // Busy-waits, giving up the time slice only to threads of equal priority, so one
                // core stays busy while the job runs.
                Thread.Sleep(0);
            }
            // Rethrows what DoJob threw, so the completion handler sees it as e.Error. A false
            // result means the job found nothing left to do (no zip to send, no file to fetch).
            func.EndInvoke(result);
        }

        /// <summary>
        /// Guarded by the running flag; calling again while the worker is busy would make
        /// RunWorkerAsync throw.
        /// </summary>
        public void DoJobAsync()
        {
            if (!isRunning)
            {
                if (bw == null)
                {
                    bw = new BackgroundWorker();
                    bw.WorkerSupportsCancellation = true;
                    bw.DoWork += bw_DoWork;
                    bw.RunWorkerCompleted += bw_RunWorkerCompleted;
                }
                // A rerun starts with no error from the run before; the flag is set first, so a job
                // that ends at once cannot have it set again after the completion handler.
                ErrorMsg = string.Empty;
                isRunning = true;
                //执行上传job
                bw.RunWorkerAsync();
            }
        }
        protected virtual void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A job is marked complete only when it was not suspended or cancelled and neither threw
            // nor reported an error; otherwise it stays incomplete and is retried on a later poll.
            this.IsRunning = false;
            if(!isSuspended && !e.Cancelled && e.Error == null && string.IsNullOrEmpty(ErrorMsg))
            {
                this.IsCompleted = true;
                this.CompleteTime = System.DateTime.Now;
                // Progress is a fraction from 0 to 1, so 1 means finished.
                this.Progress = 1;
            }
        }

        /// <summary>
        /// 工作完成时触发方法.
        /// </summary>
        /// <param name="ar">Async结果.</param>
        protected virtual void DoJobCompleted(IAsyncResult ar)
        {
            this.IsRunning = false;
            this.IsCompleted = true;
            this.CompleteTime = System.DateTime.Now;
            this.Progress = 1;
        }

        /// <summary>
        /// 获取进度.
        /// </summary>
        /// <returns>得到进度.</returns>
        public virtual decimal GetProgress()
        {
            // Polling doubles as the scheduler: asking a job that is idle, not suspended and not
            // complete for its progress starts it.
            if (!IsRunning && !IsSuspended && !IsCompleted)
            {
                if (bw == null||!bw.IsBusy) DoJobAsync();
            }
            // Always returns 0 here; subclasses supply real progress.
            return 0;
        }

        /// <summary>
        /// 获取通知信息.
        /// </summary>
        /// <returns>得到通知信息.</returns>
        public virtual string GetInstantMessaging()
        {
            // Same start-on-poll rule as the progress query.
            if (!IsRunning && !IsSuspended && !IsCompleted)
            {
                if (bw == null || !bw.IsBusy) DoJobAsync();
            }
            return "";
        }

        #endregion Protected  Methods
    }


}
