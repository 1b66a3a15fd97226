// 乗り継ぎ 1 回分の移動: 種類 m_typ と経路の並び
class Transfer
{
    public static int m_max = 0;
    public static sbyte[] m_typ = null;
    public static short[] m_swaP = null;
    public static short[] m_swaR = null;

    public static void resize(int n)
    {
        m_typ = TUJLib.arrayresize(m_typ, n, (sbyte)-1);
        m_swaP = TUJLib.arrayresize(m_swaP, n);
        if (m_swaR == null) m_swaR = new short[0];
    }

    public static int size() { return m_typ.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_typ[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int typ, int fy, int fx, int ty, int tx, int[] ra) { throw new System.NotImplementedException(); }
    public static int add(int typ, int fy, int fx, int ty, int tx, int r0, int r1) { throw new System.NotImplementedException(); }
    public static int getRI(int ti, int n) { throw new System.NotImplementedException(); }
    public static void remove(int ti) { throw new System.NotImplementedException(); }
    public static void removeRoute(int[] ra) { throw new System.NotImplementedException(); }
}
