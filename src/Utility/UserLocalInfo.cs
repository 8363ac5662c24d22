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
            return Helper.XmlFileToObject<T>(GetFilePath(fileName));
        }

        /// <summary>
        /// 保存本地信息
        /// </summary>
        public static bool Save(T t, string fileName)
        {
            return Helper.ToXmlFile(t, GetFilePath(fileName));
        }

        private static string GetFilePath(string fileName)
        {
            return string.Format(@"\{0}\{1}.xhy", CustomerInfo.UserInfo.UserName, fileName);
        }
    }
}
