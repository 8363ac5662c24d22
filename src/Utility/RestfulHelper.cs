/*
 * POSTs a JSON string as UTF-8 and returns the response body, also read as UTF-8. ContentLength is
 * the byte count, not the character count, so non-ASCII text is sized right: "结果" is 2 characters
 * but 6 bytes. An error status surfaces as a WebException from GetResponse, and the using blocks
 * close both streams.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Transcoding.Utility
{
    /// <summary>
    /// 访问服务端 REST 接口
    /// </summary>
    public static class RestfulHelper
    {
        /// <summary>
        /// 以 application/json（UTF-8）POST 数据，返回响应正文
        /// </summary>
        public static string PostJsonData(string url, string json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json;charset=UTF-8";
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
