using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace DordaVik.Forms
{
    partial class HandleException
    {
        private System.ComponentModel.IContainer components = null;
        private UIDataGridView dgvSignQuery;
        private UIButton btnCancelSign;
        private UIRichTextBox rtb_InParam;
        private UICheckBox Chk_DealNo;
        private UITextBox tb_DealNo;
        private UIButton uiButton7;
        private UIButton uiButton6;

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            UIGroupBox gbSign = new UIGroupBox() { Text = "医保签退", Dock = DockStyle.Fill };
            UIGroupBox gb2301 = new UIGroupBox() { Text = "2301明细插入/更新", Dock = DockStyle.Bottom, Height = 260 };
            Panel pnlSign = new Panel() { Dock = DockStyle.Bottom, Height = 45 };
            Panel pnl2301 = new Panel() { Dock = DockStyle.Bottom, Height = 45 };
            // 
            // 签到记录与签退
            // 
            this.dgvSignQuery = new UIDataGridView() { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            this.btnCancelSign = new UIButton() { Text = "签退", Location = new Point(10, 8) };
            this.btnCancelSign.Click += new System.EventHandler(this.btnCancelSign_Click);
            pnlSign.Controls.Add(this.btnCancelSign);
            gbSign.Controls.Add(this.dgvSignQuery);
            gbSign.Controls.Add(pnlSign);
            // 
            // 2301 明细入参
            // 
            this.rtb_InParam = new UIRichTextBox() { Dock = DockStyle.Fill };
            this.Chk_DealNo = new UICheckBox() { Text = "交易流水号", Location = new Point(10, 12), Width = 100 };
            this.Chk_DealNo.ValueChanged += new UICheckBox.OnValueChanged(this.Chk_DealNo_ValueChanged);
            this.tb_DealNo = new UITextBox() { Location = new Point(115, 12), Width = 200, Visible = false };
            this.uiButton7 = new UIButton() { Text = "插入", Location = new Point(330, 8) };
            this.uiButton7.Click += new System.EventHandler(this.uiButton7_Click);
            this.uiButton6 = new UIButton() { Text = "更新", Location = new Point(430, 8) };
            this.uiButton6.Click += new System.EventHandler(this.uiButton6_Click);
            pnl2301.Controls.AddRange(new Control[] { this.Chk_DealNo, this.tb_DealNo, this.uiButton7, this.uiButton6 });
            gb2301.Controls.Add(this.rtb_InParam);
            gb2301.Controls.Add(pnl2301);
            this.Controls.Add(gbSign);
            this.Controls.Add(gb2301);
            this.ClientSize = new Size(900, 620);
            this.Name = "HandleException";
            this.Text = "异常处理";
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        #endregion
    }
}
