// 替身：IRIS 数据服务。HTTP POST {"code","params":[...]}，校验 Authorization，数据存于内存 SQLite。
// 用法：Iris --port 18081 --auth "Basic ..." [--seed seed.sql]
using System.Net;
using System.Text;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;

var opts = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2) opts[args[i].TrimStart('-')] = args[i + 1];
var db = new SqliteConnection("Data Source=:memory:");
db.Open();
db.CreateFunction("left", (string s, long n) => s == null ? null : s.Substring(0, (int)Math.Min(n, s.Length)));
Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
if (opts.TryGetValue("seed", out var seed)) Exec(File.ReadAllText(seed));

// 插入类服务号对应的表
var insertTables = new Dictionary<string, string>
{
    ["09010021"] = "CenterLog", ["09010035"] = "MI_Directory", ["09010036"] = "HB_Dictionary", ["09010037"] = "HB_DictionaryData",
    ["09010045"] = "SignIn", ["09010031"] = "FeeDetail2301", ["09010067"] = "ClearingRecord",
};

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{opts["port"]}/");
listener.Start();
Console.WriteLine("IRIS listening on " + opts["port"]);
while (true)
{
    var ctx = listener.GetContext();
    JObject reply;
    try
    {
        if (ctx.Request.Headers["Authorization"] != opts["auth"]) reply = Error("Authorization无效");
        else reply = Handle(JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd()));
    }
    catch (Exception e)
    {
        reply = Error(e.Message);
    }
    var bytes = Encoding.UTF8.GetBytes(reply.ToString());
    ctx.Response.ContentType = "application/json; charset=utf-8";
    ctx.Response.OutputStream.Write(bytes);
    ctx.Response.Close();
}

JObject Handle(JObject req)
{
    string code = (string)req["code"];
    var pars = (JArray)req["params"];
    var p = pars.Count > 0 ? (JObject)pars[0] : new JObject();
    if (insertTables.TryGetValue(code, out var table))
    {
        long id = 0;
        foreach (JObject row in pars) id = Insert(table, row);
        return code == "09010036" ? Ok("data", new JObject { ["HBDictionaryDr"] = id }) : Ok("data", new JObject { ["ID"] = id });
    }
    switch (code)
    {
        case "09010032":
            var sets = p.Properties().Where(x => x.Name != "feedetl_sn" && Columns("FeeDetail2301").Contains(x.Name)).ToList();
            int n = Run("UPDATE FeeDetail2301 SET " + string.Join(",", sets.Select(x => x.Name + "=@" + x.Name)) + " WHERE feedetl_sn=@feedetl_sn", p);
            return n == 0 ? Error("明细不存在:" + p["feedetl_sn"]) : Ok("data", new JObject());
        case "09010042":
            return Page(p, "SELECT Code, Name, DosForm, Spec, ApprovalNO, Manufacturer, Unit, Ver FROM MI_Directory WHERE DirectoryType=@directoryType"
                + " AND Code LIKE @directoryCode||'%' AND Name LIKE '%'||@directoryName||'%' AND ifnull(ApprovalNO,'') LIKE '%'||@approvalNO||'%'");
        case "09010043":
            p["dicType"] ??= "";
            return Page(p, "SELECT h.InsuCode, d.Code, d.Descripts FROM HB_DictionaryData d JOIN HB_Dictionary h ON h.ID=d.HBDictionaryDr"
                + " WHERE (@dicType='' OR h.InsuCode=@dicType) AND d.Code LIKE @directoryCode||'%' AND d.Descripts LIKE '%'||@directoryName||'%'");
        case "09010044":
            return Page(p, "SELECT m.HisCode, i.itemCode, i.itemDesc, m.InsuCode, m.InsuName FROM HIS_Item i"
                + " LEFT JOIN HIS_InsuMapping m ON m.HisCode=i.itemCode AND m.ItemType=i.ItemType WHERE i.ItemType=@directoryType"
                + " AND (@mapFlag=0 OR (@mapFlag=1 AND m.ID IS NOT NULL) OR (@mapFlag=2 AND m.ID IS NULL))"
                + " AND (i.itemCode LIKE '%'||@hisFilter||'%' OR i.itemDesc LIKE '%'||@hisFilter||'%')"
                + " AND (ifnull(m.InsuCode,'') LIKE '%'||@insuFilter||'%' OR ifnull(m.InsuName,'') LIKE '%'||@insuFilter||'%')");
        case "09010046":
            return Ok("result", new JObject { ["data"] = Query("SELECT SignNo, OperatorNO, SignTime, MAC, IP FROM SignIn WHERE HospitalDr=@HospitalDr AND InterfaceDr=@InterfaceDr ORDER BY ID DESC", p) });
        case "09010059":
        case "09010061":
            string sql = (string)p["sqlStr"];
            if (!sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase)) return Error("只能执行查询语句");
            return Ok("result", new JObject { ["data"] = Query(sql, new JObject()) });
        case "09010062":
            foreach (var key in new[] { "Interface_Dr", "insutype", "clr_type", "setl_optins", "BillType" }) p[key] ??= null;
            return Ok("result", new JObject { ["data"] = Query("SELECT * FROM BS_MedInsuSettlement WHERE Hospital_Dr=@HospitalDr AND OccurTime>@begndate AND OccurTime<@enddate"
                + " AND (@Interface_Dr IS NULL OR Interface_Dr=@Interface_Dr) AND (@insutype IS NULL OR InsuranceType=@insutype)"
                + " AND (@clr_type IS NULL OR ClearingType=@clr_type) AND (@setl_optins IS NULL OR ClearingOrgan=@setl_optins)"
                + " AND (@BillType IS NULL OR BillType=@BillType) ORDER BY OccurTime", p) });
        case "09010066":
            return Ok("result", new JObject { ["data"] = Query("SELECT ClearingType AS clr_type, ClearingWay AS clr_way, SUM(BillType*Sumamt) AS med_sumfee,"
                + " SUM(BillType*Sumamt) AS medfee_sumamt, SUM(BillType*FundPaySumamt) AS fund_appy_sum, SUM(BillType*AccountPaySumamt) AS acct_pay,"
                + " SUM(BillType*PersonCashPay) AS cash_payamt, COUNT(DISTINCT psn_no) AS psntime FROM BS_MedInsuSettlement"
                + " WHERE Hospital_Dr=@HospitalDr AND Interface_Dr=@InterfaceDr AND OccurTime>=@begndate AND OccurTime<=@enddate AND ValidFlag<>0 AND ReversalFlag<>1"
                + " GROUP BY ClearingType, ClearingWay", p) });
    }
    return Error("未知服务号:" + code);
}

