/*
 * Drives the HandleException form, shown by Open, through three features: listing sign-ins and
 * signing one out, inserting and updating a fee detail row from JSON typed into rtb_InParam, and
 * showing the deal number box while its check box is ticked. Messages come back from UI.Call, and
 * stored rows are read back with UI.Iris.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DordaVik.Business;
using DordaVik.Forms;
using DordaVik.Variables;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DordaVik.Tests
{
    [Collection("UI")]
    public class HandleExceptionTests
    {
        /// <summary>
        /// Showing the form matters for the deal number test, because WinForms reports Visible as
        /// false for every control on a hidden form.
        /// </summary>
        private static HandleException Open()
        {
            var form = UI.New<HandleException>();
            form.Show();
            return form;
        }

        [Fact]
        public void ListsSignInsAndSignsOutTheSelectedOneOnce()
        {
            JObject rtn;
            // A return of 0 means the sign-in worked; its number is then read from
            // Global.inf.sign_no.
            Assert.Equal(0, new CenterBusiness().signIn(out rtn));
            string signNo = Global.inf.sign_no;
            var form = Open();
            var dgv = (DataGridView)UI.Get(form, "dgvSignQuery");
            var rows = ((DataTable)dgv.DataSource).Rows.Cast<DataRow>().ToList();
            // FindIndex gives -1 when the sign-in is not listed, and rows[-1] then throws, so a
            // missing row fails here.
            int row = rows.FindIndex(r => r["SignNo"].ToString() == signNo);
            Assert.Equal("1001", rows[row]["OperatorNO"].ToString());

            // With no current cell, the handler only asks for a selection. The first sign-out of
            // the chosen row succeeds and a second is refused.
            dgv.CurrentCell = null;
            Assert.Equal(new[] { "请先选中需要签退的签到记录信息！" }, UI.Call(form, "btnCancelSign_Click"));
            dgv.CurrentCell = dgv.Rows[row].Cells[0];
            Assert.Equal(new[] { "医保签退成功" }, UI.Call(form, "btnCancelSign_Click"));
            Assert.Equal(new[] { "医保签退失败签到号不存在或已签退:" + signNo }, UI.Call(form, "btnCancelSign_Click"));
        }

        [Fact]
        public void InsertsThenUpdatesA2301DetailAndShowsIrisErrors()
        {
            var form = Open();
            var text = (RichTextBox)UI.Get(form, "rtb_InParam");
            // Code 09010031 inserts the detail, and 09010032 below updates it by feedetl_sn.
            // psn_no is not sent in the update, so it keeps its inserted value.
            text.Text = "{\"code\":\"09010031\",\"params\":[{\"feedetl_sn\":\"T21\",\"mdtrt_id\":\"M21\",\"psn_no\":\"P21\",\"cnt\":1,\"pric\":8.5,\"det_item_fee_sumamt\":8.5}]}";
            Assert.Equal(new[] { "插入成功" }, UI.Call(form, "uiButton7_Click"));
            text.Text = "{\"code\":\"09010032\",\"params\":[{\"feedetl_sn\":\"T21\",\"cnt\":2,\"det_item_fee_sumamt\":17}]}";
            Assert.Equal(new[] { "更新成功" }, UI.Call(form, "uiButton6_Click"));
            var detail = UI.Iris("SELECT psn_no, cnt, det_item_fee_sumamt FROM FeeDetail2301 WHERE feedetl_sn='T21'").Single();
            Assert.Equal("P21", detail["psn_no"].ToString());
            Assert.Equal(17.0, (double)detail["det_item_fee_sumamt"]);

            text.Text = "{\"code\":\"09010032\",\"params\":[{\"feedetl_sn\":\"T21X\",\"cnt\":2}]}";
            // An update for a serial with no row reports 明细不存在 followed by that serial.
            Assert.Equal(new[] { "明细不存在:T21X" }, UI.Call(form, "uiButton6_Click"));
            text.Text = "[]";
            // A top-level array and empty text both fail, and their messages start with the
            // 入参JSON格式错误 prefix.
            Assert.StartsWith("入参JSON格式错误：", UI.Call(form, "uiButton7_Click").Single());
            text.Text = "";
            Assert.StartsWith("入参JSON格式错误：", UI.Call(form, "uiButton6_Click").Single());
        }

        [Fact]
        public void DealNumberBoxShowsOnlyWhileChecked()
        {
            var form = Open();
            var check = (CheckBox)UI.Get(form, "Chk_DealNo");
            var box = (TextBox)UI.Get(form, "tb_DealNo");
            // The box starts hidden and follows the check box both ways.
            Assert.False(box.Visible);
            check.Checked = true;
            Assert.True(box.Visible);
            check.Checked = false;
            Assert.False(box.Visible);
        }
    }
}
