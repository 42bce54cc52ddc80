// One client's session of the SQL Server stand-in: runs T-SQL batches on the SQLite file of its current database.
// Translated, and only this (the project's own SQL is written in this subset): GO lines, statements split at ';' or at
// a new line that starts a new statement, [names], dbo. and master. prefixes, master.dbo.sysdatabases, TOP n, N'..',
// ISNULL, CREATE DATABASE, USE, DECLARE / SET / SELECT of @variables and sp_executesql parameters (their values are put
// into the text), and in CREATE/ALTER TABLE: IDENTITY(1,1), (max) and text columns compared without case (COLLATE NOCASE).
// Security: IF [NOT] EXISTS (...) statement, CREATE LOGIN / CREATE USER [name] ... and EXEC sp_addrolemember 'role', 'member'
// keep names in tables of the stand-in's own in the current database: sys.server_principals (name),
// sys.database_principals (name) and sys.database_role_members (role_name, member_name).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

/// <summary>
/// Run cuts a batch at GO lines, gives each part a fresh copy of the parameters as its variables,
/// tokenizes and splits it, and passes each statement to Execute. Execute handles some statements
/// itself and rewrites the rest with Translate for SQLite through Scalar, Assign or Query, which
/// turns the reader into TDS column and row tokens. The first failing statement writes one error
/// token and ends the whole call, later GO parts included. Most statements need the connection that
/// Use opens.
/// </summary>
class Session : IDisposable
{
	static readonly string[] starts = { "select", "insert", "update", "delete", "create", "drop", "alter", "declare", "set", "use" };
	static readonly string[] textTypes = { "char", "nchar", "varchar", "nvarchar", "text", "ntext" };
	readonly string data;
	SqliteConnection db;
	string database;
	Dictionary<string, object> variables;

	public Session(string data)
	{
		this.data = data;
	}

	public void Dispose()
	{
		if (db != null)
			db.Dispose();
	}

	static string FileOf(string data, string name)
	{
		return Directory.GetFiles(data, "*.sqlite").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
	}

	public static bool CreateDatabase(string data, string name)
	{
		if (FileOf(data, name) != null)
			return false;
		SqliteConnection.CreateFile(Path.Combine(data, name + ".sqlite"));
		return true;
	}

	public bool Use(string name, Tokens w)
	{
		string file = FileOf(data, name);
		if (file == null)
			return false;
		if (db != null)
			db.Dispose();
		db = new SqliteConnection("Data Source=" + file);
		db.Open();
		// Only the database ENVCHANGE is sent, whereas SQL Server also sends the informational
		// message 5701 (Changed database context) after USE.
		w.EnvChange(1, Path.GetFileNameWithoutExtension(file), database ?? "master");
		database = Path.GetFileNameWithoutExtension(file);
		return true;
	}

