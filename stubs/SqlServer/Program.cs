// Stand-in for Microsoft SQL Server (no SQL Server runs on these machines).
// Speaks the part of TDS 7.4 that Mono's SqlClient uses (login without TLS, SQL batches, RPC calls
// of stored procedures) on 127.0.0.1 and hands the SQL to SQLite through Microsoft.Data.Sqlite.
// Stored procedures: the database's own sp_getDataGrid, sp_getGridPages, SP_getGridPages_Spec,
// DeriveParameters' sp_procedure_params_100_managed, and user procedures made with
// "create procedure NAME @p type [output], ... as <statements>".
// Usage: dotnet SqlServerStub.dll [--port 14330] [--db file.sqlite] [--init schema.sql]
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

int port = 14330;
string dbFile = ":memory:";
string? initFile = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    else if (args[i] == "--db") dbFile = args[i + 1];
    else if (args[i] == "--init") initFile = args[i + 1];
}
var server = new Server(dbFile);
if (initFile != null)
{
    foreach (string batch in Regex.Split(File.ReadAllText(initFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
    {
        if (batch.Trim() == "") continue;
        var w = new TdsWriter();
        server.RunBatch(batch, w);
        if (w.Error != null) { Console.Error.WriteLine("init: " + w.Error); return 1; }
    }
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => server.Serve(client)) { IsBackground = true }.Start();
}

class Column
{
    public string Name = "";
    public string Type = "nvarchar";   // int bigint smallint bit decimal float datetime guid nvarchar
    public byte Precision = 18, Scale = 0;
    public int Length = 4000;           // nvarchar characters, -1 for max
}

class ProcParam
{
    public string Name = "";
    public Column Type = new Column();
    public bool Output;
}

class Proc
{
    public List<ProcParam> Params = new();
    public string Body = "";
    public Func<Dictionary<string, object?>, List<(string Sql, string? Into)>>? Builtin;
}

class Server
{
    readonly SqliteConnection db;
    readonly object gate = new();
    readonly Dictionary<string, Proc> procs = new(StringComparer.OrdinalIgnoreCase);

    public Server(string file)
    {
        db = new SqliteConnection("Data Source=" + file);
        db.Open();
        string grid = "@Tables nvarchar(max), @ColName nvarchar(max), @Fields nvarchar(max), @Pageindex int, @PageSize int, "
            + "@Filter nvarchar(max), @Sort nvarchar(max), @SQLCont nvarchar(max), @TotalCount int output";
        procs["sp_getGridPages"] = new Proc { Params = ParseParams(grid), Builtin = GridPages };
        procs["SP_getGridPages_Spec"] = new Proc { Params = ParseParams(grid), Builtin = GridPages };
        procs["sp_getDataGrid"] = new Proc
        {
            Params = ParseParams("@ObjName nvarchar(max), @Columns nvarchar(max), @Where nvarchar(max)"),
            Builtin = p => new() { ("select " + p["@Columns"] + " from " + p["@ObjName"] + Where(p["@Where"]), null) }
        };
    }

    static string Where(params object?[] conds)
    {
        var parts = conds.Select(c => c as string).Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => "(" + c + ")").ToList();
        return parts.Count == 0 ? "" : " where " + string.Join(" and ", parts);
    }

    // select @Fields from @Tables where @Filter and @SQLCont order by @ColName @Sort, page @Pageindex of @PageSize rows
    static List<(string, string?)> GridPages(Dictionary<string, object?> p)
    {
        string where = Where(p["@Filter"], p["@SQLCont"]);
        string col = p["@ColName"] as string ?? "";
        string order = col == "" || col == "[]" ? "" : " order by " + col + " " + (p["@Sort"] as string ?? "");
        long size = System.Convert.ToInt64(p["@PageSize"] ?? 0L), index = System.Convert.ToInt64(p["@Pageindex"] ?? 1L);
        return new()
        {
            ("select count(*) from " + p["@Tables"] + where, "@TotalCount"),
            ("select " + p["@Fields"] + " from " + p["@Tables"] + where + order + " limit " + size + " offset " + (index - 1) * size, null)
        };
    }

    public void Serve(TcpClient client)
    {
        using var stream = client.GetStream();
        try
        {
            while (true)
            {
                var (type, payload) = ReadMessage(stream);
                var w = new TdsWriter();
                // One lock and one SQLite connection serve every client. Requests from all
                // connections therefore run one at a time in a single shared database session,
                // whereas SQL Server gives each connection its own session and runs them
                // concurrently.
                lock (gate)
                {
                    switch (type)
                    {
                        // Every prelogin gets the same fixed reply whatever the client offered,
                        // while SQL Server's reply depends on the request and its own settings.
                        case 0x12: w.Raw(new byte[] { 0, 0, 0x0B, 0, 6, 1, 0, 0x11, 0, 1, 0xFF, 0x10, 0, 3, 0xE8, 0, 0, 2 }); break;
                        // The login packet is never read. No user name or password is checked, and
                        // the requested database is ignored in favour of a fixed name, unlike SQL
                        // Server, which authenticates and switches to the requested database.
                        case 0x10: w.Login("FenveLin"); break;
                        case 0x01: RunBatch(Encoding.Unicode.GetString(payload.AsSpan(AllHeaders(payload))), w); break;
                        case 0x03: RunRpc(payload, w); break;
                        case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                        default: w.Done(0xFD, 0, 0, 0); break;
                    }
                }
                w.Send(stream);
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
        client.Close();
    }

    static (byte, byte[]) ReadMessage(Stream s)
    {
        var body = new MemoryStream();
        byte type;
        while (true)
        {
            byte[] head = ReadExact(s, 8);
            type = head[0];
            body.Write(ReadExact(s, (head[2] << 8 | head[3]) - 8));
            if ((head[1] & 1) != 0) return (type, body.ToArray());
        }
    }

    static byte[] ReadExact(Stream s, int n)
    {
        byte[] b = new byte[n];
        int got = 0;
        while (got < n)
        {
            int r = s.Read(b, got, n - got);
            if (r == 0) throw new EndOfStreamException();
            got += r;
        }
        return b;
    }

    static int AllHeaders(byte[] p) => BitConverter.ToInt32(p, 0);

    // [db].[schema].[name] or name: the procedure's own name
    static string ProcName(string name) => name.Replace("[", "").Replace("]", "").Split('.').Last();

    // T-SQL allows "delete T where ..." without FROM
    static string WithDeleteFrom(string sql) => Regex.Replace(sql, @"^(\s*delete)\s+(?!from\b)", "$1 from ", RegexOptions.IgnoreCase);

    public void RunBatch(string sql, TdsWriter w)
    {
        var m = Regex.Match(sql, @"^\s*create\s+proc(edure)?\s+([\w\.\[\]]+)\s*(.*?)\s+as\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        try
        {
            if (m.Success)
            {
                // Procedures live only in this dictionary, not in the SQLite file, so they vanish
                // on restart. Creating an existing name silently replaces it, whereas SQL Server
                // stores procedures in the database and refuses a duplicate name.
                procs[ProcName(m.Groups[2].Value)] =
                    new Proc { Params = ParseParams(m.Groups[3].Value.Trim().TrimStart('(').TrimEnd(')')), Body = m.Groups[4].Value };
                w.Done(0xFD, 0, 0, 0);
                return;
            }
            long count = Execute(WithDeleteFrom(sql), new(), w, 0xFD, out _);
            w.Done(0xFD, count >= 0 ? 0x10 : 0, 0, Math.Max(count, 0));
        }
        catch (Exception ex) { w.Fail(ex.Message); }
    }

    // Runs every statement of sql, each result set sent with doneToken; returns the rows changed (-1: none)
    long Execute(string sql, Dictionary<string, object?> parms, TdsWriter w, byte doneToken, out object? first)
    {
        first = null;
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        foreach (var kv in parms)
            cmd.Parameters.AddWithValue(kv.Key, ToSqlite(kv.Value));
        using var reader = cmd.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0) continue;
            var cols = new Column[reader.FieldCount];
            var decl = new string?[reader.FieldCount];
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i] = new Column { Name = reader.GetName(i) };
                decl[i] = DeclaredType(reader, i);
            }
            var rows = new List<object?[]>();
            while (reader.Read())
            {
                var row = new object?[cols.Length];
                for (int i = 0; i < cols.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(row);
            }
            for (int i = 0; i < cols.Length; i++) SetType(cols[i], decl[i], rows.Select(r => r[i]));
            if (first == null && rows.Count > 0) first = Convert(cols[0], rows[0][0]);
            w.Result(cols, rows.Select(r => r.Select((v, i) => Convert(cols[i], v)).ToArray()));
            w.Done(doneToken, 0x11, 0xC1, rows.Count);
        } while (reader.NextResult());
        return reader.RecordsAffected;
    }

    // The column's declared T-SQL type with its size, e.g. decimal(18,2); null for an expression
    string? DeclaredType(SqliteDataReader reader, int i)
    {
        var schema = reader.GetSchemaTable().Rows[i];
        if (schema["BaseTableName"] is not string table || table == "") return null;
        using var cmd = db.CreateCommand();
        cmd.CommandText = "select type from pragma_table_info(@t) where name = @c collate nocase";
        cmd.Parameters.AddWithValue("@t", table);
        cmd.Parameters.AddWithValue("@c", schema["BaseColumnName"]);
        return cmd.ExecuteScalar() as string;
    }

    static object? ToSqlite(object? v) => v switch
    {
        null => DBNull.Value,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff"),
        Guid g => g.ToString(),
        bool b => b ? 1L : 0L,
        decimal d => (double)d,
        _ => v
    };

    static void SetType(Column c, string? decl, IEnumerable<object?> values)
    {
        string t = (decl ?? "").ToLowerInvariant();
        // With no declared T-SQL type, as for an expression, the type is guessed from the returned
        // values. All whole numbers within int range give int (count(*), for example), larger ones
        // give bigint, fractions give float, and anything else, or only nulls, gives nvarchar. SQL
        // Server types such a column by its expression, not its values.
        if (t == "" || t == "integer" || t == "real" || t == "text" || t == "blob")
        {
            var vs = values.Where(v => v != null).ToList();
            if (vs.Count > 0 && vs.All(v => v is long)) t = vs.All(v => (long)v! >= int.MinValue && (long)v! <= int.MaxValue) ? "int" : "bigint";
            else if (vs.Count > 0 && vs.All(v => v is double || v is long)) t = "float";
            else t = "nvarchar";
        }
        var m = Regex.Match(t, @"^\s*(\w+)\s*(\(\s*(\w+)\s*(,\s*(\d+))?\s*\))?");
        string name = m.Groups[1].Value;
        switch (name)
        {
            case "int": case "integer": case "tinyint": c.Type = "int"; break;
            case "smallint": c.Type = "smallint"; break;
            case "bigint": c.Type = "bigint"; break;
            case "bit": c.Type = "bit"; break;
            case "float": case "real": case "double": c.Type = "float"; break;
            case "datetime": case "date": case "datetime2": case "smalldatetime": c.Type = "datetime"; break;
            case "uniqueidentifier": c.Type = "guid"; break;
            case "decimal": case "numeric": case "money":
                c.Type = "decimal";
                if (m.Groups[3].Success) c.Precision = byte.Parse(m.Groups[3].Value);
                c.Scale = m.Groups[5].Success ? byte.Parse(m.Groups[5].Value) : (byte)(name == "money" ? 4 : 0);
                break;
            default:
                c.Type = "nvarchar";
                c.Length = m.Groups[3].Value.ToLowerInvariant() == "max" || name.EndsWith("text") ? -1 : m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 4000;
                break;
        }
    }

    // SQLite value (or a parameter's .NET value) to the .NET value of the column's T-SQL type
    static object? Convert(Column c, object? v)
    {
        if (v == null || v is DBNull) return null;
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        switch (c.Type)
        {
            case "int": return System.Convert.ToInt32(v, inv);
            case "smallint": return System.Convert.ToInt16(v, inv);
            case "bigint": return System.Convert.ToInt64(v, inv);
            case "bit": return v is string s2 ? (bool.TryParse(s2, out bool b2) ? b2 : s2.Trim() != "0") : System.Convert.ToInt64(v, inv) != 0;
            case "float": return System.Convert.ToDouble(v, inv);
            case "decimal": return Math.Round(System.Convert.ToDecimal(v, inv), c.Scale);
            case "datetime": return v is DateTime d ? d : DateTime.Parse(v.ToString()!, inv);
            case "guid": return v is Guid g ? g : Guid.Parse(v.ToString()!);
            default: return v is DateTime dt ? dt.ToString(inv) : System.Convert.ToString(v, inv);
        }
    }

    static List<ProcParam> ParseParams(string text)
    {
        var list = new List<ProcParam>();
        int depth = 0, start = 0;
        for (int i = 0; i <= text.Length; i++)
        {
            if (i < text.Length && text[i] == '(') depth++;
            else if (i < text.Length && text[i] == ')') depth--;
            else if (i == text.Length || (text[i] == ',' && depth == 0))
            {
                var m = Regex.Match(text.Substring(start, i - start), @"^\s*(@\w+)\s+(.+?)(\s+(out|output))?\s*$", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    var p = new ProcParam { Name = m.Groups[1].Value, Output = m.Groups[3].Success };
                    SetType(p.Type, m.Groups[2].Value, Array.Empty<object?>());
                    p.Type.Name = p.Name;
                    list.Add(p);
                }
                start = i + 1;
            }
        }
        return list;
    }

    void RunRpc(byte[] p, TdsWriter w)
    {
        var r = new TdsReader(p, AllHeaders(p));
        int nameLen = r.U16();
        string name = nameLen == 0xFFFF ? "#" + r.U16() : r.Chars(nameLen);
        r.U16();
        var args = new List<(string Name, byte Status, Column Type, object? Value)>();
        while (r.Pos < p.Length)
        {
            string pn = r.Chars(r.Byte());
            byte status = r.Byte();
            var (col, val) = r.TypedValue();
            args.Add((pn, status, col, val));
        }
        try
        {
            string bare = ProcName(name);
            if (bare.Equals("sp_procedure_params_100_managed", StringComparison.OrdinalIgnoreCase))
            {
                ProcParams(args.FirstOrDefault(a => a.Name == "@procedure_name").Value as string ?? "", w);
                w.ReturnStatus(0);
                w.Done(0xFE, 0, 0xE0, 0);
                return;
            }
            if (!procs.TryGetValue(bare, out Proc? proc))
                throw new Exception("Could not find stored procedure '" + name + "'.");
            var parms = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            // An omitted parameter becomes null; declared defaults are never parsed, whereas SQL
            // Server uses the default or rejects the call.
            foreach (var pp in proc.Params) parms[pp.Name] = null;
            foreach (var a in args)
            {
                // An argument the procedure does not declare is still bound under its own name,
                // where SQL Server would reject it.
                string key = proc.Params.FirstOrDefault(pp => pp.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase))?.Name ?? a.Name;
                parms[key] = a.Value;
            }
            var outputs = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            var statements = proc.Builtin != null ? proc.Builtin(parms) : Statements(proc.Body);
            foreach (var (sql, into) in statements)
            {
                if (into != null)
                {
                    var sink = new TdsWriter();
                    Execute(sql, parms, sink, 0xFF, out object? value);
                    outputs[into] = parms[into] = value;
                }
                else Execute(sql, parms, w, 0xFF, out _);
            }
            // The return status is always 0, whereas SQL Server returns the procedure's RETURN
            // value.
            w.ReturnStatus(0);
            for (int i = 0; i < args.Count; i++)
            {
                if ((args[i].Status & 1) == 0) continue;
                var decl = proc.Params.FirstOrDefault(pp => pp.Name.Equals(args[i].Name, StringComparison.OrdinalIgnoreCase));
                Column type = decl?.Type ?? args[i].Type;
                object? v = outputs.TryGetValue(args[i].Name, out object? o) ? o : args[i].Value;
                w.ReturnValue(i, args[i].Name, type, Convert(type, v));
            }
            w.Done(0xFE, 0, 0xE0, 0);
        }
        catch (Exception ex) { w.Fail(ex.Message); }
    }

    // A user procedure's statements; "select @out = <expr> ..." sets the output parameter @out
    static List<(string, string?)> Statements(string body)
    {
        var list = new List<(string, string?)>();
        // A body runs only as semicolon-separated statements sent to SQLite. T-SQL control flow
        // such as IF, DECLARE or RETURN is not interpreted as SQL Server would.
        foreach (string st in SplitStatements(body))
        {
            var m = Regex.Match(st, @"^\s*select\s+(@\w+)\s*=\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            list.Add(m.Success ? ("select " + m.Groups[2].Value, m.Groups[1].Value) : (WithDeleteFrom(st), null));
        }
        return list;
    }

    static IEnumerable<string> SplitStatements(string body)
    {
        var sb = new StringBuilder();
        bool quoted = false;
        foreach (char ch in body)
        {
            if (ch == '\'') quoted = !quoted;
            if (ch == ';' && !quoted)
            {
                if (sb.ToString().Trim() != "") yield return sb.ToString();
                sb.Clear();
            }
            else sb.Append(ch);
        }
        if (sb.ToString().Trim() != "") yield return sb.ToString();
    }

    // DeriveParameters: one row per parameter, @RETURN_VALUE first
    void ProcParams(string procName, TdsWriter w)
    {
        var cols = new[]
        {
            new Column { Name = "PARAMETER_NAME" },
            new Column { Name = "PARAMETER_TYPE", Type = "smallint" },
            new Column { Name = "MANAGED_DATA_TYPE", Type = "smallint" },
            new Column { Name = "CHARACTER_MAXIMUM_LENGTH", Type = "int" },
            new Column { Name = "NUMERIC_PRECISION", Type = "smallint" },
            new Column { Name = "NUMERIC_SCALE", Type = "smallint" },
        };
        var rows = new List<object?[]>();
        if (procs.TryGetValue(ProcName(procName), out Proc? proc))
        {
            rows.Add(new object?[] { "@RETURN_VALUE", (short)4, (short)8, null, (short)10, (short)0 });
            foreach (var pp in proc.Params)
            {
                short sqlDbType = pp.Type.Type switch
                {
                    "bigint" => 0, "bit" => 2, "datetime" => 4, "decimal" => 5, "float" => 6, "int" => 8, "smallint" => 16, "guid" => 14, _ => 12
                };
                rows.Add(new object?[] { pp.Name, (short)(pp.Output ? 2 : 1), sqlDbType,
                    pp.Type.Type == "nvarchar" ? pp.Type.Length : null, (short)pp.Type.Precision, (short)pp.Type.Scale });
            }
        }
        w.Result(cols, rows);
        w.Done(0xFF, 0x11, 0xC1, rows.Count);
    }
}

class TdsReader
{
    readonly byte[] b;
    public int Pos;
    public TdsReader(byte[] b, int pos) { this.b = b; Pos = pos; }
    public byte Byte() => b[Pos++];
    public int U16() { int v = b[Pos] | b[Pos + 1] << 8; Pos += 2; return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));

    // TYPE_INFO then the value, for the types SqlClient sends as RPC parameters
    public (Column, object?) TypedValue()
    {
        byte t = Byte();
        var c = new Column();
        switch (t)
        {
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    int max = U16();
                    Bytes(5);
                    c.Length = max == 0xFFFF ? -1 : max / 2;
                    Encoding enc = t == 0xE7 || t == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    if (max != 0xFFFF)
                    {
                        int n = U16();
                        return (c, n == 0xFFFF ? null : enc.GetString(Bytes(n)));
                    }
                    ulong total = BitConverter.ToUInt64(Bytes(8));
                    if (total == ulong.MaxValue) return (c, null);
                    var ms = new MemoryStream();
                    for (int n = BitConverter.ToInt32(Bytes(4)); n != 0; n = BitConverter.ToInt32(Bytes(4))) ms.Write(Bytes(n));
                    return (c, enc.GetString(ms.ToArray()));
                }
            case 0x26:
                {
                    int size = Byte(), n = Byte();
                    c.Type = size == 8 ? "bigint" : size == 2 ? "smallint" : "int";
                    if (n == 0) return (c, null);
                    byte[] v = Bytes(n);
                    return (c, n == 8 ? BitConverter.ToInt64(v) : n == 4 ? BitConverter.ToInt32(v) : n == 2 ? BitConverter.ToInt16(v) : v[0]);
                }
            case 0x68:
                {
                    Byte();
                    c.Type = "bit";
                    int n = Byte();
                    return (c, n == 0 ? null : Byte() != 0);
                }
            case 0x6C: case 0x6A:
                {
                    Byte();
                    c.Type = "decimal";
                    c.Precision = Byte();
                    c.Scale = Byte();
                    int n = Byte();
                    if (n == 0) return (c, null);
                    bool positive = Byte() == 1;
                    byte[] mag = Bytes(n - 1);
                    var big = new System.Numerics.BigInteger(mag, isUnsigned: true);
                    decimal d = (decimal)big / (decimal)Math.Pow(10, c.Scale);
                    return (c, positive ? d : -d);
                }
            case 0x6D:
                {
                    Byte();
                    c.Type = "float";
                    int n = Byte();
                    if (n == 0) return (c, null);
                    byte[] v = Bytes(n);
                    return (c, n == 8 ? BitConverter.ToDouble(v) : BitConverter.ToSingle(v));
                }
            case 0x6F:
                {
                    Byte();
                    c.Type = "datetime";
                    int n = Byte();
                    if (n == 0) return (c, null);
                    byte[] v = Bytes(n);
                    if (n == 4) return (c, new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2)));
                    return (c, new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddTicks(BitConverter.ToUInt32(v, 4) * 100000L / 3));
                }
            case 0x24:
                {
                    Byte();
                    c.Type = "guid";
                    int n = Byte();
                    return (c, n == 0 ? null : new Guid(Bytes(16)));
                }
            default:
                throw new NotSupportedException("parameter type 0x" + t.ToString("X2"));
        }
    }
}

