/*
 * Turns tab-split lines of downloaded directory files into IRIS records. Each category method
 * pairs a numeric DirectoryType from 1 to 8 with a column layout and calls getRowJson. getRowJson
 * stamps the hospital and interface from Global.inf and maps the fields by position.
 * applyDataToIris then sends a batch of such rows.
 */
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Variables;

namespace DordaVik
{
    /// <summary>
    /// 中心下载的目录文件按行解析：每行以制表符分隔，各目录类别的列顺序如下（医保中心替身的文件与此一致）
    /// </summary>
    partial class DataImoport
    {
        /// <summary>
        /// Each layout lists its field names in the file's column order; the order must match the
        /// file, or values land under the wrong names.
        /// </summary>
        private static readonly string[] drugLayout = { "Code", "Name", "DosForm", "Spec", "ApprovalNO", "Manufacturer", "Ver" };
        private static readonly string[] medicalServiceLayout = { "Code", "Name", "Unit", "Ver" };
        private static readonly string[] materialLayout = { "Code", "Name", "Spec", "ApprovalNO", "Manufacturer", "Ver" };
        private static readonly string[] diseaseLayout = { "Code", "Name", "Ver" };

        private JObject GetDrugsJsonByTxt(string[] dataCol)
        {
            return getRowJson(1, drugLayout, dataCol);
        }

        private JObject GetMedicalServiceJsonByTxt(string[] dataCol)
        {
            return getRowJson(2, medicalServiceLayout, dataCol);
        }

        private JObject GetMaterialJsonByTxt(string[] dataCol)
        {
            return getRowJson(3, materialLayout, dataCol);
        }

        private JObject GetDiagnoseJsonByTxt(string[] dataCol)
        {
            return getRowJson(4, diseaseLayout, dataCol);
        }

        private JObject GetOperationJsonByTxt(string[] dataCol)
        {
            // Categories 4 to 8 all share diseaseLayout and differ only in the DirectoryType they
            // write.
            return getRowJson(5, diseaseLayout, dataCol);
        }

        private JObject GetChronicDiseaseJsonByTxt(string[] dataCol)
        {
            return getRowJson(6, diseaseLayout, dataCol);
        }

        private JObject GetDRGsJsonByTxt(string[] dataCol)
        {
            return getRowJson(7, diseaseLayout, dataCol);
        }

        private JObject GetDaySurgeryJsonByTxt(string[] dataCol)
        {
            return getRowJson(8, diseaseLayout, dataCol);
        }

        /// <summary>
        /// 按列顺序把一行转为目录记录；缺少的列为空串
        /// </summary>
        private JObject getRowJson(int directoryType, string[] layout, string[] dataCol)
        {
            JObject row = new JObject();
            row.Add("HospitalDr", Global.inf.hospitalDr);
            row.Add("InterfaceDr", Global.inf.interfaceDr);
            row.Add("DirectoryType", directoryType);
            // Columns are matched by position only. Extra trailing fields are ignored and missing
            // ones become empty strings; for example, a drug line with 5 fields yields an empty
            // Manufacturer and Ver.
            for (int i = 0; i < layout.Length; i++)
            {
                row.Add(layout[i], i < dataCol.Length ? dataCol[i] : "");
            }
            return row;
        }

        /// <summary>
        /// 把一批目录记录推送到 IRIS
        /// </summary>
        private JObject applyDataToIris(string code, JArray dataList)
        {
            // The whole batch goes to IRIS in one call under the given service code, so the code
            // picks the target import service.
            return MIIrisServices.invokeIris(code, dataList, "导入医保目录");
        }
    }
}
