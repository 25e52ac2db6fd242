/*
 * Static helpers for picking one field out of a delimited string and for extracting a zip archive
 * into a folder.
 */
using System;

namespace DordaVik.Common
{
    public class tools
    {
        /// <summary>
        /// Positions are 1-based. With "a|b|c", pos 2 gives "b". Empty fields are kept, so "a||c"
        /// at pos 3 gives "c". A pos of 0 or one past the field count throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string getDestPosStrBySpliter( string source, int pos, string spliter = "|")
        {
            string[] arrary = source.Split(new string[] { spliter },StringSplitOptions.None);
            return arrary[pos-1];
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static int ExtractFile(string sourcePath, string destPath,out string error)
        {            
            // Returns 0 on success or -1 with error set. ExtractToDirectory throws IOException
            // when an extracted file already exists, and that exception is caught and reported
            // through error.
            error = "";
            try
            {                
                if (!System.IO.File.Exists(sourcePath))
                {
                    error = "原始文件不存在";
                    return -1;
                }                
                System.IO.Compression.ZipFile.ExtractToDirectory(sourcePath, destPath);                
                return 0;
            }
            catch (Exception ep)
            {
                error = "提取文件异常：" + ep.Message;
                return -1;
            }
        }
        
    }
}
