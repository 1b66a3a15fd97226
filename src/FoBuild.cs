// ホームと留置線の建物 (線路上の区間)
class FoBuild
{
    public static sbyte[] m_typ = null;
    public static short[] m_fo = null;
    public static short[] m_ri = null;
    public static short[] m_fz = null;
    public static int[] m_fy = null;
    public static int[] m_fx = null;
    public static short[] m_tz = null;
    public static int[] m_ty = null;
    public static int[] m_tx = null;
    public static short[] m_gym = null;

    public static void resize(int n)
    {
        m_typ = TUJLib.arrayresize(m_typ, n, (sbyte)-1);
        m_fo = TUJLib.arrayresize(m_fo, n);
        m_ri = TUJLib.arrayresize(m_ri, n);
        m_fz = TUJLib.arrayresize(m_fz, n);
        m_fy = TUJLib.acd(m_fy, n);
        m_fx = TUJLib.acd(m_fx, n);
        m_tz = TUJLib.arrayresize(m_tz, n);
        m_ty = TUJLib.acd(m_ty, n);
        m_tx = TUJLib.acd(m_tx, n);
        m_gym = TUJLib.arrayresize(m_gym, n);
    }

    public static int size() { return m_typ.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_typ[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int[] getAll_RYX(int y, int x) { throw new System.NotImplementedException(); }
    public static int[] getAllM_main(int my, int mx, int lo, int hi) { throw new System.NotImplementedException(); }
    public static long getCost(int fob) { throw new System.NotImplementedException(); }
    public static int getFormTotalLength(int form) { throw new System.NotImplementedException(); }
    public static long getFormTotalLength_um(int form) { throw new System.NotImplementedException(); }
    public static int getZ(int fob, int y, int x) { throw new System.NotImplementedException(); }
}
