// 行き先: 建物から建物への移動 (乗り継ぎ 8 回まで)
class Destination
{
    public static int m_max = 0;
    public static short[] m_swaP = null;
    public static short[] m_swaT = null;

    public static void resize(int n)
    {
        m_swaP = TUJLib.arrayresize(m_swaP, n, (short)-1);
        if (m_swaT == null) m_swaT = new short[0];
    }

    public static int size() { return m_swaP.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_swaP[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int fmy, int fmx, int tmy, int tmx, int[] ta) { throw new System.NotImplementedException(); }
    public static void del(int di) { throw new System.NotImplementedException(); }
    public static int getBI(int di, int n) { throw new System.NotImplementedException(); }
    public static int[] getRYXStart(int di) { throw new System.NotImplementedException(); }
    public static int[] getRYXEnd(int di) { throw new System.NotImplementedException(); }
    public static int getTypeStart(int di) { throw new System.NotImplementedException(); }
    public static int getTypeEnd(int di) { throw new System.NotImplementedException(); }
    public static int getTI(int di, int n) { throw new System.NotImplementedException(); }
    public static int getRouteIndex(int di, int dti, int tri) { throw new System.NotImplementedException(); }
    public static int getRouteTYXAddress(int di, int dti, int tri) { throw new System.NotImplementedException(); }
    public static int getTransferTyp(int di, int dti) { throw new System.NotImplementedException(); }
    public static byte isTrain(int di) { throw new System.NotImplementedException(); }
    public static byte isWalk(int di) { throw new System.NotImplementedException(); }
    public static void removeTransfer(int ti) { throw new System.NotImplementedException(); }
}
