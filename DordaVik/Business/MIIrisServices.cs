/*
 * Sends directory and dictionary requests to IRIS. Every call goes through invokeIris, which wraps
 * the parameter array in an envelope with the service code and the current hospital, interface and
 * user from Global. It then serializes the envelope and posts it via
 * InvokeHelper.invokeInsuService. The instance methods only choose the code and build the array.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 医保目录、字典的 IRIS 服务
    /// </summary>
    class MIIrisServices
    {
        /// <summary>
        /// 插入医保字典表头，返回 data.HBDictionaryDr
        /// </summary>
        public JObject insertDictionary(JObject parObj)
        {
            return invokeIris("09010036", new JArray(parObj), "插入医保字典");
        }

        /// <summary>
        /// 插入医保字典明细
        /// </summary>
        public JObject insertDictionaryDataDetail(JArray details)
        {
            return invokeIris("09010037", details, "插入医保字典明细");
        }

        /// <summary>
        /// 分页查询医保目录，服务号取请求的 serviceCode
        /// </summary>
        public JObject getMIDirectoryByPagination(JObject reqObj)
        {
            // The service code is taken from the request itself, so reqObj must carry serviceCode;
            // without it the indexer yields null and ToString throws.
            return invokeIris(reqObj["serviceCode"].ToString(), new JArray(reqObj), "分页查询医保目录");
        }

        /// <summary>
        /// 按 IRIS 格式封装入参并调用
        /// </summary>
        public static JObject invokeIris(string code, JArray pars, string serviceDesc)
        {
            JObject job = new JObject();
            job.Add("code", code);
            job.Add("params", pars);
            job.Add("HospitalDr", Global.inf.hospitalDr);
            job.Add("InterfaceDr", Global.inf.interfaceDr);
            job.Add("updateUserID", Global.user.ID);
            // The description is passed through to invokeInsuService alongside the serialized
            // envelope.
            return new InvokeHelper().invokeInsuService(job.ToString(), serviceDesc);
        }
    }
}
