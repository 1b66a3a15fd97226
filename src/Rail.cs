// 線路: 2 点 (z, y, x) の間。端は番号の bit 14 で向きを表す
// rb = ri | d << 14: d = 0 は F->T、d = 1 は T->F に進む。ri = rb & 16383 (4096 本まで)
class Rail
{
    /// <summary>
    /// All ten arrays are parallel and indexed by rail number. m_typ -1 marks a free slot, and
    /// isValid and add rely on it.
    /// </summary>
    public static sbyte[] m_typ = null;
    public static short[] m_iFZ = null;
    public static int[] m_iFY = null;
    public static int[] m_iFX = null;
    public static short[] m_iTZ = null;
    public static int[] m_iTY = null;
    public static int[] m_iTX = null;
    public static short[] m_iHS = null;     // 閉塞
    public static short[] m_iSS = null;     // F 端の信号 (F から入る列車に見せる)
    public static short[] m_iSE = null;     // T 端の信号 (T から入る列車に見せる)

    public static void resize(int n)
    {
        // New slots get m_typ -1, so they count as free until add fills them.
        m_typ = TUJLib.arrayresize(m_typ, n, (sbyte)-1);
        m_iFZ = TUJLib.arrayresize(m_iFZ, n);
        m_iFY = TUJLib.arrayresize(m_iFY, n);
        m_iFX = TUJLib.arrayresize(m_iFX, n);
        m_iTZ = TUJLib.arrayresize(m_iTZ, n);
        m_iTY = TUJLib.arrayresize(m_iTY, n);
        m_iTX = TUJLib.arrayresize(m_iTX, n);
        m_iHS = TUJLib.arrayresize(m_iHS, n, (short)-1);
        m_iSS = TUJLib.arrayresize(m_iSS, n, (short)-1);
        m_iSE = TUJLib.arrayresize(m_iSE, n, (short)-1);
    }

