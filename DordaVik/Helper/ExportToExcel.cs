/*
 * Writes a DataTable out as a legacy .xls workbook with one sheet named Sheet1. Row 0 holds the
 * column names and each table row follows one row lower. A failure is logged and shown to the
 * caller as an empty string instead of an exception.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using DordaVik.Variables;

namespace DordaVik.Helper
{
    /// <summary>
    /// 导出 Excel
    /// </summary>
    class ExportToExcel
    {
        /// <summary>
        /// DataTable 导出为 xls：首行列名，其后各行数据；返回文件路径，失败返回空串
        /// </summary>
        public static string DataTabletoExcel(DataTable dt, string path)
        {
            try
            {
                // HSSF writes the old .xls format, which holds at most 65,536 rows, so a table
                // with more than 65,535 data rows fails and ends in the catch below.
                IWorkbook workbook = new HSSFWorkbook();
                ISheet sheet = workbook.CreateSheet("Sheet1");
                IRow header = sheet.CreateRow(0);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    header.CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IRow row = sheet.CreateRow(i + 1);
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Each value is written as text through ToString, so numbers and dates
                        // land as text cells and a DBNull becomes an empty cell.
                        row.CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());
                    }
                }
                // FileMode.Create replaces any file already at the path.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(fs);
                }
                return path;
            }
            catch (Exception e)
            {
                Global.writeLog("导出Excel失败(" + path + ")", "", e.Message);
                return "";
            }
        }
    }
}
