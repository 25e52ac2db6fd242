/*
 * Wraps the HIS-side IRIS queries. Each method either forwards the caller's request object or
 * builds one, wraps it in a one-element array and sends it through MIIrisServices.invokeIris under
 * a fixed service code. The raw reply is returned unparsed.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// HIS 端的 IRIS 查询
    /// </summary>
    class HisIrisServices
    {
        /// <summary>
        /// 分页查询 HIS 项目及其医保对照
        /// </summary>
        public JObject getHisDirectoryByPagination(JObject reqObj)
        {
            return MIIrisServices.invokeIris("09010044", new JArray(reqObj), "分页查询HIS目录对照");
        }

        /// <summary>
        /// 查询一类医保字典
        /// </summary>
        public JObject getDictionary(string type)
        {
            // Asks for page 1 with a page size of 1000 and empty code and name filters, so a
            // single call returns at most one such page of the given type.
            JObject reqObj = new JObject() { { "currentPage", 1 }, { "pageSize", 1000 }, { "dicType", type }, { "directoryCode", "" }, { "directoryName", "" } };
            return MIIrisServices.invokeIris("09010043", new JArray(reqObj), "查询医保字典");
        }

        /// <summary>
        /// 月度清算汇总
        /// </summary>
        public JObject getClearingSummary(JObject reqObj)
        {
            return MIIrisServices.invokeIris("09010066", new JArray(reqObj), "查询清算汇总");
        }

        /// <summary>
        /// 结算汇总行对应的 HIS 结算记录
        /// </summary>
        public JObject getHisSettlementRecords(JObject reqObj)
        {
            return MIIrisServices.invokeIris("09010062", new JArray(reqObj), "查询HIS结算记录");
        }

        /// <summary>
        /// 本院本接口的签到记录，新的在前
        /// </summary>
        public JObject getSignInList()
        {
            // The query is scoped by the hospital and interface in Global.inf; invokeIris adds
            // these same keys to the envelope as well.
            JObject reqObj = new JObject() { { "HospitalDr", Global.inf.hospitalDr }, { "InterfaceDr", Global.inf.interfaceDr } };
            return MIIrisServices.invokeIris("09010046", new JArray(reqObj), "查询签到记录");
        }
    }
}
