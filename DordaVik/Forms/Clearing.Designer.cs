using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace DordaVik.Forms
{
    partial class Clearing
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private UISymbolButton btnAddMonth;
        private UISymbolButton btnReduceMonth;
        private UIButton btnQueryClrSum;
        private UIContextMenuStrip cmsClearing;
        private System.Windows.Forms.ToolStripMenuItem tsmClearing;
        private UIDatetimePicker dpST_O;
        private UIDatetimePicker dpED_O;
        private UISymbolButton uiSymbolButton2;
        private UIComboBox cbxClrType_O;
        private UIComboBox cbxValid_O;
        private UIButton uiButton3;
        private UIButton uiButton2;
        private UIDataGridView dgvOthCheck;
        private UIContextMenuStrip cmsOthCheck;
        private System.Windows.Forms.ToolStripMenuItem tsmOthPlcCheck;
        private UIRichTextBox rtbOthCheckResultRecord;
        private UIComboBox cbxInterface;
        private UIDatetimePicker dpST;
        private UIDatetimePicker dpED;
        private UIComboBox cbxInsuType;
        private UIComboBox cbxClrType;
        private UITextBox tbSettlOption;
        private UIComboBox cbxValid;
        private UICheckBox chkReverSalFlag;
        private UICheckBoxGroup cbgGroupSet;
        private UIButton Btn_Query;
        private UIDataGridView dgvSettlSummary;
        private UIContextMenuStrip cmsCheck;
        private System.Windows.Forms.ToolStripMenuItem tsmCheck_Batch;
        private System.Windows.Forms.ToolStripMenuItem tsmHandCheck;
        private UIDataGridView dgvHisSettlRec;
        private UIRichTextBox rtbCheckDetailLog;
        private UIButton btnClose;

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            TabPage tabClearing = new TabPage("清算申请");
            TabPage tabOthCheck = new TabPage("异地对账");
            TabPage tabCheck = new TabPage("结算汇总对账");
            Panel pnlClearing = new Panel() { Dock = DockStyle.Top, Height = 50 };
            Panel pnlOthCheck = new Panel() { Dock = DockStyle.Top, Height = 50 };
            Panel pnlCheck = new Panel() { Dock = DockStyle.Top, Height = 140 };
            Panel pnlBottom = new Panel() { Dock = DockStyle.Bottom, Height = 45 };
            this.dpST_2 = datePicker(pnlClearing, "yyyy-MM-dd", 10, 12);
            this.dpED_2 = datePicker(pnlClearing, "yyyy-MM-dd", 180, 12);
            this.btnReduceMonth = new UISymbolButton() { Text = "上月", Location = new Point(350, 10) };
            this.btnReduceMonth.Click += new System.EventHandler(this.btnReduceMonth_Click);
            this.btnAddMonth = new UISymbolButton() { Text = "下月", Location = new Point(430, 10) };
            this.btnAddMonth.Click += new System.EventHandler(this.btnAddMonth_Click);
            this.btnQueryClrSum = new UIButton() { Text = "查询清算汇总", Location = new Point(510, 10), Size = new Size(110, 28) };
            this.btnQueryClrSum.Click += new System.EventHandler(this.btnQueryClrSum_Click);
            pnlClearing.Controls.AddRange(new Control[] { this.btnReduceMonth, this.btnAddMonth, this.btnQueryClrSum });
            this.tsmClearing = new ToolStripMenuItem("申请清算");
            this.tsmClearing.Click += new System.EventHandler(this.tsmClearing_Click);
            this.cmsClearing = new UIContextMenuStrip();
            this.cmsClearing.Items.Add(this.tsmClearing);
            this.dgvClearingSum = grid(tabClearing, this.cmsClearing, DockStyle.Fill);
            tabClearing.Controls.Add(pnlClearing);
            // 
            // 异地对账
            // 
            this.dpST_O = datePicker(pnlOthCheck, "yyyy-MM-dd HH:mm:ss", 10, 12);
            this.dpED_O = datePicker(pnlOthCheck, "yyyy-MM-dd HH:mm:ss", 180, 12);
            this.uiSymbolButton2 = new UISymbolButton() { Text = "后一天", Location = new Point(350, 10) };
            this.uiSymbolButton2.Click += new System.EventHandler(this.uiSymbolButton2_Click);
            this.cbxClrType_O = new UIComboBox() { Location = new Point(430, 12), Width = 130 };
            this.cbxValid_O = new UIComboBox() { Location = new Point(570, 12), Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            this.cbxValid_O.Items.AddRange(new object[] { "全部", "有效", "无效" });
            this.uiButton3 = new UIButton() { Text = "查询", Location = new Point(660, 10) };
            this.uiButton3.Click += new System.EventHandler(this.uiButton3_Click);
            this.uiButton2 = new UIButton() { Text = "批量对账", Location = new Point(760, 10) };
            this.uiButton2.Click += new System.EventHandler(this.uiButton2_Click);
            pnlOthCheck.Controls.AddRange(new Control[] { this.uiSymbolButton2, this.cbxClrType_O, this.cbxValid_O, this.uiButton3, this.uiButton2 });
            this.tsmOthPlcCheck = new ToolStripMenuItem("对账");
            this.tsmOthPlcCheck.Click += new System.EventHandler(this.tsmOthPlcCheck_Click);
            this.cmsOthCheck = new UIContextMenuStrip();
            this.cmsOthCheck.Items.Add(this.tsmOthPlcCheck);
            this.dgvOthCheck = grid(tabOthCheck, this.cmsOthCheck, DockStyle.Fill);
            this.rtbOthCheckResultRecord = new UIRichTextBox() { Dock = DockStyle.Bottom, Height = 150 };
            tabOthCheck.Controls.Add(this.rtbOthCheckResultRecord);
            tabOthCheck.Controls.Add(pnlOthCheck);
            // 
            // 结算汇总对账
            // 
            this.cbxInterface = new UIComboBox() { Location = new Point(10, 12), Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            this.dpST = datePicker(pnlCheck, "yyyy-MM-dd HH:mm:ss", 100, 12);
            this.dpED = datePicker(pnlCheck, "yyyy-MM-dd HH:mm:ss", 270, 12);
            this.cbxInsuType = new UIComboBox() { Location = new Point(440, 12), Width = 150 };
            this.cbxClrType = new UIComboBox() { Location = new Point(600, 12), Width = 120 };
            this.tbSettlOption = new UITextBox() { Location = new Point(730, 12), Width = 100 };
            this.cbxValid = new UIComboBox() { Location = new Point(10, 50), Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            this.cbxValid.Items.AddRange(new object[] { "全部", "有效", "无效" });
            this.chkReverSalFlag = new UICheckBox() { Text = "冲正", Location = new Point(100, 50) };
            this.cbgGroupSet = new UICheckBoxGroup() { Location = new Point(210, 45), Size = new Size(160, 90), CheckOnClick = true };
            this.cbgGroupSet.Items.AddRange(new object[] { "接口", "险种", "清算类别", "清算机构", "单据类型" });
            this.cbgGroupSet.SetItemChecked(1, true);
            this.cbgGroupSet.SetItemChecked(2, true);
            this.cbgGroupSet.SetItemChecked(3, true);
            this.Btn_Query = new UIButton() { Text = "查询", Location = new Point(390, 50) };
            this.Btn_Query.Click += new System.EventHandler(this.Btn_Query_Click);
            pnlCheck.Controls.AddRange(new Control[] { this.cbxInterface, this.cbxInsuType, this.cbxClrType, this.tbSettlOption, this.cbxValid, this.chkReverSalFlag, this.cbgGroupSet, this.Btn_Query });
            this.tsmCheck_Batch = new ToolStripMenuItem("批量对账");
            this.tsmCheck_Batch.Click += new System.EventHandler(this.tsmCheck_Batch_Click);
            this.tsmHandCheck = new ToolStripMenuItem("手工对账");
            this.tsmHandCheck.Click += new System.EventHandler(this.tsmHandCheck_Click);
            this.cmsCheck = new UIContextMenuStrip();
            this.cmsCheck.Items.AddRange(new ToolStripItem[] { this.tsmCheck_Batch, this.tsmHandCheck });
            this.dgvHisSettlRec = grid(tabCheck, null, DockStyle.Bottom);
            this.rtbCheckDetailLog = new UIRichTextBox() { Dock = DockStyle.Right, Width = 300 };
            tabCheck.Controls.Add(this.rtbCheckDetailLog);
            this.dgvSettlSummary = grid(tabCheck, this.cmsCheck, DockStyle.Fill);
            this.dgvSettlSummary.BringToFront();
            this.dgvSettlSummary.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvSettlSummary_CellDoubleClick);
            tabCheck.Controls.Add(pnlCheck);
            this.btnClose = new UIButton() { Text = "关闭", Location = new Point(10, 8) };
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            pnlBottom.Controls.Add(this.btnClose);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Controls.AddRange(new Control[] { tabClearing, tabOthCheck, tabCheck });
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(pnlBottom);
            this.ClientSize = new Size(1200, 720);
            this.Name = "Clearing";
            this.Text = "医保清算与对账";
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        private static UIDatetimePicker datePicker(Control parent, string format, int x, int y)
        {
            UIDatetimePicker dp = new UIDatetimePicker() { Format = DateTimePickerFormat.Custom, CustomFormat = format, Location = new Point(x, y), Width = 160 };
            parent.Controls.Add(dp);
            return dp;
        }

        private static UIDataGridView grid(Control parent, ContextMenuStrip menu, DockStyle dock)
        {
            UIDataGridView dgv = new UIDataGridView() { Dock = dock, Height = 200, AllowUserToAddRows = false, ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, ContextMenuStrip = menu };
            parent.Controls.Add(dgv);
            return dgv;
        }

        #endregion
    }
}
