// 替身：医保中心平台。HTTP POST 交易报文（infno、input ...），应答 infcode/err_msg/output。
// 数据文件在 data/：13xx.txt 目录（制表符分隔，末列为版本号），dict.txt 字典（类型、值、名称），
// ledger.txt 结算台账（结算ID、清算机构、险种、清算类别、结算日期、医疗费总额、基金支付、个人账户支付）。
// 用法：Center --port 18082 --sign 接入系统签名（infosyssign）
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

var opts = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2) opts[args[i].TrimStart('-')] = args[i + 1];
string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
string[][] Rows(string name) => File.ReadAllLines(Path.Combine(dataDir, name), Encoding.UTF8).Where(l => l != "").Select(l => l.Split('\t')).ToArray();
var ledger = Rows("ledger.txt");
var openSigns = new HashSet<string>();
var mappings = new HashSet<string>();
var clearings = new HashSet<string>();
var files = new Dictionary<string, byte[]>();
var listTypes = new Dictionary<string, string> { ["101"] = "1301", ["201"] = "1305", ["301"] = "1306" };
int seq = 0;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{opts["port"]}/");
listener.Start();
Console.WriteLine("Center listening on " + opts["port"]);
while (true)
{
    var ctx = listener.GetContext();
    byte[] body = null;
    JObject reply;
    try
    {
        var req = JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
        reply = SignatureOk(ctx.Request.Headers) ? Handle((string)req["infno"], (JObject)req["input"] ?? new JObject(), req, out body) : Refuse("签名校验失败");
    }
    catch (Exception e)
    {
        reply = Refuse("报文无效:" + e.Message);
    }
    if (body == null)
    {
        body = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
        ctx.Response.ContentType = "application/json; charset=utf-8";
        if (reply["file_missing"] != null) ctx.Response.StatusCode = 404;
    }
    ctx.Response.OutputStream.Write(body);
    ctx.Response.Close();
}

// 携带 hsf_signature 的请求：签名须为 SHA256(时间戳 + 接入系统签名 + 随机数)
bool SignatureOk(System.Collections.Specialized.NameValueCollection h)
{
    if (h["hsf_signature"] == null) return true;
    var hash = SHA256.HashData(Encoding.UTF8.GetBytes(h["hsf_timestamp"] + opts["sign"] + h["hsf_nonce"]));
    return Convert.ToHexString(hash).ToLower() == h["hsf_signature"];
}

