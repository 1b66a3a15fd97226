// ホームと留置線の建物 (線路上の区間)
// m_typ 0 ホーム, 1 留置線, -1 無効。m_fo そのホーム (Form)、m_ri その線路、
// (m_fz, m_fy, m_fx)-(m_tz, m_ty, m_tx) 線路上の区間 (線路の F に近い方が f)、m_gym 建てた年月
class FoBuild
{
    /// <summary>
    /// -1 marks a free slot, and resize fills new slots with -1.
    /// </summary>
    public static sbyte[] m_typ = null;
    public static short[] m_fo = null;
    public static short[] m_ri = null;
    public static short[] m_fz = null;
    public static int[] m_fy = null;
    public static int[] m_fx = null;
    public static short[] m_tz = null;
    public static int[] m_ty = null;
    public static int[] m_tx = null;
    /// <summary>
    /// Year and month, kept in a short.
    /// </summary>
    public static short[] m_gym = null;

    public static void resize(int n)
    {
        m_typ = TUJLib.arrayresize(m_typ, n, (sbyte)-1);
        m_fo = TUJLib.arrayresize(m_fo, n);
        m_ri = TUJLib.arrayresize(m_ri, n);
        m_fz = TUJLib.arrayresize(m_fz, n);
        m_fy = TUJLib.arrayresize(m_fy, n);
        m_fx = TUJLib.arrayresize(m_fx, n);
        m_tz = TUJLib.arrayresize(m_tz, n);
        m_ty = TUJLib.arrayresize(m_ty, n);
        m_tx = TUJLib.arrayresize(m_tx, n);
        m_gym = TUJLib.arrayresize(m_gym, n);
    }

    public static int size() { return m_typ.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_typ[n] >= 0) ? (byte)1 : (byte)0;
    }

    public static int add(int typ, int fo, int ri, int fz, int fy, int fx, int tz, int ty, int tx, int ym)
    {
        int i, c;
        // The ends are swapped so f lies at the smaller distance from the rail's F; for example,
        // positions 800 and 200 become f 200 and t 800. getFormTotalLength_um sums t minus f, so
        // that sum stays non-negative.
        if (Rail.getPos_um(ri, fy, fx) > Rail.getPos_um(ri, ty, tx))
        {
            c = fz; fz = tz; tz = c;
            c = fy; fy = ty; ty = c;
            c = fx; fx = tx; tx = c;
        }
        // The first free slot is reused; otherwise i equals size() and the arrays grow by one.
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                break;
        }
        if (i == size())
            resize(i + 1);
        m_typ[i] = (sbyte)typ;
        m_fo[i] = (short)fo;
        m_ri[i] = (short)ri;
        m_fz[i] = (short)fz; m_fy[i] = fy; m_fx[i] = fx;
        m_tz[i] = (short)tz; m_ty[i] = ty; m_tx[i] = tx;
        m_gym[i] = (short)ym;
        return i;
    }

    // 線路の F から端 k (0: f, 1: t) までの長さ (um)
    public static long getPos_um(int fob, int k)
    {
        return k == 0 ? Rail.getPos_um(m_ri[fob], m_fy[fob], m_fx[fob]) : Rail.getPos_um(m_ri[fob], m_ty[fob], m_tx[fob]);
    }

    public static int getLength(int fob)
    {
        return TUJLib.getLength(m_fz[fob], m_fy[fob], m_fx[fob], m_tz[fob], m_ty[fob], m_tx[fob]);
    }

    // ホームは長さ x 100、留置線は長さ
    public static long getCost(int fob)
    {
        // A platform costs getLength times 100, and a yard divides that back to the plain length.
        // For example, length 400 costs 40000 as a platform or 400 as a yard.
        long c = getLength(fob) * 100L;
        if (m_typ[fob] == 1)
            c = c / 100;
        return c;
    }

    /// <summary>
    /// This sums the straight lengths of all valid parts of one platform. putFormState divides the
    /// sum by 200 to show a car count.
    /// </summary>
    public static int getFormTotalLength(int form)
    {
        int l = 0;
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) != 0 && m_fo[i] == form)
                l += getLength(i);
        }
        return l;
    }

    public static long getFormTotalLength_um(int form)
    {
        long l = 0;
        for (int i = 0; i < size(); i++)
        {
            // The length here is measured along the rail, taken as t minus f for each part.
            if (isValid(i) != 0 && m_fo[i] == form)
                l += getPos_um(i, 1) - getPos_um(i, 0);
        }
        return l;
    }

    public static int getZ(int fob, int y, int x)
    {
        // This gives the height at (y, x) between the part's two end heights, using Rail.getZ.
        return Rail.getZ(m_fz[fob], m_fy[fob], m_fx[fob], m_tz[fob], m_ty[fob], m_tx[fob], y, x);
    }

    public static byte isOn(int fob, int y, int x)
    {
        return (isValid(fob) != 0 && Rail.isOnLine(m_fy[fob], m_fx[fob], m_ty[fob], m_tx[fob], y, x) != 0) ? (byte)1 : (byte)0;
    }

    // 実座標 (y, x) を区間に含む建物。無ければ null
    public static int[] getAll_RYX(int y, int x)
    {
        // The result is null rather than an empty array when nothing matches, and callers test for
        // null.
        int[] r = null;
        for (int i = 0; i < size(); i++)
        {
            if (isOn(i, y, x) != 0)
                r = TUJLib.arrayadd(r, i);
        }
        return r;
    }

    // メッシュ (my, mx) にあり、高さが lo..hi にかかる建物
    public static int[] getAllM_main(int my, int mx, int lo, int hi)
    {
        int[] r = new int[0];
        for (int i = 0; i < size(); i++)
        {
            // A part is skipped only when both ends are above hi or both are below lo, so a part
            // that crosses the range still counts.
            if (isValid(i) == 0 || (m_fz[i] > hi && m_tz[i] > hi) || (m_fz[i] < lo && m_tz[i] < lo))
                continue;
            // Meshes come as (y, x) pairs, and the break adds each part at most once.
            int[] m = Sub.getUseMeshRail(m_fy[i], m_fx[i], m_ty[i], m_tx[i]);
            for (int j = 0; j < m.Length; j += 2)
            {
                if (m[j] == my && m[j + 1] == mx)
                {
                    r = TUJLib.arrayadd(r, i);
                    break;
                }
            }
        }
        return r;
    }
}
