/*
 * A WinForms screen for medical-insurance clearing and reconciliation. It loads a month's clearing
 * summary from the IRIS services into a grid. It submits the selected summary row to the center as
 * a 3203 application and then records the returned id locally. It sends 3201 total and 3202 detail
 * statement checks, and it lists HIS settlement records for a selected summary row. The row
 * actions read whatever DataTable the matching grid is bound to, via CurrentRow. The clearing
 * pickers dpST_2 and dpED_2 and the statement pickers dpST and dpED supply the date ranges.
 */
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
    public partial class Clearing : Form
    {
        /// <summary>
        /// Bound by btnQueryClrSum_Click to the IRIS summary table. Clearing_Single reads the
        /// columns clr_type, clr_way, med_sumfee, medfee_sumamt, fund_appy_sum, acct_pay,
        /// cash_payamt and psntime from it.
        /// </summary>
        private UIDataGridView dgvClearingSum;
        /// <summary>
        /// End of the clearing range. It feeds the summary query, the 3203 enddate and the stored
        /// Enddate.
        /// </summary>
        private UIDatetimePicker dpED_2;
        /// <summary>
        /// Start of the clearing range. It also supplies the settlement month (setlym and
        /// ClearYearMonth).
        /// </summary>
        private UIDatetimePicker dpST_2;

        /// <summary>
        /// Submits the selected summary row as a settlement application, then records the returned
        /// application id locally. Returns 0 on success and -1 when either call fails, with the
        /// reason in error.
        /// </summary>
        private int Clearing_Single(out string error)
        {
            // The out parameter must be assigned on every path; the parse calls below overwrite it
            // with the service's reason.
            error = "";

            // The cast relies on btnQueryClrSum_Click having bound a DataTable, so the summary
            // query has to run before this.
            var dt_1 = (DataTable)dgvClearingSum.DataSource;
            // CurrentRow is null when the grid has no selected row, so this throws rather than
            // returning -1.
            var inRow = dgvClearingSum.CurrentRow.Index;
            // On a dynamic JObject, each assigned member becomes a JSON property of that name.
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

            // The summary is nested under a "data" key before it is packed for the center.
            dynamic json_send = new JObject();
            json_send.Add("data", ClrSum);
            var business = new CenterBusiness();
            JObject rtn_service;
            // The sign-in result is not checked; a failed sign-in shows up only as a failure of
            // the 3203 call.
            business.signIn(out rtn_service);
            var invoker = new InvokeHelper();
            // The function number 3203 is given both to the invoker and to setCenterInpar, which
            // builds the input envelope.
            JObject ic_rtn = invoker.invokeCenterService("3203", JsonHelper.setCenterInpar("3203", json_send.ToString()));
            // A nonzero parse result means the center rejected the call or the call failed, and
            // error then holds the reason.
            if (JsonHelper.parseCenterRtnValue(ic_rtn, out error) != 0)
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
            // The accepted amount takes medfee_sumamt, the value sent to the center.
            json_ins.Add("MedAcceptSumamt", dt_1.Rows[inRow]["medfee_sumamt"].ToString());
            json_ins.Add("FundPay", dt_1.Rows[inRow]["fund_appy_sum"].ToString());
            json_ins.Add("CashPay", dt_1.Rows[inRow]["cash_payamt"].ToString());
            json_ins.Add("AccountPay", dt_1.Rows[inRow]["acct_pay"].ToString());
            // The stored dates widen the range to whole days, e.g. 2024-01-01 00:00:00 to
            // 2024-01-31 23:59:59.
            json_ins.Add("Begndate", dpST_2.Value.ToString("yyyy-MM-dd 00:00:00"));
            json_ins.Add("Enddate", dpED_2.Value.ToString("yyyy-MM-dd 23:59:59"));
            // OthPlcFlag, ValidFlag and Operator are fixed values and are not taken from the grid
            // row.
            json_ins.Add("OthPlcFlag", 0);
            json_ins.Add("ValidFlag", 1);
            json_ins.Add("Operator", "0");
            // The single record goes into a one-element array under "params", together with the
            // hospital and interface ids.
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

        /// <summary>
        /// A field initializer runs before the constructor body, so this client already exists when
        /// the constructor calls bindDictionary.
        /// </summary>
        private HisIrisServices hIS = new HisIrisServices();

        public Clearing()
        {
            // This has to come first, because it creates the combo boxes and pickers that the
            // following lines configure.
            InitializeComponent();
            // 接口下拉：设置中的接口及其医院
            DataTable dtInterface = new DataTable();
            // The table has one row, so the interface combo offers only the configured interface.
            // queryHisSettlementInfo later reads HospitalDr from this table.
            dtInterface.Columns.Add("ID");
            dtInterface.Columns.Add("HospitalDr");
            dtInterface.Rows.Add(Global.inf.interfaceDr, Global.inf.hospitalDr);
            cbxInterface.DisplayMember = "ID";
            cbxInterface.DataSource = dtInterface;
            // Each call fetches a dictionary once. Passing two combos for clr_type binds both from
            // a single fetch.
            bindDictionary("insutype", cbxInsuType);
            bindDictionary("clr_type", cbxClrType, cbxClrType_O);
            cbxValid.SelectedIndex = 0;
            cbxValid_O.SelectedIndex = 0;
            // 清算月份默认上月
            DateTime month = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1);
            // On the 15th, for example, AddDays(1 - 15) moves back 14 days to the 1st of the
            // month, and AddMonths(-1) then gives the 1st of the previous month.
            dpST_2.Value = month;
            // This ends one minute before the next month starts (23:59), while dpED ends one
            // second before it (23:59:59). Both fall on the last day of the month.
            dpED_2.Value = month.AddMonths(1).AddMinutes(-1);
            dpST.Value = month;
            dpED.Value = month.AddMonths(1).AddSeconds(-1);
            // The range for the other tab defaults to yesterday through today.
            dpST_O.Value = DateTime.Today.AddDays(-1);
            dpED_O.Value = DateTime.Today;
        }

        /// <summary>
        /// 下拉框绑定 IRIS 中的一类医保字典（只查一次，各下拉框各用一份以免共用选中项），默认不选（全部）
        /// </summary>
        private void bindDictionary(string type, params UIComboBox[] cbxs)
        {
            JObject res = hIS.getDictionary(type);
            // If "result" or "rows" is missing, the null-conditional chain falls back to an empty
            // table instead of throwing.
            DataTable dt = res["result"]?["rows"]?.ToObject<DataTable>() ?? new DataTable();
            // An empty fallback table gets the Code and Descripts columns so that DisplayMember
            // and ValueMember still name real columns.
            if (dt.Columns.Count == 0)
            {
                dt.Columns.Add("Code");
                dt.Columns.Add("Descripts");
            }
            foreach (UIComboBox cbx in cbxs)
            {
                cbx.DisplayMember = "Descripts";
                cbx.ValueMember = "Code";
                cbx.DataSource = dt.Copy();
                cbx.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// 查询所选月份的清算汇总
        /// </summary>
        private void btnQueryClrSum_Click(object sender, EventArgs e)
        {
            string error;
            JObject par = new JObject();
            par.Add("HospitalDr", Global.inf.hospitalDr);
            par.Add("InterfaceDr", Global.inf.interfaceDr);
            // The times widen the picked range to whole days, matching the dates that
            // Clearing_Single stores.
            par.Add("begndate", dpST_2.Value.ToString("yyyy-MM-dd 00:00:00"));
            par.Add("enddate", dpED_2.Value.ToString("yyyy-MM-dd 23:59:59"));
            JObject res = hIS.getClearingSummary(par);
            // On failure the grid keeps its previous contents and only a message is shown.
            if (JsonHelper.parseIrisRtnValue(res, out error) != 0)
            {
                MessageBox.Show("查询清算汇总失败：" + error);
                return;
            }
            // This replaces the grid's table, which Clearing_Single then reads by the current row
            // index.
            dgvClearingSum.DataSource = res["result"]["data"].ToObject<DataTable>();
        }

        /// <summary>
        /// 对选中的清算汇总申请清算
        /// </summary>
        private void tsmClearing_Click(object sender, EventArgs e)
        {
            string error;
            // Success is reported only when both the center application and the local insert
            // returned 0.
            if (Clearing_Single(out error) != 0)
            {
                MessageBox.Show("清算申请失败：" + error);
                return;
            }
            MessageBox.Show("清算申请成功");
        }

        /// <summary>
        /// 发送对账交易（3201 / 3202）：中心应答平（stmt_rslt 为 0）时返回 0，否则 error 为原因
        /// </summary>
        private int checkStatement(string funNO, JObject data, out string error)
        {
            JObject input = new JObject();
            input.Add("data", data);
            // The payload is nested under "data", and the function number selects either 3201 or
            // 3202.
            JObject rtn = new InvokeHelper().invokeCenterService(funNO, JsonHelper.setCenterInpar(funNO, input));
            // A transport or center error returns -1 before any statement result is read.
            if (JsonHelper.parseCenterRtnValue(rtn, out error) != 0) return -1;
            // error is set to the result description even when the statement balances, so callers
            // may see text on success.
            error = JsonHelper.getDestValue(rtn, "output.stmtinfo.stmt_rslt_dscr");
            return JsonHelper.getDestValue(rtn, "output.stmtinfo.stmt_rslt") == "0" ? 0 : -1;
        }

        private static string rowValue(DataTable dt, int row, string column)
        {
            // A missing column yields an empty string, which is then sent as that field's value
            // instead of raising an error.
            return dt.Columns.Contains(column) ? dt.Rows[row][column].ToString() : "";
        }

        /// <summary>
        /// 对选中的异地结算记录做明细对账（3202）
        /// </summary>
        private int OthPlcCheck_Single(out string error)
        {
            // The grid's local column names are mapped onto the center's 3202 field names.
            DataTable dt = (DataTable)dgvOthCheck.DataSource;
            int row = dgvOthCheck.CurrentRow.Index;
            JObject data = new JObject();
            data.Add("setl_id", rowValue(dt, row, "SettlementID"));
            data.Add("setl_optins", rowValue(dt, row, "ClearingOrgan"));
            data.Add("medfee_sumamt", rowValue(dt, row, "Sumamt"));
            data.Add("fund_pay_sumamt", rowValue(dt, row, "FundPaySumamt"));
            data.Add("acct_pay", rowValue(dt, row, "AccountPaySumamt"));
            return checkStatement("3202", data, out error);
        }

        /// <summary>
        /// 对选中的结算汇总行做对总账（3201）
        /// </summary>
        private int Check_Single(out string error)
        {
            DataTable dt = (DataTable)dgvSettlSummary.DataSource;
            int row = dgvSettlSummary.CurrentRow.Index;
            JObject data = new JObject();
            data.Add("insutype", rowValue(dt, row, "insutype"));
            data.Add("clr_type", rowValue(dt, row, "clr_type"));
            data.Add("setl_optins", rowValue(dt, row, "setl_optins"));
            data.Add("medfee_sumamt", rowValue(dt, row, "medfee_sumamt"));
            data.Add("fund_pay_sumamt", rowValue(dt, row, "fund_pay_sumamt"));
            data.Add("acct_pay", rowValue(dt, row, "acct_pay"));
            data.Add("fixmedins_setl_cnt", rowValue(dt, row, "fixmedins_setl_cnt"));
            // The statement range comes from dpST and dpED, not from the clearing pickers.
            data.Add("stmt_begndate", dpST.Value.ToString("yyyy-MM-dd"));
            data.Add("stmt_enddate", dpED.Value.ToString("yyyy-MM-dd"));
            return checkStatement("3201", data, out error);
        }

        /// <summary>
        /// 查询选中汇总行的 HIS 结算记录
        /// </summary>
        private int queryHisSettlementInfo(out string error)
        {
            DataTable dt = (DataTable)dgvSettlSummary.DataSource;
            int row = dgvSettlSummary.CurrentRow.Index;
            DataTable dtInterface = (DataTable)cbxInterface.DataSource;
            JObject par = new JObject();
            // Math.Max turns SelectedIndex -1 (nothing selected) into 0, so the first and only
            // interface row is used.
            par.Add("HospitalDr", dtInterface.Rows[Math.Max(cbxInterface.SelectedIndex, 0)]["HospitalDr"].ToString());
            // The dates are sent as the pickers' display text, not in a fixed ToString format as
            // elsewhere.
            par.Add("begndate", dpST.Text);
            par.Add("enddate", dpED.Text);
            // Only those filter columns that exist in the summary table are added to the query.
            string[] columns = { "Interface_Dr", "insutype", "clr_type", "setl_optins", "BillType" };
            foreach (string column in columns)
            {
                if (dt.Columns.Contains(column)) par.Add(column, dt.Rows[row][column].ToString());
            }
            JObject res = hIS.getHisSettlementRecords(par);
            if (JsonHelper.parseIrisRtnValue(res, out error) != 0) return -1;
            // On success the HIS records replace the contents of dgvHisSettlRec.
            dgvHisSettlRec.DataSource = res["result"]["data"].ToObject<DataTable>();
            return 0;
        }
    }
}
