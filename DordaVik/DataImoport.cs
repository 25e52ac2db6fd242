/*
 * Pushes records to a remote service in fixed-size batches while advancing a progress bar.
 * importDataToIrisByTxt reads a UTF-8 tab-separated text file and builds one JSON object per line,
 * using the builder that direcType selects. It sends each batch through applyDataToIris.
 * importDictionary first creates a dictionary header through the shared mis service, then sends
 * value/label pairs as detail rows in batches of 50. Both count failed batches, join their
 * messages, and return JsonHelper.setExceptionJson with the negated count, or -1 if an exception
 * is thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DordaVik.Business;
using DordaVik.Helper;
using DordaVik.Variables;
using Sunny.UI;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DordaVik
{
    partial class DataImoport
    {
        /// <summary>
        /// Shared service instance; importDictionary uses it for both the header insert and every
        /// detail batch.
        /// </summary>
        MIIrisServices mis = new MIIrisServices();
        public DataImoport()
        {

        }

        /// <summary>
        /// 将本地txt文档中的数据推送到iris数据库
        /// </summary>
        /// <param name="txtPath">txt文档地址</param>
        /// <param name="size">每次推送数据的大小</param>
        /// <param name="direcType">推送的目录类型</param>
        public JObject importDataToIrisByTxt(string txtPath, int size, int direcType, UIProcessBar processBar)
        {
            int errorCode = 0;
            string errorMessage = "";
            try
            {
                string[] txtList = System.IO.File.ReadAllLines(txtPath, Encoding.UTF8);
                dynamic dataList = new JArray();
                int length = txtList.Length;
                // The bar is set to i + 1 on each pass, so after the last line its value equals
                // this maximum.
                processBar.Maximum = length;
                for (int i = 0; i < length; i++)
                {
                    processBar.Value = i + 1;
                    // The loop runs on the calling thread, so pumping messages here lets the form
                    // repaint the progress bar between rows.
                    Application.DoEvents();
                    string row = txtList[i];
                    string[] dataCol = row.Split('\t');
                    string diRecno = string.Empty;// 目录ID       
                    // Values 1 to 8 each pick one builder; any other value adds nothing for the
                    // row, but the batch checks below still count it.
                    switch (direcType)
                    {
                        case 1:
                            dataList.Add(GetDrugsJsonByTxt(dataCol));
                            break;
                        case 2:
                            dataList.Add(GetMedicalServiceJsonByTxt(dataCol));
                            break;
                        case 3:
                            dataList.Add(GetMaterialJsonByTxt(dataCol));
                            break;
                        case 4:
                            dataList.Add(GetDiagnoseJsonByTxt(dataCol));
                            break;
                        case 5:
                            dataList.Add(GetOperationJsonByTxt(dataCol));
                            break;
                        case 6:
                            dataList.Add(GetChronicDiseaseJsonByTxt(dataCol));
                            break;
                        case 7:
                            dataList.Add(GetDRGsJsonByTxt(dataCol));
                            break;
                        case 8:
                            dataList.Add(GetDaySurgeryJsonByTxt(dataCol));
                            break;
                    }
                    // Every batch is sent under this same directory ID, whatever direcType is.
                    diRecno = "09010035";

                    // Sends a full batch. With size 100 and 250 lines, batches go out at i = 99
                    // and i = 199. With size 1, the i != 0 test holds back the first row, so it
                    // goes out together with the second. A size of 0 throws DivideByZeroException,
                    // which the catch turns into -1.
                    if ((i + 1) % size == 0 && i != 0)
                    {
                        JObject applyResults = applyDataToIris(diRecno, dataList);
                        if (applyResults["errorCode"].ToString() != "0")
                        {
                            errorCode += 1;
                            errorMessage = errorMessage + "\r\n" + applyResults["errorMessage"].ToString();
                        }
                        // Starts a fresh array so the next batch does not resend rows.
                        dataList = new JArray();
                    }

                    // Sends the trailing partial batch, the last 50 rows in the 250-line example.
                    // When the line count is a multiple of size, the branch above has already sent
                    // it. An empty file never enters the loop and returns 0.
                    if (i + 1 == length && (i + 1) % size != 0)
                    {
                        JObject applyResults = applyDataToIris(diRecno, dataList);
                        if (applyResults["errorCode"].ToString() != "0")
                        {
                            errorCode += 1;
                            errorMessage = errorMessage + "\r\n" + applyResults["errorMessage"].ToString();
                        }
                        dataList = new JArray();
                    }
                }
                return JsonHelper.setExceptionJson(0 - errorCode, errorMessage);
            }
            catch (Exception e)
            {
                // Any exception, such as an unreadable file, a failing builder, or a result
                // without errorCode, stops the remaining rows and reports -1.
                return JsonHelper.setExceptionJson(-1, "importDataToIrisByTxt", e.Message);
            }
        }

        /// <summary>
        /// Two phases: the header insert must return an HBDictionaryDr, because every detail row
        /// carries it as its link.
        /// </summary>
        public JObject importDictionary(UIProcessBar uiProcessBar, JArray jaList, string type)
        {
            int errorCode = 0;
            string errorMessage = "";
            string HBDictionaryDr = "";
            try
            {
                JObject parObj = new JObject();
                parObj.Add("HospitalDr", Global.inf.hospitalDr);
                parObj.Add("InterfaceDr", Global.inf.interfaceDr);
                parObj.Add("InsuCode", type);
                JObject resObj = mis.insertDictionary(parObj);
                // The out parameter overwrites errorMessage, and the detail phase later appends
                // batch errors to whatever it holds.
                int insertErrorCode = JsonHelper.parseIrisRtnValue(resObj, out errorMessage);
                if (insertErrorCode != 0)
                {
                    return JsonHelper.setExceptionJson(-1, "insertDictionary", errorMessage);
                }
                
                // Reads the ID from the nested data object of the response; an empty value stops
                // the import before any details are sent.
                HBDictionaryDr = JsonHelper.getDestValue(resObj, "data.HBDictionaryDr");
                if (HBDictionaryDr == "")
                {
                    return JsonHelper.setExceptionJson(-1, "insertDictionary", "HBDictionaryDr返回值为空");

                }
            }
            catch (Exception e)
            {
                return JsonHelper.setExceptionJson(-1, "insertDictionary", e.Message);
            }

            try
            {
                JArray detailList = new JArray();
                int jaListCount = jaList.Count;
                uiProcessBar.Maximum = jaListCount;
                // Each item needs "value" and "label" keys; if one is missing, ToString on null
                // throws and the catch returns -1.
                for (int i = 0; i < jaList.Count; i++)
                {
                    uiProcessBar.Value = i + 1;
                    dynamic Value = new JObject();
                    Value.ID = "";
                    Value.updateUserID = Global.user.ID;
                    Value.HospitalDr = Global.inf.hospitalDr;
                    Value.InterfaceDr = Global.inf.interfaceDr;
                    Value.HBDictionaryDr = HBDictionaryDr;
                    Value.Code = jaList[i]["value"].ToString();
                    Value.Descripts = jaList[i]["label"].ToString();
                    detailList.Add(Value);
                    int i1 = i + 1;
                    // Sends every 50 rows. With 120 items, batches go at i1 = 50 and i1 = 100, and
                    // the remaining 20 are sent by the branch below at i1 = 120.
                    if (i1 % 50 == 0 && i != 0)
                    {
                        JObject DictionaryDataDetailRes = mis.insertDictionaryDataDetail(detailList);
                        if (DictionaryDataDetailRes["errorCode"].ToString() != "0")
                        {
                            errorCode += 1;
                            errorMessage = errorMessage + "\r\n" + DictionaryDataDetailRes["errorMessage"].ToString();
                        }

                        detailList = new JArray();
                    }
                    if (i1 == jaListCount && i1 % 50 != 0)
                    {
                        JObject DictionaryDataDetailRes = mis.insertDictionaryDataDetail(detailList);
                        if (DictionaryDataDetailRes["errorCode"].ToString() != "0")
                        {
                            errorCode += 1;
                            errorMessage = errorMessage + "\r\n" + DictionaryDataDetailRes["errorMessage"].ToString();
                        }

                        detailList = new JArray();
                    }
                }
                // An empty jaList still creates the header, sends no details, and reports an error
                // count of 0.
                return JsonHelper.setExceptionJson(0 - errorCode, errorMessage);
            }
            catch (Exception e)
            {
                return JsonHelper.setExceptionJson(-1, "importDictinary", e.Message);
            }
        }
    }
}