class TdsWriter
{
    readonly MemoryStream ms = new();
    public string? Error;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public void Raw(byte[] b) => ms.Write(b);
    void B(int v) => ms.WriteByte((byte)v);
    void U16(int v) { B(v); B(v >> 8); }
    void I32(int v) => ms.Write(BitConverter.GetBytes(v));
    void BVarChar(string s) { B(s.Length); ms.Write(Encoding.Unicode.GetBytes(s)); }
    void UsVarChar(string s) { U16(s.Length); ms.Write(Encoding.Unicode.GetBytes(s)); }

    void EnvChange(int type, byte[] newValue, byte[] oldValue)
    {
        B(0xE3); U16(1 + newValue.Length + oldValue.Length); B(type); Raw(newValue); Raw(oldValue);
    }

    static byte[] BStr(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

    public void Login(string database)
    {
        byte[] prog = BStr("FenveLin SQL Server stand-in");
        B(0xAD); U16(1 + 4 + prog.Length + 4); B(1); Raw(new byte[] { 0x74, 0, 0, 4 }); Raw(prog); Raw(new byte[] { 0x10, 0, 3, 0xE8 });
        EnvChange(1, BStr(database), BStr("master"));
        EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
        EnvChange(4, BStr("8000"), BStr("4096"));
        Done(0xFD, 0, 0, 0);
    }

    public void Done(byte token, int status, int curCmd, long count)
    {
        B(token); U16(status); U16(curCmd); ms.Write(BitConverter.GetBytes(count));
    }

    public void Fail(string message)
    {
        Error = message;
        B(0xAA);
        string srv = "FenveLin";
        U16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + srv.Length * 2 + 1 + 4);
        // Every failure carries the same error number, state and severity with SQLite's message,
        // whereas SQL Server sends a number and text specific to each error.
        I32(50000); B(1); B(16); UsVarChar(message); BVarChar(srv); BVarChar(""); I32(1);
        Done(0xFD, 0x02, 0, 0);
    }

