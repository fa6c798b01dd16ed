// SQL Server stand-in, protocol side: the part of TDS (MS-TDS) that Microsoft.Data.SqlClient uses to
// log in without TLS and call stored procedures by name. Not SQL Server: each RPC is handed to
// Procedures, which runs it on SQLite; a failure goes back as an ERROR token, so SqlClient throws SqlException.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

sealed class TdsServer
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly Procedures procedures;

    public TdsServer(Procedures procedures) => this.procedures = procedures;

    public async Task RunAsync(int port, CancellationToken stopping)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        try
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync(stopping);
                _ = Task.Run(() => Serve(client));
            }
        }
        catch (OperationCanceledException) { }
        finally { listener.Stop(); }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            try
            {
                while (ReadMessage(stream) is (byte type, byte[] message))
                {
                    var reply = new MemoryStream();
                    switch (type)
                    {
                        case 0x12: PreLogin(reply); break;
                        // Any login succeeds, because the user name and password in the LOGIN7
                        // message are never read. SQL Server checks them and refuses a bad login
                        // with error 18456.
                        case 0x10: LoginAck(reply); break;
                        case 0x03: Rpc(message, reply); break;
                        case 0x06: Done(reply, 0x20, 0); break;
                        // A plain SQL batch also ends up here and gets an error, although SQL
                        // Server would run it.
                        default: Error(reply, "Only stored procedure calls are supported."); break;
                    }
                    Send(stream, reply.ToArray());
                }
            }
            catch (IOException) { }
        }
    }

    static (byte, byte[])? ReadMessage(Stream stream)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        byte type;
        do
        {
            if (!ReadExactly(stream, header)) return null;
            type = header[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(stream, body)) return null;
            message.Write(body);
        } while ((header[1] & 0x01) == 0);
        return (type, message.ToArray());
    }

    static bool ReadExactly(Stream stream, byte[] buffer)
    {
        try { stream.ReadExactly(buffer); return true; }
        catch (EndOfStreamException) { return false; }
    }

    static void Send(Stream stream, byte[] payload)
    {
        byte packetId = 1;
        int offset = 0;
        do
        {
            int size = Math.Min(PacketSize - 8, payload.Length - offset);
            var packet = new byte[size + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + size == payload.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            Array.Copy(payload, offset, packet, 8, size);
            stream.Write(packet);
            offset += size;
        } while (offset < payload.Length);
        stream.Flush();
    }

    static void PreLogin(MemoryStream reply)
    {
        // option token, offset, length; then the data: VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        byte[][] data = { new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        int offset = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++)
        {
            reply.WriteByte((byte)i);
            WriteU16BigEndian(reply, offset);
            WriteU16BigEndian(reply, data[i].Length);
            offset += data[i].Length;
        }
        reply.WriteByte(0xFF);
        foreach (var d in data) reply.Write(d);
    }

    static void LoginAck(MemoryStream reply)
    {
        reply.WriteByte(0xE3);                          // ENVCHANGE: SQL collation
        WriteU16(reply, 3 + Collation.Length);
        reply.WriteByte(7);
        reply.WriteByte((byte)Collation.Length);
        reply.Write(Collation);
        reply.WriteByte(0);

        var name = Encoding.Unicode.GetBytes("SQL Server stand-in");
        reply.WriteByte(0xAD);                          // LOGINACK
        WriteU16(reply, 1 + 4 + 1 + name.Length + 4);
        reply.WriteByte(1);
        reply.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        reply.WriteByte((byte)(name.Length / 2));
        reply.Write(name);
        reply.Write(new byte[] { 16, 0, 0x07, 0xD0 });
        Done(reply, 0, 0);
    }

    void Rpc(byte[] message, MemoryStream reply)
    {
        List<Procedures.ResultSet> results;
        int changes;
        try
        {
            int pos = (int)BinaryPrimitives.ReadUInt32LittleEndian(message);   // skip ALL_HEADERS
            int nameLength = ReadU16(message, ref pos);
            if (nameLength == 0xFFFF) throw new NotSupportedException("Only procedures called by name are supported.");
            string name = Encoding.Unicode.GetString(message, pos, nameLength * 2);
            pos += nameLength * 2 + 2;                                          // name, option flags
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (pos < message.Length && message[pos] < 0x80)
            {
                int length = message[pos++];
                string parameter = Encoding.Unicode.GetString(message, pos, length * 2).TrimStart('@');
                pos += length * 2;
                byte status = message[pos++];
                object value = ReadValue(message, ref pos);
                // A parameter flagged to take its default value is passed on as NULL, while SQL
                // Server would use the default that the procedure declares.
                parameters[parameter] = (status & 0x02) != 0 ? null : value;
            }
            (results, changes) = procedures.Execute(name, parameters);
        }
        catch (Exception ex)
        {
            Error(reply, ex.Message);
            return;
        }
        // No RETURNSTATUS token and no output parameter values are sent back, whereas SQL Server
        // follows an RPC with the procedure's return status and the values of any output
        // parameters.
        for (int i = 0; i < results.Count; i++)
        {
            WriteResult(reply, results[i]);
            Done(reply, (ushort)(0x10 | (i < results.Count - 1 ? 0x01 : 0)), (ulong)results[i].Rows.Count);
        }
        if (results.Count == 0) Done(reply, 0x10, (ulong)changes);
    }

    /// <summary>
    /// Only nvarchar, varchar, integer, bit and datetime parameters are read. Any other type, which
    /// SQL Server would accept, throws NotSupportedException, and the whole call then fails with an
    /// ERROR token.
    /// </summary>
    static object ReadValue(byte[] m, ref int pos)
    {
        byte type = m[pos++];
        switch (type)
        {
            case 0xE7:  // NVARCHAR
            case 0xA7:  // BIGVARCHAR
                int maxLength = ReadU16(m, ref pos);
                pos += Collation.Length;
                byte[] bytes = maxLength == 0xFFFF ? ReadPlp(m, ref pos) : ReadShortBytes(m, ref pos);
                if (bytes == null) return null;
                return type == 0xE7 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            case 0x26:  // INTN
            case 0x68:  // BITN
            case 0x6F:  // DATETIMEN
                pos++;
                int length = m[pos++];
                if (length == 0) return null;
                var span = m.AsSpan(pos, length);
                pos += length;
                if (type == 0x68) return span[0] != 0 ? 1L : 0L;
                if (type == 0x6F)
                    return new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadInt32LittleEndian(span))
                        .AddMilliseconds(BinaryPrimitives.ReadUInt32LittleEndian(span[4..]) * 10 / 3.0)
                        .ToString("yyyy-MM-dd HH:mm:ss.fff");
                return length switch
                {
                    1 => (long)span[0],
                    2 => BinaryPrimitives.ReadInt16LittleEndian(span),
                    4 => BinaryPrimitives.ReadInt32LittleEndian(span),
                    _ => BinaryPrimitives.ReadInt64LittleEndian(span),
                };
            default:
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported.");
        }
    }

    static byte[] ReadShortBytes(byte[] m, ref int pos)
    {
        int length = ReadU16(m, ref pos);
        if (length == 0xFFFF) return null;
        pos += length;
        return m[(pos - length)..pos];
    }

    static byte[] ReadPlp(byte[] m, ref int pos)
    {
        ulong total = BinaryPrimitives.ReadUInt64LittleEndian(m.AsSpan(pos));
        pos += 8;
        if (total == ulong.MaxValue) return null;
        var data = new MemoryStream();
        for (int chunk; (chunk = (int)BinaryPrimitives.ReadUInt32LittleEndian(m.AsSpan(pos))) > 0; pos += chunk)
        {
            pos += 4;
            data.Write(m, pos, chunk);
        }
        pos += 4;
        return data.ToArray();
    }

    static void WriteResult(MemoryStream reply, Procedures.ResultSet result)
    {
        int count = result.Columns.Length;
        // a column whose values are all whole numbers goes out as a bigint, every other one as nvarchar
        var integer = Enumerable.Range(0, count)
            .Select(c => result.Rows.Any(r => r[c] is long) && result.Rows.All(r => r[c] is long || r[c] is DBNull))
            .ToArray();
        reply.WriteByte(0x81);                          // COLMETADATA
        WriteU16(reply, count);
        for (int c = 0; c < count; c++)
        {
            reply.Write(new byte[] { 0, 0, 0, 0, 1, 0 });
            if (integer[c]) reply.Write(new byte[] { 0x26, 8 });
            else
            {
                reply.WriteByte(0xE7);
                WriteU16(reply, 8000);
                reply.Write(Collation);
            }
            WriteBVarChar(reply, result.Columns[c]);
        }
        foreach (var row in result.Rows)
        {
            reply.WriteByte(0xD1);                      // ROW
            for (int c = 0; c < count; c++)
            {
                if (integer[c])
                {
                    if (row[c] is long number)
                    {
                        reply.WriteByte(8);
                        WriteU64(reply, (ulong)number);
                    }
                    else reply.WriteByte(0);
                }
                else if (row[c] is DBNull) WriteU16(reply, 0xFFFF);
                else
                {
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(row[c], System.Globalization.CultureInfo.InvariantCulture));
                    // Text past 8000 bytes is cut off, while SQL Server would send a long value
                    // from an nvarchar(max) column whole.
                    WriteU16(reply, Math.Min(text.Length, 8000));
                    reply.Write(text, 0, Math.Min(text.Length, 8000));
                }
            }
        }
    }

    static void Error(MemoryStream reply, string message)
    {
        var body = new MemoryStream();
        // Every failure carries error number 50000 and severity 16, while SQL Server reports each
        // error under its own number and severity.
        body.Write(BitConverter.GetBytes(50000));
        body.WriteByte(1);                              // state
        body.WriteByte(16);                             // class
        WriteU16(body, message.Length);
        body.Write(Encoding.Unicode.GetBytes(message));
        WriteBVarChar(body, "standin");
        WriteBVarChar(body, "");
        body.Write(BitConverter.GetBytes(1));
        reply.WriteByte(0xAA);                          // ERROR
        WriteU16(reply, (int)body.Length);
        body.WriteTo(reply);
        Done(reply, 0x02, 0);
    }

    static void Done(MemoryStream reply, ushort status, ulong rows)
    {
        reply.WriteByte(0xFD);
        WriteU16(reply, status);
        WriteU16(reply, 0);
        WriteU64(reply, rows);
    }

    static int ReadU16(byte[] m, ref int pos)
    {
        pos += 2;
        return BinaryPrimitives.ReadUInt16LittleEndian(m.AsSpan(pos - 2));
    }

    static void WriteBVarChar(MemoryStream s, string text)
    {
        s.WriteByte((byte)text.Length);
        s.Write(Encoding.Unicode.GetBytes(text));
    }

    static void WriteU16(MemoryStream s, int value) => s.Write(BitConverter.GetBytes((ushort)value));

    static void WriteU16BigEndian(MemoryStream s, int value)
    {
        s.WriteByte((byte)(value >> 8));
        s.WriteByte((byte)value);
    }

    static void WriteU64(MemoryStream s, ulong value) => s.Write(BitConverter.GetBytes(value));
}
