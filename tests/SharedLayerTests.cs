/*
 * Exercises the shared helper layer: it builds a center request envelope and reads nested values
 * from it by dotted path, checks that reply parsing treats only infcode 0 as success, round-trips
 * values and sections through an INI file, writes a log into a newly created folder, and compares
 * HMAC outputs for two different keys. Global.init must run before Global.inf is read or changed.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using DordaVik.Common;
using DordaVik.Helper;
using DordaVik.Variables;
using Xunit;

namespace DordaVik.Tests
{
    /// <summary>
    /// Tests in the same named collection run one after another, which matters because Global.inf
    /// is static and is changed here.
    /// </summary>
    [Collection("UI")]
    public class SharedLayerTests
    {
        [Fact]
        public void CenterEnvelopeCarriesSettingsSignNoAndInput()
        {
            Global.init();
            // Set before the envelope is built so the next assertions can see the value copied
            // into it.
            Global.inf.sign_no = "SN1";
            JObject env = JsonHelper.setCenterInpar("3301", "{\"data\":{\"a\":1}}");
            Assert.Equal("3301", env["infno"].ToString());
            Assert.Equal(Global.inf.hospitalNO, env["fixmedins_code"].ToString());
            Assert.Equal("SN1", env["sign_no"].ToString());
            // Only the prefix of msgid is asserted.
            Assert.StartsWith(Global.inf.hospitalNO, env["msgid"].ToString());
            Assert.Equal("1", JsonHelper.getDestValue(env, "input.data.a"));
            // A path through missing keys yields an empty string instead of null or an exception.
            Assert.Equal("", JsonHelper.getDestValue(env, "input.data.b.c"));
        }

        [Fact]
        public void CenterReplyIsOkOnlyForInfcodeZero()
        {
            string msg;
            Assert.Equal(0, JsonHelper.parseCenterRtnValue(JObject.Parse("{\"infcode\":0,\"output\":{}}"), out msg));
            Assert.NotEqual(0, JsonHelper.parseCenterRtnValue(JObject.Parse("{\"infcode\":-1,\"err_msg\":\"拒绝\"}"), out msg));
            Assert.Equal("拒绝", msg);
            // The exception JSON carries a nonzero code, and its two texts come back joined by a
            // colon.
            Assert.NotEqual(0, JsonHelper.parseCenterRtnValue(JsonHelper.setExceptionJson(-99, "调用", "超时"), out msg));
            Assert.Equal("调用:超时", msg);
        }

        [Fact]
        public void IniFileWritesReadsListsAndDeletesSections()
        {
            string path = Path.Combine(Path.GetTempPath(), "dordavik-test.ini");
            // Removes leftovers from an earlier run, and File.Delete does not throw when the file
            // is absent.
            File.Delete(path);
            IniFile ini = new IniFile(path);
            ini.WriteValue("A", "k", "1");
            ini.WriteValue("B", "k", "2");
            // Writing A.k again overwrites it without adding a new section, so the section list
            // stays A then B.
            ini.WriteValue("A", "k", "3");
            ini.WriteValue("A", "m", "中文");
            Assert.Equal("3", ini.ReadValue("A", "k"));
            Assert.Equal("中文", ini.ReadValue("A", "m"));
            Assert.Equal("", ini.ReadValue("A", "none"));
            Assert.Equal(new[] { "A", "B" }, ini.getAllSectionName());
            ini.DeleteSection("A");
            Assert.Equal(new[] { "B" }, ini.getAllSectionName());
            Assert.Equal("", ini.ReadValue("A", "k"));
        }

        [Fact]
        public void LogWritesIntoAMissingFolderGivenWithoutBackslash()
        {
            // The folder is relative to the working directory and is removed so that Log has to
            // create it.
            if (Directory.Exists("dordavik-log")) Directory.Delete("dordavik-log", true);
            new Log("dordavik-log", "t.log").Write("一行");
            Assert.Equal(new[] { "一行" }, File.ReadAllLines(Path.Combine("dordavik-log", "t.log")));
        }

        [Fact]
        public void HmacOfChineseKeysDiffers()
        {
            Assert.NotEqual(Encrypt.HMACSHA1Text("医保", "密钥"), Encrypt.HMACSHA1Text("医保", "钥匙"));
        }
    }
}
