// 駅: 位置、名前、乗降の数
class Station
{
    public static int m_max = 0;
    public static short[] m_y = null;
    public static short[] m_x = null;
    public static int[] m_PDH = null;
    public static int[] m_PDO = null;
    public static int[] m_PLM = null;
    public static int[] m_PTM = null;
    public static sbyte[] m_sName = null;

    public static void resize(int n)
    {
        m_y = TUJLib.arrayresize(m_y, n, (short)-1);
        m_x = TUJLib.arrayresize(m_x, n);
        m_PDH = TUJLib.acd(m_PDH, n);
        m_PDO = TUJLib.acd(m_PDO, n);
        m_PLM = TUJLib.acd(m_PLM, n);
        m_PTM = TUJLib.acd(m_PTM, n);
        m_sName = TUJLib.arrayresize(m_sName, n * 16);
    }

    public static int size() { return m_y.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_y[n] >= 0) ? (byte)1 : (byte)0;
    }

    // 最小版 (レールの作業用。街の作業のものに置き換わる): 空きに駅を作る。満杯なら -1
    public static int add(int my, int mx, byte yard)
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                break;
        }
        if (i >= m_max)
            return -1;
        if (i == size())
            resize(i + 1);
        m_y[i] = (short)my;
        m_x[i] = (short)mx;
        return i;
    }

    public static int addStBuild(byte yard, int my, int mx, int si, int ym) { throw new System.NotImplementedException(); }
    public static int removeStBuild(int my, int mx) { throw new System.NotImplementedException(); }
    public static int searchStIndex_myx(int my, int mx) { throw new System.NotImplementedException(); }
    public static int[] getStList(int my, int mx, int r) { throw new System.NotImplementedException(); }
    public static J_String getName(int si) { throw new System.NotImplementedException(); }
    public static byte isYard(int si) { throw new System.NotImplementedException(); }
}
