/*
 * Event handlers for the reconciliation part of the Clearing form. Query handlers build SQL text
 * from the date pickers, combo boxes and group check items, and wrap it as
 * {"params":[{"sqlStr":...}],"code":...}. They send it through InvokeHelper.invokeInsuService and
 * bind the table under result.data to a grid. Batch handlers move the grid's CurrentCell row by
 * row so that OthPlcCheck_Single or Check_Single work on that row, then collect failure text. The
 * month and day buttons shift the date range before a query.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DordaVik.Helper;
using DordaVik.Variables;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace DordaVik.Forms
{
    public partial class Clearing : Form
    {
        /// <summary>
        /// 添加月份
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddMonth_Click(object sender, EventArgs e)
        {
            // AddMonths clamps the day when the target month is shorter, so a start on the 31st
            // lands on that month's last day.
            dpST_2.Value = dpST_2.Value.AddMonths(1);
            // The end becomes one minute before the same time of day on the first of the next
            // month. A start on the 15th at 00:00 of a 30-day month gives the 30th at 23:59.
            dpED_2.Value = dpST_2.Value.AddDays(1 - dpST_2.Value.Day).AddMonths(1).AddMinutes(-1);
        }

        /// <summary>
        /// 减少月份
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReduceMonth_Click(object sender, EventArgs e)
        {
            // Same as the forward button; the end is recomputed from the new start, not shifted on
            // its own.
            dpST_2.Value = dpST_2.Value.AddMonths(-1);
            dpED_2.Value = dpST_2.Value.AddDays(1 - dpST_2.Value.Day).AddMonths(1).AddMinutes(-1);
        }
        /// <summary>
        /// Lists single settlements for interface 1 whose area code does not begin with 5399 or
        /// 5301. Btn_Query keeps exactly those prefixes when Global.inf.interfaceDr is 1.
        /// </summary>
        private void uiButton3_Click(object sender, EventArgs e)
        {
            string sqlStr = "SELECT * ";
            sqlStr += " FROM  BS_MedInsuSettlement WHERE Hospital_Dr=" + Global.inf.interfaceDr.ToString();
            // Both bounds are strict and use the pickers' display text, so rows at exactly either
            // boundary are left out.
            sqlStr += " and OccurTime>'" + dpST_O.Text + "'";
            sqlStr += " and OccurTime<'" + dpED_O.Text + "'";
            sqlStr += " and Interface_dr =1";
            sqlStr += " and (left(InsuranceAreaCode,4)<>'5399' and left(InsuranceAreaCode,4)<>'5301')";
            // The test is on the box text, but the value inserted is SelectedValue; a null value
            // yields ClearingType =''.
            if (cbxClrType_O.Text != "")
            {
                sqlStr += " and ClearingType ='" + cbxClrType_O.SelectedValue?.ToString() + "'";
            }

            // Index 0 means no filter, 1 means ValidFlag 1, and any other index means ValidFlag
            // -1. Btn_Query uses 0 instead of -1 for its second case.
            if (cbxValid_O.SelectedIndex != 0)
            {
                if (cbxValid_O.SelectedIndex == 1)
                    sqlStr += " and ValidFlag =1";
                else
                    sqlStr += " and ValidFlag =-1";
            }

            // 对每个人员的账数据
            var para = new JObject() { { "sqlStr", sqlStr } };
            // The service expects the SQL inside a one-element params array, plus a code naming
            // the service call.
            var pars = new JArray() { para };
            var par = new JObject() { { "params", pars } };
            par.Add("code", "09010059");

            InvokeHelper invoker = new InvokeHelper();
            JObject outJson = invoker.invokeInsuService(par.ToString(), "查询结算信息");
            // Assumes result.data is present and is an array of row objects; a missing node makes
            // the indexer chain throw.
            DataTable dtSettl = (DataTable)JsonConvert.DeserializeObject(outJson["result"]["data"].ToString(), typeof(DataTable));
            // uiButton2_Click later reads this DataSource back as the table to walk.
            dgvOthCheck.DataSource = dtSettl;
        }

        /// <summary>
        /// 基金对账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmOthPlcCheck_Click(object sender, EventArgs e)
        {
            string strErr = "";
            // A return of 0 means success; any other value comes with its reason in strErr.
            int ret1 = OthPlcCheck_Single(out strErr);
            if (ret1 != 0)
            {
                MessageBox.Show("对账失败：" + strErr);
            }
            else
            {
                MessageBox.Show("对账成功");
            }
        }

        private void uiSymbolButton2_Click(object sender, EventArgs e)
        {
            // Both ends move by one day, so the length of the range stays the same.
            dpST_O.Value = dpST_O.Value.AddDays(1);
            dpED_O.Value = dpED_O.Value.AddDays(1);
        }

        /// <summary>
        /// 返回字符串中匹配字符串的位置
        /// </summary>
        /// <param name="inputStr"></param>
        /// <param name="findStr"></param>
        /// <returns></returns>
        private System.Collections.ArrayList getIndexArray(string inputStr, string findStr)
        {
            // Collects non-overlapping match positions: searching "aaaa" for "aa" gives 0 and 2,
            // because the search resumes after each match. An empty input gives an empty list.
            System.Collections.ArrayList indexList = new System.Collections.ArrayList();
            int start = 0;

            while (start < inputStr.Length)
            {
                int index = inputStr.IndexOf(findStr, start);
                if (index >= 0)
                {
                    indexList.Add(index);
                    start = index + findStr.Length;
                }
                else
                {
                    break;
                }
            }

            return indexList;
        }

        /// <summary>
        /// 批量基金对账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiButton2_Click(object sender, EventArgs e)
        {
            DataTable dtSettl = (DataTable)dgvOthCheck.DataSource;
            // DataSource is null until uiButton3_Click has bound a result.
            if (dtSettl == null)
            {
                MessageBox.Show("请先查询结算信息！");
                return;
            }
            string strErr = "";
            int errCount = 0;        // 自定义计数器，统计对账出错人员数量
            for (int i = 0; i < dtSettl.Rows.Count; i++)
            {
                // Setting CurrentCell selects row i, which is how OthPlcCheck_Single knows which
                // person to check. The tip below reads dtSettl.Rows[i] by the same index.
                dgvOthCheck.CurrentCell = dgvOthCheck.Rows[i].Cells[0];
                int ret1 = OthPlcCheck_Single(out strErr);
                if (ret1 != 0)
                {
                    string strTips = "【当前人员】：";
                    string strErrTips = strTips + dtSettl.Rows[i]["PatientName"].ToString() + "，结算编号：" + dtSettl.Rows[i]["SettlementID"].ToString() + "，清算类别："
                        + dtSettl.Rows[i]["ClearingType"].ToString() + "，就诊类别(1门诊2住院)："+ dtSettl.Rows[i]["admType"].ToString();
                    // Text is appended, so lines from earlier runs stay in the box.
                    rtbOthCheckResultRecord.AppendText(strErrTips + ";对账失败：" + strErr + "\r\n");
                    errCount++;
                }
            }
            if (errCount == 0)
            {
                rtbOthCheckResultRecord.AppendText("当前所有人员对账成功！\r\n");
            }
            else
            {
                // 将提示信息里面的“【当前人员】”标红并加粗
                string searchStr = "【当前人员】";
                // Scans the whole box text, so markers written by earlier runs are found and
                // formatted again.
                System.Collections.ArrayList indexArray = getIndexArray(rtbOthCheckResultRecord.Text, searchStr);
                for (int i = 0; i < indexArray.Count; i++) 
                {
                    int index = (int)indexArray[i];
                    rtbOthCheckResultRecord.Select(index, searchStr.Length);
                    rtbOthCheckResultRecord.SelectionColor = System.Drawing.Color.Red;
                    Font rtfFont = rtbOthCheckResultRecord.SelectionFont;
                    // Builds a new font from the selection's font, keeping its style and adding
                    // Bold.
                    Font boldFont = new Font(rtfFont, rtfFont.Style | FontStyle.Bold);
                    rtbOthCheckResultRecord.SelectionFont = boldFont;
                }
            }
        }
        /// <summary>
        /// 手工对账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmHandCheck_Click(object sender, EventArgs e)
        {
            // The log box must contain valid JSON, or JObject.Parse throws. The text is passed
            // through JsonHelper.setCenterInpar before the center call.
            JObject Indata = JObject.Parse(rtbCheckDetailLog.Text);
            InvokeHelper invoker = new InvokeHelper();
            JObject outJson = invoker.invokeCenterService("3201", JsonHelper.setCenterInpar("3202", Indata.ToString()));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 查询结算表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Query_Click(object sender, EventArgs e)
        {
            // The interface combo's table supplies both the HospitalDr and the ID columns used
            // below.
            DataTable dtInterface = (DataTable)cbxInterface.DataSource;
            int idx = cbxInterface.SelectedIndex;

            // Each amount is multiplied by BillType, so rows with BillType -1 subtract. A 100
            // charge plus its -100 counterpart sum to 0, while count(*) still counts both rows.
            string sqlStr = "SELECT SUM(BillType*Sumamt) AS medfee_sumamt,count(*) AS fixmedins_setl_cnt,SUM(BillType*PersonCashPay) AS cash_payamt,  ";
            sqlStr += " SUM(billType*AccountPaySumamt) AS acct_pay,SUM(BillType*FundPaySumamt) AS fund_pay_sumamt ";
            // Each checked group item adds its column to the select list and appends "name," here;
            // the trailing comma is trimmed later.
            string groupStr = " Group By";
            if (cbgGroupSet.GetItemCheckState(0))
            {
                sqlStr += ",Interface_Dr";
                groupStr += " Interface_Dr,";
            }

            if (cbgGroupSet.GetItemCheckState(1))
            {
                sqlStr += ",InsuranceType as insutype";
                groupStr += " InsuranceType,";
            }

            if (cbgGroupSet.GetItemCheckState(2))
            {
                sqlStr += ",ClearingType as clr_type";
                groupStr += " ClearingType,";
            }

            if (cbgGroupSet.GetItemCheckState(3))
            {
                sqlStr += ",ClearingOrgan as setl_optins";
                groupStr += " ClearingOrgan,";
            }

            if (cbgGroupSet.GetItemCheckState(4))
            {
                sqlStr += ",BillType";
                groupStr += " BillType,";
            }
            sqlStr += " FROM BS_MedInsuSettlement WHERE Hospital_Dr=" + dtInterface.Rows[Math.Max(idx, 0)]["HospitalDr"].ToString();
            sqlStr += " and OccurTime>'" + dpST.Text + "'";
            sqlStr += " and OccurTime<'" + dpED.Text + "'";
            if (cbxInterface.Text != "")
            {
                sqlStr += " and Interface_Dr =" + dtInterface.Rows[idx]["ID"].ToString();
            }
            if (cbxInsuType.Text != "")
            {
                sqlStr += " and InsuranceType ='" + cbxInsuType.SelectedValue?.ToString() + "'";
            }

            if (cbxClrType.Text != "")
            {
                sqlStr += " and ClearingType ='" + cbxClrType.SelectedValue?.ToString() + "'";
            }

            if (tbSettlOption.Text != "")
            {
                // Single quotes in the typed organ name are doubled so they stay inside the SQL
                // string literal.
                sqlStr += " and ClearingOrgan ='" + tbSettlOption.Text.Replace("'", "''") + "'";
            }
            // Index 1 keeps valid rows with BillType 1; any other nonzero index keeps ValidFlag 0
            // with BillType -1.
            if (cbxValid.SelectedIndex != 0)
            {
                if (cbxValid.SelectedIndex == 1)
                    sqlStr += " and ValidFlag =1 and BillType=1 ";
                else
                    sqlStr += " and ValidFlag =0 and BillType=-1 ";
            }

            if (Global.inf.interfaceDr == 1)
            {
                sqlStr += " and (left(InsuranceAreaCode,4)='5399' or left(InsuranceAreaCode,4)='5301')";
            }

            // BillType 9 rows are always excluded. AdmType 3 and 4 count only when ConfirmFlag is
            // 1, while AdmType 1 and 2 always count.
            sqlStr += " and BillType<>9 and ((ConfirmFlag = 1 and AdmType IN ('3','4')) OR (AdmType IN ('1','2'))) ";
            if (chkReverSalFlag.Checked)
                sqlStr += " and ReversalFlag =1 ";
            else
                sqlStr += " and ReversalFlag <>1 ";
            // With no group item checked, " Group By" has no trailing comma and becomes empty,
            // giving one total row. Otherwise only the last comma is cut, e.g. " Group By
            // Interface_Dr, ClearingType".
            groupStr = groupStr.EndsWith(",") ? groupStr.Remove(groupStr.Length - 1, 1) : "";
            sqlStr += groupStr;

            JObject para = new JObject();
            // Shows the final SQL text in a dialog before the service is called.
            MessageBox.Show(sqlStr);
            para.Add("sqlStr", sqlStr);
            JArray pars = new JArray();
            pars.Add(para);
            JObject par = new JObject();
            par.Add("params", pars);
            par.Add("code", "09010061");
            InvokeHelper invoker = new InvokeHelper();
            var res1 = invoker.invokeInsuService(par.ToString(), "查询汇总结算信息");
            // Converts the result.data token directly with ToObject instead of reserializing it to
            // a string first.
            DataTable dtSettl = (DataTable)res1["result"]["data"].ToObject(typeof(DataTable));
            dgvSettlSummary.DataSource = dtSettl;
            // The detail grid is cleared because its rows belonged to a summary row from the
            // previous query.
            dgvHisSettlRec.DataSource = null;
        }

        private void uiButton1_Click_1(object sender, EventArgs e)
        {
        }

        private void btnBatchCheck_Click(object sender, EventArgs e)
        {

        }

        private void btnPatchClr_Click(object sender, EventArgs e)
        {

        }

        private void cmsClearing_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// 查询His结算记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvSettlSummary_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            string strErr;
            // queryHisSettlementInfo returns 0 on success; otherwise strErr holds the message
            // shown.
            int ret1 = queryHisSettlementInfo(out strErr);
            if (ret1 != 0)
            {
                MessageBox.Show(strErr);
            }
        }

        private void tsmCheck_Batch_Click(object sender, EventArgs e)
        {
            // Walks the summary grid. The failure text reads setl_optins and clr_type, which are
            // only in the result when group items 3 and 2 were checked.
            DataTable dtSettl = (DataTable)dgvSettlSummary.DataSource;
            if (dtSettl == null)
            {
                MessageBox.Show("请先查询结算信息！");
                return;
            }
            string strMsgWaitDes = "";
            int errCount = 0;        // 自定义计数器，统计对账出错数量
            for (int i = 0; i < dtSettl.Rows.Count; i++)
            {
                // Selecting row i lets Check_Single work on that summary row.
                dgvSettlSummary.CurrentCell = dgvSettlSummary.Rows[i].Cells[0];
                string strErrInfo = "";
                int ret1 = Check_Single(out strErrInfo);
                if (ret1 != 0)
                {
                    string strTips = "【清算机构：" + dtSettl.Rows[i]["setl_optins"].ToString() + "，清算类别：" + dtSettl.Rows[i]["clr_type"].ToString() + "】";
                    // Failures are gathered and shown together in one message box after the loop.
                    strMsgWaitDes += strTips + "对账失败：" + strErrInfo + "\r\n";
                    errCount++;
                }
            }
            if (errCount == 0)
            {
                MessageBox.Show("当前所有数据均对账成功！\r\n");
            }
            else
            {
                MessageBox.Show(strMsgWaitDes);
            }
        }

        private void gbConditionSet_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The designer's components container is disposed only on an explicit dispose, never from
        /// the finalizer path, and the base Form always runs its own cleanup after.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
