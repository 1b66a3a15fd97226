// 行き先: 建物から建物への移動 (乗り継ぎ 8 回まで)
// m_swaP: 乗り継ぎの数 1..8、-1 なら空き
// m_swaT: 12 個ずつ: [0] fmy [1] fmx [2] tmy [3] tmx (出発と目的の建物のメッシュ) [4..11] Transfer の番号 (-1 無し)
// 最初の乗り継ぎが 0 なら歩くだけ、1 なら駅まで歩いて列車 (その 3 は列車の区間)、2 なら車
class Destination
{
    /// <summary>
    /// Upper limit on the number of destinations; while it stays 0, add returns -2 on every call.
    /// </summary>
    public static int m_max = 0;
    public static short[] m_swaP = null;
    public static short[] m_swaT = null;

    public static void resize(int n)
    {
        // The -1 passed for new slots is the same free mark that isValid tests in m_swaP.
        m_swaP = TUJLib.arrayresize(m_swaP, n, (short)-1);
        m_swaT = TUJLib.arrayresize(m_swaT, n * 12, (short)-1);
    }

    public static int size() { return m_swaP.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_swaP[n] >= 0) ? (byte)1 : (byte)0;
    }

    // ta の負の値の前まで (8 個まで) を乗り継ぎとして登録する。m_max 個あれば -2
    public static int add(int fmy, int fmx, int tmy, int tmx, int[] ta)
    {
        int di, i;
        // The first free slot is reused before the arrays grow.
        for (di = 0; di < size(); di++)
        {
            if (isValid(di) == 0) break;
        }
        // The limit is checked against the free slot found, before any growth, so at most m_max
        // slots are ever used.
        if (di >= m_max) return -2;
        // The arrays grow by one only when every existing slot is in use.
        if (di == size()) resize(di + 1);
        m_swaT[di * 12] = (short)fmy;
        m_swaT[di * 12 + 1] = (short)fmx;
        m_swaT[di * 12 + 2] = (short)tmy;
        m_swaT[di * 12 + 3] = (short)tmx;
        // Copying stops at 8 entries, at the end of ta, or at its first negative value, e.g. ta
        // {3, 5, -1, 7} stores 3 and 5. m_swaP becomes 2, and slots 6..11 are set to -1.
        for (i = 0; i < 8 && i < ta.Length && ta[i] >= 0; i++)
        {
            m_swaT[di * 12 + 4 + i] = (short)ta[i];
        }
        // A count of 0 is still a valid destination, because isValid only rejects negative values.
        m_swaP[di] = (short)i;
        for (; i < 8; i++)
        {
            m_swaT[di * 12 + 4 + i] = -1;
        }
        return di;
    }

    // 行き先と、その乗り継ぎ・経路を消す
    public static void del(int di)
    {
        int i;
        if (isValid(di) == 0) return;
        // All 8 transfer slots go through removeTransfer, including those holding -1.
        for (i = 0; i < 8; i++)
        {
            removeTransfer(getTI(di, i));
            m_swaT[di * 12 + 4 + i] = -1;
        }
        m_swaP[di] = -1;
    }

    // n 0 出発, 1 目的の建物のブロック番号。無効なら -1
    public static int getBI(int di, int n)
    {
        if (isValid(di) == 0) return -1;
        // A mesh divided by 8 gives its block, e.g. mesh y 20, x 13 with m_iBX 10 gives 2*10 + 1 =
        // 21.
        return m_swaT[di * 12 + n * 2] / 8 * Sub.m_iBX + m_swaT[di * 12 + n * 2 + 1] / 8;
    }

    // 建物のメッシュの中心 (実座標)
    public static int[] getRYXStart(int di) { return getRYX(di, 0); }
    public static int[] getRYXEnd(int di) { return getRYX(di, 1); }

    static int[] getRYX(int di, int n)
    {
        int[] r = null;
        if (isValid(di) == 0) return null;
        r = new int[2];
        // Mesh index times 100 plus 50 is the mesh centre, e.g. mesh 3 gives 350.
        r[0] = m_swaT[di * 12 + n * 2] * 100 + 50;
        r[1] = m_swaT[di * 12 + n * 2 + 1] * 100 + 50;
        return r;
    }

    // 建物の地図の種類 (24..35 住宅, 36..47 事業所)
    public static int getTypeStart(int di) { return Map.getTyp(m_swaT[di * 12], m_swaT[di * 12 + 1]); }
    public static int getTypeEnd(int di) { return Map.getTyp(m_swaT[di * 12 + 2], m_swaT[di * 12 + 3]); }

    // n 番目の乗り継ぎ。無ければ -1
    public static int getTI(int di, int n)
    {
        if (isValid(di) == 0 || n < 0 || n >= 8) return -1;
        return m_swaT[di * 12 + 4 + n];
    }

    public static int getRouteIndex(int di, int dti, int tri)
    {
        return Transfer.getRI(getTI(di, dti), tri);
    }

    // その経路の ty が Route.m_sw のどこにあるか。無ければ -1
    public static int getRouteTYXAddress(int di, int dti, int tri)
    {
        int ri = getRouteIndex(di, dti, tri);
        if (ri < 0) return -1;
        // Route.m_sw holds 4 shorts per route, and ty sits at offset 2, e.g. ri 5 gives 22.
        return ri * 4 + 2;
    }

    public static int getTransferTyp(int di, int dti)
    {
        int ti = getTI(di, dti);
        if (ti < 0) return -1;
        return Transfer.m_typ[ti];
    }

    // 駅まで歩いて列車に乗る行き先
    public static byte isTrain(int di)
    {
        // Only the first transfer's type decides the mode of the whole destination.
        return getTransferTyp(di, 0) == 1 ? (byte)1 : (byte)0;
    }

    // 歩く人 (Traveler) の行き先。列車の行き先もそう。車なら 0
    public static byte isWalk(int di)
    {
        int t = getTransferTyp(di, 0);
        return (t == 0 || t == 1) ? (byte)1 : (byte)0;
    }

    public static void removeTransfer(int ti)
    {
        Transfer.remove(ti);
    }
}