    /// <summary>
    /// Counts slots including erased ones, so loops must check isValid.
    /// </summary>
    public static int size() { return m_typ.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_typ[n] >= 0) ? (byte)1 : (byte)0;
    }

    // 線路を加える。長さ 0 と 4096 本目からは作らない
    public static int add(int typ, int fz, int fy, int fx, int tz, int ty, int tx)
    {
        int i;
        // Only the plan position is compared, so equal (y, x) is rejected even when the heights
        // differ.
        if (fy == ty && fx == tx)
            return -1;
        // Takes the first free slot, so erased rail numbers are reused. The arrays grow by one
        // slot only when no slot is free.
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                break;
        }
        if (i >= 4096)
            return -1;
        if (i == size())
            resize(i + 1);
        m_typ[i] = (sbyte)typ;
        m_iFZ[i] = (short)fz; m_iFY[i] = fy; m_iFX[i] = fx;
        m_iTZ[i] = (short)tz; m_iTY[i] = ty; m_iTX[i] = tx;
        m_iHS[i] = -1; m_iSS[i] = -1; m_iSE[i] = -1;
        return i;
    }

    public static void erase(int rn)
    {
        // The slot is only marked free, and its coordinates stay. That is why both end points can
        // still be passed after m_typ becomes -1.
        Heisoku.removeFoBuild_rail(rn);
        m_typ[rn] = -1;
        Heisoku.checkSignalAntennaHeisoku(m_iFZ[rn], m_iFY[rn], m_iFX[rn]);
        Heisoku.checkSignalAntennaHeisoku(m_iTZ[rn], m_iTY[rn], m_iTX[rn]);
    }

    // (z, y, x) を途中で通る線路をそこで 2 本に分ける。後ろ半分が新しい線路
    public static void division(int z, int y, int x)
    {
        // sz is fixed before the loop, so rails that add creates inside it are not checked again.
        int i, n, sz = size();
        for (i = 0; i < sz; i++)
        {
            // Rails that only touch the point at an end are skipped, so only interior passes are
            // split.
            if (isOn(i, z, y, x) == 0 || (m_iFY[i] == y && m_iFX[i] == x) || (m_iTY[i] == y && m_iTX[i] == x))
                continue;
            // The new rail runs from the point to the old T end and takes over the block and the
            // T-end signal. The old rail keeps its F end and is shortened to the point. A rail
            // (0,0)->(0,400) split at (0,200) gives i (0,0)->(0,200) and n (0,200)->(0,400).
            n = add(m_typ[i], z, y, x, m_iTZ[i], m_iTY[i], m_iTX[i]);
            // When add returns -1 at 4096 rails, the remaining rails are left unsplit.
            if (n < 0)
                return;
            m_iHS[n] = m_iHS[i];
            m_iSE[n] = m_iSE[i];
            m_iSE[i] = -1;
            m_iTZ[i] = (short)z; m_iTY[i] = y; m_iTX[i] = x;
            Train_rs.division(i, n);
        }
    }

    /// <summary>
    /// Masking drops bit 14, so both forms of rb address the same rail.
    /// </summary>
    public static int getTyp(int rn) { return m_typ[rn & 16383]; }

    public static void setTyp(int rn, int typ) { m_typ[rn & 16383] = (sbyte)typ; }

    // 長さ 100 (1 メッシュ) あたりの建設費
    public static int getCost(int typ) { return typ * 100; }

    public static int length_cm(int rn)
    {
        rn &= 16383;
        return TUJLib.getLength(m_iFZ[rn], m_iFY[rn], m_iFX[rn], m_iTZ[rn], m_iTY[rn], m_iTX[rn]);
    }

    public static long length_um(int rn)
    {
        rn &= 16383;
        // Floating point over the coordinate differences, scaled by Sub.UMPERRY; the cast
        // truncates toward zero.
        double z = m_iTZ[rn] - m_iFZ[rn], y = m_iTY[rn] - m_iFY[rn], x = m_iTX[rn] - m_iFX[rn];
        return (long)(System.Math.Sqrt(z * z + y * y + x * x) * Sub.UMPERRY);
    }

    // F から線路上の点 (y, x) までの長さ (um)
    public static long getPos_um(int rn, int y, int x)
    {
        rn &= 16383;
        // Interpolates along the axis that changes more. On a rail from (0,0) to (300,100) with
        // length L, the point at y = 100 is at L/3. Equal axes use x.
        int dy = m_iTY[rn] - m_iFY[rn], dx = m_iTX[rn] - m_iFX[rn];
        if (TUJLib.abs(dy) > TUJLib.abs(dx))
            return length_um(rn) * (y - m_iFY[rn]) / dy;
        return length_um(rn) * (x - m_iFX[rn]) / dx;
    }

    // e = 0: F, 1: T の (z, y, x)
    public static int[] getZYX(int rn, int e)
    {
        rn &= 16383;
        if (e == 0)
            return new int[] { m_iFZ[rn], m_iFY[rn], m_iFX[rn] };
        return new int[] { m_iTZ[rn], m_iTY[rn], m_iTX[rn] };
    }

    /// <summary>
    /// d 0 ends at T (e = 1) and d 1 ends at F, so 5 | 16384 returns rail 5's F point.
    /// </summary>
    public static int[] getEndZYX(int rb) { return getZYX(rb, 1 - (rb >> 14 & 1)); }

    public static int[] getStartRYX(int rb)
    {
        // The start is the opposite end from getEndZYX, given as (y, x) only.
        int[] a = getZYX(rb, rb >> 14 & 1);
        return new int[] { a[1], a[2] };
    }

    // 進む向きを最大公約数で割ったもの
    public static int getVectorY(int rb)
    {
        int ri = rb & 16383;
        // Both differences are divided by their getGCD to give the smallest step, so T - F = (200,
        // 300) gives (2, 3). d 1 flips the sign.
        int vy = (m_iTY[ri] - m_iFY[ri]) / TUJLib.getGCD(m_iTY[ri] - m_iFY[ri], m_iTX[ri] - m_iFX[ri]);
        return (rb >> 14 & 1) == 0 ? vy : -vy;
    }

    public static int getVectorX(int rb)
    {
        int ri = rb & 16383;
        int vx = (m_iTX[ri] - m_iFX[ri]) / TUJLib.getGCD(m_iTY[ri] - m_iFY[ri], m_iTX[ri] - m_iFX[ri]);
        return (rb >> 14 & 1) == 0 ? vx : -vx;
    }

    public static float getAngle(int rb) { return TUJLib.getAngle(getVectorY(rb), getVectorX(rb)); }

    public static int getAngleYX360(int rb) { return TUJLib.getAngleYX360(getVectorY(rb), getVectorX(rb)); }

    // 向き (vy, vx) と線路の向きの差 0..180
    public static int diffAngleYX360(int vy, int vx, int rb)
    {
        return TUJLib.diffAngle360(TUJLib.getAngleYX360(vy, vx), getAngleYX360(rb));
    }

    // 線分 F-T の上に (y, x) があるか
    public static byte isOnLine(int fy, int fx, int ty, int tx, int y, int x)
    {
        // dy and dx are long, so the cross and dot products are computed in 64 bits. The first
        // test checks collinearity. The second requires (y, x) to lie between F and T, ends
        // included. With F (0,0) and T (0,100), (0,50) passes and (0,150) fails because
        // (100-150)*100 < 0.
        long dy = ty - fy, dx = tx - fx;
        if ((y - fy) * dx != (x - fx) * dy)
            return 0;
        if ((y - fy) * dy + (x - fx) * dx < 0 || (ty - y) * dy + (tx - x) * dx < 0)
            return 0;
        return 1;
    }

    // F-T 上の (y, x) の高さ
    public static int getZ(int fz, int fy, int fx, int tz, int ty, int tx, int y, int x)
    {
        // Interpolates along the larger axis with integer division that truncates. With fz 0 and
        // tz 10 over x 0..100, x = 35 gives 3.
        if (TUJLib.abs(ty - fy) > TUJLib.abs(tx - fx))
            return fz + (tz - fz) * (y - fy) / (ty - fy);
        // Reached only when both differences are 0, in which case fz is returned.
        if (tx == fx)
            return fz;
        return fz + (tz - fz) * (x - fx) / (tx - fx);
    }

    public static int getZ(int rn, int y, int x)
    {
        rn &= 16383;
        return getZ(m_iFZ[rn], m_iFY[rn], m_iFX[rn], m_iTZ[rn], m_iTY[rn], m_iTX[rn], y, x);
    }

    public static byte isOn(int rn, int z, int y, int x)
    {
        // The height must match exactly, not just the plan position.
        if (isValid(rn) == 0 || isOnLine(m_iFY[rn], m_iFX[rn], m_iTY[rn], m_iTX[rn], y, x) == 0)
            return 0;
        return getZ(rn, y, x) == z ? (byte)1 : (byte)0;
    }

    // 点 (z, y, x) を通る線路 (端を含む)。無ければ null
    public static int[] getAll_RZYX(int z, int y, int x)
    {
        // Returns null rather than an empty array when nothing matches, unlike getAllM_main.
        int[] r = null;
        for (int i = 0; i < size(); i++)
        {
            if (isOn(i, z, y, x) != 0)
                r = TUJLib.arrayadd(r, i);
        }
        return r;
    }

    // 始点か終点が (y, x) の線路。無ければ null
    public static int[] getAll_StartEnd(int y, int x)
    {
        int[] r = null;
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) != 0 && ((m_iFY[i] == y && m_iFX[i] == x) || (m_iTY[i] == y && m_iTX[i] == x)))
                r = TUJLib.arrayadd(r, i);
        }
        return r;
    }

    // 点 (z, y, x) に着く向きの線路 rb。無ければ null
    public static int[] searchRailEnd(int z, int y, int x)
    {
        int[] r = null;
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                continue;
            // A rail ending at T is returned as is, since d 0 arrives here. A rail starting at F
            // gets bit 14, since T->F arrives here.
            if (m_iTZ[i] == z && m_iTY[i] == y && m_iTX[i] == x)
                r = TUJLib.arrayadd(r, i);
            if (m_iFZ[i] == z && m_iFY[i] == y && m_iFX[i] == x)
                r = TUJLib.arrayadd(r, i | 16384);
        }
        return r;
    }

    // 2 点を含む線路
    public static int searchIndex(int fz, int fy, int fx, int tz, int ty, int tx)
    {
        for (int i = 0; i < size(); i++)
        {
            // Returns the first rail that holds both points.
            if (isOn(i, fz, fy, fx) != 0 && isOn(i, tz, ty, tx) != 0)
                return i;
        }
        return -1;
    }

    // メッシュ (my, mx) を通り、高さが lo..hi にかかる線路
    public static int[] getAllM_main(int my, int mx, int lo, int hi)
    {
        int[] r = new int[0];
        for (int i = 0; i < size(); i++)
        {
            // Rails lying wholly above hi or wholly below lo are skipped before the mesh walk.
            if (isValid(i) == 0 || (m_iFZ[i] > hi && m_iTZ[i] > hi) || (m_iFZ[i] < lo && m_iTZ[i] < lo))
                continue;
            // The mesh list is flat (y, x) pairs, hence the step of 2. break keeps a rail from
            // being added twice.
            int[] m = Sub.getUseMeshRail(m_iFY[i], m_iFX[i], m_iTY[i], m_iTX[i]);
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

    public static int[] getAllM(int my, int mx, int lo, int hi) { return getAllM_main(my, mx, lo, hi); }

    // 線路のうちメッシュ (my, mx) の中の部分 (fy, fx, ty, tx)
    public static int[] getCrossM(int rn, int my, int mx)
    {
        rn &= 16383;
        // Clips F + t·(T - F) to the 100×100 mesh square, with each side narrowing [t0, t1]. For F
        // (50,0) and T (50,300) in mesh (0,1), the x sides give t0 = 1/3 and t1 = 2/3, so the part
        // is (50,100)-(50,200).
        double fy = m_iFY[rn], fx = m_iFX[rn], vy = m_iTY[rn] - fy, vx = m_iTX[rn] - fx;
        double t0 = 0, t1 = 1;
        double[] p = { -vy, vy, -vx, vx };
        double[] q = { fy - my * 100, my * 100 + 100 - fy, fx - mx * 100, mx * 100 + 100 - fx };
        for (int i = 0; i < 4; i++)
        {
            if (p[i] == 0)
                continue;
            if (p[i] < 0 && q[i] / p[i] > t0)
                t0 = q[i] / p[i];
            if (p[i] > 0 && q[i] / p[i] < t1)
                t1 = q[i] / p[i];
        }
        return new int[] { (int)System.Math.Round(fy + vy * t0), (int)System.Math.Round(fx + vx * t0),
            (int)System.Math.Round(fy + vy * t1), (int)System.Math.Round(fx + vx * t1) };
    }

    // rb の終点から先へ続く k 番目 (0 直進, 1 分岐) の線路 (そこから出る向き)。無ければ -1
    // 進む向きとの角度差が 90 未満のものを、差の小さい順に
    public static int getConnect(int rb, int k)
    {
        int[] e = getEndZYX(rb);
        int[] a = searchRailEnd(e[0], e[1], e[2]);
        int ang = getAngleYX360(rb);
        int r0 = -1, r1 = -1, d0 = 90, d1 = 90;
        for (int i = 0; a != null && i < a.Length; i++)
        {
            // The rail itself is skipped. Each other rail is flipped because searchRailEnd gives
            // the direction arriving at the point, and leaving is the reverse.
            if ((a[i] & 16383) == (rb & 16383))
                continue;
            int nb = a[i] ^ 16384;
            int d = TUJLib.diffAngle360(ang, getAngleYX360(nb));
            // Keeps the two smallest differences under 90. Candidates at 0, 45 and 30 leave r0 at
            // 0 and r1 at 30.
            if (d < d0)
            {
                r1 = r0; d1 = d0;
                r0 = nb; d0 = d;
            }
            else if (d < d1)
            {
                r1 = nb; d1 = d;
            }
        }
        return k == 0 ? r0 : r1;
    }

    // 点 (z, y, x) を通り向き (w, v) に進める線路 rb。無ければ -1
    public static int getRB_rzyxwv(int z, int y, int x, int w, int v)
    {
        for (int i = 0; i < size(); i++)
        {
            if (isOn(i, z, y, x) == 0)
                continue;
            // Both directions are tried. A direction whose end is the point itself is rejected,
            // because the rail cannot be advanced along from there.
            for (int d = 0; d < 2; d++)
            {
                int rb = i | d << 14;
                int[] e = getEndZYX(rb);
                if (getVectorY(rb) == w && getVectorX(rb) == v && (e[1] != y || e[2] != x))
                    return rb;
            }
        }
        return -1;
    }

    // 線路の 2 つの向き (vy, vx, -vy, -vx)
    public static int[] getAllDVYX(int rb)
    {
        // Both rb forms give the same pair, because bit 14 is masked off before the vectors are
        // taken.
        return new int[] { getVectorY(rb & 16383), getVectorX(rb & 16383), -getVectorY(rb & 16383), -getVectorX(rb & 16383) };
    }

    // 点 (z, y, x) から進める向き (vy, vx) の組
    public static int[] getAllDVYX(int z, int y, int x)
    {
        int[] r = new int[0];
        for (int i = 0; i < size(); i++)
        {
            if (isOn(i, z, y, x) == 0)
                continue;
            for (int d = 0; d < 2; d++)
            {
                int[] e = getEndZYX(i | d << 14);
                if (e[1] != y || e[2] != x)
                {
                    r = TUJLib.arrayadd(r, getVectorY(i | d << 14));
                    r = TUJLib.arrayadd(r, getVectorX(i | d << 14));
                }
            }
        }
        return r;
    }

    // rb の始点の信号。無ければ -1
    public static int getSignal(int rb)
    {
        // d 0 (F->T) starts at F and uses m_iSS; d 1 starts at T and uses m_iSE.
        return (rb >> 14 & 1) == 0 ? m_iSS[rb & 16383] : m_iSE[rb & 16383];
    }

    // 先頭が線路 ari (進む向きの逆) の上で、進む先の端まで arp (um) の列車から前を探す。
    // nf 以外で最初に入るホーム (のりば) と、その手前の端までの距離 (um) を返す。
    // 分岐、行き止まり、一周で止め、見つからなければ {-1, そこまでの距離}
    public static long[] searchForm(int ari, long arp, int nf)
    {
        // Flips to the travel direction, which is the direction the Form.m_ari entries are
        // compared in.
        int rb = ari ^ 16384;
        long l = 0, left = arp;
        for (int n = 0; n < 4096; n++)
        {
            int f = -1;
            long d = 0;
            for (int i = 0; i < Form.size(); i++)
            {
                for (int k = 0; k < 2; k++)
                {
                    // Form i has its two ends at i*2 and i*2+1. An end counts when it lies on rb
                    // no further than left, and the nearest one wins. With left 5000 and ends at
                    // arp 1000 and 4000, 4000 is chosen at distance l + 1000.
                    if (i == nf || Form.isValid(i) == 0 || Form.m_ari[i * 2 + k] != rb || Form.m_arp[i * 2 + k] > left)
                        continue;
                    if (f < 0 || left - Form.m_arp[i * 2 + k] < d)
                    {
                        f = i;
                        d = left - Form.m_arp[i * 2 + k];
                    }
                }
            }
            if (f >= 0)
                return new long[] { f, l + d };
            // From the second rail on, left is the full rail length, so every form end on that
            // rail qualifies. The 4096-step bound matches the rail count cap.
            l += left;
            if (getConnect(rb, 1) >= 0)
                break;
            rb = getConnect(rb, 0);
            if (rb < 0 || rb == (ari ^ 16384))
                break;
            left = length_um(rb);
        }
        return new long[] { -1, l };
    }

    // ホームの端が行き止まりの線路の端にある (着いたら折り返す)
    public static byte isStopForm(int form)
    {
        for (int k = 0; k < 2; k++)
        {
            // An end counts when its arp is at least the rail length and getConnect finds no rail
            // beyond in the flipped direction. On a 10000 um rail, arp 10000 with nothing beyond
            // qualifies.
            int rb = Form.m_ari[form * 2 + k] ^ 16384;
            if (length_um(rb) - Form.m_arp[form * 2 + k] <= 0 && getConnect(rb, 0) < 0)
                return 1;
        }
        return 0;
    }
}
