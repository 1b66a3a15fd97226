// 乗り継ぎ 1 回分の移動: 種類 m_typ と経路の並び
// m_typ: 0 歩き, 1 駅への (駅からの) 歩き, 2 建物と道路の間, 3 道路から最初の交差点 (列車の区間も 3),
//        4 最後の交差点から目的地の前の道路, 5 交差点から交差点, -1 空き
// m_swaP: m_swaR の中の並びの先頭 (0..65535 として読む)
// m_swaR: 並びを続けて置く。並びは Route の番号 (列車の区間は駅の番号 | 16384) を並べ、-1 で終わる
class Transfer
{
    /// <summary>
    /// Cap on slots; add returns -1 once the first free slot would be at or past it.
    /// </summary>
    public static int m_max = 0;
    public static sbyte[] m_typ = null;
    public static short[] m_swaP = null;
    public static short[] m_swaR = null;

    public static void resize(int n)
    {
        m_typ = TUJLib.arrayresize(m_typ, n, (sbyte)-1);
        m_swaP = TUJLib.arrayresize(m_swaP, n);
        // Only a resize to 0 clears the shared list store. Otherwise the existing lists are kept.
        if (m_swaR == null || n == 0) m_swaR = new short[0];
    }

    public static int size() { return m_typ.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_typ[n] >= 0) ? (byte)1 : (byte)0;
    }

    /// <summary>
    /// Reads the stored short as unsigned, so offsets run up to 65535.
    /// </summary>
    static int getP(int ti) { return m_swaP[ti] & 0xffff; }

    // ra の負の値の前までを並びとして登録する。空きが無ければ -1
    public static int add(int typ, int fy, int fx, int ty, int tx, int[] ra)
    {
        int ti, l, p, i;
        // l counts entries up to the first negative value. That value is not stored, and a -1
        // terminator is added instead.
        for (l = 0; l < ra.Length && ra[l] >= 0; l++) ;
        for (ti = 0; ti < size(); ti++)
        {
            if (isValid(ti) == 0) break;
        }
        p = m_swaR.Length;
        // Fails before anything changes if the slot cap is reached or the store would exceed 65536
        // entries, the range getP can address.
        if (ti >= m_max || p + l + 1 > 65536) return -1;
        if (ti == size()) resize(ti + 1);
        // The extra slot comes from arrayresize's -1 fill and becomes the list's terminator.
        m_swaR = TUJLib.arrayresize(m_swaR, p + l + 1, (short)-1);
        for (i = 0; i < l; i++) m_swaR[p + i] = (short)ra[i];
        m_typ[ti] = (sbyte)typ;
        m_swaP[ti] = (short)p;
        return ti;
    }

    // 経路 2 つまで (使わない所は負の値)
    public static int add(int typ, int fy, int fx, int ty, int tx, int r0, int r1)
    {
        int[] ra = new int[2];
        ra[0] = r0;
        ra[1] = r1;
        // A negative r0 gives an empty list even if r1 is valid, because counting stops at the
        // first negative.
        return add(typ, fy, fx, ty, tx, ra);
    }

    // n 番目の経路 (列車の区間では駅 | 16384)。並びの外は -1
    public static int getRI(int ti, int n)
    {
        int i, p;
        if (isValid(ti) == 0 || n < 0) return -1;
        p = getP(ti);
        // Checks that no terminator comes before entry n. For the list [5, 7, -1], n = 2 returns
        // the terminator -1 and n = 3 returns -1 from this loop.
        for (i = 0; i < n; i++)
        {
            if (m_swaR[p + i] < 0) return -1;
        }
        return m_swaR[p + n];
    }

    // 乗り継ぎと、その経路 (駅でないもの) を消す
    public static void remove(int ti)
    {
        int p, l, i;
        if (isValid(ti) == 0) return;
        p = getP(ti);
        // Station entries (bit 16384) are skipped, so only Route entries are removed.
        for (l = 0; m_swaR[p + l] >= 0; l++)
        {
            if ((m_swaR[p + l] & 16384) == 0) Route.remove(m_swaR[p + l]);
        }
        // The terminator is counted, then the later lists are shifted left over this one. Every
        // offset past p drops by l.
        l++;
        // 並びを詰める
        System.Array.Copy(m_swaR, p + l, m_swaR, p, m_swaR.Length - p - l);
        m_swaR = TUJLib.arrayresize(m_swaR, m_swaR.Length - l);
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) != 0 && getP(i) > p) m_swaP[i] = (short)(getP(i) - l);
        }
        m_typ[ti] = -1;
    }

    public static void removeRoute(int[] ra)
    {
        int i;
        for (i = 0; i < ra.Length; i++)
        {
            if (ra[i] >= 0) Route.remove(ra[i]);
        }
    }
}
