// セーブする配列 1 つ: 名前と、型ごとの配列のどれか 1 つ
class MTP
{
    public J_String m_sName;
    public sbyte[] sb;
    public short[] sw;
    public int[] sdw;
    public long[] sqw;

    /// <summary>
    /// Each constructor sets only one of the four arrays; the other three stay null.
    /// </summary>
    public MTP(string name, sbyte[] a) { m_sName = new J_String(name); sb = a; }
    public MTP(string name, short[] a) { m_sName = new J_String(name); sw = a; }
    public MTP(string name, int[] a) { m_sName = new J_String(name); sdw = a; }
    public MTP(string name, long[] a) { m_sName = new J_String(name); sqw = a; }

    // 配列のバイト数
    public int size()
    {
        // Element counts times element width, e.g. a short array of 10 gives 20 bytes.
        int sz = 0;
        if (sb != null) sz += sb.Length;
        if (sw != null) sz += sw.Length * 2;
        if (sdw != null) sz += sdw.Length * 4;
        if (sqw != null) sz += sqw.Length * 8;
        return sz;
    }
}
