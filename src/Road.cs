// 駅舎から伸びていく道路の先端
class Road
{
    public static short[] m_sb = null;
    public static short[] m_my = null;
    public static short[] m_mx = null;
    public static sbyte[] m_vy = null;
    public static sbyte[] m_vx = null;

    public static void resize(int n)
    {
        m_sb = TUJLib.arrayresize(m_sb, n, (short)-1);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_vy = TUJLib.arrayresize(m_vy, n);
        m_vx = TUJLib.arrayresize(m_vx, n);
    }

    public static int size() { return m_sb.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_sb[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int sb, int my, int mx, int vy, int vx) { throw new System.NotImplementedException(); }
    public static void advance(int n) { throw new System.NotImplementedException(); }
    public static void erase(int n) { throw new System.NotImplementedException(); }
    public static void erase(int my, int mx) { throw new System.NotImplementedException(); }
    public static void removeStBuild(int sb) { throw new System.NotImplementedException(); }
}
