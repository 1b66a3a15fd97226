// 線路: 2 点 (z, y, x) の間。端は番号の bit 14 で向きを表す
class Rail
{
    public static sbyte[] m_typ = null;
    public static short[] m_iFZ = null;
    public static int[] m_iFY = null;
    public static int[] m_iFX = null;
    public static short[] m_iTZ = null;
    public static int[] m_iTY = null;
    public static int[] m_iTX = null;
    public static short[] m_iHS = null;
    public static short[] m_iSS = null;
    public static short[] m_iSE = null;

    public static void resize(int n)
    {
        m_typ = TUJLib.arrayresize(m_typ, n, (sbyte)-1);
        m_iFZ = TUJLib.arrayresize(m_iFZ, n);
        m_iFY = TUJLib.acd(m_iFY, n);
        m_iFX = TUJLib.acd(m_iFX, n);
        m_iTZ = TUJLib.arrayresize(m_iTZ, n);
        m_iTY = TUJLib.acd(m_iTY, n);
        m_iTX = TUJLib.acd(m_iTX, n);
        m_iHS = TUJLib.arrayresize(m_iHS, n, (short)-1);
        m_iSS = TUJLib.arrayresize(m_iSS, n, (short)-1);
        m_iSE = TUJLib.arrayresize(m_iSE, n, (short)-1);
    }

    public static int size() { return m_typ.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_typ[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int diffAngleYX360(int vy, int vx, int rb) { throw new System.NotImplementedException(); }
    public static void division(int z, int y, int x) { throw new System.NotImplementedException(); }
    public static void erase(int rn) { throw new System.NotImplementedException(); }
    public static int[] getAll_RZYX(int z, int y, int x) { throw new System.NotImplementedException(); }
    public static int[] getAll_StartEnd(int y, int x) { throw new System.NotImplementedException(); }
    public static int[] getAllDVYX(int rb) { throw new System.NotImplementedException(); }
    public static int[] getAllDVYX(int z, int y, int x) { throw new System.NotImplementedException(); }
    public static int[] getAllM(int my, int mx, int lo, int hi) { throw new System.NotImplementedException(); }
    public static int[] getAllM_main(int my, int mx, int lo, int hi) { throw new System.NotImplementedException(); }
    public static float getAngle(int rn) { throw new System.NotImplementedException(); }
    public static int getAngleYX360(int rb) { throw new System.NotImplementedException(); }
    public static int getConnect(int rb, int k) { throw new System.NotImplementedException(); }
    public static int getCost(int typ) { throw new System.NotImplementedException(); }
    public static int[] getCrossM(int rn, int my, int mx) { throw new System.NotImplementedException(); }
    public static int[] getEndZYX(int rb) { throw new System.NotImplementedException(); }
    public static int getRB_rzyxwv(int z, int y, int x, int w, int v) { throw new System.NotImplementedException(); }
    public static int getSignal(int rn) { throw new System.NotImplementedException(); }
    public static int[] getStartRYX(int rn) { throw new System.NotImplementedException(); }
    public static int getTyp(int rn) { throw new System.NotImplementedException(); }
    public static void setTyp(int rn, int typ) { throw new System.NotImplementedException(); }
    public static int getVectorY(int rb) { throw new System.NotImplementedException(); }
    public static int getVectorX(int rb) { throw new System.NotImplementedException(); }
    public static int getZ(int rn, int y, int x) { throw new System.NotImplementedException(); }
    public static byte isStopForm(int form) { throw new System.NotImplementedException(); }
    public static int length_cm(int rn) { throw new System.NotImplementedException(); }
    public static long[] searchForm(int ari, long arp, int nf) { throw new System.NotImplementedException(); }
    public static int searchIndex(int fz, int fy, int fx, int tz, int ty, int tx) { throw new System.NotImplementedException(); }
    public static int[] searchRailEnd(int z, int y, int x) { throw new System.NotImplementedException(); }
}
