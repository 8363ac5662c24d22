namespace Transcoding.Utility
{
    /// <summary>
    /// 当前登录用户的本地数据，存于 InfoFiles\{用户名}\{文件名}.xhy
    /// </summary>
    public static class UserLocalInfo<T>
    {
        /// <summary>
        /// 加载本地数据
        /// </summary>
        public static T Load(string fileName)
        {
            return LocalInfo<T>.Load(GetFileName(fileName));
        }

        /// <summary>
        /// 保存本地信息
        /// </summary>
        public static bool Save(T t, string fileName)
        {
            return LocalInfo<T>.Save(t, GetFileName(fileName));
        }

        /// <summary>
        /// 用户名作为文件名前的目录，LocalInfo 再加上 .xhy
        /// </summary>
        private static string GetFileName(string fileName)
        {
            return CustomerInfo.UserInfo.UserName + @"\" + fileName;
        }
    }
}
