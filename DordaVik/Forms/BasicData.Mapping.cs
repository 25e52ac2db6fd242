/*
 * Maps local HIS catalog items to insurance catalog codes: it uploads and withdraws those mappings
 * one row or all rows at a time, numbers grid rows, resets filters when the catalog type changes,
 * and exports the HIS catalog to Excel. Each request builds a JObject from a row of the DataTable
 * bound to dgvHISDirectory and wraps it under "data". JsonHelper.setCenterInpar turns it into an
 * input for a service code, InvokeHelper.invokeCenterService sends it, and
 * JsonHelper.parseCenterRtnValue reads the reply, where any nonzero result counts as failure. The
 * selected index of rbgDirecType_C sets the list_type sent with every request. The batch methods
 * keep going after a failed row and report all failures together at the end.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Helper;
using Sunny.UI;
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

namespace DordaVik.Forms
{
    public partial class BasicData : Form
    {
        #region 初始化
         /// <summary>
         /// Has an empty body, so checking or unchecking this box has no effect.
         /// </summary>
         private void chek_UporCancel_CheckedChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region
        
        /// <summary>
        /// Closes the form.
        /// </summary>
        private void uiButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the batch upload, which sends every row of the grid's table, not just the selected
        /// one.
        /// </summary>
        private void btnUpShip_Click(object sender, EventArgs e)
        {
            AllUpLoad();
        }

        /// <summary>
        /// Runs the batch withdrawal over every row of the grid's table.
        /// </summary>
        private void btnCancelUpShip_Click(object sender, EventArgs e)
        {
            AllCancelUpload();
        }

        #endregion

        /// <summary>
        /// 单个目录对照关系上传
        /// </summary>
        private void SingleUpload()
        {
            // Both guards show the same prompt. The grid must have a current row and the "mapped"
            // filter must be selected, so only a mapped query result is sent.
            if (dgvHISDirectory.CurrentRow is null)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            if (!rbMaped.Checked)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            //返回信息
            string rtnMsg = "";

            string list_type = "";
            // The grid must be bound directly to a DataTable, or this cast throws.
            DataTable dt = (DataTable)dgvHISDirectory.DataSource;
            int selectedRowIndex = dt.Rows.IndexOf(((DataRowView)dgvHISDirectory.CurrentRow.DataBoundItem).Row);
            // SelectedIndex 0, 1 or 2 becomes 1, 2 or 3; for example index 1 gives 2 and so "201".
            // Any other index leaves list_type empty, and the request is still sent with it.
            int direct_type_row_index = this.rbgDirecType_C.SelectedIndex + 1;//所选中的目录对照资料类型rowIndex
            if (direct_type_row_index == 1)
            {
                list_type = "101";//药品字典类型
            }
            else if (direct_type_row_index == 2)
            {
                list_type = "201";//诊疗字典类型
            }
            else if (direct_type_row_index == 3)
            {
                list_type = "301";//材料字典类型
            }

            // The index is that of the current row's own record in the DataTable, so it holds
            // after the grid is sorted.
            string code = dt.Rows[selectedRowIndex]["InsuCode"].ToString();
            // The name value is read but never added to the request; the item name comes from
            // itemDesc instead.
            string name = dt.Rows[selectedRowIndex]["InsuName"].ToString();
            string id = dt.Rows[selectedRowIndex]["itemCode"].ToString();
            string desc = dt.Rows[selectedRowIndex]["itemDesc"].ToString();
            // Today's date in yyyy-MM-dd form is sent as the begndate value; enddate is left empty,
            // so the mapping has no end.
            string begndate = DateTime.Now.ToString("yyyy-MM-dd");
            JObject dataRow = new JObject();
            // The local item id comes from itemCode and the insurance code from InsuCode; the
            // optional fields below are all sent as empty strings.
            dataRow.Add("fixmedins_hilist_id", id);
            dataRow.Add("fixmedins_hilist_name", desc);
            dataRow.Add("list_type", list_type);
            dataRow.Add("med_list_codg", code);   //医保药品目录编码
            dataRow.Add("begndate", begndate);
            dataRow.Add("enddate", "");
            dataRow.Add("aprvno", "");
            dataRow.Add("dosform", "");
            dataRow.Add("exct_cont", "");
            dataRow.Add("item_cont", "");
            dataRow.Add("prcunt", "");
            dataRow.Add("spec", "");
            dataRow.Add("pacspec", "");
            dataRow.Add("memo", "");
            JObject json_data = new JObject();
            // The record sits under a "data" key, then goes to setCenterInpar with service code
            // "3301", and the result is sent through invokeCenterService under the same code.
            json_data.Add("data", dataRow);

            InvokeHelper invoker = new InvokeHelper();// 创建接口辅助工具对象
                                                      //中心服务器调用
            JObject rtnData = invoker.invokeCenterService("3301", JsonHelper.setCenterInpar("3301", json_data));
            //分析中心服务器返回值
            if (JsonHelper.parseCenterRtnValue(rtnData, out rtnMsg) != 0)
            {
                // parseCenterRtnValue fills rtnMsg, and a nonzero result shows that message and
                // stops. A zero result falls through to the success message.
                MessageBox.Show("目录对照关系上传失败：" + rtnMsg);
                return;
            }
            MessageBox.Show("目录对照关系上传成功！");
        }
        /// <summary>
        /// 撤销单个目录对照关系
        /// </summary>
        private void SingleCancelUpload()
        {
            if (dgvHISDirectory.CurrentRow is null)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            if (!rbMaped.Checked)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            //返回信息
            string rtnMsg = "";

            string list_type = "";
            DataTable dt = (DataTable)dgvHISDirectory.DataSource;
            // Looks up the current row's own DataRow, as in SingleUpload, so the index still
            // matches after sorting.
            int selectedRowIndex = dt.Rows.IndexOf(((DataRowView)dgvHISDirectory.CurrentRow.DataBoundItem).Row);//所选中的rowIndex
            string insuCode = dt.Rows[selectedRowIndex]["InsuCode"].ToString();
            // The withdrawal identifies the local item by HisCode, while the upload used itemCode.
            string hisCode = dt.Rows[selectedRowIndex]["HisCode"].ToString();
            int direct_type_row_index = this.rbgDirecType_C.SelectedIndex + 1;//所选中的目录对照资料类型rowIndex
            if (direct_type_row_index == 1)
            {
                list_type = "101";//药品字典类型
            }
            else if (direct_type_row_index == 2)
            {
                list_type = "201";//诊疗字典类型
            }
            else if (direct_type_row_index == 3)
            {
                list_type = "301";//材料字典类型
            }
            JObject dataRow = new JObject();
            // Only four fields are sent: the hospital number from Variables.Global.inf.hospitalNO,
            // the local id, the list type and the insurance code.
            dataRow.Add("fixmedins_code", Variables.Global.inf.hospitalNO);
            dataRow.Add("fixmedins_hilist_id", hisCode);
            dataRow.Add("list_type", list_type);
            dataRow.Add("med_list_codg", insuCode);
            JObject jsonData = new JObject();
            jsonData.Add("data", dataRow);
            InvokeHelper invoker = new InvokeHelper();
            //中心服务器调用
            JObject rtnData = invoker.invokeCenterService("3302", JsonHelper.setCenterInpar("3302", jsonData));
            //分析中心服务器返回值
            if (JsonHelper.parseCenterRtnValue(rtnData, out rtnMsg) != 0)
            {
                MessageBox.Show("目录对照撤销失败：" + rtnMsg);
                return;
            }
            MessageBox.Show("目录对照撤销成功！");
        }
        /// <summary>
        /// 目录对照关系批量上传
        /// </summary>
        private void AllUpLoad()
        {
            // A current row is required even though the loop below sends every row in the table.
            if (dgvHISDirectory.CurrentRow is null)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            if (!rbMaped.Checked)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            //返回信息
            string rtnMsg = "";
            string list_type = "";
            string rtnMsgTmp = "";
            bool b_flag = true;
            JObject dynamicJson = new JObject();
            string begndate = DateTime.Now.ToString("yyyy-MM-dd");

            //批量处理
            int direct_type_row_index = this.rbgDirecType_C.SelectedIndex + 1;//所选中的目录对照资料类型rowIndex
            if (direct_type_row_index == 1)
            {
                list_type = "101";//药品字典类型
            }
            else if (direct_type_row_index == 2)
            {
                list_type = "201";//诊疗字典类型
            }
            else if (direct_type_row_index == 3)
            {
                list_type = "301";//材料字典类型
            }
            DataTable dt = (DataTable)dgvHISDirectory.DataSource;

            // One request per DataTable row, in table order rather than grid display order. A
            // failed row does not stop the loop.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string code = dt.Rows[i]["InsuCode"].ToString();
                string name = dt.Rows[i]["InsuName"].ToString();
                string id = dt.Rows[i]["itemCode"].ToString();
                string desc = dt.Rows[i]["itemDesc"].ToString();
                JObject dataRow = new JObject();
                dataRow.Add("fixmedins_hilist_id", id);
                dataRow.Add("fixmedins_hilist_name", desc);
                dataRow.Add("list_type", list_type);
                dataRow.Add("med_list_codg", code);   //医保药品目录编码
                dataRow.Add("begndate", begndate);
                dataRow.Add("enddate", "");
                dataRow.Add("aprvno", "");
                dataRow.Add("dosform", "");
                dataRow.Add("exct_cont", "");
                dataRow.Add("item_cont", "");
                dataRow.Add("prcunt", "");
                dataRow.Add("spec", "");
                dataRow.Add("pacspec", "");
                dataRow.Add("memo", "");
                JObject json_data = new JObject();
                json_data.Add("data", dataRow);

                InvokeHelper invoker = new InvokeHelper();// 创建接口辅助工具对象
                                                          //中心服务器调用
                JObject rtnData = invoker.invokeCenterService("3301", JsonHelper.setCenterInpar("3301", json_data));
                //分析中心服务器返回值
                if (JsonHelper.parseCenterRtnValue(rtnData, out rtnMsg) != 0)
                {
                    // Marks that at least one row failed, so the final dialog lists the collected
                    // failures.
                    b_flag = false;
                    // Each failure appends "<request JSON：message>"; for example, two failed rows
                    // produce two bracketed segments in one string.
                    rtnMsgTmp = rtnMsgTmp + "<" + json_data.ToString() + "：" + rtnMsg + ">";
                }
            }
            if (b_flag == false)
            {
                MessageBox.Show("全部目录对照关系上传成功，部分上传异常：" + rtnMsgTmp);
                return;
            }
            MessageBox.Show("全部目录对照关系上传成功！");
        }
        /// <summary>
        /// 撤销全部目录对照
        /// </summary>
        private void AllCancelUpload()
        {
            if (dgvHISDirectory.CurrentRow is null)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            if (!rbMaped.Checked)
            {
                MessageBox.Show("请查询HIS目录对照关系");
                return;
            }
            //返回信息
            string rtnMsg = "";

            string list_type = "";
            string rtnMsgTmp = "";
            bool b_flag = true;
            string begndate = DateTime.Now.ToString("yyyy-MM-dd");

            int direct_type_row_index = this.rbgDirecType_C.SelectedIndex + 1;//所选中的目录对照资料类型rowIndex
            if (direct_type_row_index == 1)
            {
                list_type = "101";//药品字典类型
            }
            else if (direct_type_row_index == 2)
            {
                list_type = "201";//诊疗字典类型
            }
            else if (direct_type_row_index == 3)
            {
                list_type = "301";//材料字典类型
            }
            DataTable dt = (DataTable)dgvHISDirectory.DataSource;
            // Same per-row pattern as the batch upload, but with service code "3302" and the four
            // withdrawal fields.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string insuCode = dt.Rows[i]["InsuCode"].ToString();
                string hisCode = dt.Rows[i]["HisCode"].ToString();
                JObject dataRow = new JObject();
                dataRow.Add("fixmedins_code", Variables.Global.inf.hospitalNO);
                dataRow.Add("fixmedins_hilist_id", hisCode);
                dataRow.Add("list_type", list_type);
                dataRow.Add("med_list_codg", insuCode);
                JObject jsonData = new JObject();
                jsonData.Add("data", dataRow);
                InvokeHelper invoker = new InvokeHelper();
                //中心服务器调用
                JObject rtnData = invoker.invokeCenterService("3302", JsonHelper.setCenterInpar("3302", jsonData));
                //分析中心服务器返回值
                if (JsonHelper.parseCenterRtnValue(rtnData, out rtnMsg) != 0)
                {
                    b_flag = false;
                    // Failures are collected the same way as in the batch upload, with the
                    // withdrawal request's JSON in each segment.
                    rtnMsgTmp = rtnMsgTmp + "<" + jsonData.ToString() + "：" + rtnMsg + ">";
                }
            }
            if (b_flag == false)
            {
                MessageBox.Show("全部撤销目录对照关系上传成功，部分撤销异常：" + rtnMsgTmp);
                return;
            }
            MessageBox.Show("全部撤销目录对照关系上传成功！");
        }
        #region 目录对照右键菜单目录对照关系上传、撤销目录对照关系

        private void ToolStripMenuItem_Upload_Click(object sender, EventArgs e)
        {
            SingleUpload();
        }

        private void ToolStripMenuItem_CancelUpload_Click(object sender, EventArgs e)
        {
            SingleCancelUpload();
        }

        #endregion

        #region 目录类型值改变
        /// <summary>
        /// Switching catalog type clears both query panels. The HIS side returns to "all" and the
        /// center grid is unbound, then the HIS query runs again by calling its click handler
        /// directly with a null sender.
        /// </summary>
        private void rbgDirecType_C_ValueChanged(object sender, int index, string text)
        {
            //目录信息查询
            this.tbHISDirectoryFilter.Text = "";
            this.uiTextBox1.Text = "";
            this.rbAll.Checked = true;
            this.rbMaped.Checked = false;
            this.rbNoMaped.Checked = false;

            // 目录对照查询
            this.tbCenterDirectoryFilter.Text = "";
            this.tbInsuCode.Text = "";
            this.tbApprovalNO.Text = "";
            dgvCenterDirectory.DataSource = null;

            this.btnQueryHISDirectory_Click(null, new EventArgs());

        }
        #endregion

        #region DataGridView序号绑定

        /// <summary>
        /// Has an empty body; switching to the "not mapped" filter does nothing until a query is
        /// run.
        /// </summary>
        private void rbNoMaped_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void dgvHISDirectory_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Writes each row's 1-based position into its header, so index 0 shows "1". It runs on
            // every row state change, so the numbers follow the rows' current positions.
            e.Row.HeaderCell.Value = string.Format("{0}", e.Row.Index + 1);
        }

        private void dgvCenterDirectory_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Numbers the center catalog grid's rows the same 1-based way.
            e.Row.HeaderCell.Value = string.Format("{0}", e.Row.Index + 1);
        }
        #endregion

        #region 导出Excel文件
        private void btnExport_Click(object sender, EventArgs e)
        {
            string rtnMsg;
            // Runs queryHISDirectory with arguments 1 and 1000 before exporting. A nonzero result
            // shows rtnMsg and stops; otherwise dtExport is what gets written.
            if (queryHISDirectory(1, 1000, out rtnMsg) != 0)
            {
                MessageBox.Show(rtnMsg);
                return;
            }
            // When dtExport has no rows, nothing is written and no message is shown.
            if (dtExport.Rows.Count > 0)
            {
                string type = string.Empty;
                string isMaped = "";
                // The type label follows the same index order as list_type (0, 1, 2); any other
                // index leaves the label empty.
                switch (this.rbgDirecType_C.SelectedIndex)
                {
                    case 0:
                        type = "药品";
                        break;

                    case 1:
                        type = "诊疗";
                        break;

                    case 2:
                        type = "材料";
                        break;

                    default:
                        break;
                }
                // The mapping-status label follows whichever HIS filter radio button is checked.
                if (rbAll.Checked)
                    isMaped = "全部";
                else if (rbMaped.Checked)
                    isMaped = "已对照";
                else if (rbNoMaped.Checked)
                    isMaped = "未对照";

                string nowDate = DateTime.Now.ToString("yyyy-MM-dd");

                // The file name joins the date, type and status. For example, index 0 with
                // "mapped" checked gives "<yyyy-MM-dd>(药品)医保目录已对照信息.xls" in the root of drive D.
                var file_path = @"D:\" + nowDate + "(" + type + ")医保目录" + isMaped + "信息.xls";
                var save_path = ExportToExcel.DataTabletoExcel(dtExport, file_path);
                // DataTabletoExcel returns the saved path, and an empty string means failure. On
                // success, Process.Start opens the file with whatever program the system
                // associates with it.
                if (save_path != "")
                {
                    MessageBox.Show("导出成功,文件保存路径：【" + save_path + "】");
                    //打开
                    Process.Start(save_path);
                }
                else
                {
                    MessageBox.Show("导出失败!");
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // When disposing, releases the designer's components container if one was created,
            // then lets the base Form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
