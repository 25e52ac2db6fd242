// 替身：Sunny.UI 控件库。各控件派生自 WinForms 原生控件，只提供本项目调用的成员。
using System;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIButton : Button { }
    public class UISymbolButton : Button { }
    public class UITextBox : TextBox { }
    public class UIDataGridView : DataGridView { }
    public class UIGroupBox : GroupBox { }
    public class UIPanel : Panel { }
    public class UISplitContainer : SplitContainer { }
    public class UIContextMenuStrip : ContextMenuStrip { }
    public class UIRadioButton : RadioButton { }
    /// <summary>
    /// 日期选择框，Text 为按 CustomFormat 格式化的日期
    /// </summary>
    public class UIDatetimePicker : DateTimePicker
    {
        public override string Text
        {
            get { return Value.ToString(string.IsNullOrEmpty(CustomFormat) ? "yyyy-MM-dd" : CustomFormat); }
            set { base.Text = value; }
        }
    }
    public class UIComboBox : ComboBox { }
    public class UIRichTextBox : RichTextBox { }
    public class UIProcessBar : ProgressBar { }

    /// <summary>
    /// 复选框，勾选变化时触发 ValueChanged
    /// </summary>
    public class UICheckBox : CheckBox
    {
        public delegate void OnValueChanged(object sender, bool value);
        public event OnValueChanged ValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ValueChanged?.Invoke(this, Checked);
        }
    }

    /// <summary>
    /// 复选框组
    /// </summary>
    public class UICheckBoxGroup : CheckedListBox
    {
        public new bool GetItemCheckState(int index)
        {
            return GetItemChecked(index);
        }
    }

    /// <summary>
    /// 单选框组：Items 中每项一个单选框，选中项变化（含代码设置 SelectedIndex）时触发 ValueChanged
    /// </summary>
    public class UIRadioButtonGroup : GroupBox
    {
        public delegate void OnValueChanged(object sender, int index, string text);
        public event OnValueChanged ValueChanged;

        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
        private int selectedIndex = -1;

        public UIRadioButtonGroup()
        {
            Items = new ItemCollection(this);
            Controls.Add(panel);
        }

        public ItemCollection Items { get; }

        public class ItemCollection : System.Collections.ObjectModel.Collection<object>
        {
            private readonly UIRadioButtonGroup owner;
            public ItemCollection(UIRadioButtonGroup owner) { this.owner = owner; }
            public void AddRange(object[] items) { foreach (var item in items) Add(item); }
            protected override void InsertItem(int index, object item) { base.InsertItem(index, item); owner.Rebuild(); }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                for (int i = 0; i < panel.Controls.Count; i++)
                    ((RadioButton)panel.Controls[i]).Checked = i == value;
                ValueChanged?.Invoke(this, value, value >= 0 && value < Items.Count ? Items[value].ToString() : "");
            }
        }

        private void Rebuild()
        {
            panel.Controls.Clear();
            for (int i = 0; i < Items.Count; i++)
            {
                int index = i;
                var rb = new RadioButton { Text = Items[i].ToString(), AutoSize = true, Checked = i == selectedIndex };
                rb.Click += (s, e) => SelectedIndex = index;
                panel.Controls.Add(rb);
            }
        }
    }

    /// <summary>
    /// 分页控件：页码按钮触发 PageChanged（页号从 1 起，每页条数）
    /// </summary>
    public class UIPagination : FlowLayoutPanel
    {
        public delegate void OnPageChangeEventHandler(object sender, int pageIndex, int count);
        public event OnPageChangeEventHandler PageChanged;

        private readonly Label info = new Label { AutoSize = true };
        private int totalCount;
        private int pageSize = 20;

        public UIPagination()
        {
            var prev = new Button { Text = "<", Width = 30 };
            var next = new Button { Text = ">", Width = 30 };
            prev.Click += (s, e) => { if (ActivePage > 1) ActivePage--; };
            next.Click += (s, e) => { if (ActivePage < PageCount) ActivePage++; };
            Controls.AddRange(new Control[] { prev, info, next });
            ShowInfo();
        }

        public int TotalCount { get { return totalCount; } set { totalCount = value; ShowInfo(); } }
        public int PageSize { get { return pageSize; } set { pageSize = value; ShowInfo(); } }
        public int PageCount { get { return Math.Max(1, (totalCount + pageSize - 1) / pageSize); } }

        private int activePage = 1;
        public int ActivePage
        {
            get { return activePage; }
            set
            {
                activePage = value;
                ShowInfo();
                PageChanged?.Invoke(this, value, pageSize);
            }
        }

        private void ShowInfo()
        {
            info.Text = activePage + "/" + PageCount + " 共" + totalCount + "条";
        }
    }
}
