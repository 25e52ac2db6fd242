/*
 * Sets Chinese header text on a DataGridView's columns by column name, with one method per
 * directory category. Every method routes through setHeader, which skips names the grid lacks, so
 * a method can run on a grid holding any result set.
 */
using System.Windows.Forms;

namespace DordaVik.FormSetter
{
    /// <summary>
    /// 按目录类别设置表格表头
    /// </summary>
    class GridViewSetter
    {
        public void SetHeaderTextOfDrug(DataGridView dgv)
        {
            setHeader(dgv, "Code", "药品代码");
            setHeader(dgv, "Name", "注册名称");
            setHeader(dgv, "DosForm", "剂型");
            setHeader(dgv, "Spec", "规格");
            setHeader(dgv, "ApprovalNO", "批准文号");
            setHeader(dgv, "Manufacturer", "生产企业");
            setHeader(dgv, "Ver", "版本号");
        }

        public void SetHeaderTextOfMedicalService(DataGridView dgv)
        {
            setHeader(dgv, "Code", "医疗服务项目代码");
            setHeader(dgv, "Name", "医疗服务项目名称");
            setHeader(dgv, "Unit", "计价单位");
            setHeader(dgv, "Ver", "版本号");
        }

        public void SetHeaderTextOfMaterials(DataGridView dgv)
        {
            setHeader(dgv, "Code", "耗材代码");
            setHeader(dgv, "Name", "耗材名称");
            setHeader(dgv, "Spec", "规格型号");
            setHeader(dgv, "ApprovalNO", "注册备案号");
            setHeader(dgv, "Manufacturer", "生产企业");
            setHeader(dgv, "Ver", "版本号");
        }

        /// <summary>
        /// The same three headers serve every category laid out with only Code, Name and Ver.
        /// </summary>
        public void SetHeaderTextOfDiagnose(DataGridView dgv)
        {
            setHeader(dgv, "Code", "代码");
            setHeader(dgv, "Name", "名称");
            setHeader(dgv, "Ver", "版本号");
        }

        /// <summary>
        /// The dictionary grid uses its own column names, InsuCode, Code and Descripts, rather than
        /// the directory fields.
        /// </summary>
        public void SetHeaderTextOfDictionary(DataGridView dgv)
        {
            setHeader(dgv, "InsuCode", "字典类型");
            setHeader(dgv, "Code", "字典值");
            setHeader(dgv, "Descripts", "字典名称");
        }

        private void setHeader(DataGridView dgv, string column, string text)
        {
            // The check lets a method list columns that a given grid lacks without failing; those
            // names are skipped, and columns not listed keep their existing header.
            if (dgv.Columns.Contains(column))
            {
                dgv.Columns[column].HeaderText = text;
            }
        }
    }
}
