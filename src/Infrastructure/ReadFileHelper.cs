/*
 * Reads a path or URL synchronously through WWW, busy-waiting on the calling thread until the
 * request finishes, then returns its text.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// 加载本地文件辅助类
    /// </summary>
    public class ReadFileHelper
    {
        /// <summary>
        /// 读取文件并转成string返回
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadFile(string filePath)
        {
            WWW www = new WWW(filePath);
            while (!www.isDone)
            {

            }
            // The text is read before Dispose releases the request.
            var text = www.text;
            www.Dispose();
            return text;
        }
    }
}
