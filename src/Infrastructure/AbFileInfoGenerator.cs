/*
 * Builds a JSON manifest of a folder. Generate lists the files directly under the folder and
 * records each file's name, byte length and MD5 digest. It sums the lengths into TotalSize and
 * stamps the local time in ticks. It then writes the result into that same folder under the given
 * file name. GetMD5HashFromFile is called once per listed file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Fensabex.Infrastructure
{
    public class AbFileInfoGenerator
    {
        /// <summary>
        ///     生成AB清单文件
        /// </summary>
        /// <param name="abFileRootPath">Ab文件根目录</param>
        /// <param name="exportFileName">AB清单文件名</param>
        public static void Generate(string abFileRootPath, string exportFileName)
        {
            var abFileInfos = new List<AbFileInfo>();
            var abInfo = new AbInfo();
            abInfo.CreateTimestamp = DateTime.Now.Ticks;
            abInfo.AbFileInfos = abFileInfos;

            var directoryInfo = new DirectoryInfo(abFileRootPath);
            // GetFiles with no pattern returns only the top level, so files in subfolders are not
            // listed.
            var fileInfos = directoryInfo.GetFiles();
            foreach (var fileInfo in fileInfos)
            {
                // Skips a manifest left by an earlier run, so that file is neither hashed nor
                // counted in TotalSize.
                if (fileInfo.Name == exportFileName)
                    continue;

                var abFileInfo = new AbFileInfo
                {
                    FileName = fileInfo.Name,
                    FileSize = fileInfo.Length,
                    MD5 = GetMD5HashFromFile(fileInfo.FullName)
                };
                abFileInfos.Add(abFileInfo);
                abInfo.TotalSize += abFileInfo.FileSize;
            }

            File.WriteAllText(Path.Combine(abFileRootPath, exportFileName), JsonConvert.SerializeObject(abInfo));
        }

        private static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                var file = new FileStream(fileName, FileMode.Open);
                var md5 = new MD5CryptoServiceProvider();
                var retVal = md5.ComputeHash(file);
                file.Close();

                var stringBuilder = new StringBuilder();
                for (var i = 0; i < retVal.Length; i++)
                    stringBuilder.Append(retVal[i].ToString("X2"));
                return stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception is kept; callers receive a plain
                // Exception that names this method.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
    }
}
