/*
 * Test helpers that drive WinForms code and collect the message boxes it shows. Messages runs an
 * action while a 100 ms timer finds every open MessageBoxForm, records its text from a private
 * field read by reflection, and closes it. New and Call route form construction and private
 * handler calls through Messages, and Get reads private fields. Iris sends a query through
 * MIIrisServices and returns result.data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Variables;

namespace DordaVik.Tests
{
    /// <summary>
    /// 测试辅助：运行窗体处理函数，收集并关闭其间弹出的消息框；查询 IRIS 替身中的数据
    /// </summary>
    static class UI
    {
        static UI()
        {
            Global.init();
        }

        public static List<string> Messages(Action action)
        {
            var texts = new List<string>();
            var field = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm")
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            // A WinForms timer ticks on the UI thread, so it can fire while a modal box runs its
            // own message loop.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList takes a snapshot because closing a form changes Application.OpenForms
                // during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)field.GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally
            {
                timer.Stop();
            }
            return texts;
        }

        public static T New<T>() where T : Form, new()
        {
            T form = null;
            // Construction runs inside Messages so that boxes shown by the constructor are
            // dismissed, and their texts are discarded.
            Messages(() => form = new T());
            return form;
        }

        public static object Get(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static List<string> Call(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            // With no arguments it passes (null, EventArgs.Empty), the shape of a sender/EventArgs
            // handler.
            return Messages(() => method.Invoke(target, args.Length == 0 ? new object[] { null, EventArgs.Empty } : args));
        }

        /// <summary>
        /// 在 IRIS 替身中执行查询
        /// </summary>
        public static JArray Iris(string sql)
        {
            var res = MIIrisServices.invokeIris("09010059", new JArray(new JObject { { "sqlStr", sql } }), "测试查询");
            return (JArray)res["result"]["data"];
        }
    }
}
