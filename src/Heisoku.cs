// 閉塞: 1 列車だけが入れる区間。信号とアンテナ、ホームの登録もここを通す
// 線路は端の点でつながり、信号 (Antenna) のある点で閉塞が分かれる。Rail.m_iHS がその線路の閉塞。
// m_ti 閉塞にいる列車 (-1 空き)、m_si0..m_si1 閉塞の入口の信号の番号の範囲 (無ければ -1)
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

    // 線路を敷き、ひとまず閉塞を 1 つ与える (つなぐのは checkSignalAntennaHeisoku)
    public static void addRail(int typ, int fz, int fy, int fx, int tz, int ty, int tx)
    {
        int ri = Rail.add(typ, fz, fy, fx, tz, ty, tx);
        // A negative index from Rail.add means the rail was not laid, so no block is given.
        if (ri < 0)
            return;
        // The new rail takes the next block number, then the arrays grow by one so that m_ti,
        // m_si0 and m_si1 cover it; renew later renumbers all blocks.
        Rail.m_iHS[ri] = (short)size();
        resize(size() + 1);
    }

    // 点 (z, y, x) の信号を線路に合わせる: 線路の端が無くなった信号は消し、閉塞と信号を作り直す
    public static void checkSignalAntennaHeisoku(int z, int y, int x)
    {
        // A signal is kept only while some rail end still lies at its point.
        if (Antenna.searchIndex(z, y, x) >= 0 && Rail.searchRailEnd(z, y, x) == null)
            Antenna.remove(z, y, x);
        renew();
    }

    // 信号を置く (線路の途中ならそこで分ける)。置けたら 1
    public static byte addSignalAntennaHeisoku(int z, int y, int x, int t)
    {
        // The rail and the buildings are split first, so that a mid-rail point becomes a rail end
        // before the end check and Antenna.add.
        Rail.division(z, y, x);
        division(z, y, x);
        if (Rail.searchRailEnd(z, y, x) == null || Antenna.add(t, z, y, x) < 0)
            return 0;
        renew();
        return 1;
    }

    public static void eraseSignalAntennaHeisoku(int z, int y, int x)
    {
        Antenna.remove(z, y, x);
        renew();
    }

    static int find(int[] p, int i)
    {
        // Follows parent links to the root of the union-find set, with no path compression.
        while (p[i] != i)
            i = p[i];
        return i;
    }

    static long getKey(int ri, int e)
    {
        int[] a = Rail.getZYX(ri, e);
        // Packs a point into one key: z is offset by 32768 so negative heights stay positive, y
        // sits above bit 20, and x fills the low 20 bits. Two rail ends meet exactly when their
        // keys are equal.
        return ((long)(a[0] + 32768) << 40) + ((long)a[1] << 20) + a[2];
    }

    // 閉塞を作り直し、信号を閉塞ごとにまとめて番号をつけ直し、列車のいる閉塞を取り直す
    public static void renew()
    {
        int i, j, h, n = Rail.size(), c = 0;
        int[] p = new int[n];
        long[] key = new long[n * 2];
        int[] end = new int[n * 2];
        // End i belongs to rail i/2 and side i%2. Invalid rails get distinct negative keys -1-i,
        // so they never match each other or any valid point.
        for (i = 0; i < n * 2; i++)
        {
            p[i / 2] = i / 2;
            key[i] = Rail.isValid(i / 2) != 0 ? getKey(i / 2, i % 2) : -1 - i;
            end[i] = i;
        }
        // Array.Sort reorders end together with key, so ends at the same point become neighbours.
        System.Array.Sort(key, end);
        for (i = 1; i < n * 2; i++)
        {
            // Neighbouring ends at one point join their rails unless a signal stands there. Three
            // ends at one point join through the pairs (1,2) and (2,3).
            if (key[i] != key[i - 1] || isSignal(end[i] / 2, end[i] % 2) != 0)
                continue;
            p[find(p, end[i] / 2)] = find(p, end[i - 1] / 2);
        }
        int[] id = new int[n];
        for (i = 0; i < n; i++)
            id[i] = -1;
        // Block numbers are packed as 0..c-1 in the order of each set's first rail, e.g. rails 0
        // and 1 joined and rail 2 alone give 0, 0, 1.
        for (i = 0; i < n; i++)
        {
            Rail.m_iHS[i] = -1;
            if (Rail.isValid(i) == 0)
                continue;
            j = find(p, i);
            if (id[j] < 0)
                id[j] = c++;
            Rail.m_iHS[i] = (short)id[j];
        }
        // Clearing before resize gives every block fresh entries, so all train occupancy is
        // dropped here and taken again by Train.renewHeisoku at the end.
        m_ti = null;
        m_si0 = null;
        m_si1 = null;
        resize(c);
        // 信号: 閉塞 h の入口の信号を m_si0[h]..m_si1[h] に
        int[] s = new int[c + 1];
        for (i = 0; i < n * 2; i++)
        {
            if (Rail.m_iHS[i / 2] >= 0 && isSignal(i / 2, i % 2) != 0)
                s[Rail.m_iHS[i / 2] + 1]++;
        }
        for (h = 0; h < c; h++)
        {
            s[h + 1] += s[h];
            if (s[h] < s[h + 1])
            {
                m_si0[h] = (short)s[h];
                m_si1[h] = (short)(s[h + 1] - 1);
            }
        }
        // Resizing to 0 first makes every Signal entry fresh rather than kept from before.
        Signal.resize(0);
        Signal.resize(s[c]);
        // s[h] now serves as a running cursor, so the numbers given to each rail's start and end
        // signals fall inside that block's m_si0..m_si1 range.
        for (i = 0; i < n; i++)
        {
            Rail.m_iSS[i] = -1;
            Rail.m_iSE[i] = -1;
            h = Rail.m_iHS[i];
            if (h < 0)
                continue;
            if (isSignal(i, 0) != 0)
                Rail.m_iSS[i] = (short)s[h]++;
            if (isSignal(i, 1) != 0)
                Rail.m_iSE[i] = (short)s[h]++;
        }
        // Here every block is still empty, so all entrance signals are set to green until the
        // train pass that follows.
        for (h = 0; h < c; h++)
            renewSignal(h);
        Train.renewHeisoku();
    }

    // 線路 ri の端 e (0: F, 1: T) に信号があるか
    static byte isSignal(int ri, int e)
    {
        int[] a = Rail.getZYX(ri, e);
        return Antenna.searchIndex(a[0], a[1], a[2]) >= 0 ? (byte)1 : (byte)0;
    }

    // 閉塞 h の入口の信号: 列車がいれば赤 (0)、いなければ青 (5)
    static void renewSignal(int h)
    {
        // The s >= 0 guard skips blocks with no signals, where m_si0 stays -1.
        for (int s = m_si0[h]; s >= 0 && s <= m_si1[h]; s++)
            Signal.m_st[s] = (sbyte)(m_ti[h] >= 0 ? 0 : 5);
    }

    // 線路 ri の閉塞に列車 ti が入る
    public static void setTI_Rail(int ri, int ti)
    {
        // The mask strips the direction bit 16384 that Form.m_ari puts on rail numbers.
        int h = Rail.m_iHS[ri & 16383];
        m_ti[h] = (short)ti;
        renewSignal(h);
    }

    // 列車 ti のいる閉塞を全部空ける
    public static void delTrain(int ti)
    {
        // Every block the train holds is cleared, not just one.
        for (int h = 0; h < size(); h++)
        {
            if (m_ti[h] != ti)
                continue;
            m_ti[h] = -1;
            renewSignal(h);
        }
    }

    // Rail.division の後: 分けた点を途中に含むホームの建物も分け、建物の線路とホームを直す
    public static void division(int z, int y, int x)
    {
        // n is fixed before the loop, so buildings appended inside it are not visited again.
        int i, n = FoBuild.size();
        for (i = 0; i < n; i++)
        {
            // Buildings off the point, at another height, or already ending exactly at the point
            // are left alone.
            if (FoBuild.isOn(i, y, x) == 0 || FoBuild.getZ(i, y, x) != z || (FoBuild.m_fy[i] == y && FoBuild.m_fx[i] == x) || (FoBuild.m_ty[i] == y && FoBuild.m_tx[i] == x))
                continue;
            // The part from the point to T becomes a new building with the same type, form, rail
            // and value; the original is then cut back to end at the point.
            FoBuild.add(FoBuild.m_typ[i], FoBuild.m_fo[i], FoBuild.m_ri[i], z, y, x, FoBuild.m_tz[i], FoBuild.m_ty[i], FoBuild.m_tx[i], FoBuild.m_gym[i]);
            FoBuild.m_tz[i] = (short)z;
            FoBuild.m_ty[i] = y;
            FoBuild.m_tx[i] = x;
        }
        // Every building looks up its rail again, because Rail.division has replaced the rail that
        // was split.
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) != 0)
                FoBuild.m_ri[i] = (short)Rail.searchIndex(FoBuild.m_fz[i], FoBuild.m_fy[i], FoBuild.m_fx[i], FoBuild.m_tz[i], FoBuild.m_ty[i], FoBuild.m_tx[i]);
        }
        for (i = 0; i < Form.size(); i++)
        {
            if (Form.isValid(i) != 0)
                Form.split(i);
        }
    }

    // 線路 ri の区間 (fz, fy, fx)-(tz, ty, tx) にホーム (yard 0) か留置線 (1) を建てる。
    // 同じ線路で端がつながる同じ種類の建物があればそのホームを延ばし、無ければ新しいホームを
    // 駅 si (負なら、区間と隣のメッシュにある駅か、新しい駅) に作る。重なるか駅が作れなければ -1
    public static int addFoBuild(byte yard, int ri, int fz, int fy, int fx, int tz, int ty, int tx, int si, int ym, int s)
    {
        int i, j, k, fo = -1;
        // Building ends are compared as distances along the rail; a and b are swapped so that a <
        // b.
        long a = Rail.getPos_um(ri, fy, fx), b = Rail.getPos_um(ri, ty, tx), c;
        if (a > b)
        {
            c = a; a = b; b = c;
        }
        if (a == b)
            return -1;
        // The intervals are open, so a new section may touch an existing one but not overlap it,
        // e.g. [0,300] and [300,500] pass.
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0 || FoBuild.m_ri[i] != ri)
                continue;
            if (FoBuild.getPos_um(i, 0) < b && a < FoBuild.getPos_um(i, 1))
                return -1;
        }
        // Same-type buildings ending at a or starting at b join the first form found. Every
        // building of a second such form is renamed to it, which merges the forms on both sides.
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0 || FoBuild.m_ri[i] != ri || FoBuild.m_typ[i] != yard
                || (FoBuild.getPos_um(i, 0) != b && FoBuild.getPos_um(i, 1) != a))
                continue;
            k = FoBuild.m_fo[i];
            if (fo < 0)
                fo = k;
            for (j = 0; j < FoBuild.size(); j++)
            {
                if (FoBuild.isValid(j) != 0 && FoBuild.m_fo[j] == k)
                    FoBuild.m_fo[j] = (short)fo;
            }
            // Renewing k after its buildings were moved to fo leaves k with no buildings, so it
            // becomes invalid unless k is fo.
            Form.renew(k);
        }
        if (fo < 0)
        {
            int[] m = Sub.getUseMeshRail(fy, fx, ty, tx);
            // m holds (my, mx) pairs; j/3-1 and j%3-1 step through the offsets -1..1, and the
            // search stops at the first station found.
            for (i = 0; si < 0 && i < m.Length; i += 2)     // 区間のメッシュとその周り 8 つの駅
            {
                for (j = 0; si < 0 && j < 9; j++)
                    si = Station.searchStIndex_myx(m[i] + j / 3 - 1, m[i + 1] + j % 3 - 1);
            }
            if (si < 0)
                si = Station.add((fy + ty) / 200, (fx + tx) / 200, yard);
            if (si < 0)
                return -1;
            fo = Form.add(si, s);
        }
        i = FoBuild.add(yard, fo, ri, fz, fy, fx, tz, ty, tx, ym);
        Form.renew(fo);
        return i;
    }

    // 区間 (fz, fy, fx)-(tz, ty, tx) を含む建物からその区間を取り除く。取り除いた長さを返す
    public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx)
    {
        int i, r = 0;
        // The loop runs backward from the old size, so tail pieces appended by FoBuild.add are not
        // visited again.
        for (i = FoBuild.size() - 1; i >= 0; i--)
        {
            if (FoBuild.isOn(i, fy, fx) == 0 || FoBuild.isOn(i, ty, tx) == 0 || FoBuild.getZ(i, fy, fx) != fz || FoBuild.getZ(i, ty, tx) != tz)
                continue;
            int[] a = { fz, fy, fx }, b = { tz, ty, tx };
            // a is made the endpoint nearer the rail's start, so that [F, a] is kept and the piece
            // after b is re-added.
            if (Rail.getPos_um(FoBuild.m_ri[i], fy, fx) > Rail.getPos_um(FoBuild.m_ri[i], ty, tx))
            {
                a = b;
                b = new int[] { fz, fy, fx };
            }
            // Only the last matching building's segment length is returned; 0 means nothing
            // matched.
            r = TUJLib.getLength(fy, fx, ty, tx);
            if (b[1] != FoBuild.m_ty[i] || b[2] != FoBuild.m_tx[i])
                FoBuild.add(FoBuild.m_typ[i], FoBuild.m_fo[i], FoBuild.m_ri[i], b[0], b[1], b[2], FoBuild.m_tz[i], FoBuild.m_ty[i], FoBuild.m_tx[i], FoBuild.m_gym[i]);
            FoBuild.m_tz[i] = (short)a[0];
            FoBuild.m_ty[i] = a[1];
            FoBuild.m_tx[i] = a[2];
            // When the cut starts at the building's F, nothing is left, and type -1 marks the
            // building as removed.
            if (a[1] == FoBuild.m_fy[i] && a[2] == FoBuild.m_fx[i])
                FoBuild.m_typ[i] = -1;
            // The form is split in case the cut left a gap between its buildings.
            Form.split(FoBuild.m_fo[i]);
        }
        return r;
    }

    // 線路 ri の上の建物を全部取り除く。取り除いたら 1
    public static int removeFoBuild_rail(int ri)
    {
        int r = 0;
        for (int i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0 || FoBuild.m_ri[i] != ri)
                continue;
            // Type -1 removes the building; the renew then shrinks or frees its form.
            FoBuild.m_typ[i] = -1;
            Form.renew(FoBuild.m_fo[i]);
            r = 1;
        }
        return r;
    }
}
