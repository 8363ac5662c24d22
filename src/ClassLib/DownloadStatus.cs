/*
 * Download task states: running stages count in tens, their finished states one higher, failure is
 * -1.
 */
namespace Transcoding.ClassLib
{
    /// <summary>
    /// 下载任务状态
    /// </summary>
    public enum DownloadStatus
    {
        Init = 0,
        Downloading = 10,
        Downloaded = 11,
        DeCompression = 20,
        DeCompressioned = 21,
        Completed = 100,
        Abnormal = -1,
    }
}
