// 列車の車両: 先頭の車両から m_ac で後ろへつながる。車両 c の前 m_ac[c*2] (先頭は -1)、後ろ m_ac[c*2+1] (最後は -1)
// 車両 c の端 k (0 前, 1 後ろ) e = c*2+k: その線路 m_ari[e] (進む向きの逆の rb、置いていなければ -1)、
// 進む向きの線路の終わりまでの長さ m_arp[e] (um)、実座標 m_az/m_ay/m_ax[e]。m_gym 買った年月 (-1 無効)
// 列車の中の位置 p = 先頭から n 両目 * 2 + 端 k。1 両は 200 (実座標)、車両の間は空けない
class Train_rs
{
    /// <summary>
    /// Even slots hold a car's front link and odd slots its rear link. The end-indexed arrays below
    /// use the same index e = car*2 + end.
    /// </summary>
    public static short[] m_ac = null;
    /// <summary>
    /// The low 14 bits (mask 16383) are the rail index, and bit 16384 flips its direction. The
    /// stored direction is the reverse of travel, which is why callers XOR it with 16384.
    /// </summary>
    public static short[] m_ari = null;
    public static long[] m_arp = null;
    public static short[] m_gym = null;
    public static int[] m_az = null;
    public static int[] m_ay = null;
    public static int[] m_ax = null;
    public static int[] m_iaAS4 = new int[0];   // 車両の 4 隅 (y, x) x 4 (保存しない)

    /// <summary>
    /// This is one car length of 200 real units converted to um. place spaces each car's rear end
    /// this far behind its front end.
    /// </summary>
    static readonly long LEN = 200 * Sub.UMPERRY;

    public static void resize(int n)
    {
        // New link and rail slots are filled with -1 and new m_gym slots with -1, so grown entries
        // start as unlinked, unplaced, free cars.
        m_ac = TUJLib.arrayresize(m_ac, n * 2, (short)-1);
        m_ari = TUJLib.arrayresize(m_ari, n * 2, (short)-1);
        m_arp = TUJLib.arrayresize(m_arp, n * 2);
        m_gym = TUJLib.arrayresize(m_gym, n, (short)-1);
        m_az = TUJLib.arrayresize(m_az, n * 2);
        m_ay = TUJLib.arrayresize(m_ay, n * 2);
        m_ax = TUJLib.arrayresize(m_ax, n * 2);
        m_iaAS4 = TUJLib.arrayresize(m_iaAS4, n * 8);
    }

