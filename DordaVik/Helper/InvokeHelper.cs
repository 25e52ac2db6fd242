/*
 * Connects the application to three kinds of back end: HIS and insurance web services reached over
 * JSON HTTP, the insurance center reached either through a native interface library or through
 * signed HTTP POSTs, and a prescription-circulation service that is chosen by transaction number.
 * Each public entry point first picks its target address, either in the instance fields serviceURL
 * and authorization or in Global.curEvt.URL. It then hands the work to a private sender and writes
 * the request and response to a log in a finally block. The native library must be initialised
 * with Init before BusinessHandle is called, so the center overloads always run InvokeInitByDLL
 * and then invokeBusiessByDLL. Failures come back as JObjects carrying infcode/err_msg or
 * errorCode/errorMessage rather than as exceptions. The address lives in shared state rather than
 * in parameters, so every entry point must set it before it delegates, and each log line reports
 * whatever address is current at that moment.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Variables;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace DordaVik.Helper
{
    class InvokeHelper
    {
        /// <summary>
        /// Native initialiser taking the hospital code, system code, sign and center URL. With
        /// CharSet.Ansi each string is converted to the system ANSI code page. The error buffer is
        /// a caller-allocated StringBuilder that the library fills in place, so its capacity must
        /// be large enough before the call.
        /// </summary>
        [DllImport("CHSInterfaceYn.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int Init(string fixmedins_code, string infosyscode, string infosyssign, string url, StringBuilder pErrMsg);
        //文件下载
        [DllImport("CHSInterfaceYn.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int DownloadFile(string fixmedins_code, string infosyscode, string infosyssign, string inputData, StringBuilder outputData, StringBuilder pErrMsg);
        //文件上传
        [DllImport("CHSInterfaceYn.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int UploadFile(string fixmedins_code, string infosyscode, string infosyssign, string fileName, string inputData, StringBuilder outputData, StringBuilder pErrMsg);
        //业务处理
        [DllImport("CHSInterfaceYn.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int BusinessHandle(string fixmedins_code, string infosyscode, string infosyssign, string inputData, StringBuilder outputData, StringBuilder errmsg);
        /// <summary>
        /// Wide-character variant of BusinessHandle: every argument is a StringBuilder marshalled
        /// as UTF-16, including the inputs.
        /// </summary>
        [DllImport("CHSInterfaceYn.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private static extern int BusinessHandleW(StringBuilder fixmedins_code, StringBuilder infosyscode, StringBuilder infosyssign, StringBuilder inputData, StringBuilder outputData, StringBuilder errmsg);

        private const string DllPath = @"C:\ProgramData\jalraLix\prBrowser\bin\service\plugins\INSUNew\InsuDLL\pack\CHSInterfaceYn.dll";
        private const string IntPath = @"C:\ProgramData\jalraLix\prBrowser\bin\service\plugins\INSUNew\InsuDLL\pack";
        /// <summary>
        /// Written by invokeHISService and invokeInsuService just before they call
        /// invokeIrisService, which reads it as the POST target. The same value is reused in their
        /// finally logs.
        /// </summary>
        private string serviceURL;
        /// <summary>
        /// Sent verbatim as the Authorization header by invokeIrisService; it is set together with
        /// serviceURL from the same configuration object.
        /// </summary>
        private string authorization;


        #region 公用方法
        /// <summary>
        /// 调用iris服务
        /// </summary>
        /// <param name="data"></param>
        /// <param name="serviceDesc"></param>
        public JObject invokeIrisService(string data, string serviceDesc)
        {
            // POSTs data as UTF-8 JSON to serviceURL and parses the body as a JObject. Any failure
            // becomes an exception JSON with code -1 and serviceDesc: a missing URL, a network
            // error, a non-success status (GetResponse throws WebException) or a body that is not
            // a JSON object.
            string rtnResult = "";
            JObject joRtn = new JObject();
            try
            {
                // This assignment is process-wide, so it also changes the protocol set for every
                // other HttpWebRequest made later in the process, including the center calls
                // below.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serviceURL);
                byte[] requestBytes = Encoding.GetEncoding("UTF-8").GetBytes(data);
                req.Method = "POST";
                // ContentLength must be the UTF-8 byte count, not the character count. For
                // example, the 9-character body {"a":"é"} is 10 bytes because é takes two bytes.
                req.ContentLength = requestBytes.Length;
                req.ContentType = "application/json";
                req.Headers.Add("Authorization", authorization);
                // With automatic redirects on, at most one redirect hop is followed; a second one
                // makes GetResponse throw, and the catch below turns that into an error object.
                req.MaximumAutomaticRedirections = 1;
                req.AllowAutoRedirect = true;
                Stream requestStream = req.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                requestStream.Close();
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
                rtnResult = sr.ReadToEnd();
                sr.Close();
                res.Close();
                // Throws if the body is a JSON array, empty or plain text; the catch below
                // converts that into the -1 error object.
                joRtn = JObject.Parse(rtnResult);
                return joRtn;
            }
            catch (Exception ex)
            {
                joRtn = JsonHelper.setExceptionJson(-1, serviceDesc, ex.Message);
                return joRtn;
            }
        }
        /// <summary>
        /// 调用his系统服务
        /// </summary>
        /// <param name="data"></param>
        /// <param name="serviceDesc"></param>
        public JObject invokeHISService(string data, string serviceDesc)
        {
            // Points the shared fields at the HIS configuration and posts through
            // invokeIrisService. That method already catches its own errors, so this catch mainly
            // handles a missing Global.hisConfig.
            JObject job = new JObject();

            try
            {
                serviceURL = string.Format("{0}/{1}", Global.hisConfig.ip, Global.hisConfig.url);
                authorization = Global.hisConfig.authorization;
                job = invokeIrisService(data, serviceDesc);

                return job;
            }
            catch (Exception e)
            {
                job = JsonHelper.setExceptionJson(-1, serviceDesc, e.Message);
                return job;
            }
            finally
            {
                Global.writeLog_Iris(serviceDesc+"("+ serviceURL + ")", JsonHelper.Compress(data), JsonHelper.Compress(job));
            }
        }
        /// <summary>
        /// 调用医保服务，医院不做配置，固定写死
        /// </summary>
        /// <param name="data"></param>
        /// <param name="serviceDesc"></param>
        public JObject invokeInsuService(string data,string serviceDesc)
        {
            // Same flow as invokeHISService but against Global.insuConfig. This is also the
            // channel saveCenterLog uses, so every call to it leaves serviceURL and authorization
            // pointing at the insurance service.
            string outString = "";
            JObject job = new JObject();
            try
            {
                serviceURL = string.Format("{0}/{1}", Global.insuConfig.ip, Global.insuConfig.url);
                authorization = Global.insuConfig.authorization;
                job = invokeIrisService(data, serviceDesc);
                outString = JsonConvert.SerializeObject(job);
                return job;
            }
            catch (Exception e)
            {
                job = JsonHelper.setExceptionJson(-1, serviceDesc, e.Message);
                outString = JsonConvert.SerializeObject(job);
                return job;
            }
            finally
            {
                // The response is logged as the uncompressed serialized JSON in outString, while
                // the request is compressed.
                Global.writeLog_Iris(serviceDesc+ "(" + serviceURL + ")", JsonHelper.Compress(data), outString);                
            }
        }
        /// <summary>
        /// 调用医保服务，医院不做配置，固定写死
        /// </summary>
        /// <param name="data"></param>
        private JObject invokeCenterService(string data)
        {
            // Sends data as a signed JSON POST to Global.curEvt.URL, which the caller must set
            // first. The signature is SHA-256 over timestamp + BusinessID + nonce. For example,
            // timestamp "1234567890123", BusinessID "B1" and nonce "abc" hash the input
            // "1234567890123B1abc".
            string outString = "";
            JObject job = new JObject();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Global.curEvt.URL);
                request.Method = "POST";

                // A fresh GUID per request makes the signature input differ even for two requests
                // that share the same timestamp value.
                string nonce = Guid.NewGuid().ToString();//随机数
                string timestamp= TimeStamp.get13().ToString();
                string businessID = Global.inf.BusinessID;
                string hospitalNO = Global.inf.hospitalNO;
                string CreditID = Global.inf.CreditID;
                request.ContentType = "application/json";

                // The order timestamp, business ID, nonce is part of the signing rule; changing it
                // or the separators produces a different hash.
                var SignatureStr = $"{timestamp}{businessID}{nonce}";
                string signature= Encrypt.SHA256EncryptStr(SignatureStr);

                request.Headers.Add("hsf_signature", signature);
                request.Headers.Add("hsf_timestamp", timestamp);
                request.Headers.Add("hsf_nonce", nonce);
                request.Headers.Add("fixmedins_code", hospitalNO);
                request.Headers.Add("infosyscode", CreditID);

                byte[] byData = Encoding.UTF8.GetBytes(data);
                //设置参数的大小
                request.ContentLength = byData.Length;
                //获得请求流
                Stream requestStream = request.GetRequestStream();
                //向请求流中 写入数据
                requestStream.Write(byData, 0, byData.Length);
                requestStream.Close();
                //获得响应流
                HttpWebResponse response;

               
                // A WebException here covers connection failures and non-success status codes
                // alike. Any error response is closed unread and the call returns -99, so the
                // center's error body is not parsed.
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    response = e.Response as HttpWebResponse;
                    response?.Close();
                    return JsonHelper.setExceptionJson(-99, "centerServeiceInvok中获得响应流异常", e.Message);
                }
               

                // Reached only when GetResponse succeeded, so response is not null here.
                Stream responseStream = response.GetResponseStream();
                //取出响应流中的数据
                StreamReader streamReader = new StreamReader(responseStream);
                outString = streamReader.ReadToEnd();
                streamReader.Close();
                // A body that is not a JSON object throws here and falls through to the outer
                // catch.
                job = JObject.Parse(outString);
                return job;
            }
            catch (Exception e1)
            {
                // job is still the empty initial object whenever this catch runs, because it is
                // only reassigned by a successful Parse, so these Add calls cannot hit duplicate
                // keys.
                job.Add("infcode", -1);
                job.Add("err_msg", "invokeCenterService(1):" + e1.Message);
                return job;

            }
            finally
            {
                Global.writeLog("(" + Global.curEvt.URL + ")", JsonHelper.Compress(data), job.ToString());              
            }
        }
        /// <summary>
        /// 调用文件下载服务
        /// </summary>
        private int invokeDownloadFileByDLL(string fixmedins_code, string infosyscode, string infosyssign, string inputData,ref string outputData, ref string pErrMsg)
        {
            // Outputs are reset first, so on failure the caller sees empty outputData and, unless
            // the library or an exception supplied one, an empty message.
            pErrMsg = "";
            outputData = "";
            try
            {               
                // These StringBuilder capacities are the buffer sizes the native library writes
                // into: 4 KB for the message and 40 KB for the output.
                StringBuilder retMsg = new StringBuilder(4096);
                StringBuilder retParam = new StringBuilder(40960);
                int retInt = DownloadFile(fixmedins_code, infosyscode, infosyssign, inputData, retParam, retMsg);
                // Only a negative native result counts as failure here. Zero and positive codes
                // are passed back unchanged with the output text, so the caller decides what a
                // positive code means.
                if (retInt < 0)
                {
                    pErrMsg = retMsg.ToString();
                    return -1;
                }
                else
                {
                    outputData = retParam.ToString();
                    return retInt;
                }
               
            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.DownloadFile 异常:" + e.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("invokeInitByDLL.DownloadFile 医保动态库文件下载函数", inputData, outputData);
            }
        }
        /// <summary>
        /// Runs one center transaction for a JObject payload by initialising the native library and
        /// then calling BusinessHandle. data.ToString() produces indented JSON, and its line breaks
        /// are stripped later in invokeBusiessByDLL.
        /// </summary>
        public JObject invokeCenterService(string funNO, JObject data)
        {
            JObject job = new JObject();
            // When this flag is true, the request goes through the signed HTTP sender instead of
            // the native library.
            bool noCertificate = false;//true 不走互认证接口
            int retInt = 0;
            try
            {
                // Resets the address from the configured center URL; InvokeInitByDLL reads
                // Global.inf.centerURL itself.
                Global.curEvt.URL = Global.inf.centerURL;
                //不是需要登录的交易则直接匹配中心接口
                if (!noCertificate)
                {
                    string pOutString = "";                  
                    string errMsg = "";
                    retInt = InvokeInitByDLL(ref errMsg);
                    if (retInt == 0)
                    {
                        retInt = invokeBusiessByDLL(data.ToString(), ref pOutString, ref errMsg);
                        // A non-zero result is treated as failure only when there is no output.
                        // For example, retInt -1 with output {"infcode":-1,"err_msg":"x"} is still
                        // parsed and returned, so the center's own error reply reaches the caller.
                        if (retInt != 0 && pOutString == "")
                        {
                            job.Add("infcode", -1);
                            job.Add("err_msg", "医保动态库业务调用失败invokeBusiessByDLL:" + errMsg);
                            return job;
                        }
                        // A non-JSON output throws here, and the catch below reports it with the
                        // "(2)" tag.
                        job = JObject.Parse(pOutString);
                        return job;
                    }
                    else
                    {
                        job.Add("infcode", -1);
                        job.Add("err_msg", "医保动态库初始化失败invokeInitByDLL:"+errMsg);
                        return job;                    
                    }    
                   
                }
                else
                {
                    job = invokeCenterService(data.ToString());
                    return job;
                }
               
            }
            catch (Exception e1)
            {
                // The key checks avoid the ArgumentException that JObject.Add raises when a key
                // already exists.
                if(job["infcode"]==null)
                {
                    job.Add("infcode", -1);
                }
                if (job["err_msg"] == null)
                {
                    job.Add("err_msg", "invokeCenterService(2):" + e1.Message);
                }
                return job;

            }
            finally
            {
                // Every call, successful or not, is logged and then sent to saveCenterLog. That
                // sends a second HTTP request to the insurance service and leaves serviceURL and
                // authorization pointing at it.
                Global.writeLog(funNO +"(" + Global.curEvt.URL + ")", JsonHelper.Compress(data), job.ToString());
                //保存医保每一次交易记录
                saveCenterLog(JsonHelper.Compress(data), job.ToString(), JsonHelper.Compress(data), job.ToString());
            }
        }
        /// <summary>
        /// String-payload version of the center call. It adds per-transaction address overrides and
        /// sends transaction 9101 over signed HTTP instead of the native library.
        /// </summary>
        public JObject invokeCenterService(string funNO, string data)
        {
            JObject job = new JObject();
            int retInt = 0;
            try
            {
                Global.curEvt.URL = Global.inf.centerURL;
                // For these transaction numbers the address is taken from CenterServiceURL.ini
                // under section "URL" with the transaction number as key. For example, "6201"
                // reads ReadValue("URL", "6201").
                List<string> list_specialFuntionNO = new List<string>() { "6201", "6202", "6203", "6301", "6401" };//3.1医保切换的交易
                if (list_specialFuntionNO.Contains(funNO))
                {
                        Global.writeLog(Global.curEvt.path + "\\CenterServiceURL.ini");
                        IniFile inifile = new IniFile(Global.curEvt.path + "\\CenterServiceURL.ini");
                        Global.curEvt.URL = inifile.ReadValue("URL", funNO);
                        Global.inf.centerURL = Global.curEvt.URL;
                }
                //不是需要登录的交易则直接匹配中心接口
                if (funNO != "9101")
                {
                    string pOutString = "";
                    string errMsg = "";
                    // Init runs on every transaction before BusinessHandle, not once per session.
                    retInt = InvokeInitByDLL(ref errMsg);
                    if (retInt == 0)
                    {
                        retInt = invokeBusiessByDLL(data, ref pOutString, ref errMsg);
                        // As in the JObject overload, output that exists is parsed even when the
                        // return code is non-zero.
                        if (retInt != 0 && pOutString == "")
                        {
                            job.Add("infcode", -1);
                            job.Add("err_msg", "医保动态库业务调用失败invokeBusiessByDLL:" + errMsg);
                            return job;
                        }
                        job = JObject.Parse(pOutString);                     
                        return job;
                    }
                    else
                    {
                        job.Add("infcode", -1);
                        job.Add("err_msg", "医保动态库初始化失败invokeInitByDLL:" + errMsg);
                        return job;
                    }
                }
                else
                {
                    // Only 9101 reaches this branch. It uses the signed HTTP sender against
                    // Global.curEvt.URL and does not need the native library to be initialised.
                    job = invokeCenterService(data);
                    return job;
                }

            }
            catch (Exception e1)
            {
                // Guards against duplicate-key errors from Add when the keys were already present
                // in job.
                if (job["infcode"] == null)
                {
                    job.Add("infcode", -1);
                }
                if (job["err_msg"] == null)
                {
                    job.Add("err_msg", "invokeCenterService(3):" + e1.Message);
                }
                return job;
            }
            finally
            {
                // The request is logged compressed, and saveCenterLog persists the exchange
                // through invokeInsuService.
                Global.writeLog(funNO +"(" + Global.curEvt.URL + ")", JsonHelper.Compress(data), job.ToString());
                saveCenterLog(JsonHelper.Compress(data), job.ToString(), JsonHelper.Compress(data), job.ToString());
            }
        }
        /// <summary>
        /// Same address selection as the string center overload, but every transaction number goes
        /// through the signed HTTP sender and none goes through the native library.
        /// </summary>
        public JObject invokeMPService(string funNO, string data)
        {
            JObject job = new JObject();
            try
            {               
                Global.curEvt.URL = Global.inf.centerURL;
                List<string> list_specialFuntionNO = new List<string>() { "6201", "6202", "6203", "6301", "6401" };//3.1医保切换的交易
                if (list_specialFuntionNO.Contains(funNO))
                {
                    // The ini override also updates Global.inf.centerURL, so later center calls
                    // inherit this address.
                    IniFile inifile = new IniFile(Global.curEvt.path + "\\CenterServiceURL.ini");
                    Global.curEvt.URL = inifile.ReadValue("URL", funNO);
                    Global.inf.centerURL = Global.curEvt.URL;
                }
                job = invokeCenterService(data);
                return job;

            }
            catch (Exception e1)
            {
                if (job["infcode"] == null)
                {
                    job.Add("infcode", -1);
                }
                if (job["err_msg"] == null)
                {
                    job.Add("err_msg", "invokeCenterService(3):" + e1.Message);
                }
                return job;
            }
            finally
            {
                // Logging and persistence happen on every path, including when invokeCenterService
                // returned its own error object.
                Global.writeLog(funNO + "(" + Global.curEvt.URL + ")", JsonHelper.Compress(data), job.ToString());
                saveCenterLog(JsonHelper.Compress(data), job.ToString(), JsonHelper.Compress(data), job.ToString());
            }
        }
        #region 私有方法
        /// <summary>
        /// 设置动态库目录
        /// </summary>
        private void invokeSetDirByOCX(ref string pErrMsg)
        {
            try
            {
            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.SetDir 异常:" + e.Message;
                MessageBox.Show(pErrMsg);
            }
            finally
            {
                Global.writeLog("invokeInitByDLL.SetDir设置医保动态库目录(" + IntPath + ")", "", pErrMsg);
            }
        }       
        /// <summary>
        /// Downloads a file from the center over signed HTTP into
        /// &lt;path&gt;\Download\&lt;filename&gt;, where filename comes from
        /// input.fsDownloadIn.filename in data. It returns errorCode 0 with filePath on success, or
        /// errorCode -100 with a message on failure.
        /// </summary>
        public JObject DownloadCenterFile(string data)
        {
            string outMsg= string.Empty;
            int errorCode = 0;
            string outAllMsg = "";
            FileStream fs = null;
            try
            {
                JObject obj = JObject.Parse(data);
                // If input or fsDownloadIn is missing, indexing yields null and the next access
                // throws, which the outer catch reports as -100.
                string fileName = (string)obj["input"]["fsDownloadIn"]["filename"];
                string filePath = Global.curEvt.path + @"\Download\" + fileName;
                // Runs before the directory exists, which works because Path.GetFullPath only
                // normalises the text. A filename such as "..\x.txt" resolves outside Download and
                // throws ArgumentException, which ends as -100.
                CheckDownloadPath(Global.curEvt.path + @"\Download", filePath);
                if (!Directory.Exists(Global.curEvt.path + @"\Download"))
                {
                    Directory.CreateDirectory(Global.curEvt.path + @"\Download");
                }
                if (File.Exists(filePath))
                {

                    // The old file is removed so that the Append mode below starts from an empty
                    // file instead of appending to a previous download.
                    File.Delete(filePath);
                }
                // Opened before the request, so a failed download still leaves an empty or partial
                // file at filePath.
                fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                Global.curEvt.URL = Global.inf.centerURL;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Global.curEvt.URL);
                request.Method = "POST";
                string timestamp = TimeStamp.get13().ToString();
                string nonce = Guid.NewGuid().ToString();//随机数
                string hospitalNO = Global.inf.hospitalNO;
                string CreditID = Global.inf.CreditID;
                string businessID = Global.inf.BusinessID;
                request.ContentType = "application/json";

                // Same signing rule as invokeCenterService: SHA-256 of timestamp, business ID and
                // nonce concatenated in that order.
                var SignatureStr = $"{timestamp}{businessID}{nonce}";
                request.Headers.Add("hsf_signature", Encrypt.SHA256EncryptStr(SignatureStr));
                request.Headers.Add("hsf_timestamp", timestamp);
                request.Headers.Add("hsf_nonce", nonce);
                request.Headers.Add("fixmedins_code", hospitalNO);
                request.Headers.Add("infosyscode", CreditID);
                byte[] byData = Encoding.UTF8.GetBytes(data);
                request.ContentLength = byData.Length;
                //获得请求流
                Stream requestStream;
                // Only failure to open the request stream gets the fixed "connection failed"
                // message with -100; later failures, including a non-success status from
                // GetResponse, get the exception text in the outer catch.
                try
                {
                    requestStream = request.GetRequestStream();

                }
                catch (Exception E)
                {
                    errorCode = -100;
                    outMsg = "连接服务器失败!";
                    return JsonHelper.setExceptionJson(errorCode, outMsg);
                }
                requestStream.Write(byData, 0, byData.Length);
                requestStream.Close();
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream responseStream = response.GetResponseStream();

                // Copies the response body to the file in 1 KB chunks until Read returns 0; the
                // body is written as-is, whatever its content.
                byte[] buffer = new byte[1024];
                int currRead = responseStream.Read(buffer, 0, buffer.Length);
                while (currRead > 0)
                {
                    fs.Write(buffer, 0, currRead);
                    currRead = responseStream.Read(buffer, 0, buffer.Length);
                }

                fs.Close();
                responseStream.Close();

                // A dynamic JObject lets properties be set by name. The result carries errorCode
                // 0, an empty errorMessage and the absolute filePath.
                dynamic tempJob = new JObject();
                tempJob.errorCode = errorCode;
                tempJob.errorMessage = outMsg;
                tempJob.filePath = filePath;
                outAllMsg = tempJob.ToString();
                return tempJob;
            }
            catch (Exception e)
            {
                errorCode = -100;
                outMsg = e.Message;
                dynamic tempJob = new JObject();
                tempJob.errorCode = errorCode;
                tempJob.errorMessage = outMsg;
                outAllMsg = tempJob.ToString();
                return tempJob;
            }
            finally
            {
                // Closing here also covers the exception paths; calling Close a second time on an
                // already closed FileStream does nothing.
                fs?.Close();
                Global.writeLog("DownloadCenterFile(" + Global.curEvt.URL + ")", data, outAllMsg);
            }
        }
        /// <summary>
        ///初始化动态库
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private int invokeInitByOCX(string fixmedins_code, string infosyscode, string infosyssign, string url, ref string pErrMsg)
        {
			JObject job =new JObject();
            try
            {
				if (job["infcode"].ToString()!="0")
                {
                    pErrMsg = job["err_msg"].ToString();              
                    return -1;
                }
                return 0;
				
            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.Init 异常:" + e.Message;                
                return -1;
            }
            finally
            {
                Global.writeLog("invokeInitByDLL.Init医保动态库初始化(" + url + ")", "", pErrMsg);
            }
        }
        /// <summary>
        /// 通用业务
        /// </summary>
        /// <returns></returns>
        private int invokeBusiessByOCX(string fixmedins_code, string infosyscode, string infosyssign, string inputData, ref string outputData, ref string pErrMsg)
        {
            pErrMsg = "";
            outputData = "";
			JObject job =new JObject();
            try
            {
                try
                {
                }
                catch (Exception e)
                {
                    pErrMsg = "invokeInitByDLL.SetDir 异常:" + e.Message;
                    MessageBox.Show(pErrMsg);
                }
                finally
                {
                    Global.writeLog("invokeInitByDLL.SetDir设置医保动态库目录(" + IntPath + ")", "", pErrMsg);
                }
                inputData = inputData.Replace("\n", "").Replace("\t", "").Replace("\r", "");
                if (job["infcode"].ToString() != "0")
                {
                    pErrMsg = job["err_msg"].ToString();
                    return -1;
                }                 
                return 0;                
            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.BusinessHandle 异常:" + e.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("invokeInitByDLL.BusinessHandle医保动态库通用业务函数", inputData, outputData);
            }
        }

        /// <summary>
        /// Same path handling as DownloadCenterFile, but the transfer is done by the native
        /// DownloadFile. The local file is only created empty here and closed again before the
        /// library is called.
        /// </summary>
        public JObject DownloadCenterFileByDll(string data)
        {           
            string outMsg = string.Empty;
            int errorCode = 0;
            string outAllMsg="";
            try
            {
                JObject obj = JObject.Parse(data);
                string fileName = (string)obj["input"]["fsDownloadIn"]["filename"];
                string filePath = Global.curEvt.path + @"\Download\" + fileName;
                // Rejects a filename that resolves outside the Download directory before any file
                // is created or deleted.
                CheckDownloadPath(Global.curEvt.path + @"\Download", filePath);
                if (!Directory.Exists(Global.curEvt.path + @"\Download"))
                {
                    Directory.CreateDirectory(Global.curEvt.path + @"\Download");
                }
                if (File.Exists(filePath))
                {                   
                    File.Delete(filePath);
                }
                // Creates or truncates the target as an empty file; the native call runs after
                // this handle is closed.
                FileStream fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                Global.curEvt.URL = Global.inf.centerURL;
                //调用从插件加载文件的函数
                int retInt = invokeDownloadFileByDLL(Global.inf.hospitalNO, Global.inf.CreditID, Global.inf.BusinessID, data, ref outAllMsg, ref outMsg);
                fs.Close();
                // Only 0 counts as success. A positive native code passes
                // invokeDownloadFileByDLL's negative check but lands in the else branch with
                // errorCode -100 and an empty errorMessage.
                if (retInt == 0)
                {
                    dynamic tempJob = new JObject();
                    tempJob.errorCode = errorCode;
                    tempJob.errorMessage = outMsg;
                    tempJob.filePath = filePath;
                    outAllMsg = tempJob.ToString();
                    return tempJob;
                }
                else
                {
                    errorCode = -100;
                    dynamic tempJob = new JObject();
                    tempJob.errorCode = errorCode;
                    tempJob.errorMessage = outMsg;
                    outAllMsg = tempJob.ToString();
                    return tempJob;
                }
            }
            catch (Exception e)
            {
                errorCode = -100;
                outMsg = e.Message;
                dynamic tempJob = new JObject();
                tempJob.errorCode = errorCode;
                tempJob.errorMessage = outMsg;
                outAllMsg = tempJob.ToString();
                return tempJob;             
            }
            finally
            {
               Global.writeLog("DownloadCenterFile(" + Global.curEvt.URL + ")", data, outAllMsg);                
            }
        }
        /// <summary>
        /// 检查文件路径位于下载目录内
        /// </summary>
        private static void CheckDownloadPath(string downloadDir, string filePath)
        {
            // The base directory is normalised to exactly one trailing separator, so
            // "C:\app\Download" and "C:\app\Download\" both become "C:\app\Download\". That way a
            // sibling such as "C:\app\Download2\f" fails the prefix test.
            string baseDir = Path.GetFullPath(downloadDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filePath);
            // The length test rejects a path equal to the directory itself, as with an empty
            // filename. The comparison ignores case to match Windows path semantics.
            if (fullPath.Length <= baseDir.Length || !fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件名无效:" + filePath);
            }
        }
        /// <summary>
        /// 保存请求信息
        /// </summary>
        /// <param name="inParam"></param>
        /// <param name="outParam"></param>
        private void saveCenterLog(string inParam, string outParam,string inParamPlain,string outParamPlain)
        {
            // Wraps one request/response pair in an envelope with hospital, interface, user and
            // patient identifiers and sends it through invokeInsuService. All four strings must
            // parse as JSON objects, otherwise Parse throws.
            dynamic ret = new JObject();
            string retString = "";
            try
            {
                // Each argument is parsed and copied into a new JObject, so the stored values are
                // independent of the caller's objects.
                JObject inParamJobj= new JObject(JObject.Parse(inParam));
                JObject outParamJobj = new JObject(JObject.Parse(outParam));
                JObject inParamJobjPlain = new JObject(JObject.Parse(inParamPlain));
                JObject outParamJobjPlain = new JObject(JObject.Parse(outParamPlain));
                JArray array = new JArray();
               
                JObject job = new JObject();
                job.Add("inParam", JObject.FromObject(inParamJobj));
                job.Add("outParam", JObject.FromObject(outParamJobj));
                job.Add("inParamPlain", JObject.FromObject(inParamJobjPlain));
                job.Add("outParamPlain", JObject.FromObject(outParamJobjPlain));
                job.Add("HospitalDr", Global.inf.hospitalDr);
                job.Add("InterfaceDr", Global.inf.interfaceDr);
                job.Add("updateUserID",Global.user.ID);
                // Global.pat and Global.user are dereferenced here; if either is null the
                // exception is caught below and only logged.
                job.Add("psn_no", Global.pat.psn_no);
                array.Add(job);
                ret.code = "09010021";                 
                // The entry goes into a one-element array under "params", next to the request code
                // set on the line above.
                ret.Add("params", array);
                // Sending through invokeInsuService overwrites the shared serviceURL and
                // authorization fields.
                retString = invokeInsuService(ret.ToString(),"保存日志到数据库").ToString();
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, because this method runs inside the finally
                // blocks of the center calls, where a throw would replace their return value.
                retString = JsonHelper.setExceptionJson(-100, "保存日志异常", e.Message).ToString();
                Global.writeLog_Iris("保存日志异常:" + retString);
            }
        }
        #endregion
         #endregion
        /// <summary>
        /// 调用医保服务全局方法，处方流转服务使用
        /// </summary>
        /// <param name="data"></param>
        private JObject invokeCenterServicePresCir(string data)
        {
            // Signed POST to Global.curEvt.URL, built the same way as invokeCenterService(string).
            // It has no logging of its own; the public overload logs the exchange instead.
            string outString = "";
            JObject job = new JObject();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Global.curEvt.URL);
                request.Method = "POST";
                string timestamp = TimeStamp.get13().ToString();
                string nonce = Guid.NewGuid().ToString();//随机数
                string hospitalNO = Global.inf.hospitalNO;
                string CreditID = Global.inf.CreditID;
                request.ContentType = "application/json";
                // The signature input is timestamp + BusinessID + nonce, as in the other signed
                // senders.
                var SignatureStr = $"{timestamp}{Global.inf.BusinessID}{nonce}";
                request.Headers.Add("hsf_signature", Encrypt.SHA256EncryptStr(SignatureStr));
                request.Headers.Add("hsf_timestamp", timestamp);
                request.Headers.Add("hsf_nonce", nonce);
                request.Headers.Add("fixmedins_code", hospitalNO);
                request.Headers.Add("infosyscode", CreditID);
                byte[] byData = Encoding.UTF8.GetBytes(data);
                request.ContentLength = byData.Length;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(byData, 0, byData.Length);
                requestStream.Close();
                HttpWebResponse response;
                // A WebException on the response returns -99 at once, and any error body is closed
                // without being read.
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    response = e.Response as HttpWebResponse;
                    response?.Close();
                    return JsonHelper.setExceptionJson(-99, "centerServeiceInvok中获得响应流异常", e.Message);
                }
               
                Stream responseStream = response.GetResponseStream();
                //取出响应流中的数据
                StreamReader streamReader = new StreamReader(responseStream);
                outString = streamReader.ReadToEnd();
                streamReader.Close();
                job = JObject.Parse(outString);
                return job;
            }
            catch (Exception e1)
            {
                // job is still empty here because it is only assigned after a successful Parse, so
                // Add cannot collide with existing keys.
                job.Add("infcode", -1);
                job.Add("err_msg", "invokeCenterService(1):" + e1.Message);
                return job;

            }
        }
        /// <summary>
        /// 调用处方流转服务，按交易号确定地址
        /// </summary>
        /// <param name="funNO"></param>
        /// <param name="data"></param>
        public JObject invokeCenterServicePresCir(string funNO, string data)
        {
            JObject job = new JObject();
            try
            {
                if (funNO == "7101")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/uploadChk";
                }
                else if (funNO == "7102")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxFixmedinsSign";
                }
                else if (funNO == "7103")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxFileUpld";
                }
                else if (funNO == "7104")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxUndo";
                }
                else if (funNO == "7105")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/hospRxDetlQuery";
                }
                else if (funNO == "7106")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxChkInfoQuery";
                }
                else if (funNO == "7107")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxSetlInfoQuery";
                }
                else if (funNO == "7108")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxChkInfoCallback";
                }
                else if (funNO == "7109")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/rxSetlInfoCallback";
                }
               else if (funNO == "7211")
                {
                    Global.curEvt.URL = Global.inf.PresCir.url + "/epc/api/fixmedins/circDrugQuery";
                }
                else
                {
                    // For unlisted numbers the address is the center URL, but the request still
                    // uses the signed HTTP sender rather than the native library.
                    Global.curEvt.URL = Global.inf.centerURL;
                }
                // The private overload reads the address from Global.curEvt.URL, so it must be set
                // on the lines above before this call.
                job = invokeCenterServicePresCir(data);
                return job;

            }
            catch (Exception e1)
            {
                if (job["infcode"] == null)
                {
                    job.Add("infcode", -1);
                }
                if (job["err_msg"] == null)
                {
                    job.Add("err_msg", "invokeCenterServicePresCir(3):" + e1.Message);
                }
                return job;
            }
            finally
            {              
                // Unlike the other center calls, this path only logs and does not call
                // saveCenterLog.
                Global.writeLog(funNO + "(" + Global.curEvt.URL + ")",JsonHelper.Compress(data), job.ToString());
            }
        }
        /// <summary>
        ///DLL初始化动态库
        /// </summary>
        /// <param name="pErrMsg"></param>
        /// <returns></returns>
        public int InvokeInitByDLL(ref string pErrMsg)
        {
            // retInt starts at -1 so that, if Init throws (for example when the library or entry
            // point cannot be loaded), the finally log shows -1 followed by the exception text.
            int retInt = -1;
            try
            {
                StringBuilder pErrorMsg = new System.Text.StringBuilder(40960);
                // Uses the current Global.inf.centerURL, which an earlier ini override in a center
                // call may have replaced.
                retInt =Init(Global.inf.hospitalNO, Global.inf.CreditID, Global.inf.BusinessID, Global.inf.centerURL, pErrorMsg); 
                // Any non-zero native result is collapsed to -1, and the library's message is
                // passed to the caller.
                if (retInt !=0)
                {
                    pErrMsg = pErrorMsg.ToString();
                    return -1;
                }
                else
                {
                    return 0;
                }

            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.Init 异常:" + e.Message;
                return -1;
            }
            finally
            {
                // The code and message are joined without a separator, so retInt -1 with message
                // "bad" logs as "-1bad". On success pErrMsg keeps the caller's value, and an empty
                // value logs just "0".
                Global.writeLog("InvokeInitByDLL("+Global.inf.centerURL+")", Global.inf.CreditID, retInt+pErrMsg);                
            }           
        }
        /// <summary>
        /// DLL通用业务
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="outputData"></param>
        /// <param name="pErrMsg"></param>
        /// <returns></returns>
        private int invokeBusiessByDLL(string inputData, ref string outputData, ref string pErrMsg)
        {
            // Requires InvokeInitByDLL to have succeeded first; the credentials come from
            // Global.inf in the same order as for Init.
            pErrMsg = "";
            outputData = "";
            try
            {
                // Removes line feeds, tabs and carriage returns everywhere, including inside JSON
                // string values, so that the indented output of JObject.ToString reaches the
                // library as a single line.
                inputData = inputData.Replace("\n", "").Replace("\t", "").Replace("\r", "");
                StringBuilder errmsg = new StringBuilder(4096);
                StringBuilder outData = new StringBuilder(40960);
                int retInt = BusinessHandle(Global.inf.hospitalNO,Global.inf.CreditID,Global.inf.BusinessID,inputData, outData, errmsg);
                // On failure the output buffer is still returned, because the callers parse any
                // output they get even when the code is non-zero.
                if (retInt !=0)
                {
                    outputData = outData.ToString();
                    pErrMsg = errmsg.ToString();
                    return -1;
                }
                else
                {
                    outputData = outData.ToString();
                    return 0;
                }
            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.BusinessHandle 异常:" + e.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("CreditID11", Global.inf.CreditID, "");
                Global.writeLog("invokeInitByDLL.BusinessHandle医保动态库通用业务函数", inputData, outputData);
            }
        }
        /// <summary>
        /// DLL通用业务（宽字符）
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="outputData"></param>
        /// <param name="pErrMsg"></param>
        /// <returns></returns>
        private int invokeBusiessWByDLL(string inputData, ref string outputData, ref string pErrMsg)
        {
            // Unicode version of invokeBusiessByDLL. Unlike the ANSI version, it passes inputData
            // through without stripping line breaks or tabs.
            pErrMsg = "";
            outputData = "";
            try
            {              
                StringBuilder errmsg = new StringBuilder(4096);
                StringBuilder outData = new StringBuilder(40960);
                // Even the input values are wrapped in StringBuilders because the Unicode import
                // declares every parameter as StringBuilder.
                StringBuilder fixmedins_code = new StringBuilder(Global.inf.hospitalNO);
                StringBuilder infosyscode = new StringBuilder(Global.inf.CreditID);
                StringBuilder infosyssign = new StringBuilder(Global.inf.BusinessID);
                StringBuilder strinputData = new StringBuilder(inputData);

                int retInt = BusinessHandleW(fixmedins_code, infosyscode, infosyssign, strinputData, outData, errmsg);
                // Any non-zero result becomes -1, while the output and message buffers are still
                // handed back to the caller.
                if (retInt != 0)
                {
                    outputData = outData.ToString();
                    pErrMsg = errmsg.ToString();
                    return -1;
                }
                else
                {
                    outputData = outData.ToString();
                    return 0;
                }
            }
            catch (Exception e)
            {
                pErrMsg = "invokeInitByDLL.BusinessHandle 异常:" + e.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("CreditID12", Global.inf.CreditID, "");
                Global.writeLog("invokeInitByDLL.BusinessHandleW医保动态库通用业务函数", inputData, outputData);
            }
        }
        /// <summary>
        /// DLL上传文件
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="outputData"></param>
        /// <param name="pErrMsg"></param>
        /// <returns></returns>
        private int invokeUploadFileByDLL(string inputData, ref string outputData, ref string pErrMsg)
        {
            // Uploads through the native UploadFile using Global.inf.fileName as the file name, so
            // that field must be set before the call. The input is flattened to one line in the
            // same way as in invokeBusiessByDLL.
            pErrMsg = "";
            outputData = "";
            try
            {                
                inputData = inputData.Replace("\n", "").Replace("\t", "").Replace("\r", "");
                StringBuilder errmsg = new StringBuilder(4096);
                StringBuilder outData = new StringBuilder(40960);                
                int retInt = UploadFile(Global.inf.hospitalNO, Global.inf.CreditID, Global.inf.BusinessID, Global.inf.fileName, inputData, outData, errmsg);
                // A non-zero native code is collapsed to -1, but the output buffer is still
                // returned to the caller.
                if (retInt !=0)
                {
                    outputData = outData.ToString();
                    pErrMsg = errmsg.ToString();
                    return -1;
                }
                else
                {
                    outputData = outData.ToString();
                    return 0;
                }
            }
            catch (Exception e)
            {
                pErrMsg = "invokeUploadFileByDLL.UploadFile 异常:" + e.Message;
                return -1;
            }
            finally
            {
                Global.writeLog("invokeUploadFileByDLL.UploadFile医保动态库上传业务函数", inputData, outputData);
            }
        }
    }
}
