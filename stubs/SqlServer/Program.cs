// Stand-in for Microsoft SQL Server, which this machine cannot have. A small TDS 7.4 server on 127.0.0.1 that the
// unchanged System.Data.SqlClient code talks to with SQL logins: PRELOGIN (no encryption), LOGIN7, SQL batches and
// sp_executesql RPCs. Each database is a SQLite file (<name>.sqlite in the data folder, through Mono.Data.Sqlite);
// Session.cs translates the T-SQL the project sends.
// Usage: mono SqlServer.exe PORT DATAFOLDER USER:PASSWORD [USER:PASSWORD ...]   (PORT 0: any free port)
// It prints "listening on 127.0.0.1:<port>" once it accepts connections.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

class Program
{
	static readonly Dictionary<string, string> logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	static void Main(string[] args)
	{
		string data = Path.GetFullPath(args[1]);
		Directory.CreateDirectory(data);
		for (int i = 2; i < args.Length; i++)
		{
			int colon = args[i].IndexOf(':');
			logins[args[i].Substring(0, colon)] = args[i].Substring(colon + 1);
		}
		Session.CreateDatabase(data, "master");
		var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => new Connection(client, data).Run()) { IsBackground = true }.Start();
		}
	}

	class Connection
	{
		const byte Reply = 4;
		readonly TcpClient client;
		readonly Stream stream;
		readonly string data;
		int packetSize = 4096;
		Session session;

		public Connection(TcpClient client, string data)
		{
			this.client = client;
			stream = client.GetStream();
			this.data = data;
		}

		public void Run()
		{
			// Any exception closes the connection without a reply in this stub. SQL Server, by
			// contrast, sends an error token and keeps the session open.
			try
			{
				byte type;
				byte[] message;
				while ((message = Receive(out type)) != null)
				{
					var w = new Tokens();
					if (type == 0x12)
						Send(Reply, PreLoginReply());
					else if (type == 0x10)
					{
						bool ok = Login(message, w);
						Send(Reply, w.ToArray());
						if (!ok)
							break;
					}
					else if (type == 1 && session != null)
					{
						int start = BitConverter.ToInt32(message, 0);
						session.Run(Encoding.Unicode.GetString(message, start, message.Length - start), null, w);
						Send(Reply, w.ToArray());
					}
					else if (type == 3 && session != null)
					{
						Rpc(message, w);
						Send(Reply, w.ToArray());
					}
					else if (type == 6)
					{
						w.Done(0x20, 0, 0);
						Send(Reply, w.ToArray());
					}
					else
						break;
				}
			}
			catch (Exception) { }
			finally
			{
				if (session != null)
					session.Dispose();
				client.Close();
			}
		}

		// One message: the packets up to the one with the end-of-message status bit (other status bits are ignored).
		byte[] Receive(out byte type)
		{
			var message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadFully(header, 8))
					return null;
				type = header[0];
				byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
				if (!ReadFully(body, body.Length))
					return null;
				message.Write(body, 0, body.Length);
				if ((header[1] & 1) != 0)
					return message.ToArray();
			}
		}

		bool ReadFully(byte[] buffer, int count)
		{
			for (int read = 0, n; read < count; read += n)
				if ((n = stream.Read(buffer, read, count - read)) == 0)
					return false;
			return true;
		}

		void Send(byte type, byte[] body)
		{
			int offset = 0, id = 1;
			do
			{
				int n = Math.Min(packetSize - 8, body.Length - offset);
				bool last = offset + n == body.Length;
				byte[] packet = new byte[n + 8];
				packet[0] = type;
				packet[1] = (byte)(last ? 1 : 0);
				packet[2] = (byte)((n + 8) >> 8);
				packet[3] = (byte)(n + 8);
				packet[6] = (byte)id++;
				Buffer.BlockCopy(body, offset, packet, 8, n);
				stream.Write(packet, 0, packet.Length);
				offset += n;
			} while (offset < body.Length);
		}

		// Options VERSION 15.0.2000, ENCRYPTION = not supported, INSTOPT = 0 (the instance matches), MARS off.
		static byte[] PreLoginReply()
		{
			byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
			byte[] ids = { 0, 1, 2, 4 };
			var reply = new MemoryStream();
			int offset = values.Length * 5 + 1;
			for (int i = 0; i < values.Length; i++)
			{
				reply.Write(new byte[] { ids[i], (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length }, 0, 5);
				offset += values[i].Length;
			}
			reply.WriteByte(0xFF);
			foreach (byte[] value in values)
				reply.Write(value, 0, value.Length);
			return reply.ToArray();
		}

		bool Login(byte[] m, Tokens w)
		{
			Func<int, int> word = at => m[at] | m[at + 1] << 8;
			Func<int, string> text = at => Encoding.Unicode.GetString(m, word(at), 2 * word(at + 2));
			string user = text(40), database = text(68);
			byte[] password = new byte[2 * word(46)];
			for (int i = 0; i < password.Length; i++)
			{
				int b = m[word(44) + i] ^ 0xA5;
				password[i] = (byte)(b >> 4 | b << 4);
			}
			string expected;
			// Only logins named on the command line pass. A login without a SQL user name, as
			// integrated security sends, fails here with 18456, whereas SQL Server would
			// authenticate it through Windows.
			if (!logins.TryGetValue(user, out expected) || expected != Encoding.Unicode.GetString(password))
			{
				w.Error(18456, 14, "Login failed for user '" + user + "'.");
				return false;
			}
			if (database == "")
				database = "master";
			session = new Session(data);
			if (!session.Use(database, w))
			{
				w.Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
				w.Error(18456, 14, "Login failed for user '" + user + "'.");
				return false;
			}
			packetSize = BitConverter.ToInt32(m, 8);
			w.EnvChange(7, Tokens.Collation, new byte[0]);
			w.LoginAck();
			w.EnvChange(4, packetSize.ToString(), "4096");
			w.Done(0, 0, 0);
			return true;
		}

		// sp_executesql: @stmt, @params (declarations, not needed: the values come typed), then the values by name.
		void Rpc(byte[] m, Tokens w)
		{
			var r = new BinaryReader(new MemoryStream(m), Encoding.Unicode);
			r.BaseStream.Position = r.ReadInt32();
			int nameLength = r.ReadUInt16();
			string proc = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : new string(r.ReadChars(nameLength));
			r.ReadUInt16();
			var values = new List<KeyValuePair<string, object>>();
			while (r.BaseStream.Position < m.Length)
			{
				string name = new string(r.ReadChars(r.ReadByte()));
				r.ReadByte();
				values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
			}
			// Only sp_executesql runs. In this stub any other procedure gets error 2812, whereas
			// SQL Server would run it if it exists.
			if (proc != "#10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				w.Error(2812, 16, "Could not find stored procedure '" + proc + "'.");
				w.Done(2, 0, 0);
				return;
			}
			var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			for (int i = 2; i < values.Count; i++)
				parameters[values[i].Key] = values[i].Value;
			session.Run((string)values[0].Value, parameters, w);
		}

		static object ReadValue(BinaryReader r)
		{
			byte type = r.ReadByte();
			switch (type)
			{
				case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
					int max = r.ReadUInt16();
					if (type != 0xA5 && type != 0xAD)
						r.ReadBytes(5);
					byte[] bytes;
					if (max == 0xFFFF)
					{
						if (r.ReadUInt64() == ulong.MaxValue)
							return null;
						var plp = new MemoryStream();
						for (int n; (n = r.ReadInt32()) != 0; )
							plp.Write(r.ReadBytes(n), 0, n);
						bytes = plp.ToArray();
					}
					else
					{
						int n = r.ReadUInt16();
						if (n == 0xFFFF)
							return null;
						bytes = r.ReadBytes(n);
					}
					if (type == 0xA5 || type == 0xAD)
						return bytes;
					return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Default).GetString(bytes);
				case 0x26: case 0x68: case 0x6D: case 0x6F:
					r.ReadByte();
					int length = r.ReadByte();
					if (length == 0)
						return null;
					if (type == 0x6D)
						return length == 4 ? r.ReadSingle() : r.ReadDouble();
					if (type == 0x6F)
						return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() / 0.3);
					long value = length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? r.ReadInt32() : r.ReadInt64();
					return type == 0x68 ? (object)(value != 0) : value;
				default:
					// Parameter types other than those listed above throw, and the connection
					// closes without a reply; SQL Server accepts them.
					throw new IOException("parameter type 0x" + type.ToString("X2") + " is not supported");
			}
		}
	}
}

