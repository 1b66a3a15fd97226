// セーブする配列 1 つ: 名前と、型ごとの配列のどれか 1 つ
class MTP
{
    public J_String m_sName;
    public sbyte[] sb;
    public short[] sw;
    public int[] sdw;
    public long[] sqw;

    public int size() { throw new System.NotImplementedException(); }
}
