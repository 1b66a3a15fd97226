// 歩行者と乗客
class Traveler
{
    public static int m_max = 0;
    public static int m_timesc = 0;
    public static short[] m_swDI = null;
    public static sbyte[] m_sbDTI = null;
    public static sbyte[] m_sbTRI = null;
    public static int[] m_sdwMS = null;
    public static short[] m_swNP = null;

    public static void resize(int n)
    {
        m_swDI = TUJLib.arrayresize(m_swDI, n, (short)-1);
        m_sbDTI = TUJLib.arrayresize(m_sbDTI, n);
        m_sbTRI = TUJLib.arrayresize(m_sbTRI, n);
        m_sdwMS = TUJLib.acd(m_sdwMS, n);
        m_swNP = TUJLib.arrayresize(m_swNP, n);
    }

    public static int size() { return m_swDI.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_swDI[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int di, int ms, int p) { throw new System.NotImplementedException(); }
    public static void advance(int ms, int tod) { throw new System.NotImplementedException(); }
    public static int[] getRYX(int n) { throw new System.NotImplementedException(); }
    public static int[] getTakeTrainList(int ti) { throw new System.NotImplementedException(); }
    public static byte isUseDestination(int di) { throw new System.NotImplementedException(); }
    public static void remove_Station(int si) { throw new System.NotImplementedException(); }
    public static void setNonPlacement(int ti) { throw new System.NotImplementedException(); }
    public static int[] takeTrain(int ti) { throw new System.NotImplementedException(); }
}
