namespace FTPClient
{
    /// <summary>
    /// FTP连接模式
    /// </summary>
    public enum FTPMode
    {
        /// <summary>
        /// Values start at 1, so a zero-valued field matches neither connection mode.
        /// </summary>
        Passive = 1,
        Active = 2,
    }
}
