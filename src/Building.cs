// 地図上の住宅 (24..35) と事業所 (36..47)
class Building
{
    public static sbyte[] m_type = null;
    public static short[] m_my = null;
    public static short[] m_mx = null;
    public static int[] m_id = null;

    public static void resize(int n)
    {
        m_type = TUJLib.arrayresize(m_type, n, (sbyte)-1);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_id = TUJLib.acd(m_id, n);
    }

    public static int size() { return m_type.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_type[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int my, int mx, int t, int id) { throw new System.NotImplementedException(); }
    public static void add_main(int my, int mx, int t, int id, int a) { throw new System.NotImplementedException(); }
    public static int searchIndex(int my, int mx) { throw new System.NotImplementedException(); }
    public static int nextHouse() { throw new System.NotImplementedException(); }
    public static int nextOffice() { throw new System.NotImplementedException(); }
}
