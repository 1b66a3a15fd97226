// 駅舎
class StBuild
{
    public static short[] m_st = null;      // 駅の番号、-1 無効
    public static short[] m_my = null;
    public static short[] m_mx = null;
    public static short[] m_gym = null;     // 建てた年月 (getYM)

    public static void resize(int n)
    {
        // Only m_st is padded with -1, so new slots read as free to isValid until
        // Station.addStBuild fills them.
        m_st = TUJLib.arrayresize(m_st, n, (short)-1);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_gym = TUJLib.arrayresize(m_gym, n);
    }

    public static int size() { return m_st.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_st[n] >= 0) ? (byte)1 : (byte)0;
    }

    /// <summary>
    /// A fixed price that does not depend on the building.
    /// </summary>
    public static long getCost() { return 10000; }
}
