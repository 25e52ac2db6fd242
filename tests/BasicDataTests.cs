/*
 * Drives the BasicData form through its catalogue, dictionary, mapping and export features. Each
 * test seeds rows through MIIrisServices or InsertCatalogue, finds controls by name with UI.Get
 * and runs private handlers with UI.Call. It then checks the DataTable behind a grid, the returned
 * message texts or rows read back with UI.Iris SQL. MappedDrugs gives several tests the same
 * start: the second tab queried for mapped items, so their row order and current row come from
 * that query. Tests that change Global.insuConfig or Global.inf put the old value back in a
 * finally block, so a failed assertion cannot leave a bad setting for later tests.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Common;
using DordaVik.Forms;
using DordaVik.Helper;
using DordaVik.Variables;
using Sunny.UI;
using Xunit;

namespace DordaVik.Tests
{
    /// <summary>
    /// xUnit runs the classes of one named collection one after another, so these tests never
    /// overlap with the other "UI" classes while they change Global settings and shared tables.
    /// </summary>
    [Collection("UI")]
    public class BasicDataTests
    {
        /// <summary>
        /// Each argument is "Code|Name|ApprovalNO" and c[2] is always read, so both bars are needed
        /// even with no approval number: "T2A01|测试诊断甲|" splits into three parts with the last one
        /// empty, while "T2A01|测试诊断甲" throws IndexOutOfRangeException. All rows go in one
        /// invokeIris call, with Ver fixed at "1" and the given directory type.
        /// </summary>
        private static void InsertCatalogue(int type, params string[] codeNameApproval)
        {
            var rows = new JArray(codeNameApproval.Select(c => c.Split('|')).Select(c => new JObject
                { { "DirectoryType", type }, { "Code", c[0] }, { "Name", c[1] }, { "ApprovalNO", c[2] }, { "Ver", "1" } }));
            MIIrisServices.invokeIris("09010035", rows, "测试插入目录");
        }

        /// <summary>
        /// The cast throws InvalidCastException if the form binds the grid to anything other than a
        /// DataTable, such as a DataView.
        /// </summary>
        private static DataTable Grid(BasicData form, string name)
        {
            return (DataTable)((DataGridView)UI.Get(form, name)).DataSource;
        }

        /// <summary>
        /// Opens the mapping tab, chooses the mapped filter and queries; Assert.Empty makes any
        /// message from that query fail the calling test here, before its own steps run.
        /// </summary>
        private static BasicData MappedDrugs()
        {
            var form = UI.New<BasicData>();
            ((TabControl)UI.Get(form, "tabControl1")).SelectedIndex = 1;
            ((RadioButton)UI.Get(form, "rbMaped")).Checked = true;
            Assert.Empty(UI.Call(form, "btnQueryHISDirectory_Click"));
            return form;
        }

        [Fact]
        public void OpensOnDictionaryTypeWithItsFirstPage()
        {
            // The header insert returns the new header's key at data.HBDictionaryDr, and the
            // detail row carries that key so J1 belongs to test_dic.
            var header = new MIIrisServices().insertDictionary(new JObject { { "InsuCode", "test_dic" } });
            string dr = JsonHelper.getDestValue(header, "data.HBDictionaryDr");
            new MIIrisServices().insertDictionaryDataDetail(new JArray(new JObject { { "HBDictionaryDr", dr }, { "Code", "J1" }, { "Descripts", "第一类" } }));
            var form = UI.New<BasicData>();
            // The form opens with index 8 of the type group selected, and the Code column header
            // shows dictionary wording, so the grid columns are relabelled for that type.
            Assert.Equal(8, ((UIRadioButtonGroup)UI.Get(form, "rbgDirecType")).SelectedIndex);
            Assert.Contains(Grid(form, "dgvDirectoy").Rows.Cast<DataRow>(), r => r["Code"].ToString() == "J1");
            Assert.Equal("字典值", ((DataGridView)UI.Get(form, "dgvDirectoy")).Columns["Code"].HeaderText);
        }

        [Fact]
        public void QueriesDownloadedCatalogueByCodeAndNameWithPages()
        {
            // Three rows of type 4, of which only T2A01 and T2A02 match the code text "T2A"; of
            // those two, only T2A02 has "乙" in its name.
            InsertCatalogue(4, "T2A01|测试诊断甲|", "T2A02|测试诊断乙|", "T2B01|测试诊断甲|");
            var form = UI.New<BasicData>();
            // In the stub group, setting SelectedIndex raises ValueChanged, so the form's
            // type-change handler runs here, wrapped in UI.Messages.
            UI.Messages(() => ((UIRadioButtonGroup)UI.Get(form, "rbgDirecType")).SelectedIndex = 3);
            ((TextBox)UI.Get(form, "tbDirectoryCode")).Text = "T2A";
            Assert.Empty(UI.Call(form, "btnQuery_Click"));
            Assert.Equal(2, Grid(form, "dgvDirectoy").Rows.Count);
            ((TextBox)UI.Get(form, "tbDircetoryName")).Text = "乙";
            UI.Call(form, "btnQuery_Click");
            Assert.Equal("T2A02", Grid(form, "dgvDirectoy").Rows[0]["Code"]);
            ((TextBox)UI.Get(form, "tbDircetoryName")).Text = "";
            // The arguments follow PageChanged (sender, page, rows per page). Page 2 with one row
            // per page, with the code text "T2A" still set, leaves the second of the two matches,
            // T2A02. TotalCount keeps the full match count of 2.
            UI.Call(form, "pgDownload_PageChanged", null, 2, 1);
            Assert.Equal("T2A02", Grid(form, "dgvDirectoy").Rows.Cast<DataRow>().Single()["Code"]);
            Assert.Equal(2, ((UIPagination)UI.Get(form, "pgDownload")).TotalCount);
        }

        [Fact]
        public void DownloadsDrugCatalogueFromVersionAndImportsIt()
        {
            var form = UI.New<BasicData>();
            UI.Messages(() => ((UIRadioButtonGroup)UI.Get(form, "rbgDirecType")).SelectedIndex = 0);
            // The (long) casts need UI.Iris to give COUNT(*) as a boxed Int64; unboxing any other
            // numeric type throws.
            long before = (long)UI.Iris("SELECT COUNT(*) AS n FROM MI_Directory WHERE DirectoryType=1")[0]["n"];
            ((TextBox)UI.Get(form, "tbVer")).Text = "20240101001";
            // The version in tbVer decides what the download returns. This one adds two drug rows,
            // so the count must rise by exactly 2 and the two highest IDs are the new rows.
            Assert.Equal(new[] { "目录下载成功，共2条" }, UI.Call(form, "btnDownload_Click"));
            var rows = UI.Iris("SELECT Code, Name, ApprovalNO, Ver FROM MI_Directory WHERE DirectoryType=1 ORDER BY ID DESC LIMIT 2");
            Assert.Equal(before + 2, (long)UI.Iris("SELECT COUNT(*) AS n FROM MI_Directory WHERE DirectoryType=1")[0]["n"]);
            // rows[0] has the highest ID, the last row the import wrote.
            Assert.Equal("板蓝根颗粒", rows[0]["Name"].ToString());
            Assert.Equal("国药准字Z20000005", rows[0]["ApprovalNO"].ToString());
            ((TextBox)UI.Get(form, "tbVer")).Text = "20240601002";
            // Another version returns no rows, and the form still reports success with a count of
            // 0 rather than an error.
            Assert.Equal(new[] { "目录下载成功，共0条" }, UI.Call(form, "btnDownload_Click"));
        }

        [Fact]
        public void DownloadsOneDictionaryTypeAndImportsIt()
        {
            var form = UI.New<BasicData>();
            ((TextBox)UI.Get(form, "tbDicType")).Text = "med_type";
            // Only the type typed in tbDicType is downloaded; the join then reads back the three
            // newest detail rows under the med_type header.
            Assert.Equal(new[] { "字典下载成功，共3条" }, UI.Call(form, "btnDownload_Click"));
            var rows = UI.Iris("SELECT d.Code, d.Descripts FROM HB_DictionaryData d JOIN HB_Dictionary h ON h.ID=d.HBDictionaryDr WHERE h.InsuCode='med_type' ORDER BY d.ID DESC LIMIT 3");
            Assert.Equal("门诊慢特病", rows[0]["Descripts"].ToString());
        }

        [Fact]
        public void QueriesCentreCatalogueByNameCodeApprovalNumberWithPages()
        {
            // The approval text "T5注准" matches all three rows of type 3, and the name text "测试"
            // drops T5C03, leaving two.
            InsertCatalogue(3, "T5C01|测试耗材|T5注准01", "T5C02|测试耗材|T5注准02", "T5C03|其他耗材|T5注准03");
            var form = UI.New<BasicData>();
            ((TabControl)UI.Get(form, "tabControl1")).SelectedIndex = 1;
            UI.Messages(() => ((UIRadioButtonGroup)UI.Get(form, "rbgDirecType_C")).SelectedIndex = 2);
            ((TextBox)UI.Get(form, "tbApprovalNO")).Text = "T5注准";
            ((TextBox)UI.Get(form, "tbCenterDirectoryFilter")).Text = "测试";
            Assert.Empty(UI.Call(form, "btnQueryCenterDirectory_Click"));
            Assert.Equal(2, Grid(form, "dgvCenterDirectory").Rows.Count);
            // The header text shows that the grid columns are relabelled for index 2 of
            // rbgDirecType_C.
            Assert.Equal("耗材代码", ((DataGridView)UI.Get(form, "dgvCenterDirectory")).Columns["Code"].HeaderText);
            ((TextBox)UI.Get(form, "tbInsuCode")).Text = "T5C02";
            UI.Call(form, "btnQueryCenterDirectory_Click");
            Assert.Equal("T5C02", Grid(form, "dgvCenterDirectory").Rows.Cast<DataRow>().Single()["Code"]);
            ((TextBox)UI.Get(form, "tbInsuCode")).Text = "";
            // With the code text cleared, the same two rows match, and page 2 of size 1 holds
            // T5C02, the second of them.
            UI.Call(form, "pgCenterDirect_PageChanged", null, 2, 1);
            Assert.Equal("T5C02", Grid(form, "dgvCenterDirectory").Rows.Cast<DataRow>().Single()["Code"]);
        }

        [Fact]
        public void QueriesHisItemsByMappingFilterAndTextAndTypeChangeResets()
        {
            var form = MappedDrugs();
            // The mapped filter lists Y001 to Y003 in this order, the order the upload and export
            // tests rely on.
            Assert.Equal(new[] { "Y001", "Y002", "Y003" }, Grid(form, "dgvHISDirectory").Rows.Cast<DataRow>().Select(r => r["itemCode"].ToString()));
            ((RadioButton)UI.Get(form, "rbNoMaped")).Checked = true;
            UI.Call(form, "btnQueryHISDirectory_Click");
            Assert.Equal("Y004", Grid(form, "dgvHISDirectory").Rows.Cast<DataRow>().Single()["itemCode"]);
            ((RadioButton)UI.Get(form, "rbAll")).Checked = true;
            ((TextBox)UI.Get(form, "tbHISDirectoryFilter")).Text = "布洛芬";
            // With the all filter plus the text filter, one row matches, and its InsuCode column
            // holds the mapped centre code.
            UI.Call(form, "btnQueryHISDirectory_Click");
            Assert.Equal("XA01AAA002A001010100002", Grid(form, "dgvHISDirectory").Rows.Cast<DataRow>().Single()["InsuCode"]);
            // Changing the centre type clears tbHISDirectoryFilter and queries again, so the grid
            // changes to N001 with no query click.
            UI.Messages(() => ((UIRadioButtonGroup)UI.Get(form, "rbgDirecType_C")).SelectedIndex = 1);
            Assert.Equal("", ((TextBox)UI.Get(form, "tbHISDirectoryFilter")).Text);
            Assert.Equal("N001", Grid(form, "dgvHISDirectory").Rows.Cast<DataRow>().Single()["itemCode"]);
        }

        [Fact]
        public void UploadsAndWithdrawsOneMappingAndShowsCentreRefusal()
        {
            var form = MappedDrugs();
            // Right after MappedDrugs the handler acts on the first row, Y001, as the withdrawal
            // refusal below confirms.
            Assert.Equal(new[] { "目录对照关系上传成功！" }, UI.Call(form, "ToolStripMenuItem_Upload_Click"));
            // Reads begndate and enddate from the newest logged request with infno 3301, the one
            // the upload above logged.
            var dates = UI.Iris("SELECT json_extract(inParam,'$.input.data.begndate') AS b, json_extract(inParam,'$.input.data.enddate') AS e FROM CenterLog WHERE json_extract(inParam,'$.infno')='3301' ORDER BY ID DESC LIMIT 1")[0];
            // begndate must be today and enddate absent or empty. A missing JSON key comes back as
            // DBNull, which concatenates as "", so either way the text is today's date followed by
            // a bare bar.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd") + "|", dates["b"] + "|" + dates["e"]);
            // The first withdrawal of Y001 succeeds and the second is refused. The centre's reply
            // is also kept in CenterLog's outParam for the 3302 request.
            Assert.Equal(new[] { "目录对照撤销成功！" }, UI.Call(form, "ToolStripMenuItem_CancelUpload_Click"));
            Assert.Equal(new[] { "目录对照撤销失败：对照关系不存在:Y001-XA01AAA001A001010100001" }, UI.Call(form, "ToolStripMenuItem_CancelUpload_Click"));
            var log = UI.Iris("SELECT outParam FROM CenterLog WHERE json_extract(inParam,'$.infno')='3302' ORDER BY ID DESC LIMIT 1");
            Assert.Contains("对照关系不存在", log[0]["outParam"].ToString());

            // 按 HIS 编码倒序排序后，第一行是 Y003
            var dgv = (DataGridView)UI.Get(form, "dgvHISDirectory");
            // Sorting the grid view, not its DataTable, changes which row comes first on screen.
            // The handlers then act on Y003, whose centre code the centre rejects, so both upload
            // and withdrawal fail.
            dgv.Sort(dgv.Columns["itemCode"], System.ComponentModel.ListSortDirection.Descending);
            dgv.CurrentCell = dgv.Rows[0].Cells[0];
            Assert.Equal(new[] { "目录对照关系上传失败：医保目录编码不存在:XA99ZZZ999A009999999999" }, UI.Call(form, "ToolStripMenuItem_Upload_Click"));
            Assert.Equal(new[] { "目录对照撤销失败：对照关系不存在:Y003-XA99ZZZ999A009999999999" }, UI.Call(form, "ToolStripMenuItem_CancelUpload_Click"));
        }

        [Fact]
        public void UploadsAndWithdrawsAllMappingsListingFailures()
        {
            var form = MappedDrugs();
            // Single() requires the bulk upload to show exactly one message, in which each failed
            // row is followed by '>'. Y002's centre code being absent from it shows that Y002's
            // mapping went through.
            var up = UI.Call(form, "btnUpShip_Click").Single();
            Assert.StartsWith("全部目录对照关系上传成功，部分上传异常：", up);
            Assert.Contains("医保目录编码不存在:XA99ZZZ999A009999999999>", up);
            Assert.DoesNotContain("XA01AAA002A001010100002", up);
            // The bulk withdrawal likewise reports Y003's missing mapping among its failures.
            var cancel = UI.Call(form, "btnCancelUpShip_Click").Single();
            Assert.StartsWith("全部撤销目录对照关系上传成功，部分撤销异常：", cancel);
            Assert.Contains("对照关系不存在:Y003-XA99ZZZ999A009999999999>", cancel);
            Assert.DoesNotContain("Y002", cancel.Replace("\"Y003\"", ""));
        }

        [Fact]
        public void ExportsHisMappingListToXls()
        {
            Directory.CreateDirectory("D:");
            var form = MappedDrugs();
            // The expected name is today's date as yyyy-MM-dd followed by "(药品)医保目录已对照信息.xls",
            // under D:\.
            string file = @"D:\" + DateTime.Now.ToString("yyyy-MM-dd") + "(药品)医保目录已对照信息.xls";
            // Mono 6.8 的 Process.Start 无法以 xdg-open 打开文档，打开一步抛出 Win32Exception
            var export = typeof(BasicData).GetMethod("btnExport_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // MethodInfo.Invoke wraps the handler's exception in TargetInvocationException, which
            // ThrowsAny accepts because it matches any Exception subtype. The success message is
            // already shown by then, so UI.Messages still returns it.
            var messages = UI.Messages(() => Assert.ThrowsAny<Exception>(() => export.Invoke(form, new object[] { null, EventArgs.Empty })));
            Assert.Equal(new[] { "导出成功,文件保存路径：【" + file + "】" }, messages);
            // Row 0 of the first sheet holds the column names, so cell 1 of row 0 is the itemCode
            // header and row 3 is the third data row, Y003.
            var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(file)).GetSheetAt(0);
            Assert.Equal("itemCode", sheet.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal("Y003", sheet.GetRow(3).GetCell(1).StringCellValue);
        }

        [Fact]
        public void CloseButtonClosesTheWindow()
        {
            var form = UI.New<BasicData>();
            // The form is shown first so the close handler acts on an open window; IsDisposed then
            // shows that closing also released it.
            form.Show();
            UI.Call(form, "uiButton1_Click");
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void IrisErrorIsShown()
        {
            var form = UI.New<BasicData>();
            string auth = Global.insuConfig.authorization;
            // An invalid authorization makes IRIS reject the query, and the form shows IRIS's
            // reason after the "IRIS数据返回错误:" prefix.
            Global.insuConfig.authorization = "wrong";
            try
            {
                Assert.Equal(new[] { "IRIS数据返回错误:Authorization无效" }, UI.Call(form, "btnQuery_Click"));
            }
            finally
            {
                // Restored in finally, so one failed assertion cannot leave every later IRIS call
                // unauthorised.
                Global.insuConfig.authorization = auth;
            }
        }

        [Fact]
        public void MissingCentreFileIsReportedAndNotExtracted()
        {
            var fileIn = new JObject { { "fsDownloadIn", new JObject { { "file_qury_no", "NOFILE" }, { "filename", "NOFILE.zip" } } } };
            // NOFILE is not on the centre, so DownloadCenterFile returns errorCode -100 with 404
            // in the message instead of throwing.
            var rtn = new InvokeHelper().DownloadCenterFile(JsonHelper.setCenterInpar("9102", fileIn).ToString());
            Assert.Equal("-100", rtn["errorCode"].ToString());
            Assert.Contains("404", rtn["errorMessage"].ToString());
            string err;
            // ExtractFile reports a missing zip by returning -1 and setting err, not by throwing.
            Assert.Equal(-1, tools.ExtractFile(@"Download\none.zip", @"Download\none", out err));
            Assert.Equal("原始文件不存在", err);
            // 下载失败后文件已关闭，可独占打开
            File.Open(Path.Combine(Global.curEvt.path, "Download", "NOFILE.zip"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            // Both File.Open checks use FileMode.Open, which throws when the file is absent, so a
            // failed download must still leave a file named by filename in the Download folder.
            fileIn["fsDownloadIn"]["filename"] = "DLLFILE.zip";
            Assert.Equal("-100", new InvokeHelper().DownloadCenterFileByDll(JsonHelper.setCenterInpar("9102", fileIn).ToString())["errorCode"].ToString());
            File.Open(Path.Combine(Global.curEvt.path, "Download", "DLLFILE.zip"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void UnreachableCentreIsReportedWithItsCause()
        {
            var form = UI.New<BasicData>();
            UI.Messages(() => ((UIRadioButtonGroup)UI.Get(form, "rbgDirecType")).SelectedIndex = 0);
            string url = Global.inf.centerURL;
            // The form's download, invokeCenterService and DownloadCenterFile each report the
            // failed connection their own way: the form quotes the URL after the DLL call prefix,
            // err_msg names the centre, and errorMessage is a fixed text.
            Global.inf.centerURL = "http://127.0.0.1:1/";
            try
            {
                Assert.Equal(new[] { "目录下载失败：医保动态库业务调用失败invokeBusiessByDLL:无法连接医保中心:http://127.0.0.1:1/" }, UI.Call(form, "btnDownload_Click"));
                var invoker = new InvokeHelper();
                Assert.Contains("无法连接医保中心", invoker.invokeCenterService("9001", JsonHelper.setCenterInpar("9001", "{}").ToString())["err_msg"].ToString());
                var fileIn = new JObject { { "fsDownloadIn", new JObject { { "file_qury_no", "X" }, { "filename", "X.zip" } } } };
                Assert.Equal("连接服务器失败!", invoker.DownloadCenterFile(JsonHelper.setCenterInpar("9102", fileIn).ToString())["errorMessage"].ToString());
            }
            finally
            {
                // Restored in finally so later tests reach the configured centre again.
                Global.inf.centerURL = url;
            }
        }

        [Fact]
        public void ImportSendsRowsInBatchesOfTheGivenSize()
        {
            string txt = Path.GetTempFileName();
            // 250 tab-separated lines of code, name and "1", with codes TB1 to TB250.
            File.WriteAllLines(txt, Enumerable.Range(1, 250).Select(i => "TB" + i + "\t批量" + i + "\t1"));
            string log = Path.Combine(Global.curEvt.path, "Log", DateTime.Now.ToString("yyyy-MM-dd") + "Iris.log");
            // Lines already in today's Iris.log are counted and skipped, so only this import's
            // entries are read.
            int skip = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            // A batch size of 100 over 250 rows must give three calls of 100, 100 and 50 rows. The
            // progress bar is a new one not placed on any form.
            var res = new DataImoport().importDataToIrisByTxt(txt, 100, 7, new UIProcessBar());
            Assert.Equal("0", res["errorCode"].ToString());
            var lines = File.ReadAllLines(log).Skip(skip).ToList();
            // Each logged request follows a line containing "导入医保目录". Its first three characters
            // are dropped before parsing, and the size of params is the number of rows sent.
            var sizes = lines.Where((l, i) => i > 0 && lines[i - 1].Contains("导入医保目录")).Select(l => JObject.Parse(l.Substring(3))["params"].Count());
            Assert.Equal(new[] { 100, 100, 50 }, sizes);
            // The count expects exactly 250 TB codes in MI_Directory, so any other stored code
            // starting with TB would fail it.
            Assert.Equal(250L, (long)UI.Iris("SELECT COUNT(*) AS n FROM MI_Directory WHERE Code LIKE 'TB%'")[0]["n"]);
        }

        [Fact]
        public void MappingTabShowsEveryControlOfBothHalvesAtWindowSize()
        {
            var form = UI.New<BasicData>();
            // The form is shown and the mapping tab selected, so layout has been done at the
            // window's size before the splitter and control edges are read.
            UI.Messages(() => { form.Show(); ((TabControl)UI.Get(form, "tabControl1")).SelectedIndex = 1; });
            Assert.Equal(560, ((SplitContainer)UI.Get(form, "uiSplitContainer1")).SplitterDistance);
            foreach (var panel in new[] { "panel3", "panel4" }.Select(n => (Panel)UI.Get(form, n)))
                Assert.All(panel.Controls.Cast<Control>(), c => Assert.True(c.Right <= panel.ClientSize.Width, c.Name + c.Text));
            form.Close();
        }
    }
}
