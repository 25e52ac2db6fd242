/*
 * Wraps the Win32 private profile functions for one INI file, whose path FullPath is read on every
 * call. It writes and reads single values, lists section names and deletes sections. Write and
 * delete calls discard the kernel32 return value, so failures are not reported to callers.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace DordaVik.Common
{
    class IniFile
    {
        /// <summary>
        /// Public and read on every call, so changing it retargets later calls; a bare file name
        /// makes Windows look in the Windows directory, not the working directory.
        /// </summary>
        public string FullPath;

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section
            , string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section,
            string key, string def, StringBuilder retVal,
            int size, string filePath);

        /// <summary>
        /// 返回0表示失败 非0为成功
        /// </summary>
        /// <param name="lpszReturnBuffer"></param>
        /// <param name="nSize"></param>
        /// <param name="lpFileName"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);

        #region 方法
        /// <summary>
        /// 返回ini的完整路径
        /// </summary>
        /// <param name="path"></param>
        public IniFile(string path)
        {
            FullPath = path;
        }

        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void WriteValue(string Section, string Key, string Value)
        {

            // Windows creates the file and section if absent; a null Value removes the key instead
            // of writing it.
            WritePrivateProfileString(Section, Key, Value,
                this.FullPath);

        }

        public string[] getAllSectionName()
        {

            // Counted in characters; the allocation doubles it because the CharSet.Auto import
            // resolves to the Unicode function, two bytes per character.
            uint MAX_BUFFER = 32767;//声明一个足够大的缓存
            string[] result = new string[0];

            //声明一个非托管的对象    
            IntPtr pReturnedString = Marshal.AllocCoTaskMem((int)MAX_BUFFER * 2);
            //开始读取节点名
            uint bytesReturned = GetPrivateProfileSectionNames(pReturnedString, MAX_BUFFER, FullPath);
            // The count excludes the final terminator; 0 means either no sections or a failure,
            // and both give an empty array.
            if (bytesReturned != 0)
            {
                string local = Marshal.PtrToStringAuto(pReturnedString, (int)bytesReturned);
                // new char[1] holds a single '\0', so the null-separated list splits into names;
                // for "A\0B\0" the result is {"A", "B"}.
                result = local.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);
            }
            // The names are already copied into managed strings, so the unmanaged buffer can be
            // released here.
            Marshal.FreeCoTaskMem(pReturnedString);

            return result;
        }
        /// <summary>
        /// 读取值
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string ReadValue(string Section, string Key)
        {


            StringBuilder temp = new StringBuilder(255);

            // A missing section or key yields the empty default; values longer than 254 characters
            // are cut to fit the 255-character buffer.
            GetPrivateProfileString(Section, Key, "", temp,
                255, this.FullPath);


            return temp.ToString();

        }
        /// <summary>
        /// 删除节
        /// </summary>
        /// <param name="section"></param>
        public void DeleteSection(String section)
        {
            // A null key makes Windows remove the whole section with all its keys.
            WritePrivateProfileString(section, null, null, this.FullPath);
        }
        /// <summary>
        /// 删除全部
        /// </summary>
        public void DeleteAllSection()
        {
            WritePrivateProfileString(null, null, null, this.FullPath);
        }
        #endregion
    }
}
