// 経路: メッシュからメッシュへの 1 区間 (fy, fx, ty, tx)
class Route
{
    public static int m_max = 0;
    public static int m_timesc = 0;
    public static short[] m_sw = null;

    public static void resize(int n)
    {
        m_sw = TUJLib.arrayresize(m_sw, n * 4, (short)-1);
    }

    public static int size() { return m_sw.Length / 4; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_sw[n * 4] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int fy, int fx, int ty, int tx) { throw new System.NotImplementedException(); }
    public static void remove(int ri) { throw new System.NotImplementedException(); }
    public static int getFY(int ri) { throw new System.NotImplementedException(); }
    public static int getFX(int ri) { throw new System.NotImplementedException(); }
    public static int getVYS(int ri) { throw new System.NotImplementedException(); }
    public static int getVXS(int ri) { throw new System.NotImplementedException(); }
}
