/*
 * Hosts an Axchsdll in a form and calls Init, using the first command-line argument as the address
 * or a default when none is given. It prints either the result or the message of an invalid-state
 * exception.
 */
using System;
using System.Windows.Forms;
using Axchsinterfaceyn;

namespace AxchsdllExample
{
	/// <summary>
	/// 示例：窗体承载 Axchsdll 并调用 Init；控件未加载时（如 Mono 下无 ActiveX）报告包装器抛出的异常
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Form form = new Form();
			Axchsdll chsdll = new Axchsdll();
			form.Controls.Add(chsdll);
			try
			{
				Console.WriteLine("Init: " + chsdll.Init("H00000000001", "SYS001", "SIGN", args.Length > 0 ? args[0] : "http://127.0.0.1:18082"));
			}
			catch (AxHost.InvalidActiveXStateException ex)
			{
				Console.WriteLine("控件未加载: " + ex.Message);
			}
		}
	}
}