    public void ReturnStatus(int v) { B(0x79); I32(v); }

    void TypeInfo(Column c)
    {
        switch (c.Type)
        {
            case "int": B(0x26); B(4); break;
            case "smallint": B(0x26); B(2); break;
            case "bigint": B(0x26); B(8); break;
            case "bit": B(0x68); B(1); break;
            case "float": B(0x6D); B(8); break;
            case "datetime": B(0x6F); B(8); break;
            case "guid": B(0x24); B(16); break;
            case "decimal": B(0x6A); B(DecimalLength(c.Precision)); B(c.Precision); B(c.Scale); break;
            // Character columns always get one fixed length and collation, ignoring Column.Length,
            // while SQL Server reports each column's declared length.
            default: B(0xE7); U16(8000); Raw(Collation); break;
        }
    }

    static int DecimalLength(int precision) => precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;

    void Value(Column c, object? v)
    {
        if (v == null)
        {
            if (c.Type == "nvarchar") U16(0xFFFF); else B(0);
            return;
        }
        switch (c.Type)
        {
            case "int": B(4); I32((int)v); break;
            case "smallint": B(2); U16((short)v); break;
            case "bigint": B(8); ms.Write(BitConverter.GetBytes((long)v)); break;
            case "bit": B(1); B((bool)v ? 1 : 0); break;
            case "float": B(8); ms.Write(BitConverter.GetBytes((double)v)); break;
            case "guid": B(16); Raw(((Guid)v).ToByteArray()); break;
            case "datetime":
                {
                    var d = (DateTime)v;
                    var since = d - new DateTime(1900, 1, 1);
                    B(8); I32(since.Days); ms.Write(BitConverter.GetBytes((uint)Math.Round((since - TimeSpan.FromDays(since.Days)).Ticks * 3 / 100000.0)));
                    break;
                }
            case "decimal":
                {
                    decimal d = (decimal)v;
                    int len = DecimalLength(c.Precision);
                    var unscaled = new System.Numerics.BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale));
                    byte[] mag = new byte[len - 1];
                    unscaled.ToByteArray(isUnsigned: true).CopyTo(mag, 0);
                    B(len); B(d >= 0 ? 1 : 0); Raw(mag);
                    break;
                }
            default:
                {
                    byte[] s = Encoding.Unicode.GetBytes((string)v);
                    U16(s.Length); Raw(s);
                    break;
                }
        }
    }

    public void Result(Column[] cols, IEnumerable<object?[]> rows)
    {
        B(0x81); U16(cols.Length);
        foreach (var c in cols)
        {
            I32(0); U16(0x0009); TypeInfo(c); BVarChar(c.Name);
        }
        foreach (var row in rows)
        {
            B(0xD1);
            for (int i = 0; i < cols.Length; i++) Value(cols[i], row[i]);
        }
    }

    public void ReturnValue(int ordinal, string name, Column c, object? v)
    {
        B(0xAC); U16(ordinal); BVarChar(name); B(1); I32(0); U16(0x0009); TypeInfo(c); Value(c, v);
    }

    public void Send(Stream s)
    {
        byte[] data = ms.ToArray();
        int offset = 0, id = 1;
        do
        {
            int n = Math.Min(8000 - 8, data.Length - offset);
            bool last = offset + n >= data.Length;
            s.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id++, 0 });
            s.Write(data, offset, n);
            offset += n;
        } while (offset < data.Length);
        s.Flush();
    }
}
