namespace FTPClient
{
    /// <summary>
    /// 文件传输类型
    /// </summary>
    public enum FTPFileTransferType
    {
        /// <summary>
        /// Values start at 1, so a zero-valued field matches neither transfer type.
        /// </summary>
        ASCII = 1,
        Binary = 2,
    }
}
