using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace DordaVik.Forms
{
    partial class BasicData
    {
        private UIButton btnUpShip;
        private UIButton btnCancelUpShip;
        private UIButton btnExport;
        private UIButton uiButton1;

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.rbgDirecType = new UIRadioButtonGroup();
            this.uiGroupBox1 = new UIGroupBox();
            this.tbVer = new UITextBox();
            this.rbSingleDown = new UIRadioButton();
            this.rbAutoDown = new UIRadioButton();
            this.btnDownload = new UIButton();
            this.uiGroupBox5 = new UIGroupBox();
            this.tbDicType = new UITextBox();
            this.tbDicDate = new UITextBox();
            this.uiGroupBox2 = new UIGroupBox();
            this.tbDirectoryCode = new UITextBox();
            this.tbDircetoryName = new UITextBox();
            this.btnQuery = new UIButton();
            this.btAddDir = new UIButton();
            this.btEditDir = new UIButton();
            this.uiProcessBar1 = new UIProcessBar();
            this.dgvDirectoy = new UIDataGridView();
            this.pgDownload = new UIPagination();
            this.cmsUpdateAuxInfo = new UIContextMenuStrip();
            this.tsmiSingleUpdateAuxInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUpdateAllAuxInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.uiSplitContainer1 = new UISplitContainer();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tbCenterDirectoryFilter = new UITextBox();
            this.tbInsuCode = new UITextBox();
            this.tbApprovalNO = new UITextBox();
            this.btnQueryCenterDirectory = new UIButton();
            this.dgvCenterDirectory = new UIDataGridView();
            this.pgCenterDirect = new UIPagination();
            this.cmsMapping = new UIContextMenuStrip();
            this.tsmiMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCancleMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.测试ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.rbgDirecType_C = new UIRadioButtonGroup();
            this.rbAll = new UIRadioButton();
            this.rbMaped = new UIRadioButton();
            this.rbNoMaped = new UIRadioButton();
            this.tbHISDirectoryFilter = new UITextBox();
            this.uiTextBox1 = new UITextBox();
            this.btnQueryHISDirectory = new UIButton();
            this.btnUpShip = new UIButton();
            this.btnCancelUpShip = new UIButton();
            this.btnExport = new UIButton();
            this.dgvHISDirectory = new UIDataGridView();
            this.pgHISDirect = new UIPagination();
            this.cmsUpdateInsuDir = new UIContextMenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.uiPanel3 = new UIPanel();
            this.uiButton1 = new UIButton();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabPage1.Text = "目录下载";
            this.tabPage1.Controls.Add(this.panel2);
            this.tabPage1.Controls.Add(this.panel7);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage2.Text = "目录对照";
            this.tabPage2.Size = new Size(1193, 697);
            this.tabPage2.Controls.Add(this.uiSplitContainer1);
            this.tabPage2.Controls.Add(this.uiPanel3);
            // 
            // panel1：目录类别、下载、查询
            // 
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Height = 200;
            this.panel1.Controls.AddRange(new Control[] { this.rbgDirecType, this.uiGroupBox1, this.uiGroupBox5, this.uiGroupBox2, this.uiProcessBar1 });
            this.rbgDirecType.Text = "目录类别";
            this.rbgDirecType.Location = new Point(5, 5);
            this.rbgDirecType.Size = new Size(520, 110);
            this.rbgDirecType.Items.AddRange(new object[] { "西药中药", "医疗服务", "医用耗材", "疾病诊断", "手术操作", "门诊慢特病", "按病种付费", "日间手术", "字典" });
            this.uiGroupBox1.Text = "目录下载";
            this.uiGroupBox1.Location = new Point(530, 5);
            this.uiGroupBox1.Size = new Size(330, 110);
            addLabel(this.uiGroupBox1, "版本号", 10, 28);
            this.tbVer.Location = new Point(70, 25);
            this.tbVer.Size = new Size(240, 25);
            this.tbVer.Text = "0";
            this.rbSingleDown.Text = "单次下载";
            this.rbSingleDown.Location = new Point(10, 65);
            this.rbAutoDown.Text = "自动下载";
            this.rbAutoDown.Location = new Point(115, 65);
            this.btnDownload.Text = "下载";
            this.btnDownload.Location = new Point(225, 62);
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            this.uiGroupBox1.Controls.AddRange(new Control[] { this.tbVer, this.rbSingleDown, this.rbAutoDown, this.btnDownload });
            this.uiGroupBox5.Text = "字典下载（目录类别选字典）";
            this.uiGroupBox5.Location = new Point(870, 5);
            this.uiGroupBox5.Size = new Size(300, 110);
            addLabel(this.uiGroupBox5, "字典类型", 10, 28);
            this.tbDicType.Location = new Point(80, 25);
            this.tbDicType.Size = new Size(200, 25);
            addLabel(this.uiGroupBox5, "日期", 10, 68);
            this.tbDicDate.Location = new Point(80, 65);
            this.tbDicDate.Size = new Size(200, 25);
            this.uiGroupBox5.Controls.AddRange(new Control[] { this.tbDicType, this.tbDicDate });
            this.uiGroupBox2.Text = "目录查询";
            this.uiGroupBox2.Location = new Point(5, 120);
            this.uiGroupBox2.Size = new Size(855, 70);
            addLabel(this.uiGroupBox2, "编码", 10, 30);
            this.tbDirectoryCode.Location = new Point(50, 27);
            this.tbDirectoryCode.Size = new Size(180, 25);
            addLabel(this.uiGroupBox2, "名称", 245, 30);
            this.tbDircetoryName.Location = new Point(285, 27);
            this.tbDircetoryName.Size = new Size(180, 25);
            this.btnQuery.Text = "查询";
            this.btnQuery.Location = new Point(480, 25);
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            this.btAddDir.Text = "新增";
            this.btAddDir.Location = new Point(580, 25);
            this.btEditDir.Text = "修改";
            this.btEditDir.Location = new Point(680, 25);
            this.uiGroupBox2.Controls.AddRange(new Control[] { this.tbDirectoryCode, this.tbDircetoryName, this.btnQuery, this.btAddDir, this.btEditDir });
            this.uiProcessBar1.Location = new Point(870, 140);
            this.uiProcessBar1.Size = new Size(300, 25);
            // 
            // panel2、panel7：目录表格与分页
            // 
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Controls.Add(this.dgvDirectoy);
            setGrid(this.dgvDirectoy);
            this.tsmiSingleUpdateAuxInfo.Text = "更新辅助信息";
            this.tsmiUpdateAllAuxInfo.Text = "全部更新辅助信息";
            this.cmsUpdateAuxInfo.Items.AddRange(new ToolStripItem[] { this.tsmiSingleUpdateAuxInfo, this.tsmiUpdateAllAuxInfo });
            this.dgvDirectoy.ContextMenuStrip = this.cmsUpdateAuxInfo;
            this.panel7.Dock = DockStyle.Bottom;
            this.panel7.Height = 40;
            this.panel7.Controls.Add(this.pgDownload);
            this.pgDownload.Dock = DockStyle.Fill;
            // 
            // uiSplitContainer1：左为中心目录，右为 HIS 目录对照
            // 
            this.uiSplitContainer1.Dock = DockStyle.Fill;
            this.uiSplitContainer1.SplitterDistance = 560;
            this.uiSplitContainer1.Panel1.Controls.Add(this.dgvCenterDirectory);
            this.uiSplitContainer1.Panel1.Controls.Add(this.panel6);
            this.uiSplitContainer1.Panel1.Controls.Add(this.panel4);
            this.uiSplitContainer1.Panel2.Controls.Add(this.dgvHISDirectory);
            this.uiSplitContainer1.Panel2.Controls.Add(this.panel5);
            this.uiSplitContainer1.Panel2.Controls.Add(this.panel3);
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Height = 150;
            addLabel(this.panel4, "名称", 5, 13);
            this.tbCenterDirectoryFilter.Location = new Point(70, 10);
            this.tbCenterDirectoryFilter.Size = new Size(200, 25);
            addLabel(this.panel4, "编码", 5, 48);
            this.tbInsuCode.Location = new Point(70, 45);
            this.tbInsuCode.Size = new Size(200, 25);
            addLabel(this.panel4, "批准文号", 5, 83);
            this.tbApprovalNO.Location = new Point(70, 80);
            this.tbApprovalNO.Size = new Size(200, 25);
            this.btnQueryCenterDirectory.Text = "查询中心目录";
            this.btnQueryCenterDirectory.Location = new Point(290, 10);
            this.btnQueryCenterDirectory.Size = new Size(110, 28);
            this.btnQueryCenterDirectory.Click += new System.EventHandler(this.btnQueryCenterDirectory_Click);
            this.panel4.Controls.AddRange(new Control[] { this.tbCenterDirectoryFilter, this.tbInsuCode, this.tbApprovalNO, this.btnQueryCenterDirectory });
            this.panel6.Dock = DockStyle.Bottom;
            this.panel6.Height = 40;
            this.panel6.Controls.Add(this.pgCenterDirect);
            this.pgCenterDirect.Dock = DockStyle.Fill;
            setGrid(this.dgvCenterDirectory);
            this.dgvCenterDirectory.ContextMenuStrip = this.cmsMapping;
            this.dgvCenterDirectory.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvCenterDirectory_RowStateChanged);
            this.tsmiMapping.Text = "对照";
            this.tsmiCancleMapping.Text = "撤销对照";
            this.测试ToolStripMenuItem.Text = "测试";
            this.cmsMapping.Items.AddRange(new ToolStripItem[] { this.tsmiMapping, this.toolStripSeparator1, this.tsmiCancleMapping, this.测试ToolStripMenuItem });
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Height = 150;
            this.rbgDirecType_C.Text = "目录类别";
            this.rbgDirecType_C.Location = new Point(5, 5);
            this.rbgDirecType_C.Size = new Size(330, 55);
            this.rbgDirecType_C.Items.AddRange(new object[] { "药品", "诊疗", "材料" });
            this.rbgDirecType_C.SelectedIndex = 0;
            this.rbgDirecType_C.ValueChanged += new UIRadioButtonGroup.OnValueChanged(this.rbgDirecType_C_ValueChanged);
            this.rbAll.Text = "全部";
            this.rbAll.Location = new Point(345, 25);
            this.rbAll.Size = new Size(60, 25);
            this.rbMaped.Text = "已对照";
            this.rbMaped.Location = new Point(410, 25);
            this.rbMaped.Size = new Size(75, 25);
            this.rbNoMaped.Text = "未对照";
            this.rbNoMaped.Location = new Point(490, 25);
            this.rbNoMaped.Size = new Size(75, 25);
            addLabel(this.panel3, "HIS项目", 5, 73);
            this.tbHISDirectoryFilter.Location = new Point(70, 70);
            this.tbHISDirectoryFilter.Size = new Size(160, 25);
            addLabel(this.panel3, "医保目录", 240, 73);
            this.uiTextBox1.Location = new Point(305, 70);
            this.uiTextBox1.Size = new Size(160, 25);
            this.btnQueryHISDirectory.Text = "查询";
            this.btnQueryHISDirectory.Location = new Point(480, 68);
            this.btnQueryHISDirectory.Click += new System.EventHandler(this.btnQueryHISDirectory_Click);
            this.btnUpShip.Text = "全部上传";
            this.btnUpShip.Location = new Point(5, 110);
            this.btnUpShip.Click += new System.EventHandler(this.btnUpShip_Click);
            this.btnCancelUpShip.Text = "全部撤销";
            this.btnCancelUpShip.Location = new Point(100, 110);
            this.btnCancelUpShip.Click += new System.EventHandler(this.btnCancelUpShip_Click);
            this.btnExport.Text = "导出";
            this.btnExport.Location = new Point(195, 110);
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            this.panel3.Controls.AddRange(new Control[] { this.rbgDirecType_C, this.rbAll, this.rbMaped, this.rbNoMaped, this.tbHISDirectoryFilter, this.uiTextBox1, this.btnQueryHISDirectory, this.btnUpShip, this.btnCancelUpShip, this.btnExport });
            this.panel5.Dock = DockStyle.Bottom;
            this.panel5.Height = 40;
            this.panel5.Controls.Add(this.pgHISDirect);
            this.pgHISDirect.Dock = DockStyle.Fill;
            this.pgHISDirect.PageChanged += new UIPagination.OnPageChangeEventHandler(this.pgHISDirect_PageChanged);
            setGrid(this.dgvHISDirectory);
            this.dgvHISDirectory.ContextMenuStrip = this.cmsUpdateInsuDir;
            this.dgvHISDirectory.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvHISDirectory_RowStateChanged);
            this.toolStripMenuItem1.Text = "上传对照关系";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.ToolStripMenuItem_Upload_Click);
            this.toolStripMenuItem2.Text = "撤销对照关系";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.ToolStripMenuItem_CancelUpload_Click);
            this.toolStripMenuItem3.Text = "修改医保目录";
            this.cmsUpdateInsuDir.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItem1, this.toolStripMenuItem2, this.toolStripSeparator2, this.toolStripMenuItem3 });
            // 
            // uiPanel3
            // 
            this.uiPanel3.Dock = DockStyle.Bottom;
            this.uiPanel3.Height = 45;
            this.uiPanel3.Controls.Add(this.uiButton1);
            this.uiButton1.Text = "关闭";
            this.uiButton1.Location = new Point(10, 8);
            this.uiButton1.Click += new System.EventHandler(this.uiButton1_Click);
            // 
            // BasicData
            // 
            this.ClientSize = new Size(1200, 720);
            this.Controls.Add(this.tabControl1);
            this.Name = "BasicData";
            this.Text = "医保目录下载与对照";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private static void addLabel(Control parent, string text, int x, int y)
        {
            parent.Controls.Add(new Label() { Text = text, Location = new Point(x, y), AutoSize = true });
        }

        private static void setGrid(DataGridView dgv)
        {
            dgv.Dock = DockStyle.Fill;
            dgv.AllowUserToAddRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        #endregion
    }
}
