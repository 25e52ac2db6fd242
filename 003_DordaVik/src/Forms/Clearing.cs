using System;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Helper;
using DordaVik.Variables;
using Sunny.UI;

namespace DordaVik.Forms
{
    public class Clearing : Form
    {
        private UIDataGridView dgvClearingSum;
        private UIDatetimePicker dpED_2;
        private UIDatetimePicker dpST_2;

        /// <summary>
        /// Submits the selected summary row as a settlement application, then records the returned
        /// application id locally. Returns 0 on success and -1 when either call fails, with the
        /// reason in error.
        /// </summary>
        private int Clearing_Single(out string error)
        {
            error = "";

            var dt_1 = (DataTable)dgvClearingSum.DataSource;
            // CurrentRow is null when the grid has no selected row, so this throws rather than
            // returning -1.
            var inRow = dgvClearingSum.CurrentRow.Index;
            dynamic ClrSum = new JObject();
            ClrSum.clr_type = dt_1.Rows[inRow]["clr_type"].ToString();
            ClrSum.clr_way = dt_1.Rows[inRow]["clr_way"].ToString();
            // The settlement month comes from the start picker only, so a range crossing a month
            // boundary is filed under the start month.
            ClrSum.setlym = dpST_2.Value.ToString("yyyyMM");
            ClrSum.med_sumfee = dt_1.Rows[inRow]["med_sumfee"].ToString();
            ClrSum.medfee_sumamt = dt_1.Rows[inRow]["medfee_sumamt"].ToString();
            ClrSum.fund_appy_sum = dt_1.Rows[inRow]["fund_appy_sum"].ToString();
            ClrSum.acct_pay = dt_1.Rows[inRow]["acct_pay"].ToString();
            ClrSum.cash_payamt = dt_1.Rows[inRow]["cash_payamt"].ToString();
            ClrSum.psntime = dt_1.Rows[inRow]["psntime"].ToString();
            ClrSum.begndate = dpST_2.Value.ToString("yyyy-MM-dd");
            ClrSum.enddate = dpED_2.Value.ToString("yyyy-MM-dd");

            dynamic json_send = new JObject();
            json_send.Add("data", ClrSum);
            var business = new CenterBusiness();
            JObject rtn_service;
            // The sign-in result is not checked; a failed sign-in shows up only as a failure of
            // the 3203 call.
            business.signIn(out rtn_service);
            var invoker = new InvokeHelper();
            JObject ic_rtn = invoker.invokeCenterService("3203", json_send.ToString());
            if (JsonHelper.parseCenterReturnJson(ic_rtn, out error) != 0)
            {
                return -1;
            }

            // Runs only after the center accepted the application, so the local record always
            // carries the id the center returned.
            dynamic json_ins = new JObject();
            json_ins.Add("HospitalDr", Global.inf.hospitalDr);
            json_ins.Add("InterfaceDr", Global.inf.interfaceDr);
            json_ins.Add("ApplyID", JsonHelper.getDestValue(ic_rtn, "output.result.clr_appy_evt_id"));
            json_ins.Add("OccurTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            json_ins.Add("ClrWay", dt_1.Rows[inRow]["clr_way"].ToString());
            json_ins.Add("ClrType", dt_1.Rows[inRow]["clr_type"].ToString());
            json_ins.Add("ClearYearMonth", dpST_2.Value.ToString("yyyyMM"));
            json_ins.Add("PersonTime", dt_1.Rows[inRow]["psntime"].ToString());
            json_ins.Add("Sumamt", dt_1.Rows[inRow]["med_sumfee"].ToString());
            // Both the total and the accepted amount take med_sumfee, so the two are always equal
            // in the stored record.
            json_ins.Add("MedAcceptSumamt", dt_1.Rows[inRow]["med_sumfee"].ToString());
            json_ins.Add("FundPay", dt_1.Rows[inRow]["fund_appy_sum"].ToString());
            json_ins.Add("CashPay", dt_1.Rows[inRow]["cash_payamt"].ToString());
            json_ins.Add("AccountPay", dt_1.Rows[inRow]["acct_pay"].ToString());
            // The stored dates widen the range to whole days, e.g. 2024-01-01 00:00:00 to
            // 2024-01-31 23:59:59.
            json_ins.Add("Begndate", dpST_2.Value.ToString("yyyy-MM-dd 00:00:00"));
            json_ins.Add("Enddate", dpED_2.Value.ToString("yyyy-MM-dd 23:59:59"));
            json_ins.Add("OthPlcFlag", 0);
            json_ins.Add("ValidFlag", 1);
            json_ins.Add("Operator", "0");
            var array = new JArray();
            array.Add(json_ins);

            dynamic jsons = new JObject();
            jsons.Add("params", array);
            jsons.Add("updateUserID", "0");
            jsons.Add("HospitalDr", Global.inf.hospitalDr);
            jsons.Add("InterfaceDr", Global.inf.interfaceDr);
            jsons.Add("code", "09010067");

            invoker = new InvokeHelper();
            JObject rtn = invoker.invokeInsuService(jsons.ToString(), "插入清算记录");
            // If this insert fails, the center keeps the application but no local record exists.
            if (JsonHelper.parseIrisRtnValue(rtn, out error) != 0) return -1;
            return 0;
        }
    }
}
