// 8x8 メッシュのブロック: 地価、住宅・事業所の点数、出入りの人数、行き先
class Block
{
    /// <summary>
    /// Index i * 2 is the house cursor and i * 2 + 1 the office cursor. getDestinationH and
    /// getDestinationO move them with &amp; 7, so slot 7 wraps back to 0.
    /// </summary>
    public static sbyte[] m_sb = null;      // 2 個ずつ: [0] 住宅の行き先枠の今の位置 0..7, [1] 事業所の
    /// <summary>
    /// Block i owns m_sw[i * 6] to m_sw[i * 6 + 5]. getIndex gives that base from (by, bx).
    /// </summary>
    public static short[] m_sw = null;      // 6 個ずつ: [0] 住宅点 [1] 事業所点 [2] 住宅に来た人 [3] 事業所に来た人 [4] 住宅から出た人 [5] 事業所から出た人
    public static short[] m_swLV = null;    // 地価 (bit 0 は見直し待ち)
    public static short[] m_swaDH = null;   // 住宅から出る行き先 8 枠: >= 0 Destination, -1 空き, < -1 待ち (1 回ごとに -1 へ近づく)
    public static short[] m_swaDO = null;   // 事業所から出る行き先 8 枠 (同じ)

    public static void init(int n)
    {
        int i;
        m_sb = new sbyte[n * 2];
        m_sw = new short[n * 6];
        m_swLV = new short[n];
        m_swaDH = new short[n * 8];
        m_swaDO = new short[n * 8];
        // Every slot starts at -1 (empty) because 0 would already name Destination 0. The cursors,
        // counters and land values stay 0.
        for (i = 0; i < n * 8; i++)
        {
            m_swaDH[i] = -1;
            m_swaDO[i] = -1;
        }
    }

    /// <summary>
    /// This is the row-major block number times six. For example, with Sub.m_iBX = 10, (by 2, bx 3)
    /// gives 23 * 6 = 138.
    /// </summary>
    static int getIndex(int by, int bx) { return (by * Sub.m_iBX + bx) * 6; }

    static void add(int n, int v)
    {
        // Only the upper end is clamped at 32767; a negative v is added as it is.
        v = m_sw[n] + v;
        if (v > 32767) v = 32767;
        m_sw[n] = (short)v;
    }

    // 来た人・出た人を 1/16 ずつ戻す
    public static void restore()
    {
        int i;
        for (i = 0; i < m_sw.Length; i++)
        {
            // Offsets 0 and 1 are the house and office points, which keep their value, so only the
            // four flow counters decay.
            if (i % 6 < 2) continue;
            // Rounding up makes every positive count drop by at least 1. For example, 100 becomes
            // 100 - 115 / 16 = 93, and 1 becomes 0.
            m_sw[i] = (short)(m_sw[i] - (m_sw[i] + 15) / 16);
        }
    }

    public static int getLandValue(int i) { return m_swLV[i]; }
    public static void setLandValue(int i, int v) { m_swLV[i] = (short)v; }
    public static void orLandValue(int i, int v) { m_swLV[i] = (short)(m_swLV[i] | v); }
    public static void addHP(int by, int bx, int v) { add(getIndex(by, bx), v); }
    public static void addOP(int by, int bx, int v) { add(getIndex(by, bx) + 1, v); }
    public static void addHIn(int by, int bx, int p) { add(getIndex(by, bx) + 2, p); }
    public static void addOIn(int by, int bx, int p) { add(getIndex(by, bx) + 3, p); }
    public static void addHOut(int by, int bx, int p) { add(getIndex(by, bx) + 4, p); }
    public static void addOOut(int by, int bx, int p) { add(getIndex(by, bx) + 5, p); }

    // 来た人 - 出た人 (負なら出る方が多い)
    public static int getHIn(int by, int bx) { return m_sw[getIndex(by, bx) + 2] - m_sw[getIndex(by, bx) + 4]; }
    public static int getOIn(int by, int bx) { return m_sw[getIndex(by, bx) + 3] - m_sw[getIndex(by, bx) + 5]; }

    // まだ来られる人数: 点数 1 につき 16 人
    public static int resHInRest(int by, int bx) { return m_sw[getIndex(by, bx)] * 16 - m_sw[getIndex(by, bx) + 2]; }
    /// <summary>
    /// This works the same way for houses and offices, and the result goes negative once arrivals
    /// pass the limit: 3 points and 50 arrivals give 48 - 50 = -2.
    /// </summary>
    public static int resOInRest(int by, int bx) { return m_sw[getIndex(by, bx) + 1] * 16 - m_sw[getIndex(by, bx) + 3]; }

    // 次の枠へ進んでその値を返す。set と Idx はその枠について
    public static int getDestinationH(int i)
    {
        // The cursor moves first, so the slot returned is the one that setDestinationH and
        // getDestinationIdxH then refer to.
        m_sb[i * 2] = (sbyte)((m_sb[i * 2] + 1) & 7);
        return m_swaDH[i * 8 + m_sb[i * 2]];
    }

    public static int getDestinationO(int i)
    {
        m_sb[i * 2 + 1] = (sbyte)((m_sb[i * 2 + 1] + 1) & 7);
        return m_swaDO[i * 8 + m_sb[i * 2 + 1]];
    }

    public static void setDestinationH(int i, int v) { m_swaDH[i * 8 + m_sb[i * 2]] = (short)v; }
    public static void setDestinationO(int i, int v) { m_swaDO[i * 8 + m_sb[i * 2 + 1]] = (short)v; }

    // 枠の種類 0..3 (枠 0..7 の下 2 ビット)
    public static int getDestinationIdxH(int i) { return m_sb[i * 2] & 3; }
    /// <summary>
    /// Slots k and k + 4 share a kind; for example, slot 6 is kind 2.
    /// </summary>
    public static int getDestinationIdxO(int i) { return m_sb[i * 2 + 1] & 3; }

    // k 0 住宅, 1 事業所: 次に使う枠から順に見て最初の行き先、無ければ -1
    public static int getDestination(int i, int k)
    {
        short[] a = k == 0 ? m_swaDH : m_swaDO;
        // The cursor is only read here, never moved.
        int c = m_sb[i * 2 + k];
        int j;
        // The loop checks c + 1 through c + 8, so the current slot c comes last. Empty (-1) and
        // waiting (< -1) slots are skipped.
        for (j = 1; j <= 8; j++)
        {
            if (a[i * 8 + ((c + j) & 7)] >= 0)
            {
                return a[i * 8 + ((c + j) & 7)];
            }
        }
        return -1;
    }

    public static void eraseDestination(int di)
    {
        int i;
        // Both slot arrays have length n * 8 from init, so one loop clears matching slots in each.
        for (i = 0; i < m_swaDH.Length; i++)
        {
            if (m_swaDH[i] == di) m_swaDH[i] = -1;
            if (m_swaDO[i] == di) m_swaDO[i] = -1;
        }
    }

    // 住宅点が事業所点より多いブロック
    public static byte isHouse(int i) { return m_sw[i * 6] > m_sw[i * 6 + 1] ? (byte)1 : (byte)0; }
}
