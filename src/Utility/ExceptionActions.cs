/*
 * Failure handling options: rethrow, cancel all work, skip the error, or retry.
 */
namespace Transcoding.Utility
{
    /// <summary>
    /// 异常处理方式
    /// </summary>
    public enum ExceptionActions
    {
        Throw = 0,
        CancelAll = 1,
        Ignore = 2,
        Retry = 3,
    }
}
