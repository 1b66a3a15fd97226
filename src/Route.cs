// 経路: メッシュからメッシュへの 1 区間 (直線)
// m_sw は 4 個ずつ: [0] fy [1] fx [2] ty [3] tx (メッシュ)。fy が -1 なら空き
class Route
{
    public static int m_max = 0;        // 区間の数の上限
    public static int m_timesc = 0;
    public static short[] m_sw = null;

    public static void resize(int n)
    {
        // Each route takes four shorts, so n routes need n * 4 entries; added entries are filled
        // with -1, which marks their fy as free.
        m_sw = TUJLib.arrayresize(m_sw, n * 4, (short)-1);
    }

    public static int size() { return m_sw.Length / 4; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_sw[n * 4] >= 0) ? (byte)1 : (byte)0;
    }

    // 空きに登録して番号を返す。m_max 個あれば -1
    public static int add(int fy, int fx, int ty, int tx)
    {
        int ri;
        for (ri = 0; ri < size(); ri++)
        {
            if (isValid(ri) == 0) break;
        }
        // The limit is checked against the index of the first free slot, not the count of live
        // routes: with m_max 3 and slot 1 free, slot 1 is reused, while with slots 0 to 2 live
        // this returns -1 before growing.
        if (ri >= m_max) return -1;
        if (ri == size()) resize(ri + 1);
        m_sw[ri * 4] = (short)fy;
        m_sw[ri * 4 + 1] = (short)fx;
        m_sw[ri * 4 + 2] = (short)ty;
        m_sw[ri * 4 + 3] = (short)tx;
        return ri;
    }

    public static void remove(int ri)
    {
        if (isValid(ri) == 0) return;
        m_sw[ri * 4] = -1;
    }

    public static int getFY(int ri) { return m_sw[ri * 4]; }
    public static int getFX(int ri) { return m_sw[ri * 4 + 1]; }
    /// <summary>
    /// Direction as signs only: a route from (5, 2) to (5, 8) gives VYS 0 and VXS 1.
    /// </summary>
    public static int getVYS(int ri) { return TUJLib.getSign(m_sw[ri * 4 + 2] - m_sw[ri * 4]); }
    public static int getVXS(int ri) { return TUJLib.getSign(m_sw[ri * 4 + 3] - m_sw[ri * 4 + 1]); }

    // 歩いて通る時間 (ms): 時速 4 km (列車の速さと同じ単位で 40 * m_timesc um/ms)
    public static int getWalkMS(int ri)
    {
        // Length is counted in meshes along y plus along x; times 100 real units per mesh and
        // UMPERRY um per unit gives um, which is divided by the walking speed in um/ms. m_timesc
        // must not be zero, or the long division throws.
        int l = TUJLib.abs(m_sw[ri * 4 + 2] - m_sw[ri * 4]) + TUJLib.abs(m_sw[ri * 4 + 3] - m_sw[ri * 4 + 1]);
        return (int)(l * 100 * Sub.UMPERRY / (40L * m_timesc));
    }
}