	public void Run(string batch, Dictionary<string, object> parameters, Tokens w)
	{
		// GO is split on here, whereas SQL Server itself rejects a GO line as a syntax error,
		// since only client tools treat it as a batch separator.
		foreach (string part in Regex.Split(batch, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
		{
			variables = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>(), StringComparer.OrdinalIgnoreCase);
			foreach (List<string> statement in Split(Tokenize(part)))
			{
				try
				{
					Execute(statement, w);
				}
				catch (Exception e)
				{
					string message = e.Message.StartsWith("SQLite error") ? e.Message.Substring(12).Trim() : e.Message;
					// SQL Server's number for a missing table or view is 208 (Invalid object name)
					w.Error(e is Failure ? ((Failure)e).Number : message.Contains("no such table") ? 208 : 50000, 16, message);
					return;
				}
			}
		}
	}

	// Words, numbers, 'strings', [names], operators and single characters; "\n" stands for white space with a line break.
	static List<string> Tokenize(string s)
	{
		var tokens = new List<string>();
		for (int i = 0, j; i < s.Length; i = j)
		{
			char c = s[i];
			j = i + 1;
			if (char.IsWhiteSpace(c))
			{
				while (j < s.Length && char.IsWhiteSpace(s[j]))
					j++;
				if (s.IndexOf('\n', i, j - i) >= 0)
					tokens.Add("\n");
				continue;
			}
			if (c == '-' && j < s.Length && s[j] == '-')
			{
				j = s.IndexOf('\n', i);
				j = j < 0 ? s.Length : j;
				continue;
			}
			if (c == '/' && j < s.Length && s[j] == '*')
			{
				j = s.IndexOf("*/", j);
				j = j < 0 ? s.Length : j + 2;
				continue;
			}
			if (c == '\'' || (c == 'N' || c == 'n') && j < s.Length && s[j] == '\'')
			{
				j = s.IndexOf('\'', i) + 1;
				while ((j = s.IndexOf('\'', j) + 1) > 0 && j < s.Length && s[j] == '\'')
					j++;
				j = j == 0 ? s.Length : j;
			}
			else if (c == '[' || c == '"')
			{
				j = s.IndexOf(c == '[' ? ']' : '"', j) + 1;
				j = j == 0 ? s.Length : j;
			}
			else if (char.IsLetterOrDigit(c) || "_@#$".IndexOf(c) >= 0)
				while (j < s.Length && (char.IsLetterOrDigit(s[j]) || "_@#$".IndexOf(s[j]) >= 0 || s[j] == '.' && char.IsDigit(c)))
					j++;
			else if ("<>=!|".IndexOf(c) >= 0)
				while (j < s.Length && "<>=!|".IndexOf(s[j]) >= 0)
					j++;
			tokens.Add(s.Substring(i, j - i));
		}
		return tokens;
	}

	// Statements end at ';' or at a line that starts a new one (not the SET of an UPDATE, nor the SELECT of an
	// INSERT, a view or a UNION).
	static IEnumerable<List<string>> Split(List<string> tokens)
	{
		var statement = new List<string>();
		int depth = 0;
		for (int i = 0; i < tokens.Count; i++)
		{
			string t = tokens[i], word = i + 1 < tokens.Count ? tokens[i + 1].ToLowerInvariant() : "";
			bool end = t == ";" && depth == 0;
			if (t == "\n" && depth == 0 && statement.Count > 0 && starts.Contains(word))
			{
				string first = statement[0].ToLowerInvariant(), last = statement[statement.Count - 1].ToLowerInvariant();
				bool insertSelect = first == "insert" && !statement.Any(s => s.Equals("values", StringComparison.OrdinalIgnoreCase) || s.Equals("select", StringComparison.OrdinalIgnoreCase));
				end = !(word == "set" && first == "update" || word == "select" && (insertSelect || new[] { "as", "union", "all", "except", "intersect" }.Contains(last)));
			}
			depth += t == "(" ? 1 : t == ")" ? -1 : 0;
			if (end)
			{
				if (statement.Count > 0)
					yield return statement;
				statement = new List<string>();
			}
			else if (t != "\n" && t != ";")
				statement.Add(t);
		}
		if (statement.Count > 0)
			yield return statement;
	}

	static string Unquote(string name)
	{
		return name[0] == '[' || name[0] == '"' ? name.Substring(1, name.Length - 2) : name;
	}

	void Execute(List<string> s, Tokens w)
	{
		string first = s[0].ToLowerInvariant();
		if (first == "create" && s[1].Equals("database", StringComparison.OrdinalIgnoreCase))
		{
			if (!CreateDatabase(data, Unquote(s[2])))
				throw new Failure(1801, "Database '" + Unquote(s[2]) + "' already exists. Choose a different database name.");
		}
		else if (first == "use")
		{
			if (!Use(Unquote(s[1]), w))
				throw new Failure(911, "Database '" + Unquote(s[1]) + "' does not exist. Make sure that the name is entered correctly.");
		}
		else if (first == "declare")
		{
			for (int i = 1; i < s.Count; i++)
				if (s[i].StartsWith("@"))
				{
					string name = s[i];
					while (i < s.Count && s[i] != "=" && s[i] != ",")
						i++;
					int from = i + 1;
					if (i < s.Count && s[i] == "=")
						while (++i < s.Count && s[i] != ",") { }
					variables[name] = from <= i ? Scalar(s.GetRange(from, i - from)) : null;
				}
		}
		else if (first == "set")
		{
			if (s[1].StartsWith("@"))
				variables[s[1]] = Scalar(s.GetRange(3, s.Count - 3));
		}
		else if (first == "select" && s[1].StartsWith("@") && s[2] == "=")
			Assign(s);
		else if (first == "if")
		{
			int end = s.IndexOf("(");
			for (int depth = 1; depth > 0; end++)
				depth += s[end + 1] == "(" ? 1 : s[end + 1] == ")" ? -1 : 0;
			if (Convert.ToInt64(Scalar(s.GetRange(1, end))) != 0)
			{
				Execute(s.GetRange(end + 1, s.Count - end - 1), w);
				return;
			}
		}
		else if (first == "create" && new[] { "login", "user" }.Contains(s[1].ToLowerInvariant()))
		{
			bool login = s[1].Equals("login", StringComparison.OrdinalIgnoreCase);
			string table = login ? "sys.server_principals" : "sys.database_principals", name = "N'" + Unquote(s[2]).Replace("'", "''") + "'";
			if (Convert.ToInt64(Scalar(Tokenize("exists (select * from " + table + " where name = " + name + ")"))) != 0)
				throw login ? new Failure(15025, "The server principal " + name.Substring(1) + " already exists.")
					: new Failure(15023, "User, group, or role " + name.Substring(1) + " already exists in the current database.");
			// A login or user is only a stored name here, and its password and other options are
			// ignored, whereas SQL Server creates a principal that controls access.
			Query(Translate(Tokenize("insert into " + table + " (name) values (" + name + ")")), false, w);
			return;
		}
		else if (first == "exec" && s[1].Equals("sp_addrolemember", StringComparison.OrdinalIgnoreCase))
		{
			if (Convert.ToInt64(Scalar(Tokenize("exists (select * from sys.database_principals where name = " + s[4] + ")"))) == 0)
				throw new Failure(15410, "User or role " + s[4].Substring(1) + " does not exist in this database.");
			// The role name is stored unchecked, whereas SQL Server fails sp_addrolemember when
			// the role does not exist.
			Query(Translate(Tokenize("insert into sys.database_role_members (role_name, member_name) values (" + s[2] + ", " + s[4] + ")")), false, w);
			return;
		}
		else
		{
			Query(Translate(s), first == "insert" || first == "update" || first == "delete", w);
			return;
		}
		w.Done(0, 0, 0);
	}

	object Scalar(List<string> expression)
	{
		using (var command = new SqliteCommand("select " + Translate(expression), db))
		{
			object value = command.ExecuteScalar();
			return value is DBNull ? null : value;
		}
	}

	// SELECT @a = x, @b = y FROM ...: the values of the last row.
	void Assign(List<string> s)
	{
		var names = new List<string>();
		var select = new List<string>();
		int depth = 0, i = 1;
		for (; i < s.Count && !(depth == 0 && s[i].Equals("from", StringComparison.OrdinalIgnoreCase)); i++)
		{
			depth += s[i] == "(" ? 1 : s[i] == ")" ? -1 : 0;
			if (depth == 0 && (i == 1 || s[i - 1] == ",") && s[i].StartsWith("@"))
				names.Add(s[i++]);
			else
				select.Add(s[i]);
		}
		select.AddRange(s.Skip(i));
		using (var command = new SqliteCommand("select " + Translate(select), db))
		using (SqliteDataReader r = command.ExecuteReader())
			while (r.Read())
				for (int c = 0; c < names.Count; c++)
					variables[names[c]] = r.IsDBNull(c) ? null : r.GetValue(c);
	}

	string Translate(List<string> s)
	{
		var o = new List<string>();
		var limits = new Stack<KeyValuePair<int, string>>();
		bool table = s.Count > 2 && (s[0].Equals("create", StringComparison.OrdinalIgnoreCase) || s[0].Equals("alter", StringComparison.OrdinalIgnoreCase)) && s[1].Equals("table", StringComparison.OrdinalIgnoreCase);
		bool identity = false;
		int depth = 0, column = 0;
		for (int i = 0; i < s.Count; i++)
		{
			string t = s[i], l = t.ToLowerInvariant(), next = i + 1 < s.Count ? s[i + 1] : "";
			if (t == "(" && i + 2 < s.Count && s[i + 1].Equals("max", StringComparison.OrdinalIgnoreCase) && s[i + 2] == ")")
				i += 2;
			else if (t == "(")
			{
				o.Add(t);
				if (++depth == 1)
					column = o.Count;
			}
			else if (t == ")")
			{
				if (limits.Count > 0 && limits.Peek().Key == depth)
					o.Add("limit " + limits.Pop().Value);
				o.Add(t);
				depth--;
			}
			else if (t == "," && depth == 1)
			{
				o.Add(t);
				column = o.Count;
				identity = false;
			}
			else if (next == "." && (l == "dbo" || l == "[dbo]" || l == "master" || l == "[master]"))
				i++;
			else if (l == "sys" && next == ".")
			{
				using (var command = new SqliteCommand("create table if not exists sys_server_principals (name nvarchar collate nocase); create table if not exists sys_database_principals (name nvarchar collate nocase);"
					+ " create table if not exists sys_database_role_members (role_name nvarchar collate nocase, member_name nvarchar collate nocase)", db))
					command.ExecuteNonQuery();
				o.Add("sys_" + Unquote(s[i += 2]));
			}
			else if (Unquote(l) == "sysdatabases")
			{
				using (var command = new SqliteCommand("create temp table if not exists sysdatabases (name nvarchar collate nocase, dbid int, filename nvarchar); delete from temp.sysdatabases", db))
					command.ExecuteNonQuery();
				string[] files = Directory.GetFiles(data, "*.sqlite");
				for (int f = 0; f < files.Length; f++)
					using (var command = new SqliteCommand("insert into temp.sysdatabases values (@n, @i, @f)", db))
					{
						command.Parameters.AddWithValue("@n", Path.GetFileNameWithoutExtension(files[f]));
						// dbid is the file's place in the directory listing, so it can shift as
						// databases are added, whereas in SQL Server each database keeps its own
						// id.
						command.Parameters.AddWithValue("@i", f + 1);
						command.Parameters.AddWithValue("@f", files[f]);
						command.ExecuteNonQuery();
					}
				o.Add("temp.sysdatabases");
			}
			else if (l == "top" && o.Count > 0 && new[] { "select", "distinct" }.Contains(o[o.Count - 1].ToLowerInvariant()))
			{
				limits.Push(new KeyValuePair<int, string>(depth, Translate(next == "(" ? s.GetRange(i + 2, 1) : s.GetRange(i + 1, 1))));
				i += next == "(" ? 3 : 1;
			}
			else if (l.StartsWith("@") && !l.StartsWith("@@"))
			{
				object value;
				if (!variables.TryGetValue(t, out value))
					throw new Failure(137, "Must declare the scalar variable \"" + t + "\".");
				o.Add(Literal(value));
			}
			else if (l[0] == '\'' || l.StartsWith("n'"))
				o.Add(t.Substring(t.IndexOf('\'')) + (table ? "" : " collate nocase"));
			else if (l == "isnull")
				o.Add("ifnull");
			else if (table && l == "identity")
			{
				o[column + 1] = "integer";
				o.Add("primary key autoincrement");
				identity = true;
				// The seed and increment are skipped, so numbering starts at 1 and steps by 1,
				// whereas SQL Server uses the values in IDENTITY(seed, increment).
				i += next == "(" ? 5 : 0;
			}
			else if (table && identity && l == "primary")
				i += s.Count > i + 2 && s[i + 2].Equals("clustered", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
			else if (table && l == "add")
			{
				o.Add(t);
				column = o.Count;
			}
			else if (table && textTypes.Contains(Unquote(l)) && depth <= 1 && o.Count == column + 1)
			{
				o.Add(t);
				if (next == "(")
				{
					int close = s.IndexOf(")", i);
					if (!s[i + 2].Equals("max", StringComparison.OrdinalIgnoreCase))
						o.AddRange(s.GetRange(i + 1, close - i));
					i = close;
				}
				o.Add("collate nocase");
			}
			else
				o.Add(t);
		}
		while (limits.Count > 0)
			o.Add("limit " + limits.Pop().Value);
		return string.Join(" ", o);
	}

	static string Literal(object value)
	{
		if (value == null)
			return "NULL";
		if (value is string)
			return "'" + ((string)value).Replace("'", "''") + "' collate nocase";
		if (value is DateTime)
			return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
		if (value is bool)
			return (bool)value ? "1" : "0";
		if (value is byte[])
			return "X'" + BitConverter.ToString((byte[])value).Replace("-", "") + "'";
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// Column types: 0 nvarchar, 1 int, 2 bigint, 3 bit, 4 float, 5 datetime; from the declared type, else from the values.
	void Query(string sql, bool counted, Tokens w)
	{
		using (var command = new SqliteCommand(sql, db))
		using (SqliteDataReader r = command.ExecuteReader())
		{
			if (r.FieldCount == 0)
			{
				w.Done(counted ? 0x10 : 0, counted ? 0xC3 : 0, counted ? r.RecordsAffected : 0);
				return;
			}
			int n = r.FieldCount;
			string[] declared = Enumerable.Range(0, n).Select(c => Regex.Replace(r.GetDataTypeName(c).ToLowerInvariant(), @"\(.*", "")).ToArray();
			var rows = new List<object[]>();
			while (r.Read())
			{
				var row = new object[n];
				for (int c = 0; c < n; c++)
				{
					try
					{
						row[c] = r.GetValue(c);
					}
					catch (FormatException)
					{
						row[c] = r.GetString(c);
					}
					row[c] = row[c] is DBNull ? null : row[c];
				}
				rows.Add(row);
			}
			var types = new int[n];
			for (int c = 0; c < n; c++)
			{
				string d = declared[c];
				var values = rows.Select(row => row[c]).Where(v => v != null).ToList();
				types[c] = d == "int" || d == "integer" || d == "smallint" || d == "tinyint" ? 1 : d == "bigint" ? 2 : d == "bit" ? 3
					: d == "float" || d == "real" || d == "double" ? 4 : d.StartsWith("date") || d == "smalldatetime" ? 5
					: d != "" || values.Count == 0 ? 0
					: values.All(v => v is long || v is int) ? (values.All(v => Math.Abs(Convert.ToInt64(v)) <= int.MaxValue) ? 1 : 2)
					: values.All(v => v is long || v is int || v is double) ? 4 : values.All(v => v is bool) ? 3 : values.All(v => v is DateTime) ? 5 : 0;
			}
			w.Byte(0x81);
			w.Short(n);
			for (int c = 0; c < n; c++)
			{
				w.Int(0);
				w.Short(1);
				int type = types[c];
				if (type == 0)
				{
					w.Byte(0xE7);
					// Every text column and any unrecognised type goes out as nvarchar(max)
					// whatever its declared length, with byte arrays as hex text, whereas SQL
					// Server reports the declared length and sends binary as varbinary.
					w.Short(0xFFFF);
					w.Bytes(Tokens.Collation);
				}
				else
				{
					w.Byte(new byte[] { 0, 0x26, 0x26, 0x68, 0x6D, 0x6F }[type]);
					w.Byte(Size(type));
				}
				w.BText(r.GetName(c));
			}
			foreach (object[] row in rows)
			{
				w.Byte(0xD1);
				for (int c = 0; c < n; c++)
					Value(w, types[c], row[c]);
			}
			w.Done(0x10, 0xC1, rows.Count);
		}
	}

	static int Size(int type)
	{
		return type == 1 ? 4 : type == 3 ? 1 : 8;
	}

	static void Value(Tokens w, int type, object v)
	{
		if (type == 0)
		{
			if (v == null)
			{
				w.Long(-1);
				return;
			}
			string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
				: v is byte[] ? BitConverter.ToString((byte[])v).Replace("-", "") : Convert.ToString(v, CultureInfo.InvariantCulture);
			w.Long(2L * s.Length);
			if (s.Length > 0)
			{
				w.Int(2 * s.Length);
				w.Bytes(System.Text.Encoding.Unicode.GetBytes(s));
			}
			w.Int(0);
			return;
		}
		w.Byte(v == null ? 0 : Size(type));
		if (v == null)
			return;
		if (type == 1)
			w.Int(Convert.ToInt32(v, CultureInfo.InvariantCulture));
		else if (type == 2)
			w.Long(Convert.ToInt64(v, CultureInfo.InvariantCulture));
		else if (type == 3)
			w.Byte(v is string ? ((string)v == "1" || ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0) : Convert.ToBoolean(v) ? 1 : 0);
		else if (type == 4)
			w.Double(Convert.ToDouble(v, CultureInfo.InvariantCulture));
		else
		{
			DateTime d = v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
			w.Int((d.Date - new DateTime(1900, 1, 1)).Days);
			w.Int((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
		}
	}
}

class Failure : Exception
{
	public readonly int Number;

	public Failure(int number, string message) : base(message)
	{
		Number = number;
	}
}
