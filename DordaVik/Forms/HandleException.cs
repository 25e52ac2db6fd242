/*
 * A Windows Forms screen that loads sign-in records from the IRIS service into a grid when it
 * opens. It signs out the selected record through center service 9002, and sends hand-typed JSON
 * to the insurance service under an insert or an update label. Each action builds a JObject, calls
 * a service through an InvokeHelper and checks the reply with a JsonHelper parse method. A nonzero
 * parse result shows the error text and stops the action. The DataTable that the constructor binds
 * to the grid is the table that sign-out reads its selected row from.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Newtonsoft.Json.Linq;
using DordaVik.Helper;
using DordaVik.Business;
using Newtonsoft.Json;

namespace DordaVik.Forms
{
    /// <summary>
    /// 异常处理模块
    /// </summary>
    public partial class HandleException : Form
    {
        /// <summary>
        /// Shared by the insert and update handlers.
        /// </summary>
        private InvokeHelper invoker = new InvokeHelper();

        public HandleException()
        {
            InitializeComponent();
            // 签到记录列表（IRIS）
            string errMsg;
            JObject res = new HisIrisServices().getSignInList();
            // A nonzero return means the query failed. The form then stays open with no DataSource
            // bound.
            if (JsonHelper.parseIrisRtnValue(res, out errMsg) != 0)
            {
                MessageBox.Show("查询签到记录失败：" + errMsg);
                return;
            }
            // Turns the result.data array into a DataTable whose columns take the JSON field
            // names. Sign-out later reads the SignNo and OperatorNO columns from it.
            dgvSignQuery.DataSource = res["result"]["data"].ToObject<DataTable>();
        }

        /// <summary>
        /// 医保签退
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelSign_Click(object sender, EventArgs e)
        {
            InvokeHelper invoker = new InvokeHelper();
            DataTable dt = (DataTable)dgvSignQuery.DataSource;
            string errMsg = "";
            // With no current row this gives -1, so the guard below stops before any row is
            // indexed.
            int row = dgvSignQuery.CurrentRow == null ? -1 : dgvSignQuery.CurrentRow.Index;

            if (row < 0)
            {
                MessageBox.Show("请先选中需要签退的签到记录信息！");
                return;
            }

            //入参json
            JObject jsinput = new JObject();
            jsinput.Add("sign_no", dt.Rows[row]["SignNo"].ToString());
            jsinput.Add("opter_no", dt.Rows[row]["OperatorNO"].ToString());

            JObject configSign = new JObject();
            // Nests the fields under "signOut", giving {"signOut":{"sign_no":…,"opter_no":…}} as
            // the text passed to setCenterInpar.
            configSign.Add("signOut", jsinput);

            // The code 9002 goes both to the call and into the input envelope.
            JObject joGet = invoker.invokeCenterService("9002", JsonHelper.setCenterInpar("9002", configSign.ToString()));
            if (JsonHelper.parseCenterRtnValue(joGet, out errMsg) != 0)
            {
                MessageBox.Show("医保签退失败" + errMsg);
                return;
            }
            else
            {
                MessageBox.Show("医保签退成功");
            }
        }



        private void Chk_DealNo_ValueChanged(object sender, bool value)
        {
            // The deal number box is shown only while the checkbox is ticked.
            if (Chk_DealNo.Checked) tb_DealNo.Visible = true;
            else tb_DealNo.Visible = false;
        }

        private void uiButton7_Click(object sender, EventArgs e)
        {
            string errMsg; //错误信息
            //入参字符串转json
            string paramJson = rtb_InParam.Text;
            // Text that is not a JSON object, an array or empty text included, is reported and
            // nothing is sent.
            JObject jsinput;
            try
            {
                jsinput = JObject.Parse(paramJson);
            }
            catch (JsonReaderException ex)
            {
                MessageBox.Show("入参JSON格式错误：" + ex.Message);
                return;
            }

            //将入参加入数组；插入接口接受数组格式入参
            JArray jaInput = new JArray();
            jaInput.Add(jsinput);

            // Sends the parsed object's text, and the reply is checked with the IRIS parser.
            JObject outPar = invoker.invokeInsuService(jsinput.ToString(), "插入2301明细");
            if (JsonHelper.parseIrisRtnValue(outPar, out errMsg) != 0)
            {
                MessageBox.Show(errMsg);
                return;
            }
            MessageBox.Show("插入成功");

        }

        private void uiButton6_Click(object sender, EventArgs e)
        {
            string errMsg; //错误信息
            //入参字符串转json
            string paramJson = rtb_InParam.Text;
            // Same parse guard as the insert handler: bad JSON is reported and nothing is sent.
            JObject jsinput;
            try
            {
                jsinput = JObject.Parse(paramJson);
            }
            catch (JsonReaderException ex)
            {
                MessageBox.Show("入参JSON格式错误：" + ex.Message);
                return;
            }
            //将入参加入数组；更新接口接受数组格式入参
            JArray jaInput = new JArray();
            jaInput.Add(jsinput);

            JObject outPar = invoker.invokeInsuService(jsinput.ToString(), "更新2301明细");
            if (JsonHelper.parseIrisRtnValue(outPar, out errMsg) != 0)
            {
                MessageBox.Show(errMsg);
                return;
            }
            MessageBox.Show("更新成功");
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components and may be null when there are none.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
