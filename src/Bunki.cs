// 分岐(ポイント)と、その 144 区分の直進・分岐ダイヤ (1 つ 18 バイト)
class Bunki
{
    public static sbyte[] m_sbaDia = null;
    public static short[] m_z = null;
    public static int[] m_y = null;
    public static int[] m_x = null;
    public static short[] m_my = null;
    public static short[] m_mx = null;

    public static void init(int n)
    {
        resize(0);
        resize(n);
    }

    public static void resize(int n)
    {
        m_sbaDia = TUJLib.arrayresize(m_sbaDia, n * 18);
        m_z = TUJLib.arrayresize(m_z, n);
        m_y = TUJLib.arrayresize(m_y, n, -1);
        m_x = TUJLib.acd(m_x, n);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
    }

    public static int size() { return m_y.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_y[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int z, int y, int x, int d) { throw new System.NotImplementedException(); }
    public static int addIndex() { throw new System.NotImplementedException(); }
    public static byte isSet(int z, int y, int x, int d, int ty, int tx) { throw new System.NotImplementedException(); }
    public static byte isStraight(int[] zyx, int dia) { throw new System.NotImplementedException(); }
    public static void removeM(int my, int mx, byte be) { throw new System.NotImplementedException(); }
}
