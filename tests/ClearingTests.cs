/*
 * Drives the Clearing form. Open shows it and sets each of its three period picker pairs to one
 * test month; tests then run handlers through UI.Call and check grid tables, returned message
 * texts, and rows in ClearingRecord, SignIn and CenterLog. Summary adds the grouping choice before
 * the settlement summary query, and Select sets the row that a row-based handler works on. The
 * three end pickers are set differently: the last second of the month, its last minute, and
 * midnight at the start of the next month.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using DordaVik.Forms;
using DordaVik.Variables;
using Sunny.UI;
using Xunit;

namespace DordaVik.Tests
{
    [Collection("UI")]
    public class ClearingTests
    {
        /// <summary>
        /// The month the test settlement data is expected to fall in; the apply test also expects
        /// ApplyID to carry its year and month.
        /// </summary>
        private static readonly DateTime November = new DateTime(2026, 11, 1);

        private static Clearing Open()
        {
            var form = UI.New<Clearing>();
            form.Show();
            ((DateTimePicker)UI.Get(form, "dpST")).Value = November;
            ((DateTimePicker)UI.Get(form, "dpED")).Value = November.AddMonths(1).AddSeconds(-1);
            ((DateTimePicker)UI.Get(form, "dpST_2")).Value = November;
            ((DateTimePicker)UI.Get(form, "dpED_2")).Value = November.AddMonths(1).AddMinutes(-1);
            ((DateTimePicker)UI.Get(form, "dpST_O")).Value = November;
            ((DateTimePicker)UI.Get(form, "dpED_O")).Value = November.AddMonths(1);
            return form;
        }

        private static DataTable Grid(Form form, string name)
        {
            return (DataTable)((DataGridView)UI.Get(form, name)).DataSource;
        }

        private static void Select(Form form, string grid, int row)
        {
            var dgv = (DataGridView)UI.Get(form, grid);
            // Making a cell current selects its row, which the menu and double-click handlers in
            // these tests then act on.
            dgv.CurrentCell = dgv.Rows[row].Cells[0];
        }

        /// <summary>
        /// Checks only those of the first five grouping items whose indexes are given, so Summary()
        /// with no arguments unchecks all five. The list needs at least five items or
        /// SetItemChecked throws, and the query must show exactly one message.
        /// </summary>
        private static Clearing Summary(params int[] groups)
        {
            var form = Open();
            var set = (CheckedListBox)UI.Get(form, "cbgGroupSet");
            for (int i = 0; i < 5; i++) set.SetItemChecked(i, groups.Contains(i));
            Assert.Single(UI.Call(form, "Btn_Query_Click"));
            return form;
        }

        [Fact]
        public void StepsClearingMonthAndOffsiteDays()
        {
            var form = Open();
            // dpED_2 starts at 23:59 on the 30th of November. Adding a month to it would give the
            // 30th of December, but the expected value is the 31st, so the handler sets the next
            // month's last minute instead of adding a month.
            UI.Call(form, "btnAddMonth_Click");
            Assert.Equal(new DateTime(2026, 12, 31, 23, 59, 0), ((DateTimePicker)UI.Get(form, "dpED_2")).Value);
            UI.Call(form, "btnReduceMonth_Click");
            // The start moved forward a month together with the end, so two steps back leave it
            // one month before the test month.
            UI.Call(form, "btnReduceMonth_Click");
            Assert.Equal(new DateTime(2026, 10, 1), ((DateTimePicker)UI.Get(form, "dpST_2")).Value);
            // Moves the offsite start picker on by one day.
            UI.Call(form, "uiSymbolButton2_Click");
            Assert.Equal(November.AddDays(1), ((DateTimePicker)UI.Get(form, "dpST_O")).Value);
        }

        [Fact]
        public void QueriesMonthSummaryAndAppliesForClearingOnce()
        {
            var form = Open();
            Assert.Empty(UI.Call(form, "btnQueryClrSum_Click"));
            var sum = Grid(form, "dgvClearingSum");
            // The index of the single type-11 row in the table is used as the grid row, which
            // assumes the grid shows rows in table order.
            int row = sum.Rows.IndexOf(sum.Rows.Cast<DataRow>().Single(r => r["clr_type"].ToString() == "11"));
            // Fees of 420.5 for 2 people; the casts need the table to hold a double and a long.
            Assert.Equal(420.5, (double)sum.Rows[row]["med_sumfee"]);
            Assert.Equal(2L, (long)sum.Rows[row]["psntime"]);
            Select(form, "dgvClearingSum", row);
            Assert.Equal(new[] { "清算申请成功" }, UI.Call(form, "tsmClearing_Click"));
            Assert.StartsWith("CLR202611", UI.Iris("SELECT ApplyID FROM ClearingRecord WHERE ClrType='11' AND Sumamt='420.5'")[0]["ApplyID"].ToString());
            // Applying also leaves a SignIn row for the current sign_no.
            Assert.NotEmpty(UI.Iris("SELECT * FROM SignIn WHERE SignNo='" + Global.inf.sign_no + "'"));
            // A second application for the same month and type is refused.
            Assert.Equal(new[] { "清算申请失败：该月此清算类别已申请清算:202611" }, UI.Call(form, "tsmClearing_Click"));
        }

        [Fact]
        public void QueriesOffsiteSettlementsAndReconcilesThem()
        {
            var form = Open();
            Assert.Equal(new[] { "请先查询结算信息！" }, UI.Call(form, "uiButton2_Click"));
            UI.Call(form, "uiButton3_Click");
            var rows = Grid(form, "dgvOthCheck");
            Assert.Equal(new[] { "S0005", "S0006" }, rows.Rows.Cast<DataRow>().Select(r => r["SettlementID"].ToString()));
            Select(form, "dgvOthCheck", 0);
            Assert.Equal(new[] { "对账成功" }, UI.Call(form, "tsmOthPlcCheck_Click"));
            UI.Call(form, "uiButton2_Click");
            var record = (RichTextBox)UI.Get(form, "rtbOthCheckResultRecord");
            // Exactly one result line names S0006 with a centre total of 450.00 against a hospital
            // total of 460, so unbalanced settlements are written with both figures.
            Assert.Equal(1, record.Lines.Count(l => l.StartsWith("【当前人员】：钱六，结算编号：S0006") && l.Contains("医疗费总额 中心450.00 医院460")));
            // The six characters of the 【当前人员】 tag must be red and bold.
            record.Select(record.Text.IndexOf("【当前人员】"), 6);
            Assert.Equal(System.Drawing.Color.Red, record.SelectionColor);
            Assert.True(record.SelectionFont.Bold);
        }

        [Fact]
        public void QueriesSummaryByGroupingAndShowsItsRecords()
        {
            var form = Summary(1, 2);
            var sum = Grid(form, "dgvSettlSummary");
            Assert.Equal(2, sum.Rows.Count);
            // With grouping items 1 and 2 checked, the summary table has no setl_optins column.
            Assert.False(sum.Columns.Contains("setl_optins"));
            var form2 = Summary(2);
            Assert.Equal(2, Grid(form2, "dgvSettlSummary").Rows.Count);
            int row = Grid(form2, "dgvSettlSummary").Rows.IndexOf(Grid(form2, "dgvSettlSummary").Rows.Cast<DataRow>().Single(r => r["clr_type"].ToString() == "11"));
            Select(form2, "dgvSettlSummary", row);
            // Double-clicking the type-11 summary row lists its HIS settlements, here four
            // including S0007R, without showing any message.
            Assert.Empty(UI.Call(form2, "dgvSettlSummary_CellDoubleClick", null, null));
            Assert.Equal(new[] { "S0001", "S0002", "S0007", "S0007R" }, Grid(form2, "dgvHisSettlRec").Rows.Cast<DataRow>().Select(r => r["SettlementID"].ToString()));
            // 不分组时汇总为一行；接口下拉为空时不按接口过滤
            var form3 = Summary();
            ((ComboBox)UI.Get(form3, "cbxInterface")).SelectedIndex = -1;
            Assert.Single(UI.Call(form3, "Btn_Query_Click"));
            // With every group unchecked and no interface chosen, all four settlements fall into
            // one row.
            Assert.Equal(4L, (long)Grid(form3, "dgvSettlSummary").Rows.Cast<DataRow>().Single()["fixmedins_setl_cnt"]);
        }

        [Fact]
        public void ReconcilesEverySummaryRowListingTheUnbalancedOne()
        {
            // A fresh form with no summary query refuses batch reconciliation.
            Assert.Equal(new[] { "请先查询结算信息！" }, UI.Call(Open(), "tsmCheck_Batch_Click"));
            var form = Summary(1, 2, 3);
            // With groups 1 to 3, the batch shows one message that opens with the failing type-21
            // row and does not mention type 11.
            var msg = UI.Call(form, "tsmCheck_Batch_Click").Single();
            Assert.StartsWith("【清算机构：530100，清算类别：21】对账失败：医疗费总额 中心7000.00 医院7100", msg);
            Assert.DoesNotContain("清算类别：11", msg);
        }

        [Fact]
        public void ManualReconciliationSendsTypedDetail()
        {
            var form = Open();
            ((RichTextBox)UI.Get(form, "rtbCheckDetailLog")).Text = "{\"data\":{\"setl_id\":\"S0003\",\"medfee_sumamt\":\"5000\",\"fund_pay_sumamt\":\"3500\",\"acct_pay\":\"0\"}}";
            // The handler sends the JSON typed into rtbCheckDetailLog. The newest CenterLog entry
            // whose input data has setl_id S0003 shows that the request went out and that
            // stmt_rslt came back as "0".
            UI.Call(form, "tsmHandCheck_Click");
            var log = JObject.Parse(UI.Iris("SELECT outParam FROM CenterLog WHERE json_extract(inParam,'$.input.data.setl_id')='S0003' ORDER BY ID DESC")[0]["outParam"].ToString());
            Assert.Equal("0", log["output"]["stmtinfo"]["stmt_rslt"].ToString());
        }

        [Fact]
        public void CloseButtonClosesTheWindow()
        {
            var form = Open();
            UI.Call(form, "btnClose_Click");
            Assert.True(form.IsDisposed);
        }
    }
}
