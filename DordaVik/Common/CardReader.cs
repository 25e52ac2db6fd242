/*
 * Wraps native card routines from SSCard.dll and one call from NationECCode.dll as instance
 * methods. Each method allocates 1024-character StringBuilder buffers, calls the native entry
 * point and turns the filled buffers into strings. The URL and User given to the constructor feed
 * Init and the log text of Init and ReadCardBas. Each int wrapper returns the native result, or -1
 * when the call throws, and puts the exception message in its first out string instead of
 * rethrowing. Init, ReadCardBas and NationEcTrans log through Global.writeLog in a finally block,
 * so they log on success and failure; VerifyPIN, ChangePIN, ReadSFZ and GetQRBase write no log.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using DordaVik.Variables;

namespace DordaVik.Common
{
    class CardReader
    {
        private const string DllPath = "D:\\CardDLL\\SSCard.dll";

        /// <summary>
        /// Set only by the two-argument constructor. With the parameterless one it stays null, and
        /// Init then hands the native side an empty buffer, since a StringBuilder built from null
        /// is empty.
        /// </summary>
        private string URL;

        /// <summary>
        /// Paired with URL in the native Init call and logged as "URL:User".
        /// </summary>
        private string User;

        #region 外部DLL方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="pURL">URL路径</param>
        /// <param name="pUser">用户名</param>
        /// <returns></returns>
        [DllImport("SSCard.dll", EntryPoint = "Init", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int Init(StringBuilder pURL, StringBuilder pUser);

        /// <summary>
        /// 读取社保卡
        /// </summary>
        /// <param name="pOutBuff">保存个人编码、姓名、gmsfhm及加密串</param>
        /// <param name="nOutBuffLen"></param>
        /// <param name="pSignBuff">数字签名信号</param>
        /// <param name="nSignBuffLen"></param>
        /// <returns></returns>
        [DllImport("SSCard.dll", EntryPoint = "ReadCardBas", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ReadCardBas(StringBuilder pOutBuff, int nOutBuffLen, StringBuilder pSignBuff, int nSignBuffLen);

        /// <summary>
        /// 验证密码
        /// </summary>
        /// <param name="pOutBuff"></param>
        /// <param name="nOutBuffLen"></param>
        /// <returns></returns>
        [DllImport("SSCard.dll", EntryPoint = "VerifyPIN", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int VerifyPIN(StringBuilder pOutBuff, int nOutBuffLen);

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="pOutBuff"></param>
        /// <param name="nOutBuffLen"></param>
        /// <returns></returns>
        [DllImport("SSCard.dll", EntryPoint = "ChangePIN", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ChangePIN(StringBuilder pOutBuff, int nOutBuffLen);

        /// <summary>
        /// 读取身份证信息
        /// </summary>
        /// <param name="pOutBuff"></param>
        /// <param name="nOutBuffLen"></param>
        /// <param name="pSignBuff"></param>
        /// <param name="nSignBuffLen"></param>
        /// <returns></returns>
        [DllImport("SSCard.dll", EntryPoint = "ReadSFZ", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ReadSFZ(StringBuilder pOutBuff, int nOutBuffLen, StringBuilder pSignBuff, int nSignBuffLen);

        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="nTimeout">超时时间,小于0表示一直阻塞直至有二维码为止。（单位毫秒）</param>
        /// <param name="pOutBuff"></param>
        /// <param name="nOutBuffLen"></param>
        /// <param name="pSignBuff"></param>
        /// <param name="nSignBuffLen"></param>
        /// <returns></returns>
        [DllImport("SSCard.dll", EntryPoint = "GetQRBase", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int GetQRBase(int nTimeout, StringBuilder pOutBuff, int nOutBuffLen, StringBuilder pSignBuff, int nSignBuffLen);
        #endregion

        #region 电子凭证
        /// <summary>
        /// Returns a pointer to an ANSI string that the wrapper reads with Marshal.PtrToStringAnsi;
        /// its URL comes from the wrapper's argument, not the URL field.
        /// </summary>
        [DllImport("NationECCode.dll", EntryPoint = "NationEcTrans", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr NationEcTrans(StringBuilder strUrl, StringBuilder InData, StringBuilder OutData);
        #endregion

        #region 构造方法
        public CardReader()
        {
            
        }

        /// <summary>
        /// Values are only stored here; nothing reaches the native library until Init is called.
        /// </summary>
        public CardReader(String URL,String User)
        {
            this.URL = URL;
            this.User = User;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public int Init()
        {
            String err = "";
            // Stays -1 if building the buffers or the native call throws, for example when the DLL
            // or entry point cannot be loaded.
            int result = -1;
            try
            {
                StringBuilder strURL = new StringBuilder(URL);
                StringBuilder strUser = new StringBuilder(User);
                // The two StringBuilder arguments make this bind to the extern Init, not to this
                // parameterless method, so it is not recursive.
                result = Init(strURL, strUser);

                return result;
            }
            catch(Exception e)
            {
                err = e.Message;
                return result;
            }
            finally
            {
                // Runs on both paths; err stays empty on success, so the entry reads "result:"
                // then, and "-1:message" after an exception.
                Global.writeLog("初始化", URL + ":" + User, result.ToString() + ":" + err);
            }
        }

        
        /// <summary>
        /// Splits the output into basInfo, the data buffer, and regInfo, the signature buffer; both
        /// start empty so they are set even when the call throws.
        /// </summary>
        public int ReadCardBas(out string basInfo, out string regInfo)
        {
            basInfo = "";
            regInfo = "";
            int result = -1;
            try
            {
                StringBuilder outBuff = new StringBuilder(1024);
                StringBuilder signBuff = new StringBuilder(1024);
                // The lengths passed equal the capacities set above; changing one without the
                // other makes the size told to the native side differ from the buffer the
                // marshaller allocates.
                result = ReadCardBas(outBuff, 1024, signBuff, 1024);

                basInfo = outBuff.ToString();
                regInfo = signBuff.ToString();

                return result;
            }
            catch(Exception e)
            {
                // Only basInfo carries the error; regInfo keeps its earlier value, which is empty
                // when the native call itself threw.
                basInfo = "ReadCardBas异常:" + e.Message;
                return result;
            }
            finally
            {
                // Logs the signature buffer in the input position and the data buffer, or the
                // error text, in the output position.
                Global.writeLog("读社保卡(" + URL + ")", regInfo, basInfo);
                
            }
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        /// <param name="outBuff"></param>
        /// <returns></returns>
        public int VerifyPIN(out string outBuff)
        {
            outBuff = "";
            int result = -1;
            try
            {
                StringBuilder pOutBuff = new StringBuilder(1024);
                // Same buffer pattern as ReadCardBas, with a single output buffer and no log
                // entry.
                result = VerifyPIN(pOutBuff, 1024);
                outBuff = pOutBuff.ToString();

                return result;
            }
            catch(Exception e)
            {
                // The prefix marks this text as coming from an exception, not from the device.
                outBuff = "VerifyPIN:" + e.Message;
                return result;
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="outBuff"></param>
        /// <returns></returns>
        public int ChangePIN(out string outBuff)
        {
            outBuff = "";
            int result = -1;
            try
            {
                StringBuilder pOutBuff = new StringBuilder(1024);
                result = ChangePIN(pOutBuff, 1024);
                outBuff = pOutBuff.ToString();

                return result;
            }
            catch(Exception e)
            {
                outBuff = "ChangePIN:" + e.Message;
                return result;
            }
        }

        /// <summary>
        /// 读身份证
        /// </summary>
        /// <param name="OutBuff"></param>
        /// <param name="SignBuff"></param>
        /// <returns></returns>
        public int ReadSFZ(out string OutBuff,out string SignBuff)
        {
            OutBuff = "";
            SignBuff = "";
            int result = -1;
            try
            {
                StringBuilder pOutBuff = new StringBuilder(1024);
                StringBuilder pSignBuff = new StringBuilder(1024);
                // The first buffer receives the card data and the second the signature, as in
                // ReadCardBas.
                result = ReadSFZ(pOutBuff, 1024, pSignBuff, 1024);

                OutBuff = pOutBuff.ToString();
                SignBuff = pSignBuff.ToString();
                return result;
            }
            catch(Exception e)
            {
                OutBuff = "ReadSFZ 异常:" + e.Message;
            }

            // Reached only after an exception, since the try block returns on its own; result is
            // then -1 unless the failure came after the native call returned.
            return result;
        }

        /// <summary>
        /// 读取二维码
        /// </summary>
        /// <param name="timeout">超时 小于0时一直阻塞至有二维码</param>
        /// <param name="OutBuff"></param>
        /// <param name="SignBuff"></param>
        /// <returns></returns>
        public int GetQRBase(int timeout,out string OutBuff,out string SignBuff)
        {
            OutBuff = "";
            SignBuff = "";
            int result = -1;
            try
            {
                StringBuilder pOutBuff = new StringBuilder(1024);
                StringBuilder pSignBuff = new StringBuilder(1024);
                // The timeout is passed through unchanged, so a negative value blocks the calling
                // thread until a code is read.
                result = GetQRBase(timeout, pOutBuff, 1024, pSignBuff, 1024);

                OutBuff = pOutBuff.ToString();
                SignBuff = pSignBuff.ToString();
                return result;
            }
            catch(Exception e)
            {
                OutBuff = "GetQRBase 异常:" + e.Message;
            }
            // Same fall-through as ReadSFZ; SignBuff stays empty after an exception.
            return result;
        }

        /// <summary>
        ///  电子凭证
        /// </summary>
        /// <param name="URL">URL设备调用路径</param>
        /// <param name="InData"></param>
        /// <param name="OutData"></param>
        /// <returns></returns>
        public string NationEcTrans(string URL,string InData,out string OutData)
        {
            // The URL parameter hides the URL field, so both the native call and the log entry use
            // the caller's value.
            OutData = "";
            try
            {
                StringBuilder url = new StringBuilder(URL);
                StringBuilder inData = new StringBuilder(InData);
                StringBuilder outData = new StringBuilder(1024);

                IntPtr pResult = NationEcTrans(url, inData, outData);
                
                OutData = outData.ToString();
                // The returned text comes from the pointer, not from OutData; a zero pointer gives
                // null, which is returned as is.
                String result = Marshal.PtrToStringAnsi(pResult);
                return result;
            }
            catch(Exception e)
            {
                OutData = "NationEcTrans 异常:" + e.Message;
            }
            finally
            {
                // Logged in every case, with OutData holding either the output buffer or the
                // exception text.
                Global.writeLog("电子凭证(" + URL + ")", InData, OutData);
            }
            // Reached only after an exception; the failure value is the string "-1", matching the
            // -1 of the int wrappers.
            return "-1";
        }
        #endregion
    }
}
