using Newtonsoft.Json.Linq;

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
    }
}