JObject Page(JObject p, string sql)
{
    int size = (int)p["pageSize"], page = (int)p["currentPage"];
    var total = Query("SELECT COUNT(*) AS n FROM (" + sql + ")", p)[0]["n"];
    var rows = Query(sql + $" LIMIT {size} OFFSET {(page - 1) * size}", p);
    return Ok("result", new JObject { ["rows"] = rows, ["total"] = total });
}

long Insert(string table, JObject row)
{
    var cols = row.Properties().Where(x => x.Name != "ID" && Columns(table).Contains(x.Name)).Select(x => x.Name).ToList();
    var values = new JObject(cols.Select(c => new JProperty(c, row[c] is JContainer ? row[c].ToString(Newtonsoft.Json.Formatting.None) : row[c])));
    Run($"INSERT INTO {table} ({string.Join(",", cols)}) VALUES ({string.Join(",", cols.Select(c => "@" + c))})", values);
    return (long)Command("SELECT last_insert_rowid()", new JObject()).ExecuteScalar();
}

HashSet<string> Columns(string table)
{
    var set = new HashSet<string>();
    using var r = Command($"PRAGMA table_info({table})", new JObject()).ExecuteReader();
    while (r.Read()) set.Add(r.GetString(1));
    return set;
}

SqliteCommand Command(string sql, JObject p)
{
    var cmd = db.CreateCommand();
    cmd.CommandText = sql;
    foreach (var prop in p.Properties())
        if (sql.Contains("@" + prop.Name))
            cmd.Parameters.AddWithValue("@" + prop.Name, prop.Value.Type == JTokenType.Null ? DBNull.Value : ((JValue)prop.Value).Value ?? DBNull.Value);
    return cmd;
}

int Run(string sql, JObject p) => Command(sql, p).ExecuteNonQuery();

void Exec(string sql) => Run(sql, new JObject());

JArray Query(string sql, JObject p)
{
    var rows = new JArray();
    using var r = Command(sql, p).ExecuteReader();
    while (r.Read())
    {
        var row = new JObject();
        for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? "" : JToken.FromObject(r.GetValue(i));
        rows.Add(row);
    }
    return rows;
}

JObject Ok(string key, JObject value) => new JObject { ["errorCode"] = 0, ["errorMessage"] = "成功", [key] = value };

JObject Error(string message) => new JObject { ["errorCode"] = -1, ["errorMessage"] = message };
