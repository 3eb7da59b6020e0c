/*
 * Static file helpers for plain text, indented XML, recursive directory copies with or without
 * substring-based exclusions, and emptying a directory.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Fensabex.Infrastructure
{
    public static class IOTools
    {
        public static string ReadTxt(string fileName)
        {
            // Uses the runtime's Encoding.Default, the same encoding SaveTxt writes with.
            return File.ReadAllText(fileName, Encoding.Default);
        }

        public static void SaveTxt(string fileName, string content)
        {
            //创建文件流
            FileStream fileStream = new FileStream(fileName, FileMode.Create);
            byte[] buffer = Encoding.Default.GetBytes(content);

            //写入数据
            fileStream.Write(buffer, 0, buffer.Length);
            fileStream.Flush();
            fileStream.Close();
        }

        public static void SaveXml(string fileName, XmlDocument xmlDocument)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // Creates any missing parent directories so that XmlWriter.Create can open the path.
            if (fileInfo.Directory.Exists == false)
            {
                System.IO.Directory.CreateDirectory(fileInfo.DirectoryName);
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            // UTF-8 is written without a byte-order mark. Line breaks are normalised and
            // indentation uses tabs.
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true; //缩进
            settings.IndentChars = "\t"; //缩进字符
            settings.NewLineHandling = NewLineHandling.Replace;

            XmlWriter xml = XmlWriter.Create(fileName, settings);
            xmlDocument.Save(xml);
            xml.Close();
        }

        public static void CopyDirectory(string sourcePath, string destinationPath)
        {
            // GetFileSystemInfos throws if sourcePath does not exist. File.Copy is called without
            // overwrite, so it throws when a destination file already exists.
            DirectoryInfo info = new DirectoryInfo(sourcePath);
            System.IO.Directory.CreateDirectory(destinationPath);
            foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
            {
                string destName = Path.Combine(destinationPath, fsi.Name);
                if (fsi is System.IO.FileInfo)
                    File.Copy(fsi.FullName, destName);
                else
                {
                    System.IO.Directory.CreateDirectory(destName);
                    CopyDirectory(fsi.FullName, destName);
                }
            }
        }

        public static void CopyDirectory(string sourcePath, string destinationPath, string[] ignores)
        {
            // A missing source makes this overload return silently.
            if (!System.IO.Directory.Exists(sourcePath))
            {
                return;
            }
            DirectoryInfo info = new DirectoryInfo(sourcePath);
            System.IO.Directory.CreateDirectory(destinationPath);
            foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
            {
                bool can = false;

                for (int i = 0; i < ignores.Length; i++)
                {
                    // The match is a substring test on the full path, which includes sourcePath
                    // itself. An ignore string that occurs anywhere in the root path therefore
                    // skips everything, and "meta" would skip any name containing it.
                    if (fsi.FullName.Contains(ignores[i]))
                    {
                        can = true;
                        break;
                    }
                }
                if (!can)
                {
                    string destName = Path.Combine(destinationPath, fsi.Name);
                    if (fsi is System.IO.FileInfo)
                        File.Copy(fsi.FullName, destName);
                    else
                    {
                        System.IO.Directory.CreateDirectory(destName);
                        CopyDirectory(fsi.FullName, destName, ignores);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every file and subdirectory recursively but keeps sourcePath itself. A missing
        /// path does nothing.
        /// </summary>
        public static void ClearDirectory(string sourcePath)
        {
            if (!System.IO.Directory.Exists(sourcePath))
            {
                return;
            }
            DirectoryInfo info = new DirectoryInfo(sourcePath);
            foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
            {
                if (fsi is System.IO.FileInfo)
                    File.Delete(fsi.FullName);
                else
                    System.IO.Directory.Delete(fsi.FullName, true);
            }
        }
    }
}
