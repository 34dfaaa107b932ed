// Stands in for SQL Server: a loopback server speaking just enough TDS 7.4 for SqlClient. It takes the
// prelogin without encryption, accepts any login, and answers the SQL batches "select * from <table>"
// (every column NVARCHAR text) and "select count(*) from <table>" (INT) from a folder holding one
// tab-separated file per table, <table>.tsv, whose first line names the columns. Any other statement,
// or a table without a file, gets an error token, which SqlClient raises as SqlException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer.StandIn
{
    /// <summary>
    /// The TDS stand-in, listening on 127.0.0.1 from construction until Dispose.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private const byte TabularResult = 4;
        private static readonly byte[] Collation = { 9, 4, 0xD0, 0, 0x34 }; // Latin1_General_CI_AS
        private static readonly Regex Select = new Regex(@"^\s*select\s+(\*|count\s*\(\s*\*\s*\))\s+from\s+(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);
        private readonly string folder;
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>
        /// Starts listening on the port, or on a free one when it is 0.
        /// </summary>
        public TdsServer(string tableFolder, int port = 0)
        {
            folder = tableFolder;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The port listened on.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Stops listening and closes the open connections.
        /// </summary>
        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(client => client.Close());
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }

                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    byte type;
                    byte[] message;
                    while (TryReadMessage(stream, out type, out message))
                    {
                        switch (type)
                        {
                            case 0x12: // prelogin: version 11.0, encryption not supported
                                Send(stream, new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2 });
                                break;
                            case 0x10: // login7: accepted
                                Send(stream, Login(message));
                                break;
                            case 0x01: // SQL batch after its ALL_HEADERS
                                var headers = BitConverter.ToInt32(message, 0);
                                Send(stream, Answer(Encoding.Unicode.GetString(message, headers, message.Length - headers)));
                                break;
                            case 0x06: // attention
                                Send(stream, DoneToken(0x20, 0));
                                break;
                            default: // RPC and other requests: the error of an unknown statement
                                Send(stream, Answer(string.Empty));
                                break;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
            }
        }

        private static bool TryReadMessage(Stream stream, out byte type, out byte[] message)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!TryRead(stream, header))
                {
                    message = null;
                    return false;
                }

                type = header[0];
                var packet = new byte[((header[2] << 8) | header[3]) - 8];
                if (!TryRead(stream, packet))
                {
                    message = null;
                    return false;
                }

                body.Write(packet, 0, packet.Length);
            }
            while ((header[1] & 1) == 0);
            message = body.ToArray();
            return true;
        }

        private static bool TryRead(Stream stream, byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
            {
                if ((count = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends a tabular result in packets of at most 4096 bytes.
        /// </summary>
        private static void Send(Stream stream, byte[] data)
        {
            var packetId = 1;
            // Packets are cut at 4096 bytes whatever packet size the login asked for, and no
            // ENVCHANGE confirms a size; SQL Server sends one and packs its replies at the agreed
            // size.
            for (var offset = 0; offset == 0 || offset < data.Length; offset += 4088)
            {
                var length = Math.Min(4088, data.Length - offset);
                var last = offset + length >= data.Length;
                // The header's SPID bytes are always zero here, where SQL Server puts the
                // session's id.
                stream.Write(new byte[] { TabularResult, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)packetId++, 0 }, 0, 8);
                stream.Write(data, offset, length);
            }
        }

        /// <summary>
        /// ENVCHANGEs to the login's database and the collation, LOGINACK for TDS 7.4 and DONE.
        /// </summary>
        private static byte[] Login(byte[] login)
        {
            // The database name's offset and length in characters sit at 68 in the login's fixed part.
            var database = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), 2 * BitConverter.ToUInt16(login, 70));
            var result = new TokenWriter();
            var envChange = new TokenWriter();
            envChange.Byte(1).ByteText(database).ByteText("master");
            result.Byte(0xE3).Short(envChange.Length).Bytes(envChange.ToArray());
            result.Byte(0xE3).Short(8).Byte(7).Byte(5).Bytes(Collation).Byte(0);
            var loginAck = new TokenWriter();
            loginAck.Byte(1).Bytes(new byte[] { 0x74, 0, 0, 4 }).ByteText("Microsoft SQL Server").Bytes(new byte[] { 11, 0, 0, 0 });
            result.Byte(0xAD).Short(loginAck.Length).Bytes(loginAck.ToArray());
            return result.Bytes(DoneToken(0, 0)).ToArray();
        }

        private byte[] Answer(string sql)
        {
            var match = Select.Match(sql);
            var table = match.Success ? Directory.EnumerateFiles(folder, "*.tsv").FirstOrDefault(file =>
                string.Equals(Path.GetFileNameWithoutExtension(file), match.Groups[2].Value, StringComparison.OrdinalIgnoreCase)) : null;
            if (table == null)
            {
                var text = match.Success ? string.Format("Invalid object name '{0}'.", match.Groups[2].Value) : "The stand-in answers only select * and select count(*) from a table.";
                var error = new TokenWriter();
                error.Int(match.Success ? 208 : 102).Byte(1).Byte(16).Short(text.Length).Text(text).ByteText("TdsServer").ByteText(string.Empty).Int(1);
                return new TokenWriter().Byte(0xAA).Short(error.Length).Bytes(error.ToArray()).Bytes(DoneToken(2, 0)).ToArray();
            }

            var lines = File.ReadAllLines(table).Where(line => line.Length > 0).Select(line => line.Split('\t')).ToList();
            var result = new TokenWriter();
            if (match.Groups[1].Value == "*")
            {
                result.Byte(0x81).Short(lines[0].Length);
                foreach (var column in lines[0])
                {
                    // user type, nullable, NVARCHAR(4000), collation, name
                    result.Int(0).Short(1).Byte(0xE7).Short(8000).Bytes(Collation).ByteText(column);
                }

                foreach (var row in lines.Skip(1))
                {
                    result.Byte(0xD1);
                    for (var index = 0; index < lines[0].Length; index++)
                    {
                        var value = index < row.Length ? row[index] : string.Empty;
                        result.Short(2 * value.Length).Text(value);
                    }
                }

                return result.Bytes(DoneToken(0x10, lines.Count - 1)).ToArray();
            }

            // one nameless INT column
            return result.Byte(0x81).Short(1).Int(0).Short(0).Byte(0x38).Byte(0)
                .Byte(0xD1).Int(lines.Count - 1).Bytes(DoneToken(0x10, 1)).ToArray();
        }

        private static byte[] DoneToken(int status, long rowCount)
        {
            return new TokenWriter().Byte(0xFD).Short(status).Short(0xC1).Bytes(BitConverter.GetBytes(rowCount)).ToArray();
        }

        /// <summary>
        /// Writes little-endian token data.
        /// </summary>
        private sealed class TokenWriter
        {
            private readonly MemoryStream data = new MemoryStream();

            public int Length
            {
                get { return (int)data.Length; }
            }

            public TokenWriter Byte(int value)
            {
                data.WriteByte((byte)value);
                return this;
            }

            public TokenWriter Short(int value)
            {
                return Bytes(BitConverter.GetBytes((ushort)value));
            }

            public TokenWriter Int(int value)
            {
                return Bytes(BitConverter.GetBytes(value));
            }

            public TokenWriter Text(string value)
            {
                return Bytes(Encoding.Unicode.GetBytes(value));
            }

            public TokenWriter ByteText(string value)
            {
                return Byte(value.Length).Text(value);
            }

            public TokenWriter Bytes(byte[] value)
            {
                data.Write(value, 0, value.Length);
                return this;
            }

            public byte[] ToArray()
            {
                return data.ToArray();
            }
        }
    }
}