// The reply's token stream.
class Tokens
{
	public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
	readonly MemoryStream buffer = new MemoryStream();
	readonly BinaryWriter w;
	int lastDone = -1;

	public Tokens()
	{
		w = new BinaryWriter(buffer, Encoding.Unicode);
	}

	// The last DONE of a reply has no "more" bit.
	public byte[] ToArray()
	{
		if (lastDone < 0)
			Done(0, 0, 0);
		byte[] reply = buffer.ToArray();
		reply[lastDone + 1] &= 0xFE;
		return reply;
	}

	public void Byte(int b) { w.Write((byte)b); }
	public void Short(int s) { w.Write((ushort)s); }
	public void Int(int i) { w.Write(i); }
	public void Long(long l) { w.Write(l); }
	public void Double(double d) { w.Write(d); }
	public void Bytes(byte[] b) { w.Write(b); }

	public void BText(string s)
	{
		Byte(s.Length);
		w.Write(s.ToCharArray());
	}

	// A token with a USHORT length before its body.
	void Sized(byte token, Action<Tokens> body)
	{
		var t = new Tokens();
		body(t);
		byte[] b = t.buffer.ToArray();
		Byte(token);
		Short(b.Length);
		Bytes(b);
	}

	public void Done(int status, int command, long count)
	{
		lastDone = (int)buffer.Length;
		Byte(0xFD);
		Short(status | 1);
		Short(command);
		Long(count);
	}

	public void Error(int number, int severity, string message)
	{
		Sized(0xAA, t =>
		{
			t.Int(number);
			t.Byte(1);
			t.Byte(severity);
			t.Short(message.Length);
			t.w.Write(message.ToCharArray());
			t.BText("SqlServer");
			t.BText("");
			t.Int(1);
		});
		Done(2, 0, 0);
	}

	public void EnvChange(int type, string now, string before)
	{
		Sized(0xE3, t => { t.Byte(type); t.BText(now); t.BText(before); });
	}

	public void EnvChange(int type, byte[] now, byte[] before)
	{
		Sized(0xE3, t => { t.Byte(type); t.Byte(now.Length); t.Bytes(now); t.Byte(before.Length); t.Bytes(before); });
	}

	public void LoginAck()
	{
		Sized(0xAD, t =>
		{
			t.Byte(1);
			t.Bytes(new byte[] { 0x74, 0, 0, 4 });
			t.BText("Microsoft SQL Server");
			t.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
		});
	}
}
