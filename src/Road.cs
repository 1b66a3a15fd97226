// 駅舎から伸びていく道路の先端
class Road
{
    public static short[] m_sb = null;      // 駅舎 (StBuild) の番号、-1 無効
    public static short[] m_my = null;      // 先端のメッシュ
    public static short[] m_mx = null;
    public static sbyte[] m_vy = null;      // 伸びる向き
    public static sbyte[] m_vx = null;

    public static void resize(int n)
    {
        // New slots get m_sb -1, so they start free; the other arrays are padded with zeros and
        // only matter once add fills the slot.
        m_sb = TUJLib.arrayresize(m_sb, n, (short)-1);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_vy = TUJLib.arrayresize(m_vy, n);
        m_vx = TUJLib.arrayresize(m_vx, n);
    }

    public static int size() { return m_sb.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_sb[n] >= 0) ? (byte)1 : (byte)0;
    }

    /// <summary>
    /// Reuses the first slot whose m_sb is negative and grows the arrays by exactly one only when
    /// every slot is in use, so the indices of live roads never move.
    /// </summary>
    public static int add(int sb, int my, int mx, int vy, int vx)
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0) break;
        }
        if (i == size())
        {
            resize(i + 1);
        }
        m_sb[i] = (short)sb;
        m_my[i] = (short)my;
        m_mx[i] = (short)mx;
        m_vy[i] = (sbyte)vy;
        m_vx[i] = (sbyte)vx;
        return i;
    }

    // 先端を 1 メッシュ進める
    public static void advance(int n)
    {
        // Example: a tip at (10, 5) heading (0, 1) moves to (10, 6); the sum is cast back to
        // short.
        m_my[n] = (short)(m_my[n] + m_vy[n]);
        m_mx[n] = (short)(m_mx[n] + m_vx[n]);
    }

    public static void erase(int n) { m_sb[n] = -1; }

    // 先端がそのメッシュにある道路
    public static void erase(int my, int mx)
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            // Every entry whose tip is at the mesh is cleared, not just the first; free slots keep
            // their last tip, so they may match and are simply set to -1 again.
            if (m_my[i] == my && m_mx[i] == mx) erase(i);
        }
    }

    // その駅舎から伸びる道路
    public static void removeStBuild(int sb)
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            if (m_sb[i] == sb) erase(i);
        }
    }
}
