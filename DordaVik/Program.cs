/*
 * Entry point: loads Config.ini into Global, then opens the form named by the first command-line
 * argument.
 */
using System;
using System.Windows.Forms;
using DordaVik.Forms;
using DordaVik.Variables;

namespace DordaVik
{
    static class Program
    {
        /// <summary>
        /// 应用程序入口：读取配置后按参数打开窗口，无参数时打开目录下载维护
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Runs before any form is created so the forms find Global filled. A non-numeric
            // hospitalDr or interfaceDr makes int.Parse throw here, before any window appears.
            Global.init();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // A missing argument and any unrecognised name both end up on BasicData.
            string module = args.Length > 0 ? args[0] : "BasicData";
            Form form;
            switch (module)
            {
                case "Clearing":
                    form = new Clearing();
                    break;
                case "HandleException":
                    form = new HandleException();
                    break;
                default:
                    form = new BasicData();
                    break;
            }
            Application.Run(form);
        }
    }
}
