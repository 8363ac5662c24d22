/*
 * Loads and saves an object of type T as XML through Helper, using a file named after the given
 * name with the .xhy extension.
 */
namespace Transcoding.Utility
{
    /// <summary>
    /// 软件运行产生的本地数据,包括用户配置信息,上传任务及下载任务信息
    /// </summary>
    public static class LocalInfo<T>
    {
        /// <summary>
        /// 加载本地数据
        /// </summary>
        public static T Load(string fileName)
        {

            // For fileName "tasks" the path is "\tasks.xhy"; Save builds the path the same way, so
            // both calls must use the same name.
            string FilePath = string.Format(@"\{0}.xhy", fileName);

            return Helper.XmlFileToObject<T>(FilePath);
        }

        /// <summary>
        /// 保存本地信息
        /// </summary>
        /// <param name="t">要保存的对象</param>
        /// <param name="fileName">待保存本地的文件名</param>
        /// <returns></returns>
        public static bool Save(T t, string fileName)
        {

            string filePath = string.Format(@"\{0}.xhy", fileName);

            return Helper.ToXmlFile(t, filePath);
        }
    }
}
