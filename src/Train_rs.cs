// 列車の車両: m_ac で前後につながり、両端が線路 m_ari 上の位置 m_arp にある
class Train_rs
{
    public static short[] m_ac = null;
    public static short[] m_ari = null;
    public static long[] m_arp = null;
    public static short[] m_gym = null;
    public static int[] m_az = null;
    public static int[] m_ay = null;
    public static int[] m_ax = null;

    public static void resize(int n)
    {
        m_ac = TUJLib.arrayresize(m_ac, n * 2, (short)-1);
        m_ari = TUJLib.arrayresize(m_ari, n * 2, (short)-1);
        m_arp = TUJLib.arrayresize(m_arp, n * 2);
        m_gym = TUJLib.arrayresize(m_gym, n, (short)-1);
        m_az = TUJLib.acd(m_az, n * 2);
        m_ay = TUJLib.acd(m_ay, n * 2);
        m_ax = TUJLib.acd(m_ax, n * 2);
    }

    public static int size() { return m_gym.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_gym[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static short add(int rc, int prev, int gym) { throw new System.NotImplementedException(); }
    public static int advance(int re, long l, int ti) { throw new System.NotImplementedException(); }
    public static byte moveRail(int ti, int rs, int rb) { throw new System.NotImplementedException(); }
    public static int reverse(int rs, int ti) { throw new System.NotImplementedException(); }
    public static int getRailPos(int rs, int n) { throw new System.NotImplementedException(); }
    public static void setTrain(int rs, int rb, int y, int x) { throw new System.NotImplementedException(); }
    public static byte setHeisoku(int ti, int rs, int f) { throw new System.NotImplementedException(); }
    public static byte renewRZYX(int rs) { throw new System.NotImplementedException(); }
    public static void setNonPlacement(int rs) { throw new System.NotImplementedException(); }
    public static void remove(int rs) { throw new System.NotImplementedException(); }
    public static int[] getRYX(int rs, int p) { throw new System.NotImplementedException(); }
    public static int getRZ(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getRY(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getRX(int rs, int n) { throw new System.NotImplementedException(); }
    public static int[] getRCYX(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getRCZ(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getRCY(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getRCX(int rs, int n) { throw new System.NotImplementedException(); }
    public static float[] getRZYXf(int rs, int p) { throw new System.NotImplementedException(); }
    public static int getAngleYX360(int rs, int n) { throw new System.NotImplementedException(); }
    public static float getAngleYX360f(int rs, int n) { throw new System.NotImplementedException(); }
    public static float getAngleZ(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getRI(int rs, int p) { throw new System.NotImplementedException(); }
    public static long getRP(int rs, int p) { throw new System.NotImplementedException(); }
    public static int getRSIndex(int rs, int n) { throw new System.NotImplementedException(); }
    public static int getSI(int rs) { throw new System.NotImplementedException(); }
    public static int[] searchIndex_syx(int sy, int sx) { throw new System.NotImplementedException(); }
    public static int getRailMaxSP_km(int rs) { throw new System.NotImplementedException(); }
    public static byte isElevated_st(int rs) { throw new System.NotImplementedException(); }
    public static int getValueAll(int ti, int rs, int ym) { throw new System.NotImplementedException(); }
    public static void setAS4(int rs, int n, int[] syx) { throw new System.NotImplementedException(); }
    public static void eraseAS4(int rs, int n) { throw new System.NotImplementedException(); }
    public static void setAS4R(int rs) { throw new System.NotImplementedException(); }
    public static void eraseAS4R(int rs) { throw new System.NotImplementedException(); }
}
