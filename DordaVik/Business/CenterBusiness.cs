/*
 * Signs in with the center. It builds a request from the current operator ID and this machine's
 * MAC and IP and sends it as service 9001. The returned sign number is stored in Global.inf for
 * later transactions, and a sign-in record is then saved to IRIS. The sign number must be stored
 * before the record is built, because the record reads it back from Global.inf.
 */
using System;
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Helper;
using DordaVik.Variables;

namespace DordaVik.Business
{
    /// <summary>
    /// 医保中心业务类
    /// </summary>
    class CenterBusiness
    {
        /// <summary>
        /// 签到（9001）：保存签到号供交易入参使用，并把签到记录存入 IRIS
        /// </summary>
        public int signIn(out JObject rtnObj)
        {
            string errMsg;
            ComputerInfo computer = new ComputerInfo();
            JObject signIn = new JObject();
            signIn.Add("opter_no", Global.user.ID);
            signIn.Add("mac", computer.GetMAC());
            signIn.Add("ip", computer.GetIP());
            JObject input = new JObject();
            input.Add("signIn", signIn);
            rtnObj = new InvokeHelper().invokeCenterService("9001", JsonHelper.setCenterInpar("9001", input));
            // A nonzero center result returns -1 before anything else happens. The earlier
            // Global.inf.sign_no is kept and no record is saved, while rtnObj still carries the
            // center's reply.
            if (JsonHelper.parseCenterRtnValue(rtnObj, out errMsg) != 0)
            {
                return -1;
            }
            Global.inf.sign_no = JsonHelper.getDestValue(rtnObj, "output.signinoutb.sign_no");

            JObject record = new JObject();
            record.Add("HospitalDr", Global.inf.hospitalDr);
            record.Add("InterfaceDr", Global.inf.interfaceDr);
            record.Add("SignNo", Global.inf.sign_no);
            record.Add("OperatorNO", Global.user.ID);
            record.Add("SignTime", JsonHelper.getDestValue(rtnObj, "output.signinoutb.sign_time"));
            record.Add("MAC", signIn["mac"]);
            record.Add("IP", signIn["ip"]);
            JObject res = MIIrisServices.invokeIris("09010045", new JArray(record), "保存签到记录");
            // Once the center succeeds, the result comes only from the IRIS save, so a save
            // failure is reported even though the sign number is already stored.
            return JsonHelper.parseIrisRtnValue(res, out errMsg);
        }
    }
}