JObject Handle(string infno, JObject input, JObject req, out byte[] file)
{
    file = null;
    var data = input["data"] as JObject ?? new JObject();
    string V(string key) => (string)data[key] ?? "";
    switch (infno)
    {
        case "9001":
            string signNo = DateTime.Now.ToString("yyyyMMddHHmmss") + (++seq).ToString("0000");
            openSigns.Add(signNo);
            return Ok(new JObject { ["signinoutb"] = new JObject { ["sign_time"] = Now(), ["sign_no"] = signNo } });
        case "9002":
            if (!openSigns.Remove((string)input["signOut"]?["sign_no"] ?? "")) return Refuse("签到号不存在或已签退:" + input["signOut"]?["sign_no"]);
            return Ok(new JObject { ["signoutoutb"] = new JObject { ["sign_time"] = Now() } });
        case "3301":
            if (!listTypes.TryGetValue(V("list_type"), out var catalogue) || !Rows(catalogue + ".txt").Any(r => r[0] == V("med_list_codg")))
                return Refuse("医保目录编码不存在:" + V("med_list_codg"));
            mappings.Add(V("fixmedins_hilist_id") + "|" + V("list_type") + "|" + V("med_list_codg"));
            return Ok(new JObject());
        case "3302":
            if (!mappings.Remove(V("fixmedins_hilist_id") + "|" + V("list_type") + "|" + V("med_list_codg")))
                return Refuse("对照关系不存在:" + V("fixmedins_hilist_id") + "-" + V("med_list_codg"));
            return Ok(new JObject());
        case "3201":
            var rows = ledger.Where(r => Match(V("setl_optins"), r[1]) && Match(V("insutype"), r[2]) && Match(V("clr_type"), r[3])
                && string.CompareOrdinal(r[4], V("stmt_begndate")) >= 0 && string.CompareOrdinal(r[4], V("stmt_enddate") + " 23:59:59") <= 0).ToList();
            return Statement(V("setl_optins"), rows, data);
        case "3202":
            return Statement(V("setl_optins"), ledger.Where(r => r[0] == V("setl_id")).ToList(), data);
        case "3203":
            if (!clearings.Add(req["fixmedins_code"] + "|" + V("setlym") + "|" + V("clr_type") + "|" + V("clr_way")))
                return Refuse("该月此清算类别已申请清算:" + V("setlym"));
            return Ok(new JObject { ["result"] = new JObject { ["clr_appy_evt_id"] = "CLR" + V("setlym") + (++seq).ToString("0000") } });
        case "1901":
            var list = new JArray(Rows("dict.txt").Where(r => r[0] == V("type")).Select(r => new JObject { ["value"] = r[1], ["label"] = r[2] }));
            return Ok(new JObject { ["list"] = list });
        case "9102":
            string no = (string)input["fsDownloadIn"]?["file_qury_no"] ?? "";
            if (!files.TryGetValue(no, out file)) return new JObject { ["infcode"] = -1, ["err_msg"] = "文件不存在:" + no, ["file_missing"] = true };
            return null;
    }
    if (File.Exists(Path.Combine(dataDir, infno + ".txt")))
    {
        string ver = V("ver");
        var newer = Rows(infno + ".txt").Where(r => string.CompareOrdinal(r[^1], ver) > 0).Select(r => string.Join("\t", r)).ToList();
        string fileNo = infno + DateTime.Now.ToString("yyyyMMddHHmmss") + (++seq).ToString("0000");
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
        using (var writer = new StreamWriter(archive.CreateEntry(fileNo + ".txt").Open(), new UTF8Encoding(false)))
            foreach (var line in newer) writer.WriteLine(line);
        files[fileNo] = zip.ToArray();
        return Ok(new JObject { ["file_qury_no"] = fileNo, ["filename"] = fileNo + ".zip", ["data_cnt"] = newer.Count });
    }
    return Refuse("不支持的交易:" + infno);
}

bool Match(string wanted, string value) => wanted == "" || wanted == value;

// 对账：台账合计与入参比较，一致为 0 平，否则 1 不平
JObject Statement(string setlOptins, List<string[]> rows, JObject data)
{
    decimal Sum(int col) => rows.Sum(r => decimal.Parse(r[col]));
    decimal In(string key) => decimal.TryParse((string)data[key], out var d) ? d : 0;
    var diffs = new List<string>();
    if (Sum(5) != In("medfee_sumamt")) diffs.Add($"医疗费总额 中心{Sum(5)} 医院{In("medfee_sumamt")}");
    if (Sum(6) != In("fund_pay_sumamt")) diffs.Add($"基金支付 中心{Sum(6)} 医院{In("fund_pay_sumamt")}");
    if (Sum(7) != In("acct_pay")) diffs.Add($"个人账户支付 中心{Sum(7)} 医院{In("acct_pay")}");
    if (data["fixmedins_setl_cnt"] != null && rows.Count != In("fixmedins_setl_cnt")) diffs.Add($"结算笔数 中心{rows.Count} 医院{In("fixmedins_setl_cnt")}");
    var info = new JObject { ["setl_optins"] = setlOptins, ["stmt_rslt"] = diffs.Count == 0 ? "0" : "1", ["stmt_rslt_dscr"] = diffs.Count == 0 ? "平" : string.Join("；", diffs) };
    return Ok(new JObject { ["stmtinfo"] = info });
}

string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

JObject Ok(JObject output) => new JObject { ["infcode"] = 0, ["err_msg"] = "", ["output"] = output };

JObject Refuse(string message) => new JObject { ["infcode"] = -1, ["err_msg"] = message };