    public static int size() { return m_gym.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_gym[n] >= 0) ? (byte)1 : (byte)0;
    }

    // rc 両を作り、前の車両 prev につなぐ。作った先頭の車両を返す
    public static short add(int rc, int prev, int gym)
    {
        // Reuses the first free car slot, or grows the arrays by one.
        int i;
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                break;
        }
        if (i == size())
            resize(i + 1);
        m_gym[i] = (short)gym;
        m_ac[i * 2] = (short)prev;
        m_ari[i * 2] = m_ari[i * 2 + 1] = -1;
        m_arp[i * 2] = m_arp[i * 2 + 1] = 0;
        // Recursion runs only after m_gym[i] is set, so the recursive search cannot take the same
        // slot. With rc = 3 and no free slots beyond n, the cars get slots n, n+1 and n+2, linked
        // front to back, and the last rear link is -1.
        short n = rc > 1 ? add(rc - 1, i, gym) : (short)-1;
        m_ac[i * 2 + 1] = n;
        return (short)i;
    }

    // 列車を l (um) 進める。最後の車両 re の後ろの端から前へ順に。先頭は線路の終わりで止まり、着いたら 1。
    // 端が線路の終わりを越えると、前の端のいる線路へ続く方へ移る。最後の端が出た閉塞は、ほかの端がいなければ空ける
    public static int advance(int re, long l, int ti)
    {
        int rs = getSI(re), c, e, a, h, i;
        int[] left = new int[0];
        // The head's front end cannot pass its rail's end, so l is cut to its remaining distance.
        // The head then stops exactly at 0 and the method returns 1, and entering the next rail is
        // left to moveRail.
        if (l > m_arp[rs * 2])
            l = m_arp[rs * 2];
        // Visits cars from the last one forward through front links, and within each car the rear
        // end before the front end.
        for (c = re; c >= 0; c = m_ac[c * 2])
        {
            for (e = c * 2 + 1; e >= c * 2; e--)
            {
                m_arp[e] -= l;
                // A loop rather than an if, because l may cross several short rails. a ^ 16384
                // gives getNext the travel direction, and its result is flipped back to stored
                // orientation. The new rail's length is added since m_arp now measures to that
                // rail's end.
                while (m_arp[e] < 0)
                {
                    a = m_ari[e];
                    m_ari[e] = (short)(getNext(e, a ^ 16384, Train.length_um(ti)) ^ 16384);
                    m_arp[e] += Rail.length_um(m_ari[e]);
                    // Only rails left behind by the rearmost end are collected, as the blocks that
                    // may now be free.
                    if (e == re * 2 + 1)
                        left = TUJLib.arrayadd(left, a);
                }
                setRZYX(e);
            }
        }
        for (i = 0; i < left.Length; i++)
        {
            h = Rail.m_iHS[left[i] & 16383];
            // Walks every end from the head's front. An even e steps to the same car's rear end.
            // An odd e steps to the front of the car behind via m_ac[e]*2, which becomes -2 after
            // the last car and ends the loop. The loop stops early at any end still in block h.
            for (e = rs * 2; e >= 0 && Rail.m_iHS[m_ari[e] & 16383] != h; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
                ;
            // The block is released only if no end of this train stands in it and this train is
            // its holder.
            if (e < 0 && Heisoku.m_ti[h] == ti)
                Heisoku.setTI_Rail(left[i], -1);
        }
        return m_arp[rs * 2] == 0 ? 1 : 0;
    }

    // 端 e が線路 t (進む向き) の終わりを越えるときの次の線路: 分岐では、前の端のいる線路へ len 以内で続く方
    static int getNext(int e, int t, long len)
    {
        int n0 = Rail.getConnect(t, 0), n1 = Rail.getConnect(t, 1);
        // Moves toward the head past every end still on t: an odd e goes to its car's front, and
        // an even e to the rear end of the car ahead. This finds the nearest end ahead that sits
        // on another rail.
        while (e >= 0 && (m_ari[e] & 16383) == (t & 16383))
            e = (e & 1) == 1 ? e - 1 : (m_ac[e] < 0 ? -1 : m_ac[e] * 2 + 1);
        // n0 is chosen when there is no second connection, when no end lies ahead (e is the head's
        // front), or when that end's rail is reachable through n0 within len. Otherwise n1 is
        // chosen.
        if (n1 < 0 || e < 0 || isReach(n0, m_ari[e] & 16383, len) != 0)
            return n0;
        return n1;
    }

    // 線路 t (進む向き) かその先 len (um) までに線路 ri があるか
    static byte isReach(int t, int ri, long len)
    {
        if ((t & 16383) == ri)
            return 1;
        // Rail t itself always matches. Connections are tried only while len stays positive after
        // t's length is taken off, so len bounds the search depth.
        len -= Rail.length_um(t);
        for (int k = 0; len > 0 && k < 2; k++)
        {
            int n = Rail.getConnect(t, k);
            if (n >= 0 && isReach(n, ri, len) != 0)
                return 1;
        }
        return 0;
    }

    // 線路 ri を分けて後ろ半分を n にした後: 分けた点より先にいる端は n へ移り、進む向きの線路の終わりまでの長さを測り直す
    public static void division(int ri, int n)
    {
        // Example: rail ri of 1000 is split into ri of 600 and n of 400. An end heading F with 900
        // left moves to n with 300. An end heading T with 300 left moves to reversed n and keeps
        // 300. An end heading T with 700 stays on ri with 300.
        for (int e = 0; e < m_ari.Length; e++)
        {
            if (m_ari[e] < 0 || (m_ari[e] & 16383) != ri)
                continue;
            if ((m_ari[e] & 16384) == 0 && m_arp[e] > Rail.length_um(ri))
            {
                m_ari[e] = (short)n;                    // F へ進む: F からの長さ
                m_arp[e] -= Rail.length_um(ri);
            }
            else if ((m_ari[e] & 16384) != 0 && m_arp[e] <= Rail.length_um(n))
                m_ari[e] = (short)(n | 16384);          // T へ進む: T からの長さ
            else if ((m_ari[e] & 16384) != 0)
                m_arp[e] -= Rail.length_um(n);
            m_arp[e] = System.Math.Min(m_arp[e], Rail.length_um(m_ari[e]));    // 長さの丸めの差
        }
    }

    // 先頭が線路の終わりから次の線路 rb (逆向き) に入る。ほかの列車のいる閉塞なら入らずに 0
    public static byte moveRail(int ti, int rs, int rb)
    {
        // Entry is refused only if the block is held by another train. A free block, or one this
        // train already holds, is claimed.
        int h = Rail.m_iHS[rb & 16383];
        if (Heisoku.m_ti[h] >= 0 && Heisoku.m_ti[h] != ti)
            return 0;
        Heisoku.setTI_Rail(rb, ti);
        m_ari[rs * 2] = (short)rb;
        // The rail's full length is added to whatever remains at the head's front, so a head
        // stopped at 0 gets exactly that length.
        m_arp[rs * 2] += Rail.length_um(rb);
        setRZYX(rs * 2);
        return 1;
    }

    // 向きを変える: 車両の並びと前後の端を入れ替え、線路を逆向きに持ち直す。新しい先頭 (元の最後の車両) を返す
    public static int reverse(int rs, int ti)
    {
        // Reads the old rear link before the swap, and the last car visited becomes the new head.
        int c, n, e, re = rs;
        for (c = rs; c >= 0; c = n)
        {
            n = m_ac[c * 2 + 1];
            re = c;
            for (e = c * 2; e < c * 2 + 2; e++)
            {
                if (m_ari[e] < 0)
                    continue;
                // Flipping the direction bit turns the remaining distance around, e.g. 300 left on
                // a rail of 1000 becomes 700. Unplaced ends skip this step but are still swapped
                // below.
                m_ari[e] ^= 16384;
                m_arp[e] = Rail.length_um(m_ari[e]) - m_arp[e];
            }
            swap(m_ac, c * 2);
            swap(m_ari, c * 2);
            // m_arp holds longs, so it is swapped inline rather than through the short and int
            // overloads.
            long p = m_arp[c * 2];
            m_arp[c * 2] = m_arp[c * 2 + 1];
            m_arp[c * 2 + 1] = p;
            swap(m_az, c * 2);
            swap(m_ay, c * 2);
            swap(m_ax, c * 2);
        }
        return re;
    }

    static void swap(short[] a, int i)
    {
        short v = a[i];
        a[i] = a[i + 1];
        a[i + 1] = v;
    }

    static void swap(int[] a, int i)
    {
        int v = a[i];
        a[i] = a[i + 1];
        a[i + 1] = v;
    }

    // 位置 p の配列の番号 (車両*2 + 端)。その車両が無いか線路に置いていなければ -1
    public static int getRailPos(int rs, int p)
    {
        int c = getRSIndex(rs, p / 2);
        // The result is -1 both when the train has fewer cars and when that end's rail slot is
        // negative.
        if (c < 0 || m_ari[c * 2 + p % 2] < 0)
            return -1;
        return c * 2 + p % 2;
    }

    // 先頭を線路 rb (進む向き) の上の (y, x) に置き、1 両ずつ後ろの線路へ並べる (分岐は直進側)。
    // 後ろの線路が行き止まりで足りなければ、足りない分だけ前へずらす (前も行き止まりならそこまで)
    public static void setTrain(int rs, int rb, int y, int x)
    {
        // a is rb in stored (reverse) orientation. Rail.getPos_um's result is mirrored when rb's
        // direction bit is clear, so p becomes the distance to the rail end in travel direction.
        int a = rb ^ 16384;
        long p = Rail.getPos_um(rb, y, x);
        if ((rb >> 14 & 1) == 0)
            p = Rail.length_um(rb) - p;
        long s = place(rs, a, p);
        if (s > 0)
        {
            // Moves the head forward by the shortfall. While p is negative and a rail continues
            // ahead, the head steps into it and adds its length. At a dead end ahead, p is clamped
            // to 0 and place is run again.
            for (p -= s; p < 0 && Rail.getConnect(a ^ 16384, 0) >= 0; p += Rail.length_um(a))
                a = Rail.getConnect(a ^ 16384, 0) ^ 16384;
            place(rs, a, p < 0 ? 0 : p);
        }
        renewRZYX(rs);
    }

    // 先頭の端を (a, p) に、後ろの端を順に 1 両の長さずつ後ろへ。行き止まりで足りなかった長さを返す
    static long place(int rs, int a, long p)
    {
        // Example in real units: one rail of 300 with a dead end behind, head front at 50, two
        // cars. The ends want 50, 250, 250 and 450. The last is pinned at 300, so 150 is returned
        // and setTrain shifts the head forward.
        long s = 0;
        for (int e = rs * 2; e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
        {
            // Only rear ends add LEN. The next car's front reuses the previous rear's position, so
            // cars touch.
            if ((e & 1) == 1)
                p += LEN;
            while (p > Rail.length_um(a))
            {
                // At a dead end the excess is added to s and p is pinned to the rail end. Every
                // later end is then pinned there too and adds its own excess.
                if (Rail.getConnect(a, 0) < 0)
                {
                    s += p - Rail.length_um(a);
                    p = Rail.length_um(a);
                    break;
                }
                p -= Rail.length_um(a);
                a = Rail.getConnect(a, 0);
            }
            m_ari[e] = (short)a;
            m_arp[e] = p;
        }
        return s;
    }

    // 車両の下の線路の閉塞を列車 ti が取る (f == 0 は調べるだけ)。ほかの列車のいる閉塞があれば 0
    public static byte setHeisoku(int ti, int rs, int f)
    {
        int e, h;
        // Every block is checked before any is claimed, so a refusal leaves all blocks unchanged.
        // f == 0 stops after the check.
        for (e = rs * 2; e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
        {
            h = Rail.m_iHS[m_ari[e] & 16383];
            if (Heisoku.m_ti[h] >= 0 && Heisoku.m_ti[h] != ti)
                return 0;
        }
        for (e = rs * 2; f != 0 && e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
            Heisoku.setTI_Rail(m_ari[e], ti);
        return 1;
    }

    // 端の実座標を線路から求め直す。線路が無くなったか短くなった端があれば 0
    public static byte renewRZYX(int rs)
    {
        // Stops at the first end that fails, leaving coordinates of the ends after it unchanged.
        for (int e = rs * 2; e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
        {
            if (setRZYX(e) == 0)
                return 0;
        }
        return 1;
    }

    static byte setRZYX(int e)
    {
        int a = m_ari[e];
        // Fails when the end is unplaced, its rail index is invalid, or its remaining distance
        // exceeds the rail's current length.
        if (a < 0 || Rail.isValid(a & 16383) == 0 || m_arp[e] > Rail.length_um(a))
            return 0;
        int[] s = Rail.getEndZYX(a);
        int[] t = Rail.getEndZYX(a ^ 16384);
        long l = Rail.length_um(a);
        // Linear interpolation along the rail: m_arp 0 gives t's coordinates and m_arp = l gives
        // s's. The product is taken in long because m_arp is long.
        m_az[e] = (int)(t[0] + (s[0] - t[0]) * m_arp[e] / l);
        m_ay[e] = (int)(t[1] + (s[1] - t[1]) * m_arp[e] / l);
        m_ax[e] = (int)(t[2] + (s[2] - t[2]) * m_arp[e] / l);
        return 1;
    }

    public static void setNonPlacement(int rs)
    {
        // Only the rail and distance are cleared. The cached coordinates keep their last values.
        for (int e = rs * 2; e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
        {
            m_ari[e] = -1;
            m_arp[e] = 0;
        }
    }

    public static void remove(int rs)
    {
        int n;
        // Frees cars from rs backward, reading each rear link before clearing it. A car in front
        // of rs keeps its link to rs.
        for (int c = rs; c >= 0; c = n)
        {
            n = m_ac[c * 2 + 1];
            m_gym[c] = -1;
            m_ac[c * 2] = m_ac[c * 2 + 1] = -1;
            m_ari[c * 2] = m_ari[c * 2 + 1] = -1;
        }
    }

    // 位置 p の実座標 (y, x)
    public static int[] getRYX(int rs, int p)
    {
        int e = getRSIndex(rs, p / 2) * 2 + p % 2;
        return new int[] { m_ay[e], m_ax[e] };
    }

    public static int getRZ(int rs, int n) { return m_az[getRSIndex(rs, n / 2) * 2 + n % 2]; }

    public static int getRY(int rs, int n) { return m_ay[getRSIndex(rs, n / 2) * 2 + n % 2]; }

    public static int getRX(int rs, int n) { return m_ax[getRSIndex(rs, n / 2) * 2 + n % 2]; }

    // n 両目の中心
    public static int[] getRCYX(int rs, int n) { return TUJLib.getCenter(getRYX(rs, n * 2), getRYX(rs, n * 2 + 1)); }

    public static int getRCZ(int rs, int n) { return (getRZ(rs, n * 2) + getRZ(rs, n * 2 + 1)) / 2; }

    public static int getRCY(int rs, int n) { return (getRY(rs, n * 2) + getRY(rs, n * 2 + 1)) / 2; }

    public static int getRCX(int rs, int n) { return (getRX(rs, n * 2) + getRX(rs, n * 2 + 1)) / 2; }

    // 位置 p の実座標 (z, y, x) を線路と長さから小数で
    public static float[] getRZYXf(int rs, int p)
    {
        // Uses the same interpolation as setRZYX, but in double and from the stored rail, not from
        // the cached integer coordinates.
        int e = getRailPos(rs, p);
        int[] s = Rail.getEndZYX(m_ari[e]);
        int[] t = Rail.getEndZYX(m_ari[e] ^ 16384);
        double r = (double)m_arp[e] / Rail.length_um(m_ari[e]);
        return new float[] { (float)(t[0] + (s[0] - t[0]) * r), (float)(t[1] + (s[1] - t[1]) * r), (float)(t[2] + (s[2] - t[2]) * r) };
    }

    // n 両目の向き (後ろの端から前の端へ) 0..359
    public static int getAngleYX360(int rs, int n)
    {
        int[] v = TUJLib.subVector(getRYX(rs, n * 2), getRYX(rs, n * 2 + 1));
        return TUJLib.getAngleYX360(v[0], v[1]);
    }

    public static float getAngleYX360f(int rs, int n)
    {
        float[] a = getRZYXf(rs, n * 2), b = getRZYXf(rs, n * 2 + 1);
        // Atan2 of the y and x differences between front and rear, in degrees, shifted into
        // 0..360.
        double d = System.Math.Atan2(a[1] - b[1], a[2] - b[2]) * 180 / System.Math.PI;
        return (float)(d < 0 ? d + 360 : d);
    }

    // n 両目の傾き (度、前が高ければ正)
    public static float getAngleZ(int rs, int n)
    {
        float[] a = getRZYXf(rs, n * 2), b = getRZYXf(rs, n * 2 + 1);
        // The pitch is Atan2 of the height difference over the horizontal distance, so a car whose
        // front is higher gives a positive angle.
        double h = System.Math.Sqrt((a[1] - b[1]) * (a[1] - b[1]) + (a[2] - b[2]) * (a[2] - b[2]));
        return (float)(System.Math.Atan2(a[0] - b[0], h) * 180 / System.Math.PI);
    }

    // 位置 p の線路 (逆向きの rb)、置いていなければ -1
    public static int getRI(int rs, int p)
    {
        int e = getRailPos(rs, p);
        return e < 0 ? -1 : m_ari[e];
    }

    // 位置 p から進む向きの線路の終わりまで (um)、置いていなければ -1
    public static long getRP(int rs, int p)
    {
        int e = getRailPos(rs, p);
        return e < 0 ? -1 : m_arp[e];
    }

    // n 両目の車両の番号。無ければ -1
    public static int getRSIndex(int rs, int n)
    {
        // Follows rear links n times. A train shorter than n + 1 cars yields -1.
        for (; n > 0 && rs >= 0; n--)
            rs = m_ac[rs * 2 + 1];
        return rs;
    }

    // 車両 rs の列車の先頭の車両
    public static int getSI(int rs)
    {
        while (rs >= 0 && m_ac[rs * 2] >= 0)
            rs = m_ac[rs * 2];
        return rs;
    }

    // 4 隅 (m_iaAS4) の中に (sy, sx) がある車両
    public static int[] searchIndex_syx(int sy, int sx)
    {
        int[] r = new int[0];
        for (int c = 0; c < size() && c < m_iaAS4.Length / 8; c++)
        {
            int k, i, j, u = 0, v = 0;
            for (k = 0; k < 4; k++)
            {
                i = c * 8 + k * 2;
                j = c * 8 + (k + 1) % 4 * 2;
                // The cross product gives the side of edge k on which the point lies.
                long d = (long)(m_iaAS4[j] - m_iaAS4[i]) * (sx - m_iaAS4[i + 1]) - (long)(m_iaAS4[j + 1] - m_iaAS4[i + 1]) * (sy - m_iaAS4[i]);
                u += d > 0 ? 1 : 0;
                v += d < 0 ? 1 : 0;
            }
            // The point counts as inside when no two edges disagree in sign, so points on an edge
            // count. u + v > 0 rejects the all-zero corners that eraseAS4 writes, and invalid cars
            // are skipped.
            if (isValid(c) != 0 && (u == 0 || v == 0) && u + v > 0)
                r = TUJLib.arrayadd(r, c);
        }
        return r;
    }

    // 線路の型で決まる最高速度 (Train.getMaxSP_km と同じ km/h の 10 倍): 型 1 つで 10 km/h、列車の下の一番遅い線路
    public static int getRailMaxSP_km(int rs)
    {
        // Stays int.MaxValue if no end is placed. A rail of type 3 gives 300.
        int sp = int.MaxValue;
        for (int e = rs * 2; e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
        {
            if (m_ari[e] >= 0 && Rail.getTyp(m_ari[e]) * 100 < sp)
                sp = Rail.getTyp(m_ari[e]) * 100;
        }
        return sp;
    }

    // 列車のどこかが高架 (z > 0) にあれば 1
    public static byte isElevated_st(int rs)
    {
        for (int e = rs * 2; e >= 0; e = (e & 1) == 0 ? e + 1 : m_ac[e] * 2)
        {
            if (m_az[e] > 0)
                return 1;
        }
        return 0;
    }

    // 車両の価値の合計: 1 両 Train.getPrice、買ってからの年数で 8 年ごとに半分になる (Sub.pow_2_8)
    public static int getValueAll(int ti, int rs, int ym)
    {
        long v = 0;
        for (int c = rs; c >= 0; c = m_ac[c * 2 + 1])
            v += Train.getPrice(Train.m_Typ[ti]) * 256L / Sub.pow_2_8((ym - m_gym[c]) / 12);
        return (int)v;
    }

    // n 両目の画面の上の 4 隅 syx (y, x を 4 組)
    public static void setAS4(int rs, int n, int[] syx)
    {
        // Grows to match size() when cars were added after the last call, so the copy below stays
        // in range.
        if (m_iaAS4.Length < size() * 8)
            m_iaAS4 = TUJLib.arrayresize(m_iaAS4, size() * 8);
        System.Array.Copy(syx, 0, m_iaAS4, getRSIndex(rs, n) * 8, 8);
    }

    public static void eraseAS4(int rs, int n)
    {
        setAS4(rs, n, new int[8]);
    }

    // 全部の車両の 4 隅を実座標で: 両端から横へ 20 ずつ (幅 40)
    public static void setAS4R(int rs)
    {
        for (int n = 0; getRSIndex(rs, n) >= 0; n++)
        {
            int[] a = getRYX(rs, n * 2), b = getRYX(rs, n * 2 + 1);
            // The vector is perpendicular to the car's axis with length 20. The corners run a+w,
            // b+w, b-w, a-w around the outline, the order searchIndex_syx needs.
            int[] w = TUJLib.getVector_Len(b[1] - a[1], a[0] - b[0], 20);
            setAS4(rs, n, new int[] { a[0] + w[0], a[1] + w[1], b[0] + w[0], b[1] + w[1], b[0] - w[0], b[1] - w[1], a[0] - w[0], a[1] - w[1] });
        }
    }

    public static void eraseAS4R(int rs)
    {
        for (int n = 0; getRSIndex(rs, n) >= 0; n++)
            eraseAS4(rs, n);
    }
}
