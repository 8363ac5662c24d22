/*
 * Upload task states: running stages count in tens, their finished states one higher, failure is
 * -1.
 */
namespace Transcoding.ClassLib
{
    /// <summary>
    /// 上传任务状态
    /// </summary>
    public enum UploadStatus
    {
        Init = 0,
        Compression = 10,
        CompressionCompleted = 11,
        Uploading = 20,
        Uploaded = 21,
        Completed = 100,
        Abnormal = -1,
    }
}
