// 閉塞: 1 列車だけが入れる区間。信号とアンテナ、ホームの登録もここを通す
class Heisoku
{
    public static short[] m_ti = null;
    public static short[] m_si0 = null;
    public static short[] m_si1 = null;

    public static void resize(int n)
    {
        m_ti = TUJLib.arrayresize(m_ti, n, (short)-1);
        m_si0 = TUJLib.arrayresize(m_si0, n, (short)-1);
        m_si1 = TUJLib.arrayresize(m_si1, n, (short)-1);
    }

    public static int size() { return m_ti.Length; }

    public static int addFoBuild(byte yard, int ri, int fz, int fy, int fx, int tz, int ty, int tx, int si, int ym, int s) { throw new System.NotImplementedException(); }
    public static void addRail(int typ, int fz, int fy, int fx, int tz, int ty, int tx) { throw new System.NotImplementedException(); }
    public static byte addSignalAntennaHeisoku(int z, int y, int x, int t) { throw new System.NotImplementedException(); }
    public static void checkSignalAntennaHeisoku(int z, int y, int x) { throw new System.NotImplementedException(); }
    public static void delTrain(int ti) { throw new System.NotImplementedException(); }
    public static void division(int z, int y, int x) { throw new System.NotImplementedException(); }
    public static void eraseSignalAntennaHeisoku(int z, int y, int x) { throw new System.NotImplementedException(); }
    public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx) { throw new System.NotImplementedException(); }
    public static int removeFoBuild_rail(int ri) { throw new System.NotImplementedException(); }
    public static void setTI_Rail(int ri, int ti) { throw new System.NotImplementedException(); }
}
