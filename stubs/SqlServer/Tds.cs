// Stand-in for SQL Server in this project's tests and runs: TDS 7.4 packets, tokens and data types
// (written from the public MS-TDS specification).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A TDS TYPE_INFO: type byte, length, precision/scale; Plp when the (max) form is used.</summary>
    public class TdsType
    {
        public byte Type; public int Len; public byte Prec, Scale; public byte[] Collation;
        public bool Plp => Len == 0xFFFF && (Type == 0xA5 || Type == 0xA7 || Type == 0xE7 || Type == 0xAD || Type == 0xAF || Type == 0xEF);
        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        public static TdsType Of(byte t, int len = 0, byte prec = 0, byte scale = 0) => new TdsType { Type = t, Len = len, Prec = prec, Scale = scale };
        public static TdsType NVarChar(bool max) => new TdsType { Type = 0xE7, Len = max ? 0xFFFF : 8000, Collation = DefaultCollation };
        public static TdsType VarBinary(bool max) => new TdsType { Type = 0xA5, Len = max ? 0xFFFF : 8000 };
        bool IsChar => Type == 0xA7 || Type == 0xAF || Type == 0x23;
        bool IsNChar => Type == 0xE7 || Type == 0xEF || Type == 0x63;

        public static TdsType Read(BinaryReader r)
        {
            var t = new TdsType { Type = r.ReadByte() };
            switch (t.Type)
            {
                case 0x1F: case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3A: case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x7A:
                    t.Len = FixedLen(t.Type); break;
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: t.Len = r.ReadByte(); break;
                case 0x6A: case 0x6C: t.Len = r.ReadByte(); t.Prec = r.ReadByte(); t.Scale = r.ReadByte(); break;
                case 0x28: break;
                case 0x29: case 0x2A: case 0x2B: t.Scale = r.ReadByte(); break;
                case 0xA5: case 0xAD: t.Len = r.ReadUInt16(); break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: t.Len = r.ReadUInt16(); t.Collation = r.ReadBytes(5); break;
                case 0x22: t.Len = r.ReadInt32(); break;
                case 0x23: case 0x63: t.Len = r.ReadInt32(); t.Collation = r.ReadBytes(5); break;
                // For an xml parameter, any schema details are read and dropped, so typed xml is
                // never checked against its schema collection as SQL Server does.
                case 0xF1: if (r.ReadByte() != 0) { r.ReadBytes(r.ReadByte()); r.ReadBytes(r.ReadByte()); r.ReadBytes(r.ReadUInt16() * 2); } t.Len = 0xFFFF; break;
                // Type bytes not listed here, such as 0x62 for sql_variant, throw here, while SQL
                // Server accepts sql_variant parameters.
                default: throw new NotSupportedException("TDS type 0x" + t.Type.ToString("X2"));
            }
            return t;
        }

        static int FixedLen(byte t) => t == 0x1F ? 0 : t == 0x30 || t == 0x32 ? 1 : t == 0x34 ? 2 : t == 0x38 || t == 0x3A || t == 0x3B || t == 0x7A ? 4 : 8;

        public void Write(TdsWriter w)
        {
            w.U8(Type);
            switch (Type)
            {
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: w.U8((byte)Len); break;
                case 0x6A: case 0x6C: w.U8((byte)Len); w.U8(Prec); w.U8(Scale); break;
                case 0x29: case 0x2A: case 0x2B: w.U8(Scale); break;
                case 0xA5: case 0xAD: w.U16(Len); break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: w.U16(Len); w.Bytes(Collation ?? DefaultCollation); break;
            }
        }

        static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        /// <summary>Reads one value of this type (RPC parameter); DBNull for NULL.</summary>
        public object ReadValue(BinaryReader r)
        {
            switch (Type)
            {
                case 0x1F: return DBNull.Value;
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3A: case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x7A:
                    return Fixed(r, Type, Len);
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                    {
                        int n = r.ReadByte(); if (n == 0) return DBNull.Value;
                        if (Type == 0x24) return new Guid(r.ReadBytes(16));
                        byte ft = Type == 0x26 ? (n == 1 ? (byte)0x30 : n == 2 ? (byte)0x34 : n == 4 ? (byte)0x38 : (byte)0x7F)
                            : Type == 0x68 ? (byte)0x32 : Type == 0x6D ? (n == 4 ? (byte)0x3B : (byte)0x3E)
                            : Type == 0x6E ? (n == 4 ? (byte)0x7A : (byte)0x3C) : (n == 4 ? (byte)0x3A : (byte)0x3D);
                        return Fixed(r, ft, n);
                    }
                case 0x6A: case 0x6C:
                    {
                        int n = r.ReadByte(); if (n == 0) return DBNull.Value;
                        bool pos = r.ReadByte() == 1;
                        var b = r.ReadBytes(n - 1);
                        var mag = new BigInteger(Concat(b, new byte[] { 0 }));
                        decimal d = (decimal)mag; for (int i = 0; i < Scale; i++) d /= 10m;
                        return pos ? d : -d;
                    }
                case 0x28: { int n = r.ReadByte(); if (n == 0) return DBNull.Value; return DateTime.MinValue.AddDays(Int24(r)); }
                case 0x29: { int n = r.ReadByte(); if (n == 0) return DBNull.Value; return new TimeSpan(ReadTime(r, n)); }
                case 0x2A: case 0x2B:
                    {
                        int n = r.ReadByte(); if (n == 0) return DBNull.Value;
                        int tl = n - 3 - (Type == 0x2B ? 2 : 0);
                        long ticks = ReadTime(r, tl); var d = DateTime.MinValue.AddDays(Int24(r)).AddTicks(ticks);
                        // For datetimeoffset, the value comes back as a plain DateTime shifted by
                        // the offset, with the offset itself dropped; SQL Server keeps the offset
                        // as part of the value.
                        if (Type == 0x2B) d = d.AddMinutes(r.ReadInt16());
                        return d;
                    }
                default:
                    {
                        byte[] data;
                        if (Plp || Type == 0xF1) data = ReadPlp(r);
                        else if (Type == 0x22 || Type == 0x23 || Type == 0x63) { int n = r.ReadInt32(); data = n == -1 ? null : r.ReadBytes(n); }
                        else { int n = r.ReadUInt16(); data = n == 0xFFFF ? null : r.ReadBytes(n); }
                        if (data == null) return DBNull.Value;
                        if (IsNChar || Type == 0xF1) return Encoding.Unicode.GetString(data);
                        if (IsChar) return Latin.GetString(data);
                        return data;
                    }
            }
        }

        public static readonly Encoding Latin = GetLatin();
        static Encoding GetLatin() { try { return Encoding.GetEncoding(1252); } catch { return Encoding.GetEncoding(28591); } }
        static byte[] Concat(byte[] a, byte[] b) { var c = new byte[a.Length + b.Length]; a.CopyTo(c, 0); b.CopyTo(c, a.Length); return c; }
        static int Int24(BinaryReader r) => r.ReadByte() | r.ReadByte() << 8 | r.ReadByte() << 16;
        long ReadTime(BinaryReader r, int n)
        {
            long v = 0; for (int i = 0; i < n; i++) v |= (long)r.ReadByte() << (8 * i);
            for (int i = Scale; i < 7; i++) v *= 10;
            return v;
        }
        static byte[] ReadPlp(BinaryReader r)
        {
            ulong total = r.ReadUInt64(); if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n), 0, n);
            return ms.ToArray();
        }
        static object Fixed(BinaryReader r, byte t, int n)
        {
            switch (t)
            {
                case 0x30: return r.ReadByte();
                case 0x32: return r.ReadByte() != 0;
                case 0x34: return r.ReadInt16();
                case 0x38: return r.ReadInt32();
                case 0x7F: return r.ReadInt64();
                case 0x3B: return r.ReadSingle();
                case 0x3E: return r.ReadDouble();
                case 0x7A: return r.ReadInt32() / 10000m;
                case 0x3C: { long hi = r.ReadInt32(); uint lo = r.ReadUInt32(); return ((hi << 32) | lo) / 10000m; }
                case 0x3A: { int d = r.ReadUInt16(), m = r.ReadUInt16(); return Epoch1900.AddDays(d).AddMinutes(m); }
                default: { int d = r.ReadInt32(); uint t3 = r.ReadUInt32(); return Epoch1900.AddDays(d).AddTicks((long)Math.Round(t3 * 10000000.0 / 300)); }
            }
        }

        /// <summary>Writes one value (ROW data or RETURNVALUE) in this type.</summary>
        public void WriteValue(TdsWriter w, object v)
        {
            bool nul = v == null || v is DBNull;
            switch (Type)
            {
                case 0x26:
                    if (nul) { w.U8(0); return; }
                    w.U8((byte)Len); long l = Convert.ToInt64(v is bool bb ? (bb ? 1 : 0) : v);
                    if (Len == 1) w.U8((byte)l); else if (Len == 2) w.U16((ushort)(short)l); else if (Len == 4) w.I32((int)l); else w.I64(l); return;
                case 0x68: if (nul) w.U8(0); else { w.U8(1); w.U8((byte)(Convert.ToBoolean(v is string s0 ? (object)(s0 == "1" || s0.ToLower() == "true") : v) ? 1 : 0)); } return;
                case 0x6D:
                    if (nul) { w.U8(0); return; }
                    w.U8((byte)Len); if (Len == 4) w.Raw.Write(Convert.ToSingle(v)); else w.Raw.Write(Convert.ToDouble(v)); return;
                case 0x6E:
                    if (nul) { w.U8(0); return; }
                    { long m = (long)Math.Round(Convert.ToDecimal(v) * 10000m); w.U8(8); w.I32((int)(m >> 32)); w.I32((int)(uint)m); } return;
                case 0x6F:
                    if (nul) { w.U8(0); return; }
                    {
                        var d = ToDateTime(v); w.U8(8); w.I32((int)(d.Date - Epoch1900).TotalDays);
                        w.I32((int)Math.Round(d.TimeOfDay.Ticks * 300.0 / 10000000)); return;
                    }
                case 0x6A: case 0x6C:
                    if (nul) { w.U8(0); return; }
                    {
                        decimal d = Math.Round(Convert.ToDecimal(v), Scale, MidpointRounding.AwayFromZero);
                        string s = Math.Abs(d).ToString("F" + Scale, CultureInfo.InvariantCulture).Replace(".", "");
                        var mag = BigInteger.Parse(s).ToByteArray();
                        int n = Prec <= 9 ? 4 : Prec <= 19 ? 8 : Prec <= 28 ? 12 : 16;
                        w.U8((byte)(n + 1)); w.U8((byte)(d < 0 ? 0 : 1));
                        for (int i = 0; i < n; i++) w.U8(i < mag.Length ? mag[i] : (byte)0);
                        return;
                    }
                case 0x24: if (nul) w.U8(0); else { w.U8(16); w.Bytes(v is Guid g ? g.ToByteArray() : new Guid(v.ToString()).ToByteArray()); } return;
                case 0x28: if (nul) w.U8(0); else { w.U8(3); Int24(w, (int)(ToDateTime(v).Date - DateTime.MinValue).TotalDays); } return;
                case 0x29:
                    if (nul) { w.U8(0); return; }
                    { var ts = v is TimeSpan t ? t : ToDateTime(v).TimeOfDay; int n = TimeLen(); w.U8((byte)n); WriteTime(w, ts.Ticks, n); } return;
                case 0x2A:
                    if (nul) { w.U8(0); return; }
                    { var d = ToDateTime(v); int n = TimeLen(); w.U8((byte)(n + 3)); WriteTime(w, d.TimeOfDay.Ticks, n); Int24(w, (int)(d.Date - DateTime.MinValue).TotalDays); } return;
            }
            byte[] data = nul ? null : v is byte[] b ? b : IsChar ? Latin.GetBytes(ToText(v)) : Encoding.Unicode.GetBytes(ToText(v));
            if (Plp)
            {
                if (data == null) { w.I64(-1); return; }
                w.I64(data.Length); if (data.Length > 0) { w.I32(data.Length); w.Bytes(data); } w.I32(0);
            }
            else if (data == null) w.U16(0xFFFF);
            else { w.U16(data.Length); w.Bytes(data); }
        }

        int TimeLen() => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
        void WriteTime(TdsWriter w, long ticks, int n) { for (int i = Scale; i < 7; i++) ticks /= 10; for (int i = 0; i < n; i++) w.U8((byte)(ticks >> (8 * i))); }
        static void Int24(TdsWriter w, int v) { w.U8((byte)v); w.U8((byte)(v >> 8)); w.U8((byte)(v >> 16)); }
        static DateTime ToDateTime(object v) => v is DateTime d ? d : v is DateTimeOffset o ? o.DateTime : v is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDateTime(v);
        static string ToText(object v) => v is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) : v is bool b ? (b ? "1" : "0") : Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    /// <summary>Little-endian token writer over one response message, sent as packets of the negotiated size.</summary>
    public class TdsWriter
    {
        public readonly MemoryStream Ms = new MemoryStream();
        public readonly BinaryWriter Raw;
        public TdsWriter() { Raw = new BinaryWriter(Ms); }
        public void U8(byte b) => Raw.Write(b);
        public void U16(int v) => Raw.Write((ushort)v);
        public void I32(int v) => Raw.Write(v);
        public void I64(long v) => Raw.Write(v);
        public void Bytes(byte[] b) => Raw.Write(b);
        public void BVarChar(string s) { U8((byte)(s ?? "").Length); Bytes(Encoding.Unicode.GetBytes(s ?? "")); }
        public void UsVarChar(string s) { U16((s ?? "").Length); Bytes(Encoding.Unicode.GetBytes(s ?? "")); }

        /// <summary>Wraps a token whose body starts with a 2-byte length.</summary>
        public void Token(byte tok, Action body)
        {
            U8(tok); long at = Ms.Position; U16(0); body();
            long end = Ms.Position; Ms.Position = at; U16((int)(end - at - 2)); Ms.Position = end;
        }
        public void EnvChange(byte type, string nv, string ov) => Token(0xE3, () => { U8(type); BVarChar(nv); BVarChar(ov); });
        public void EnvChangeBytes(byte type, byte[] nv, byte[] ov) => Token(0xE3, () => { U8(type); U8((byte)nv.Length); Bytes(nv); U8((byte)ov.Length); Bytes(ov); });
        public void Done(byte tok, int status, int curCmd, long count) { U8(tok); U16(status); U16(curCmd); I64(count); }
        public void Error(int number, byte state, byte cls, string msg, bool info = false) => Token(info ? (byte)0xAB : (byte)0xAA, () =>
        {
            // The server name is always SqlStandIn, the procedure name is empty and the line
            // number is always 1, whereas SQL Server reports its own instance name and the line of
            // the failing statement.
            I32(number); U8(state); U8(cls); UsVarChar(msg); BVarChar("SqlStandIn"); BVarChar(""); I32(1);
        });

        public static void Send(Stream s, byte type, byte[] body, int packetSize)
        {
            int max = packetSize - 8, off = 0; byte id = 1;
            do
            {
                int n = Math.Min(max, body.Length - off);
                var h = new byte[8 + n];
                h[0] = type; h[1] = (byte)(off + n >= body.Length ? 1 : 0);
                // Header bytes 4 and 5 (SPID) stay zero here, while SQL Server puts the session's
                // SPID in every response packet.
                h[2] = (byte)((n + 8) >> 8); h[3] = (byte)(n + 8); h[6] = id++;
                Array.Copy(body, off, h, 8, n); s.Write(h, 0, h.Length); off += n;
            } while (off < body.Length);
            s.Flush();
        }
    }

    /// <summary>Reads whole client messages (all packets up to end of message).</summary>
    public class TdsReader
    {
        readonly Stream s;
        public TdsReader(Stream s) { this.s = s; }
        public byte Type, Status;
        public byte[] ReadMessage()
        {
            var ms = new MemoryStream(); var h = new byte[8]; bool first = true;
            while (true)
            {
                if (!Fill(h, 8)) return null;
                if (first) { Type = h[0]; Status = h[1]; first = false; }
                int len = (h[2] << 8 | h[3]) - 8; var b = new byte[len];
                if (!Fill(b, len)) return null;
                ms.Write(b, 0, len);
                if ((h[1] & 1) != 0) return ms.ToArray();
            }
        }
        bool Fill(byte[] b, int n)
        {
            for (int o = 0; o < n;) { int k = s.Read(b, o, n - o); if (k <= 0) return false; o += k; }
            return true;
        }
    }
}
