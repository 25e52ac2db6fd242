/*
 * Builds and reads the JSON messages the program exchanges. IRIS results take the shape
 * {errorCode, errorMessage}, made by setExceptionJson and read by parseIrisRtnValue. Center
 * requests wrap an input object in a common envelope, and parseCenterRtnValue reads the
 * infcode/err_msg replies. getDestValue is the shared lookup that turns a missing node into an
 * empty string, so the parsers never see null. The static msgSeq counter is shared by every
 * setCenterInpar call.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Variables;

namespace DordaVik.Helper
{
    /// <summary>
    /// JSON 辅助：异常返回值、IRIS 与中心返回值解析、中心交易入参封装
    /// </summary>
    class JsonHelper
    {
        /// <summary>
        /// Supplies the last four digits of msgid. It counts 1 to 9999 and then wraps to 0.
        /// </summary>
        private static int msgSeq = 0;

        /// <summary>
        /// 构造 IRIS 格式的返回值
        /// </summary>
        public static JObject setExceptionJson(int errorCode, string errorMessage)
        {
            JObject job = new JObject();
            job.Add("errorCode", errorCode);
            job.Add("errorMessage", errorMessage);
            return job;
        }

        public static JObject setExceptionJson(int errorCode, string desc, string errorMessage)
        {
            return setExceptionJson(errorCode, desc + ":" + errorMessage);
        }

        /// <summary>
        /// 解析 IRIS 返回值，返回 errorCode，msg 为 errorMessage
        /// </summary>
        public static int parseIrisRtnValue(JObject job, out string msg)
        {
            msg = getDestValue(job, "errorMessage");
            int errorCode;
            // A missing or non-numeric errorCode comes back from getDestValue as an empty string
            // or text, so TryParse fails. The reply is then treated as invalid, msg becomes the
            // whole compact JSON, and the method returns -1.
            if (!int.TryParse(getDestValue(job, "errorCode"), out errorCode))
            {
                msg = "IRIS返回值无效:" + Compress(job);
                return -1;
            }
            return errorCode;
        }

        /// <summary>
        /// 按 "a.b.c" 取节点值，不存在时返回空串
        /// </summary>
        public static string getDestValue(JObject job, string path)
        {
            // The path is resolved by SelectToken, so "a.b.c" walks nested objects. A null job or
            // a missing node gives an empty string, and an object or array node gives its JSON
            // text.
            JToken token = job?.SelectToken(path);
            return token == null ? "" : token.ToString();
        }

        /// <summary>
        /// 封装中心交易入参
        /// </summary>
        public static JObject setCenterInpar(string infno, JObject input)
        {
            // Example: when msgSeq is 9999 the next value is (9999+1)%10000 = 0, written as
            // "0000". The msgid is the hospital code, then a 14-digit timestamp, then these 4
            // digits. Two calls in the same second therefore differ only in the sequence.
            msgSeq = (msgSeq + 1) % 10000;
            JObject job = new JObject();
            job.Add("infno", infno);
            job.Add("msgid", Global.inf.hospitalNO + DateTime.Now.ToString("yyyyMMddHHmmss") + msgSeq.ToString("0000"));
            job.Add("mdtrtarea_admvs", "");
            job.Add("insuplc_admdvs", "");
            job.Add("recer_sys_code", "YBXT");
            job.Add("infver", "V1.0");
            job.Add("opter_type", "1");
            job.Add("opter", Global.user.ID);
            job.Add("opter_name", Global.user.ID);
            job.Add("inf_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            job.Add("fixmedins_code", Global.inf.hospitalNO);
            // This stays empty until a sign-in stores a sign number in Global.inf.sign_no.
            job.Add("sign_no", Global.inf.sign_no);
            job.Add("input", input);
            return job;
        }

        public static JObject setCenterInpar(string infno, string input)
        {
            // JObject.Parse throws on text that is not a JSON object, and the exception reaches
            // the caller.
            return setCenterInpar(infno, JObject.Parse(input));
        }

        /// <summary>
        /// 解析中心返回值：infcode 为 0 时返回 0，否则 msg 为 err_msg（异常返回值为 errorMessage）
        /// </summary>
        public static int parseCenterRtnValue(JObject job, out string msg)
        {
            // infcode is compared as text, so a numeric 0 and a string "0" both count as success.
            if (getDestValue(job, "infcode") == "0")
            {
                msg = "";
                return 0;
            }
            // err_msg wins whenever the key exists, even if it is empty. Otherwise errorMessage is
            // used, which also reads failures built locally by setExceptionJson.
            msg = job?["err_msg"] != null ? getDestValue(job, "err_msg") : getDestValue(job, "errorMessage");
            return -1;
        }

        /// <summary>
        /// 压缩为单行 JSON
        /// </summary>
        public static string Compress(string json)
        {
            try
            {
                return JToken.Parse(json).ToString(Formatting.None);
            }
            catch (JsonException)
            {
                // Text that is not valid JSON is returned unchanged rather than failing.
                return json;
            }
        }

        public static string Compress(JObject job)
        {
            return job.ToString(Formatting.None);
        }
    }
}
