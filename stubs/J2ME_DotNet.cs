// Stand-in for the Java library the game was ported with (J2ME_DotNet): a Java-style
// string over Shift_JIS bytes, and big-endian DataInputStream/DataOutputStream/InputStream
// over .NET streams.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace J2ME_DotNet
{
    public unsafe class J_String
    {
        static Encoding s_enc;
        public sbyte[] m_sb = new sbyte[0];
        IntPtr m_cp = IntPtr.Zero;

        static Encoding enc()
        {
            if (s_enc == null) s_enc = Encoding.GetEncoding(932);
            return s_enc;
        }

        public J_String() { }

        public J_String(J_String s) { m_sb = (sbyte[])s.m_sb.Clone(); }

        public J_String(sbyte* s) { op_Assign(s); }

        public J_String(sbyte[] a, int off, int len)
        {
            m_sb = new sbyte[len];
            Array.Copy(a, off, m_sb, 0, len);
        }

        public J_String(string s) { byte[] b = enc().GetBytes(s); m_sb = new sbyte[b.Length]; Buffer.BlockCopy(b, 0, m_sb, 0, b.Length); }

        ~J_String() { if (m_cp != IntPtr.Zero) Marshal.FreeHGlobal(m_cp); }

        public void op_Assign(sbyte* s)
        {
            int n = 0;
            if (s != null) while (s[n] != 0) n++;
            m_sb = new sbyte[n];
            for (int i = 0; i < n; i++) m_sb[i] = s[i];
        }

        public void op_AdditionAssignment(J_String s)
        {
            sbyte[] a = new sbyte[m_sb.Length + s.m_sb.Length];
            Array.Copy(m_sb, a, m_sb.Length);
            Array.Copy(s.m_sb, 0, a, m_sb.Length, s.m_sb.Length);
            m_sb = a;
        }

        public void op_AdditionAssignment(string s) { op_AdditionAssignment(new J_String(s)); }

        public sbyte[] getBytes() { return (sbyte[])m_sb.Clone(); }

        public int length() { return m_sb.Length; }

        // 0 終端の C 文字列(次の呼び出しまで有効)
        public sbyte* _toCP()
        {
            if (m_cp != IntPtr.Zero) Marshal.FreeHGlobal(m_cp);
            m_cp = Marshal.AllocHGlobal(m_sb.Length + 1);
            sbyte* p = (sbyte*)m_cp;
            for (int i = 0; i < m_sb.Length; i++) p[i] = m_sb[i];
            p[m_sb.Length] = 0;
            return p;
        }

        public override string ToString() { return enc().GetString((byte[])(Array)m_sb); }
    }

    public class InputStream
    {
        public Stream m_s;

        public InputStream(Stream s) { m_s = s; }

        public int read(sbyte[] b)
        {
            int n = m_s.Read((byte[])(Array)b, 0, b.Length);
            return n == 0 && b.Length > 0 ? -1 : n;
        }

        public void close() { m_s.Close(); }
    }

    public class DataInputStream
    {
        Stream m_s;

        public DataInputStream(Stream s) { m_s = s; }

        public DataInputStream(InputStream s) { m_s = s.m_s; }

        int next()
        {
            int b = m_s.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            return b;
        }

        public sbyte readByte() { return (sbyte)next(); }

        public short readShort() { return (short)((next() << 8) | next()); }

        public int readInt() { return (next() << 24) | (next() << 16) | (next() << 8) | next(); }

        public long readLong() { return ((long)readInt() << 32) | (uint)readInt(); }

        /// <summary>
        /// Unlike java.io.DataInputStream.read(byte[]), which may return fewer bytes than the array
        /// holds and returns -1 at end of stream, this stub always fills the whole array and
        /// returns its length. If the stream ends first, readByte throws EndOfStreamException,
        /// leaving the earlier bytes already written into b.
        /// </summary>
        public int read(sbyte[] b)
        {
            for (int i = 0; i < b.Length; i++) b[i] = readByte();
            return b.Length;
        }

        public int read(short[] b)
        {
            for (int i = 0; i < b.Length; i++) b[i] = readShort();
            return b.Length * 2;
        }

        public void close() { m_s.Close(); }
    }

    public class DataOutputStream
    {
        Stream m_s;

        public DataOutputStream(Stream s) { m_s = s; }

        public void writeByte(int v) { m_s.WriteByte((byte)v); }

        public void writeShort(int v) { writeByte(v >> 8); writeByte(v); }

        public void writeInt(int v) { writeShort(v >> 16); writeShort(v); }

        public void writeLong(long v) { writeInt((int)(v >> 32)); writeInt((int)v); }

        public void write(sbyte[] b, int off, int len) { m_s.Write((byte[])(Array)b, off, len); }

        public void write(short[] b, int off, int len)
        {
            for (int i = off; i < off + len; i++) writeShort(b[i]);
        }

        public void close() { m_s.Close(); }
    }
}
