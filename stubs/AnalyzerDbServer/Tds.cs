// Stand-in for the zenon Analyzer database server (SQL Server), used here because SQL Server can't be had:
// the TDS 7.4 side (MS-TDS), as much of it as System.Data.SqlClient uses with the wizards:
// PRELOGIN (no encryption), LOGIN7 with SQL Server authentication, SQL batches, RPC sp_executesql with
// parameters, transaction manager requests (begin, commit, rollback), attention; results as COLMETADATA/ROW,
// DONE/DONEINPROC/DONEPROC with row counts, errors as ERROR tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AnalyzerDbServer
{
    /// <summary>
    /// Speaks the server side of TDS over one socket per client: TdsSession reads each message,
    /// joining packets until one carries the end-of-message status bit, and drops the connection on
    /// anything but PRELOGIN or LOGIN7 until a login has opened an Engine. TdsReader decodes
    /// request payloads and RPC parameter values, while TdsWriter builds the reply token stream
    /// that Send cuts into packets of the size agreed at login. Batches and sp_executesql calls run
    /// through the Engine, and WriteResults turns its Result list into metadata, row and DONE
    /// tokens. Transaction manager requests call the Engine's Begin, Commit, Rollback and Save, and
    /// report each change in ENVCHANGE tokens that carry a process-wide transaction counter.
    /// </summary>
    internal static class Tds
    {
        // packet types
        public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransactionManager = 0x0E,
                          Login7 = 0x10, PreLogin = 0x12;

        // tokens
        public const byte ColMetadata = 0x81, Row = 0xD1, Error = 0xAA, Info = 0xAB, LoginAck = 0xAD,
                          EnvChange = 0xE3, ReturnStatus = 0x79, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;

        // DONE status
        public const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

        /// <summary>SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, ignore case/kana/width, sort id 52.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public const int MaxShortChars = 4000; // nvarchar(n) up to 4000 characters, nvarchar(max) beyond
    }

    /// <summary>Little-endian writer of TDS token streams.</summary>
    internal sealed class TdsWriter
    {
        private readonly MemoryStream ms = new MemoryStream();

        public byte[] ToArray() { return ms.ToArray(); }
        public long Length { get { return ms.Length; } }

        public void Byte(byte b) { ms.WriteByte(b); }
        public void Bytes(byte[] b) { ms.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void UInt(uint v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }
        public void ULong(ulong v) { Bytes(BitConverter.GetBytes(v)); }
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>Writes a token whose USHORT length covers what body writes.</summary>
        public void Token(byte token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            var data = inner.ToArray();
            Byte(token);
            UShort(data.Length);
            Bytes(data);
        }

        public void DoneToken(byte token, ushort status, byte curCmd, long rowCount)
        {
            Byte(token);
            UShort(status);
            UShort(curCmd);
            Long(rowCount < 0 ? 0 : rowCount);
        }

        public void ErrorToken(int number, byte cls, string message, string server, byte token = Tds.Error)
        {
            // State and line are always 1 and the procedure name is left empty, whereas SQL Server
            // reports the error's real state, the failing procedure and the line of the statement.
            Token(token, w =>
            {
                w.Int(number);
                w.Byte(1);      // state
                w.Byte(cls);
                w.USVarChar(message);
                w.BVarChar(server);
                w.BVarChar("");  // procedure
                w.Int(1);        // line
            });
        }

        public void EnvChangeString(byte type, string newValue, string oldValue)
        {
            Token(Tds.EnvChange, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
        }

        public void EnvChangeBinary(byte type, byte[] newValue, byte[] oldValue)
        {
            Token(Tds.EnvChange, w =>
            {
                w.Byte(type);
                w.Byte((byte)newValue.Length); w.Bytes(newValue);
                w.Byte((byte)oldValue.Length); w.Bytes(oldValue);
            });
        }

        // ---------------------------------------------------------------- result sets

        public void ColMetadata(List<Column> columns, List<object[]> rows)
        {
            Byte(Tds.ColMetadata);
            UShort(columns.Count);
            for (int i = 0; i < columns.Count; i++)
            {
                var c = columns[i];
                UInt(0);          // user type
                UShort(0x0009);   // nullable, updateable-unknown
                switch (c.Type)
                {
                    case SqlType.TinyInt: Byte(0x26); Byte(1); break;
                    case SqlType.SmallInt: Byte(0x26); Byte(2); break;
                    case SqlType.Int: Byte(0x26); Byte(4); break;
                    case SqlType.BigInt: Byte(0x26); Byte(8); break;
                    case SqlType.Bit: Byte(0x68); Byte(1); break;
                    case SqlType.Float: Byte(0x6D); Byte(8); break;
                    case SqlType.Real: Byte(0x6D); Byte(4); break;
                    case SqlType.Decimal: Byte(0x6C); Byte(DecimalLength(c.Precision)); Byte(c.Precision); Byte(c.Scale); break;
                    case SqlType.DateTime: Byte(0x6F); Byte(8); break;
                    case SqlType.VarBinary:
                        Byte(0xA5);
                        UShort(IsLong(c, rows, i) ? 0xFFFF : 8000);
                        break;
                    default:
                        Byte(0xE7);
                        UShort(IsLong(c, rows, i) ? 0xFFFF : Tds.MaxShortChars * 2);
                        // Every character column carries this one fixed collation, whereas SQL
                        // Server sends the collation of each column.
                        Bytes(Tds.Collation);
                        break;
                }
                BVarChar(c.Name);
            }
        }

        /// <summary>Whether the column goes as (max) with PLP values: a value too long for the short form.</summary>
        public static bool IsLong(Column c, List<object[]> rows, int i)
        {
            if (c.Type == SqlType.NVarChar) return rows.Any(r => r[i] is string && ((string)r[i]).Length > Tds.MaxShortChars);
            if (c.Type == SqlType.VarBinary) return rows.Any(r => r[i] is byte[] && ((byte[])r[i]).Length > 8000);
            return false;
        }

        public void RowToken(List<Column> columns, object[] row, bool[] isLong)
        {
            Byte(Tds.Row);
            for (int i = 0; i < columns.Count; i++)
            {
                var v = row[i];
                bool isNull = v is DBNull;
                switch (columns[i].Type)
                {
                    case SqlType.TinyInt: if (isNull) Byte(0); else { Byte(1); Byte((byte)v); } break;
                    case SqlType.SmallInt: if (isNull) Byte(0); else { Byte(2); Bytes(BitConverter.GetBytes((short)v)); } break;
                    case SqlType.Int: if (isNull) Byte(0); else { Byte(4); Int((int)v); } break;
                    case SqlType.BigInt: if (isNull) Byte(0); else { Byte(8); Long((long)v); } break;
                    case SqlType.Bit: if (isNull) Byte(0); else { Byte(1); Byte((bool)v ? (byte)1 : (byte)0); } break;
                    case SqlType.Float: if (isNull) Byte(0); else { Byte(8); Bytes(BitConverter.GetBytes((double)v)); } break;
                    case SqlType.Real: if (isNull) Byte(0); else { Byte(4); Bytes(BitConverter.GetBytes((float)v)); } break;
                    case SqlType.Decimal: if (isNull) Byte(0); else DecimalValue((decimal)v, columns[i]); break;
                    case SqlType.DateTime: if (isNull) Byte(0); else { Byte(8); DateTimeValue((DateTime)v); } break;
                    case SqlType.VarBinary: VarValue(isNull ? null : (byte[])v, isLong[i]); break;
                    default: VarValue(isNull ? null : Encoding.Unicode.GetBytes((string)v), isLong[i]); break;
                }
            }
        }

        private void VarValue(byte[] data, bool plp)
        {
            if (!plp)
            {
                if (data == null) { UShort(0xFFFF); return; }
                UShort(data.Length);
                Bytes(data);
                return;
            }
            if (data == null) { ULong(ulong.MaxValue); return; }
            ULong((ulong)data.Length);
            if (data.Length > 0) { UInt((uint)data.Length); Bytes(data); }
            UInt(0);
        }

        public static byte DecimalLength(byte precision)
        {
            return precision <= 9 ? (byte)5 : precision <= 19 ? (byte)9 : precision <= 28 ? (byte)13 : (byte)17;
        }

        private void DecimalValue(decimal d, Column c)
        {
            byte len = DecimalLength(c.Precision);
            decimal scaled = decimal.Truncate(Math.Abs(Math.Round(d, c.Scale, MidpointRounding.AwayFromZero)) * Pow10(c.Scale));
            int[] bits = decimal.GetBits(scaled);
            Byte(len);
            Byte(d < 0 ? (byte)0 : (byte)1);
            var magnitude = new[] { bits[0], bits[1], bits[2], 0 };
            for (int k = 0; k < (len - 1) / 4; k++) Int(magnitude[k]);
        }

        private static decimal Pow10(int n) { decimal p = 1; for (int k = 0; k < n; k++) p *= 10; return p; }

        private static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        private void DateTimeValue(DateTime dt)
        {
            int days = (int)Math.Floor((dt - Epoch1900).TotalDays);
            var time = dt - Epoch1900.AddDays(days);
            uint ticks = (uint)Math.Round(time.TotalMilliseconds * 0.3);
            if (ticks >= 300u * 86400u) { days++; ticks = 0; }
            Int(days);
            UInt(ticks);
        }
    }

    /// <summary>Little-endian reader over one request's payload.</summary>
    internal sealed class TdsReader
    {
        private readonly byte[] data;
        public int Pos;

        public TdsReader(byte[] data, int pos = 0) { this.data = data; Pos = pos; }

        public bool AtEnd { get { return Pos >= data.Length; } }
        public byte Byte() { return data[Pos++]; }
        public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(data, Pos, b, 0, n); Pos += n; return b; }
        public ushort UShort() { var v = BitConverter.ToUInt16(data, Pos); Pos += 2; return v; }
        public short Short() { var v = BitConverter.ToInt16(data, Pos); Pos += 2; return v; }
        public int Int() { var v = BitConverter.ToInt32(data, Pos); Pos += 4; return v; }
        public uint UInt() { var v = BitConverter.ToUInt32(data, Pos); Pos += 4; return v; }
        public long Long() { var v = BitConverter.ToInt64(data, Pos); Pos += 8; return v; }
        public ulong ULong() { var v = BitConverter.ToUInt64(data, Pos); Pos += 8; return v; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(data, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() { return Unicode(Byte()); }

        /// <summary>Skips ALL_HEADERS (TDS 7.2+: a DWORD total length that counts itself).</summary>
        public void SkipAllHeaders()
        {
            int total = BitConverter.ToInt32(data, Pos);
            Pos += total;
        }

        /// <summary>Reads an RPC parameter value given its TYPE_INFO; returns a CLR value or DBNull.</summary>
        public object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                // fixed length
                case 0x1F: return DBNull.Value;                                // NULLTYPE
                case 0x30: return Byte();                                       // INT1 (tinyint)
                case 0x32: return Byte() != 0;                                  // BIT
                case 0x34: return Short();                                      // INT2
                case 0x38: return Int();                                        // INT4
                case 0x7F: return Long();                                       // INT8
                case 0x3B: return BitConverter.ToSingle(Bytes(4), 0);           // FLT4
                case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);           // FLT8
                case 0x3D: return DateTimeValue(8);                             // DATETIME
                case 0x3A: return DateTimeValue(4);                             // DATETIM4
                case 0x3C: return MoneyValue(8);                                // MONEY
                case 0x7A: return MoneyValue(4);                                // MONEY4

                // BYTELEN: max length in TYPE_INFO, value with a length byte (0 = NULL)
                case 0x26: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : IntValue(n); }                          // INTN
                case 0x68: { Byte(); int n = Byte(); return n == 0 ? (object)DBNull.Value : Byte() != 0; }                   // BITN
                case 0x6D: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : n == 4 ? (object)BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0); } // FLTN
                case 0x6E: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : MoneyValue(n); }                         // MONEYN
                case 0x6F: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : DateTimeValue(n); }                      // DATETIMN
                case 0x24: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : (object)new Guid(Bytes(16)); }           // GUID
                case 0x6A: case 0x6C: case 0x37: case 0x3F:                                                                  // DECIMALN, NUMERICN
                {
                    Byte(); Byte(); byte scale = Byte();
                    int n = Byte();
                    return n == 0 ? DBNull.Value : DecimalValue(n, scale);
                }
                case 0x25: case 0x2D: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : (object)Bytes(n); }          // VARBINARY, BINARY
                case 0x27: case 0x2F: { Byte(); int n = Byte(); return n == 0 ? DBNull.Value : (object)Ansi(Bytes(n)); }     // VARCHAR, CHAR

                // scale in TYPE_INFO, value with a length byte
                case 0x28: { int n = Byte(); return n == 0 ? DBNull.Value : (object)DateValue(Bytes(3)); }                  // DATEN
                case 0x29: { byte s = Byte(); int n = Byte(); return n == 0 ? DBNull.Value : (object)TimeValue(Bytes(n), s); } // TIMEN
                case 0x2A:                                                                                                    // DATETIME2N
                {
                    byte s = Byte(); int n = Byte();
                    if (n == 0) return DBNull.Value;
                    var time = TimeValue(Bytes(n - 3), s);
                    return DateValue(Bytes(3)).Add(time);
                }
                case 0x2B:                                                                                                    // DATETIMEOFFSETN
                {
                    byte s = Byte(); int n = Byte();
                    if (n == 0) return DBNull.Value;
                    var time = TimeValue(Bytes(n - 5), s);
                    var utc = DateValue(Bytes(3)).Add(time);
                    var offset = TimeSpan.FromMinutes(Short());
                    return new DateTimeOffset(DateTime.SpecifyKind(utc + offset, DateTimeKind.Unspecified), offset);
                }

                // USHORTLEN: max length (0xFFFF: PLP), collation for character types
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = UShort();
                    bool unicode = type == 0xE7 || type == 0xEF, chars = unicode || type == 0xA7 || type == 0xAF;
                    if (chars) Bytes(5);
                    byte[] b;
                    if (max == 0xFFFF) b = Plp();
                    else { int n = UShort(); b = n == 0xFFFF ? null : Bytes(n); }
                    if (b == null) return DBNull.Value;
                    return unicode ? Encoding.Unicode.GetString(b) : chars ? (object)Ansi(b) : b;
                }

                // LONGLEN: NTEXT, TEXT, IMAGE
                case 0x63: case 0x23: case 0x22:
                {
                    Int();
                    if (type != 0x22) Bytes(5);
                    int n = Int();
                    if (n == -1) return DBNull.Value;
                    var b = Bytes(n);
                    return type == 0x63 ? Encoding.Unicode.GetString(b) : type == 0x23 ? (object)Ansi(b) : b;
                }
            }
            // Parameter types not listed above, such as xml, sql_variant or table-valued
            // parameters, end here with error 8016, whereas SQL Server accepts them.
            throw new DbError(8016, "The parameter type 0x" + type.ToString("X2") + " is not supported here.");
        }

        private byte[] Plp()
        {
            ulong total = ULong();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (uint chunk = UInt(); chunk != 0; chunk = UInt())
                ms.Write(Bytes((int)chunk), 0, (int)chunk);
            return ms.ToArray();
        }

        private static string Ansi(byte[] b)
        {
            try { return Encoding.GetEncoding(1252).GetString(b); }
            catch (Exception) { return Encoding.GetEncoding(28591).GetString(b); }
        }

        private object IntValue(int n)
        {
            switch (n)
            {
                case 1: return Byte();
                case 2: return Short();
                case 4: return Int();
                default: return Long();
            }
        }

        private object MoneyValue(int n)
        {
            long v = n == 4 ? Int() : ((long)Int() << 32) | UInt();
            return v / 10000m;
        }

        private object DecimalValue(int n, byte scale)
        {
            bool positive = Byte() == 1;
            var m = new int[4];
            for (int k = 0; k < (n - 1) / 4; k++) m[k] = Int();
            // A .NET decimal holds only 96 bits of magnitude, so a value that needs the fourth
            // DWORD fails with 8115. SQL Server's decimal and numeric hold up to 38 digits, which
            // exceeds that range.
            if (m[3] != 0) throw new DbError(8115, "Arithmetic overflow error converting numeric to data type numeric.");
            return new decimal(m[0], m[1], m[2], !positive, scale);
        }

        private static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        private object DateTimeValue(int n)
        {
            if (n == 4) { int days = UShort(); int minutes = UShort(); return Epoch1900.AddDays(days).AddMinutes(minutes); }
            int d = Int();
            uint ticks = UInt();
            return Epoch1900.AddDays(d).AddTicks((long)Math.Round(ticks * 10000000.0 / 300.0));
        }

        private static DateTime DateValue(byte[] b) { return DateTime.MinValue.AddDays(b[0] | (b[1] << 8) | (b[2] << 16)); }

        private static TimeSpan TimeValue(byte[] b, byte scale)
        {
            long v = 0;
            for (int k = b.Length - 1; k >= 0; k--) v = (v << 8) | b[k];
            for (int k = scale; k < 7; k++) v *= 10;
            return TimeSpan.FromTicks(v);
        }
    }

    /// <summary>One client connection: reads requests, answers them, until the client goes.</summary>
    internal sealed class TdsSession
    {
        private static int sessionCounter = 50;
        private static long transactionCounter;

        private readonly Socket socket;
        private readonly NetworkStream stream;
        private readonly ServerOptions options;
        private readonly string instance;
        private readonly int spid = Interlocked.Increment(ref sessionCounter);
        private int packetSize = 4096;
        private byte packetId;
        private Engine engine;
        private string loginDatabase;
        private long transactionId;

        public TdsSession(Socket socket, ServerOptions options, string instance)
        {
            this.socket = socket;
            this.options = options;
            this.instance = instance;
            stream = new NetworkStream(socket, true);
        }

        private string ServerName { get { return Environment.MachineName + "\\" + instance; } }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    byte[] payload;
                    if (!ReadMessage(out type, out status, out payload)) break;
                    if (!Handle(type, status, payload)) break;
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("AnalyzerDbServer: session " + spid + ": " + e); }
            finally
            {
                if (engine != null) engine.Dispose();
                stream.Close();
            }
        }

        // ---------------------------------------------------------------- packets

        private bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            var ms = new MemoryStream();
            type = 0;
            status = 0;
            var header = new byte[8];
            do
            {
                if (!ReadFully(header)) { payload = null; return false; }
                type = header[0];
                status = header[1];
                int length = (header[2] << 8) | header[3];
                var body = new byte[length - 8];
                if (!ReadFully(body)) { payload = null; return false; }
                ms.Write(body, 0, body.Length);
            } while ((status & 0x01) == 0);
            payload = ms.ToArray();
            return true;
        }

        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        private void Send(byte[] data)
        {
            int max = packetSize - 8, offset = 0;
            var buffer = new MemoryStream();
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n >= data.Length;
                int length = n + 8;
                buffer.WriteByte(Tds.Reply);
                buffer.WriteByte(last ? (byte)0x01 : (byte)0x00);
                buffer.WriteByte((byte)(length >> 8));
                buffer.WriteByte((byte)length);
                buffer.WriteByte((byte)(spid >> 8));
                buffer.WriteByte((byte)spid);
                buffer.WriteByte(++packetId);
                buffer.WriteByte(0);
                buffer.Write(data, offset, n);
                offset += n;
            } while (offset < data.Length);
            var bytes = buffer.ToArray();
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        // ---------------------------------------------------------------- requests

        private bool Handle(byte type, byte status, byte[] payload)
        {
            if (engine == null && type != Tds.PreLogin && type != Tds.Login7)
                return false; // nothing but the login handshake before a login

            if ((status & 0x18) != 0 && engine != null)
                ResetConnection((status & 0x10) != 0);

            switch (type)
            {
                case Tds.PreLogin: Send(PreLoginResponse()); return true;
                case Tds.Login7: return HandleLogin(payload);
                case Tds.SqlBatch: HandleBatch(payload); return true;
                case Tds.Rpc: HandleRpc(payload); return true;
                case Tds.TransactionManager: HandleTransaction(payload); return true;
                case Tds.Attention:
                {
                    var w = new TdsWriter();
                    w.DoneToken(Tds.Done, Tds.DoneAttn, 0, 0);
                    Send(w.ToArray());
                    return true;
                }
                default:
                    Console.Error.WriteLine("AnalyzerDbServer: unsupported TDS packet type 0x" + type.ToString("X2"));
                    return false;
            }
        }

        /// <summary>A pooled connection's reset (RESETCONNECTION status bit): roll back, back to the login's database.</summary>
        private void ResetConnection(bool keepTransaction)
        {
            try
            {
                // Only the transaction and the current database are reset here. SQL Server's
                // connection reset also drops temporary tables and restores SET options and other
                // session state.
                if (!keepTransaction && engine.InTransaction) engine.Rollback();
                if (!engine.InTransaction) engine.Use(loginDatabase);
            }
            catch (DbError) { }
        }

        private static byte[] PreLoginResponse()
        {
            // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS; then the terminator and the data
            var data = new List<byte[]>
            {
                new byte[] { 15, 0, 0x07, 0xD0, 0, 0 },  // 15.0.2000
                new byte[] { 0x02 },                     // ENCRYPT_NOT_SUP: no TLS at all
                new byte[] { 0x00 },                     // instance name accepted
                new byte[0],
                new byte[] { 0x00 },                     // no MARS
            };
            var w = new TdsWriter();
            int offset = data.Count * 5 + 1;
            for (int k = 0; k < data.Count; k++)
            {
                w.Byte((byte)k);
                w.Byte((byte)(offset >> 8)); w.Byte((byte)offset);
                w.Byte((byte)(data[k].Length >> 8)); w.Byte((byte)data[k].Length);
                offset += data[k].Length;
            }
            w.Byte(0xFF);
            foreach (var d in data) w.Bytes(d);
            return w.ToArray();
        }

        private bool HandleLogin(byte[] p)
        {
            int requestedPacketSize = BitConverter.ToInt32(p, 8);
            Func<int, string> field = at =>
            {
                int offset = BitConverter.ToUInt16(p, at), chars = BitConverter.ToUInt16(p, at + 2);
                return Encoding.Unicode.GetString(p, offset, chars * 2);
            };
            string user = field(40);
            int pwOffset = BitConverter.ToUInt16(p, 44), pwChars = BitConverter.ToUInt16(p, 46);
            var pw = new byte[pwChars * 2];
            for (int k = 0; k < pw.Length; k++)
            {
                int b = p[pwOffset + k] ^ 0xA5;
                pw[k] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            string password = Encoding.Unicode.GetString(pw);
            string database = field(68);

            var w = new TdsWriter();
            // Only the single user and password from the options can log in, with the user name
            // compared case-insensitively, whereas SQL Server checks the credentials against its
            // own logins.
            bool userOk = user.Length > 0 && string.Equals(user, options.User, StringComparison.OrdinalIgnoreCase)
                          && password == options.Password;
            if (!userOk)
            {
                w.ErrorToken(18456, 14, "Login failed for user '" + user + "'.", ServerName);
                w.DoneToken(Tds.Done, Tds.DoneError, 0, 0);
                Send(w.ToArray());
                return false;
            }

            var e = new Engine(options.DataDir, instance);
            try
            {
                e.Use(database);
            }
            catch (DbError)
            {
                e.Dispose();
                w.ErrorToken(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", ServerName);
                w.ErrorToken(18456, 14, "Login failed for user '" + user + "'.", ServerName);
                w.DoneToken(Tds.Done, Tds.DoneError, 0, 0);
                Send(w.ToArray());
                return false;
            }
            engine = e;
            loginDatabase = e.Database;

            w.EnvChangeString(1, engine.Database, Catalogs.Master);
            w.EnvChangeBinary(7, Tds.Collation, new byte[0]);
            w.EnvChangeString(2, "us_english", "");
            w.Token(Tds.LoginAck, t =>
            {
                t.Byte(1);                                     // SQL_TSQL
                t.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                t.BVarChar("Microsoft SQL Server");
                t.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            int newSize = Math.Max(512, Math.Min(32767, requestedPacketSize <= 0 ? 4096 : requestedPacketSize));
            w.EnvChangeString(4, newSize.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
            w.DoneToken(Tds.Done, Tds.DoneFinal, 0, 0);
            Send(w.ToArray());
            packetSize = newSize;
            return true;
        }

        private void HandleBatch(byte[] payload)
        {
            var r = new TdsReader(payload);
            r.SkipAllHeaders();
            string sql = Encoding.Unicode.GetString(payload, r.Pos, payload.Length - r.Pos);
            var w = new TdsWriter();
            WriteResults(w, engine.Execute(sql, null), Tds.Done, true);
            Send(w.ToArray());
        }

        private void HandleRpc(byte[] payload)
        {
            var w = new TdsWriter();
            var r = new TdsReader(payload);
            r.SkipAllHeaders();
            int nameLength = r.UShort();
            // ProcID 10 is sp_executesql. Every other numbered procedure, including sp_prepare and
            // sp_execute, becomes "#proc" and fails below with error 2812, whereas SQL Server
            // would run it. Named procedures other than sp_executesql fail the same way.
            string proc = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "#proc") : r.Unicode(nameLength);
            r.UShort(); // option flags

            var positional = new List<object>();
            var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string error = null;
            try
            {
                while (!r.AtEnd)
                {
                    string name = r.BVarChar();
                    r.Byte(); // status flags
                    object value = r.TypedValue();
                    if (name.Length == 0 || positional.Count < 2 && named.Count == 0 && (name == "@stmt" || name == "@params"))
                        positional.Add(value);
                    else
                        named[name] = value;
                }
            }
            catch (DbError e) { error = e.Message; }

            string bare = proc.Substring(proc.LastIndexOf('.') + 1).Trim('[', ']');
            if (error == null && !bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                error = "Could not find stored procedure '" + proc + "'.";
            if (error == null && (positional.Count == 0 || !(positional[0] is string)))
                error = "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.";

            if (error != null)
            {
                w.ErrorToken(error.StartsWith("Could not find") ? 2812 : 8016, 16, error, ServerName);
                w.DoneToken(Tds.DoneProc, Tds.DoneError, 0xE0, 0);
            }
            else
            {
                var results = engine.Execute((string)positional[0], named);
                WriteResults(w, results, Tds.DoneInProc, false);
                w.Byte(Tds.ReturnStatus);
                w.Int(0);
                w.DoneToken(Tds.DoneProc, results.Any(x => x.Error != null) ? Tds.DoneError : Tds.DoneFinal, 0xE0, 0);
            }
            Send(w.ToArray());
        }

        /// <summary>Each statement's result set or count, then its DONE (batch) or DONEINPROC (in sp_executesql).</summary>
        private void WriteResults(TdsWriter w, List<Result> results, byte doneToken, bool lastIsFinal)
        {
            if (results.Count == 0)
            {
                w.DoneToken(doneToken, lastIsFinal ? Tds.DoneFinal : Tds.DoneMore, 0, 0);
                return;
            }
            for (int k = 0; k < results.Count; k++)
            {
                var res = results[k];
                ushort status = (k < results.Count - 1 || !lastIsFinal) ? Tds.DoneMore : Tds.DoneFinal;
                if (res.Error != null)
                {
                    w.ErrorToken(res.ErrorNumber, 16, res.Error, ServerName);
                    status |= Tds.DoneError;
                }
                if (res.NewDatabase != null && !string.Equals(res.NewDatabase, res.OldDatabase, StringComparison.Ordinal))
                    w.EnvChangeString(1, res.NewDatabase, res.OldDatabase);
                if (res.Columns != null)
                {
                    w.ColMetadata(res.Columns, res.Rows);
                    var isLong = res.Columns.Select((c, i) => TdsWriter.IsLong(c, res.Rows, i)).ToArray();
                    foreach (var row in res.Rows) w.RowToken(res.Columns, row, isLong);
                }
                if (res.RowCount >= 0) status |= Tds.DoneCount;
                w.DoneToken(doneToken, status, res.CurCmd, res.RowCount);
            }
        }

        private void HandleTransaction(byte[] payload)
        {
            var r = new TdsReader(payload);
            r.SkipAllHeaders();
            int request = r.UShort();
            var w = new TdsWriter();
            try
            {
                switch (request)
                {
                    // The isolation level and transaction name that follow are never read, so the
                    // transaction starts at the Engine's default, whereas SQL Server would apply
                    // the requested isolation level.
                    case 5: // TM_BEGIN_XACT: isolation level, name
                        Begin(w);
                        break;
                    case 7: // TM_COMMIT_XACT: name, flags (fBeginXact: begin a new one)
                    {
                        r.BVarChar();
                        byte flags = r.AtEnd ? (byte)0 : r.Byte();
                        engine.Commit();
                        w.EnvChangeBinary(9, new byte[0], BitConverter.GetBytes(transactionId));
                        if ((flags & 1) != 0) Begin(w);
                        break;
                    }
                    case 8: // TM_ROLLBACK_XACT: name, flags
                    {
                        r.BVarChar();
                        byte flags = r.AtEnd ? (byte)0 : r.Byte();
                        engine.Rollback();
                        w.EnvChangeBinary(10, new byte[0], BitConverter.GetBytes(transactionId));
                        if ((flags & 1) != 0) Begin(w);
                        break;
                    }
                    case 9: // TM_SAVE_XACT: name
                        engine.Save(r.BVarChar());
                        break;
                    default:
                        throw new DbError(8509, "Distributed transactions are not supported here.");
                }
                w.DoneToken(Tds.Done, Tds.DoneFinal, 0, 0);
            }
            catch (DbError e)
            {
                w.ErrorToken(e.Number, 16, e.Message, ServerName);
                w.DoneToken(Tds.Done, Tds.DoneError, 0, 0);
            }
            catch (Mono.Data.Sqlite.SqliteException e)
            {
                w.ErrorToken(50000, 16, Engine.Message(e), ServerName);
                w.DoneToken(Tds.Done, Tds.DoneError, 0, 0);
            }
            Send(w.ToArray());
        }

        private void Begin(TdsWriter w)
        {
            engine.Begin();
            transactionId = Interlocked.Increment(ref transactionCounter);
            w.EnvChangeBinary(8, BitConverter.GetBytes(transactionId), new byte[0]);
        }
    }
}
