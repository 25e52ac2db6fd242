/*
 * Lets the user browse insurance reference directories page by page, download a directory or
 * dictionary from the center and import it into IRIS, and list HIS directory items with their
 * mapping status. Both tabs share queryInsuDirectory, which reads tabControl1.SelectedIndex to
 * pick its filter boxes, grid and pager, and queryHISInsuDirectory chooses the service code and
 * sets the headers afterwards. A download calls the center transaction for the selected type,
 * fetches the result file through transaction 9102, extracts it and imports the first extracted
 * file with uiProcessBar1 showing progress. The dictionary type, index 8, goes through transaction
 * 1901 and imports the returned list directly.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DordaVik.Business;
using DordaVik.Variables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Helper;
using DordaVik.FormSetter;
using Sunny.UI;

namespace DordaVik.Forms
{
    /// <summary>
    /// 字典下载维护界面
    /// </summary>
    public partial class BasicData : Form
    {
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private UIPagination pgDownload;
        private UIProcessBar uiProcessBar1;
        private UIRadioButtonGroup rbgDirecType;
        private UIButton btnQuery;
        private UIButton btnDownload;
        private UIGroupBox uiGroupBox1;
        private UITextBox tbVer;
        private UIDataGridView dgvDirectoy;
        private System.Windows.Forms.Panel panel7;
        private UIContextMenuStrip cmsMapping;
        private System.Windows.Forms.ToolStripMenuItem tsmiMapping;
        private System.Windows.Forms.ToolStripMenuItem tsmiCancleMapping;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private UISplitContainer uiSplitContainer1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel5;
        private UIButton btnQueryHISDirectory;
        private UITextBox tbHISDirectoryFilter;
        private UIPagination pgHISDirect;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        private UIButton btnQueryCenterDirectory;
        private UITextBox tbCenterDirectoryFilter;
        private UIPagination pgCenterDirect;
        private UIGroupBox uiGroupBox2;
        private UITextBox tbDircetoryName;
        private UITextBox tbDirectoryCode;
        private UIRadioButton rbAutoDown;
        private UIRadioButton rbSingleDown;
        private UIPanel uiPanel3;
        private UIRadioButtonGroup rbgDirecType_C;
        private UIRadioButton rbAll;
        private UIRadioButton rbNoMaped;
        private UIRadioButton rbMaped;
        private UIDataGridView dgvCenterDirectory;
        private UIDataGridView dgvHISDirectory;
        private System.Windows.Forms.ToolStripMenuItem 测试ToolStripMenuItem;
        private UITextBox tbInsuCode;
        private UIGroupBox uiGroupBox5;
        private UITextBox tbDicType;
        private UITextBox tbDicDate;
        private UIButton btAddDir;
        private UIContextMenuStrip cmsUpdateAuxInfo;
        private System.Windows.Forms.ToolStripMenuItem tsmiSingleUpdateAuxInfo;
        private System.Windows.Forms.ToolStripMenuItem tsmiUpdateAllAuxInfo;
        private UIButton btEditDir;
        private UITextBox tbApprovalNO;
        private UITextBox uiTextBox1;
        private UIContextMenuStrip cmsUpdateInsuDir;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;

        /// <summary>
        /// IRIS平台业务类
        /// </summary>
        private CenterBusiness cBus = new CenterBusiness();
        /// <summary>
        /// HIS主功能业务类
        /// </summary>
        private HisMainBusiness hBus = new HisMainBusiness();
        /// <summary>
        /// HIS-IRIS操作业务类
        /// </summary>
        private HisIrisServices hIS = new HisIrisServices();

        /// <summary>
        /// Used only by queryInsuDirectory for the paged reference-directory lookup.
        /// </summary>
        MIIrisServices mIS = new MIIrisServices();

        /// <summary>
        /// Sends the center transactions and the file download used by btnDownload_Click and
        /// downloadDictionary.
        /// </summary>
        private InvokeHelper invoker = new InvokeHelper();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BasicData()
        {
            // Must run first, because every following line touches controls that
            // InitializeComponent creates.
            InitializeComponent();
            // Set before the handlers are attached at 112, so this first selection runs no query.
            rbgDirecType.SelectedIndex = 0;
            rbgDirecType_C.SelectedIndex = 0;
            rbSingleDown.Checked = true;

            this.rbgDirecType.ValueChanged += rbgDirecType_ValueChanged;
            this.pgDownload.PageChanged += new UIPagination.OnPageChangeEventHandler(this.pgDownload_PageChanged);
            this.pgCenterDirect.PageChanged += new UIPagination.OnPageChangeEventHandler(this.pgCenterDirect_PageChanged);

            // The handler is attached by now, so if the group raises ValueChanged for this change,
            // the form opens with page 1 of the dictionary type (index 8) already queried.
            rbgDirecType.SelectedIndex = 8;

            // All maps to mapFlag 0 in queryHISDirectory; Mapped gives 1 and Not mapped gives 2.
            rbAll.Checked = true;
        }

        /// <summary>
        /// 查询参考目录
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="directoryType"></param>
        /// <param name="interfaceDr"></param>
        /// <param name="code"></param>
        private void queryInsuDirectory(int currentPage, int pageSize, int directoryType, int interfaceDr,string code)
        {
            // Any exception is caught and shown in a message box. This includes a response with a
            // missing key, where indexing the JObject yields null and ToString then throws.
            try
            {
                string directoryCode = "";
                string directoryName = "";
                string approvalNO = "";

                UIDataGridView dataGridView;
                UIPagination pagination;

                // Tab 0 filters by code and name only and sends an empty approval number. The
                // other tab reads the center filter, the insurance code box and the approval
                // number box.
                if (tabControl1.SelectedIndex == 0)
                {
                    directoryCode = this.tbDirectoryCode.Text;
                    directoryName = this.tbDircetoryName.Text;
                    approvalNO = "";
                    dataGridView = this.dgvDirectoy;
                    pagination = this.pgDownload;
                }
                else
                {
                    directoryName = tbCenterDirectoryFilter.Text;
                    directoryCode = tbInsuCode.Text;
                    dataGridView = this.dgvCenterDirectory;
                    approvalNO = tbApprovalNO.Text;
                    pagination = this.pgCenterDirect;
                }
                // directoryDr carries the interface id that every caller passes in from
                // Global.inf.interfaceDr.
                JObject reqObj = new JObject()
                {
                    {"currentPage",currentPage},
                    {"pageSize",pageSize},
                    {"serviceCode",code},
                    {"directoryType",directoryType},
                    {"directoryCode",directoryCode },
                    {"directoryName",directoryName },
                    {"approvalNO",approvalNO },
                    { "directoryDr",interfaceDr }//提供接口时反馈
                };
                        
                // The response is expected to hold errorCode, errorMessage, result.rows and
                // result.total. Checks run in that order, and the first failing check shows a
                // message and returns.
                JObject resObj = mIS.getMIDirectoryByPagination(reqObj);

                //iris调用错误
                if (resObj["errorCode"].ToString() != "0")
                {
                    MessageBox.Show("IRIS数据返回错误:" + resObj["errorMessage"].ToString());
                    return;
                }
                // When rows is absent, the grid and pager keep whatever the previous query left in
                // them.
                if (resObj["result"]["rows"] == null)
                {
                    MessageBox.Show("该节点不存在");
                    return;
                }
                //无数据
                if (resObj["result"]["total"].ToString() == "0")
                {
                    MessageBox.Show("未查询到数据");
                    // Clearing the source and the count stops the previous query's rows and pages
                    // from staying on screen after an empty result.
                    dataGridView.DataSource = null;
                    pagination.TotalCount = 0;
                    return;
                }

                // Json.NET builds the table's columns from the row objects' property names, so the
                // grid columns follow whatever fields the service returns.
                DataTable dt = (DataTable)resObj["result"]["rows"].ToObject(typeof(DataTable));
                int total = int.Parse(resObj["result"]["total"].ToString());

                // The pager works out its page count from these two values. For example, a total
                // of 45 with a page size of 20 gives 3 pages.
                pagination.TotalCount = total;
                pagination.PageSize = pageSize;
                dataGridView.DataSource = dt;
                // Columns exist only after DataSource is assigned, so this line must follow the
                // binding.
                dataGridView.Columns[0].ReadOnly = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("查询异常：" + ex.Message);
            }


        }

        /// <summary>
        /// 按目录类别设置表头
        /// </summary>
        /// <param name="directoryType"></param>
        /// <param name="dgv"></param>
        private void setHeaderTxt(int directoryType, UIDataGridView dgv)
        {
            // Types 3 to 7 all share the diagnosis headers and 8 uses the dictionary headers. Any
            // other value leaves the headers as they are.
            GridViewSetter gridViewSetter = new GridViewSetter();
            switch (directoryType)
            {
                case 0:
                    gridViewSetter.SetHeaderTextOfDrug(dgv);
                    break;
                case 1:
                    gridViewSetter.SetHeaderTextOfMedicalService(dgv);
                    break;
                case 2:
                    gridViewSetter.SetHeaderTextOfMaterials(dgv);
                    break;
                case 3:
                    gridViewSetter.SetHeaderTextOfDiagnose(dgv);
                    break;
                case 4:
                    gridViewSetter.SetHeaderTextOfDiagnose(dgv);
                    break;
                case 5:
                    gridViewSetter.SetHeaderTextOfDiagnose(dgv);
                    break;
                case 6:
                    gridViewSetter.SetHeaderTextOfDiagnose(dgv);
                    break;
                case 7:
                    gridViewSetter.SetHeaderTextOfDiagnose(dgv);
                    break;
                case 8:
                    gridViewSetter.SetHeaderTextOfDictionary(dgv);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 查询HIS参考目录
        /// </summary>
        /// <param name="directoryType"></param>
        /// <param name="pageIndex"></param>
        /// <param name="count"></param>
        /// <param name="dgv"></param>
        private void queryHISInsuDirectory(int directoryType, int pageIndex, int count, UIDataGridView dgv,int interfaceDr)
        {
            //默认中心字典
            string code = "09010042";

            //字典选择
            if (tabControl1.SelectedIndex == 0)
            {
                // The default code 09010042 is replaced by 09010043 only on tab 0 with index 8
                // selected. The second tab always sends 09010042, even when its own group is at
                // index 8.
                if (rbgDirecType.SelectedIndex == 8)
                {
                    //HIS字典
                    code = "09010043";
                }
            }
            // The radio index is 0-based but the service type is 1-based, so index 8 is sent as 9.
            // setHeaderTxt keeps the 0-based index and runs even if the query returned early.
            queryInsuDirectory(pageIndex, count, directoryType + 1, interfaceDr, code);
            setHeaderTxt(directoryType, dgv);
        }

        /// <summary>
        /// 目录类别对应的下载交易号：0 西药中药 1 医疗服务 2 医用耗材 3 疾病诊断 4 手术操作 5 门诊慢特病 6 按病种付费 7 日间手术 8 字典
        /// </summary>
        private static readonly string[] downloadFunNO = { "1301", "1305", "1306", "1307", "1308", "1309", "1310", "1311", "1901" };

        /// <summary>
        /// HIS目录对照查询结果，导出 Excel 用
        /// </summary>
        private DataTable dtExport = new DataTable();

        /// <summary>
        /// A type change always reloads from page 1 with the download pager's current page size.
        /// </summary>
        private void rbgDirecType_ValueChanged(object sender, int index, string text)
        {
            queryHISInsuDirectory(index, 1, pgDownload.PageSize, dgvDirectoy, Global.inf.interfaceDr);
        }

        /// <summary>
        /// Paging keeps the current type and passes the pager's page number and size through.
        /// </summary>
        private void pgDownload_PageChanged(object sender, int pageIndex, int count)
        {
            queryHISInsuDirectory(rbgDirecType.SelectedIndex, pageIndex, count, dgvDirectoy, Global.inf.interfaceDr);
        }

        /// <summary>
        /// The center tab pages with its own type group, grid and pager.
        /// </summary>
        private void pgCenterDirect_PageChanged(object sender, int pageIndex, int count)
        {
            queryHISInsuDirectory(rbgDirecType_C.SelectedIndex, pageIndex, count, dgvCenterDirectory, Global.inf.interfaceDr);
        }

        /// <summary>
        /// Query restarts at page 1 so that new filter text is not applied to a later page.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            queryHISInsuDirectory(rbgDirecType.SelectedIndex, 1, pgDownload.PageSize, dgvDirectoy, Global.inf.interfaceDr);
        }

        /// <summary>
        /// Same as btnQuery_Click, but for the center tab's group, grid and pager.
        /// </summary>
        private void btnQueryCenterDirectory_Click(object sender, EventArgs e)
        {
            queryHISInsuDirectory(rbgDirecType_C.SelectedIndex, 1, pgCenterDirect.PageSize, dgvCenterDirectory, Global.inf.interfaceDr);
        }

        /// <summary>
        /// 从中心下载所选类别的目录（自 tbVer 版本起）并导入 IRIS；字典类别按 tbDicType 下载
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            string rtnMsg;
            // The same index picks the transaction number from downloadFunNO and, plus one, the
            // import type.
            int type = rbgDirecType.SelectedIndex;
            // The dictionary type is sent to downloadDictionary before the array lookup, because
            // it needs a type and date instead of a version.
            if (type == 8)
            {
                downloadDictionary();
                return;
            }
            string funNO = downloadFunNO[type];
            JObject data = new JObject();
            // ver tells the center which version to download from.
            data.Add("ver", tbVer.Text);
            JObject input = new JObject();
            input.Add("data", data);
            // Only a zero result from parseCenterRtnValue continues; any other value shows rtnMsg
            // and stops.
            JObject rtnData = invoker.invokeCenterService(funNO, JsonHelper.setCenterInpar(funNO, input));
            if (JsonHelper.parseCenterRtnValue(rtnData, out rtnMsg) != 0)
            {
                MessageBox.Show("目录下载失败：" + rtnMsg);
                return;
            }

            // The file query number and filename from the first response, together with the
            // hospital code, identify the file requested through 9102.
            JObject fsDownloadIn = new JObject();
            fsDownloadIn.Add("file_qury_no", JsonHelper.getDestValue(rtnData, "output.file_qury_no"));
            fsDownloadIn.Add("filename", JsonHelper.getDestValue(rtnData, "output.filename"));
            fsDownloadIn.Add("fixmedins_code", Global.inf.hospitalNO);
            JObject fileInput = new JObject();
            fileInput.Add("fsDownloadIn", fsDownloadIn);
            // The file download result is checked with the IRIS parser, and the local path of the
            // saved archive is read from filePath.
            JObject fileRtn = invoker.DownloadCenterFile(JsonHelper.setCenterInpar("9102", fileInput).ToString());
            if (JsonHelper.parseIrisRtnValue(fileRtn, out rtnMsg) != 0)
            {
                MessageBox.Show("目录文件下载失败：" + rtnMsg);
                return;
            }

            string zipPath = fileRtn["filePath"].ToString();
            // The extraction folder is the archive path without its extension, e.g. C:\dl\abc.zip
            // becomes C:\dl\abc.
            string txtDir = zipPath.Substring(0, zipPath.LastIndexOf('.'));
            if (tools.ExtractFile(zipPath, txtDir, out rtnMsg) != 0)
            {
                MessageBox.Show("目录文件解压失败：" + rtnMsg);
                return;
            }
            DataImoport dataImport = new DataImoport();
            // Only the first file found in the extraction folder is imported, tagged with the
            // 1-based directory type used by the queries.
            JObject importRtn = dataImport.importDataToIrisByTxt(Directory.GetFiles(txtDir)[0], 100, type + 1, uiProcessBar1);
            if (JsonHelper.parseIrisRtnValue(importRtn, out rtnMsg) != 0)
            {
                MessageBox.Show("目录导入失败：" + rtnMsg);
                return;
            }
            // The count shown comes from the center's data_cnt, not from the number of rows
            // imported.
            MessageBox.Show("目录下载成功，共" + JsonHelper.getDestValue(rtnData, "output.data_cnt") + "条");
        }

        /// <summary>
        /// 下载一类字典（1901）并导入 IRIS
        /// </summary>
        private void downloadDictionary()
        {
            string rtnMsg;
            JObject data = new JObject();
            // The dictionary type is typed in by hand in tbDicType, and the same text is passed
            // again to importDictionary.
            data.Add("type", tbDicType.Text);
            data.Add("parentValue", "");
            data.Add("admdvs", "");
            // The date comes straight from tbDicDate as text, with no parsing or checking here.
            data.Add("date", tbDicDate.Text);
            data.Add("valiFlag", "1");
            JObject input = new JObject();
            input.Add("data", data);
            JObject rtnData = invoker.invokeCenterService("1901", JsonHelper.setCenterInpar("1901", input));
            if (JsonHelper.parseCenterRtnValue(rtnData, out rtnMsg) != 0)
            {
                MessageBox.Show("字典下载失败：" + rtnMsg);
                return;
            }
            // Every returned entry is imported in one call; the success message reports
            // list.Count.
            JArray list = (JArray)rtnData["output"]["list"];
            DataImoport dataImport = new DataImoport();
            JObject importRtn = dataImport.importDictionary(uiProcessBar1, list, tbDicType.Text);
            if (JsonHelper.parseIrisRtnValue(importRtn, out rtnMsg) != 0)
            {
                MessageBox.Show("字典导入失败：" + rtnMsg);
                return;
            }
            MessageBox.Show("字典下载成功，共" + list.Count + "条");
        }

        private void btnQueryHISDirectory_Click(object sender, EventArgs e)
        {
            // Reuses the page handler with page 1 and the pager's current size.
            pgHISDirect_PageChanged(sender, 1, pgHISDirect.PageSize);
        }

        private void pgHISDirect_PageChanged(object sender, int pageIndex, int count)
        {
            string rtnMsg;
            // Only the message is shown on failure; the grid keeps its previous rows.
            if (queryHISDirectory(pageIndex, count, out rtnMsg) != 0)
            {
                MessageBox.Show(rtnMsg);
            }
        }

        /// <summary>
        /// 分页查询 HIS 目录及其医保对照（全部 / 已对照 / 未对照），结果同时存入 dtExport
        /// </summary>
        private int queryHISDirectory(int currentPage, int pageSize, out string rtnMsg)
        {
            // The type is the center tab's index plus one. mapFlag is 1 for mapped, 2 for not
            // mapped and 0 otherwise.
            JObject reqObj = new JObject()
            {
                {"currentPage", currentPage},
                {"pageSize", pageSize},
                {"directoryType", rbgDirecType_C.SelectedIndex + 1},
                {"mapFlag", rbMaped.Checked ? 1 : rbNoMaped.Checked ? 2 : 0},
                {"hisFilter", tbHISDirectoryFilter.Text},
                {"insuFilter", uiTextBox1.Text}
            };
            // Unlike queryInsuDirectory, this path has no try block, so an exception from the call
            // or the parsing reaches the event handler.
            JObject resObj = hIS.getHisDirectoryByPagination(reqObj);
            if (JsonHelper.parseIrisRtnValue(resObj, out rtnMsg) != 0)
            {
                rtnMsg = "IRIS数据返回错误:" + rtnMsg;
                return -1;
            }
            // dtExport is replaced on every call, so it holds only the page currently shown.
            dtExport = resObj["result"]["rows"].ToObject<DataTable>();
            // The total and size drive the HIS pager's page count, as in queryInsuDirectory.
            pgHISDirect.TotalCount = int.Parse(resObj["result"]["total"].ToString());
            pgHISDirect.PageSize = pageSize;
            dgvHISDirectory.DataSource = dtExport;
            // Returns 0 on success, or -1 with rtnMsg prefixed for display.
            return 0;
        }
    }
}
