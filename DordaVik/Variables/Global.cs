/*
 * Holds process-wide static state, which init fills once from Config.ini next to the executable.
 * That state covers interface settings, the operator ID, the center URL and the HIS and INSU
 * service settings. The logging helpers write Center and Iris messages through write into one file
 * per day and kind under the Log folder. init must run before anything reads these fields, because
 * until then they are null apart from the values set where they are declared.
 */
using System;
using DordaVik.Common;

namespace DordaVik.Variables
{
    /// <summary>
    /// 全局变量：接口参数、操作员、患者、当前环境、HIS 与医保服务配置，由程序目录下 Config.ini 读入
    /// </summary>
    public static class Global
    {
        public class Interface
        {
            public int hospitalDr;
            public int interfaceDr;
            public string hospitalNO;
            public string CreditID;
            public string BusinessID;
            public string centerURL;
            public string fileName;
            /// <summary>
            /// 签到号，签到时写入，中心交易入参携带
            /// </summary>
            public string sign_no = "";
            /// <summary>
            /// init sets only the url of this config, so ip and authorization stay null.
            /// </summary>
            public ServiceConfig PresCir = new ServiceConfig();
        }

        public class User
        {
            public string ID;
        }

        public class Patient
        {
            public string psn_no = "";
        }

        public class CurrentEvent
        {
            public string URL;
            public string path;
        }

        public class ServiceConfig
        {
            public string ip;
            public string url;
            public string authorization;
        }

        public static Interface inf = new Interface();
        public static User user = new User();
        public static Patient pat = new Patient();
        /// <summary>
        /// Trailing separators are trimmed so that appending "\\Config.ini" or "\\Log" gives
        /// exactly one separator.
        /// </summary>
        public static CurrentEvent curEvt = new CurrentEvent() { path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') };
        public static ServiceConfig hisConfig = new ServiceConfig();
        public static ServiceConfig insuConfig = new ServiceConfig();

        /// <summary>
        /// 读取程序目录下 Config.ini
        /// </summary>
        public static void init()
        {
            IniFile ini = new IniFile(curEvt.path + "\\Config.ini");
            // int.Parse throws when the value is not a whole number, and the whole startup stops.
            inf.hospitalDr = int.Parse(ini.ReadValue("INF", "hospitalDr"));
            inf.interfaceDr = int.Parse(ini.ReadValue("INF", "interfaceDr"));
            inf.hospitalNO = ini.ReadValue("INF", "hospitalNO");
            inf.CreditID = ini.ReadValue("INF", "CreditID");
            inf.BusinessID = ini.ReadValue("INF", "BusinessID");
            inf.centerURL = ini.ReadValue("INF", "centerURL");
            inf.fileName = ini.ReadValue("INF", "fileName");
            inf.PresCir.url = ini.ReadValue("INF", "PresCirURL");
            user.ID = ini.ReadValue("USER", "ID");
            // The current URL starts out as the center URL read above.
            curEvt.URL = inf.centerURL;
            // Both sections are read with the same three keys: ip, url and authorization.
            readService(ini, "HIS", hisConfig);
            readService(ini, "INSU", insuConfig);
        }

        private static void readService(IniFile ini, string section, ServiceConfig config)
        {
            config.ip = ini.ReadValue(section, "ip");
            config.url = ini.ReadValue(section, "url");
            config.authorization = ini.ReadValue(section, "authorization");
        }

        #region 日志
        public static void writeLog(string text)
        {
            write("Center", text);
        }

        public static void writeLog(string title, string inParam, string outParam)
        {
            // Produces three lines: the title, then the input text, then the output text.
            write("Center", title + "\r\n入参:" + inParam + "\r\n出参:" + outParam);
        }

        public static void writeLog_Iris(string text)
        {
            write("Iris", text);
        }

        public static void writeLog_Iris(string title, string inParam, string outParam)
        {
            write("Iris", title + "\r\n入参:" + inParam + "\r\n出参:" + outParam);
        }

        /// <summary>
        /// 按日期追加到 Log 目录下的日志文件
        /// </summary>
        private static void write(string kind, string text)
        {
            // Example: a Center entry goes to a file named by the current yyyy-MM-dd date followed
            // by "Center.log". Each day therefore gets one Center file and one Iris file.
            Log log = new Log(curEvt.path + "\\Log", DateTime.Now.ToString("yyyy-MM-dd") + kind + ".log");
            // Each entry is prefixed with a millisecond timestamp so entries within the same
            // second stay ordered.
            log.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text);
        }
        #endregion
    }
}
