using System;
using System.Linq;
using System.IO;
namespace DordaVik.Common
{
    /// <summary>
    /// 日志类
    /// </summary>
    class Log
    {
        /// <summary>
        /// 日志文件夹路径 对象
        /// </summary>
        public string DirectoryPath { get; set; }

        /// <summary>
        /// 日志记录文件名称
        /// </summary>
        public string LogName { get; set; }
        /// <summary>
        /// 实例化一个日志类
        /// </summary>
        /// <param name="DirectoryPath">日志文件夹路径</param>
        /// <param name="LogName">日志文件名称</param>
        public Log(string DirectoryPath, string LogName)
        {
            this.DirectoryPath = DirectoryPath;
            this.LogName = LogName;
        }
        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="path">文件夹路径</param>
        /// <returns>创建成功返回true 否则返回异常</returns>
        public bool CreateFolder(string path)
        {
            try
            {
                //判断文件夹是否存在
                if (Directory.Exists(path))
                {
                    return true;
                }
                else
                {//判断目标路径所在的根目录是否存在  不存在则不创建
                    // A path with no backslash lies in the current folder, which exists, so it is
                    // created there.
                    if (path.LastIndexOf("\\") >= 0 && !Directory.Exists(path.Substring(0, path.LastIndexOf("\\")))) //判断子目录
                    {
                        // Only one level is created: if the parent folder is missing, it returns
                        // false rather than building the whole tree.
                        return false;
                    }
                    else
                    {//目标路径所在的根目录存在 创建目录
                        Directory.CreateDirectory(path);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows, so the false/true result covers only the missing-parent case; other
                // failures reach the caller.
                throw;
            }
        }

        /// <summary>
        /// 创建文件 传入完整的路径  自定创建文件夹
        /// </summary>
        /// <param name="path">文件路径</param>
        public void CreateFile(string path)
        {
            try
            {
                // Errors, including a path with no backslash, reach the caller as in CreateFolder.
                if (CreateFolder(path.Substring(0, path.LastIndexOf("\\"))))
                {
                    if (!File.Exists(path))
                    {
                        FileStream stream = File.Create(path);
                        stream.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public void DeleteFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {

                    return;
                }

                File.Delete(path);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 追加内容
        /// </summary>
        /// <param name="content">追加内容</param>
        public void Write(string content)
        {
            if (!Directory.Exists(DirectoryPath))//判断文件夹是否存在
            {
                // The result is ignored; if the folder cannot be made, the write below fails and
                // is swallowed.
                CreateFolder(DirectoryPath);
            }
            try
            {
                // Joins with a backslash, so DirectoryPath should not end in one.
                string LogPath = DirectoryPath + "\\" + LogName;
                // Append mode creates the file when it is missing; each call opens and closes the
                // file, one line per call.
                FileStream fileStream = new FileStream(LogPath, FileMode.Append, FileAccess.Write);
                StreamWriter writer = new StreamWriter(fileStream);
                writer.WriteLine(content);
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {

            }
        }
    }
}
