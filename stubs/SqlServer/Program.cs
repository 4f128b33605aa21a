// A stand-in for SQL Server: speaks TDS on 127.0.0.1:1433 and answers "SELECT columns FROM table WHERE column=@parameter"
// from table.tsv in the folder of the login's database, under the folder given as its argument. Any Kerberos sign-in passes.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

// Reads each TDS message whole and builds its reply in memory, then sends it in 4096-byte packets;
// each client gets its own thread, which keeps the database named at login.
byte[] collation = { 9, 4, 0xD0, 0, 0x34 };
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
	var client = listener.AcceptTcpClient();
	new Thread(() => Serve(client)).Start();
}

void Serve(TcpClient client)
{
	using var stream = client.GetStream();
	string database = "";
	var header = new byte[8];
	try
	{
		while (true)
		{
			var request = new MemoryStream();
			do
			{
				stream.ReadExactly(header);
				var body = new byte[(header[2] << 8 | header[3]) - 8];
				stream.ReadExactly(body);
				request.Write(body);
			} while ((header[1] & 1) == 0); // until the message's last packet
			byte type = header[0];
			var message = request.ToArray();
			var reply = new BinaryWriter(new MemoryStream());
			if (type == 0x12) // PRELOGIN: VERSION, and ENCRYPTION not supported
				reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
			else if (type == 0x10) // LOGIN7
			{
				database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), 2 * BitConverter.ToUInt16(message, 70));
				// Only the collation is announced here, whereas SQL Server also reports the
				// database, language and packet size at login.
				Token(reply, 0xE3, w => { w.Write((byte)7); w.Write((byte)5); w.Write(collation); w.Write((byte)0); });
				Token(reply, 0xAD, w => { w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(w, "SQL Server stand-in"); w.Write(1); });
				Done(reply, 0, 0);
			}
			else if (type == 0x03) // RPC of sp_executesql
				Execute(reply, message, database);
			var payload = ((MemoryStream)reply.BaseStream).ToArray();
			for (int at = 0, packet = 1; at < payload.Length; at += 4088, packet++)
			{
				int size = Math.Min(4088, payload.Length - at);
				stream.Write(new byte[] { 4, (byte)(at + size == payload.Length ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)packet, 0 });
				stream.Write(payload, at, size);
			}
		}
	}
	catch (IOException)
	{
	}
}

void Execute(BinaryWriter reply, byte[] message, string database)
{
	var reader = new BinaryReader(new MemoryStream(message));
	reader.BaseStream.Position = reader.ReadInt32() + 6; // past ALL_HEADERS, 0xFFFF, the proc id and the options
	var parameters = new Dictionary<string, string>();
	while (reader.BaseStream.Position < message.Length)
	{
		string name = Encoding.Unicode.GetString(reader.ReadBytes(2 * reader.ReadByte()));
		reader.ReadBytes(9); // status, NVARCHAR, max length, collation
		parameters.TryAdd(name, Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadUInt16()))); // the statement, then the declarations, then each value
	}
	var query = Regex.Match(parameters[""], @"^SELECT (.+) FROM (\w+) WHERE (\w+)=@(\w+)$", RegexOptions.IgnoreCase);
	var lines = File.ReadAllLines(Path.Combine(args[0], database, query.Groups[2].Value + ".tsv"));
	var header = lines[0].Split('\t');
	int Column(string name) => Array.FindIndex(header, h => h.Split(':')[0].Equals(name.Trim(), StringComparison.OrdinalIgnoreCase));
	bool IsInt(int column) => header[column].EndsWith(":int");
	var columns = query.Groups[1].Value.Split(',').Select(Column).ToArray();
	int where = Column(query.Groups[3].Value);
	string value = parameters["@" + query.Groups[4].Value], text = value.Trim(' ');
	int number = 0;
	// SQL Server converts nvarchar to int so: blanks ignored, a sign allowed, empty is 0.
	if (IsInt(where) && text != "" && !int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
	{
		string error = $"Conversion failed when converting the nvarchar value '{value}' to data type int.";
		// Server and procedure names are left empty, whereas SQL Server fills in its server name.
		Token(reply, 0xAA, w => { w.Write(245); w.Write((byte)1); w.Write((byte)16); w.Write((ushort)error.Length); w.Write(Encoding.Unicode.GetBytes(error)); BVarChar(w, ""); BVarChar(w, ""); w.Write(1); });
		Done(reply, 2, 0);
		return;
	}
	reply.Write((byte)0x81);
	reply.Write((ushort)columns.Length);
	foreach (int column in columns)
	{
		reply.Write(new byte[6]); // user type, flags
		if (IsInt(column))
			reply.Write((byte)0x38);
		else
		{
			reply.Write((byte)0xE7);
			reply.Write((short)8000);
			reply.Write(collation);
		}
		BVarChar(reply, header[column].Split(':')[0]);
	}
	var rows = lines.Skip(1).Select(line => line.Split('\t')).Where(cells => IsInt(where) ? int.Parse(cells[where]) == number : cells[where] == value).ToList();
	foreach (var cells in rows)
	{
		reply.Write((byte)0xD1);
		foreach (int column in columns)
			if (IsInt(column))
				reply.Write(int.Parse(cells[column]));
			else
			{
				reply.Write((ushort)(2 * cells[column].Length));
				reply.Write(Encoding.Unicode.GetBytes(cells[column]));
			}
	}
	// A lone DONE ends the reply, whereas SQL Server ends an RPC with a return status and
	// DONEPROC.
	Done(reply, 0x10, rows.Count);
}

void Token(BinaryWriter reply, byte type, Action<BinaryWriter> body)
{
	var buffer = new MemoryStream();
	body(new BinaryWriter(buffer));
	reply.Write(type);
	reply.Write((ushort)buffer.Length);
	reply.Write(buffer.ToArray());
}

void BVarChar(BinaryWriter writer, string text)
{
	writer.Write((byte)text.Length);
	writer.Write(Encoding.Unicode.GetBytes(text));
}

void Done(BinaryWriter reply, short status, long count)
{
	reply.Write((byte)0xFD);
	reply.Write(status);
	reply.Write((short)0);
	reply.Write(count);
}
