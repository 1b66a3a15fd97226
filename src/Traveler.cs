// 歩行者と乗客 (m_swNP 人の組)
// m_swDI: 行き先 (Destination)、-1 空き。m_sbDTI: 今の乗り継ぎ (0..7)
// 歩く乗り継ぎ (0, 1): m_sbTRI 今の経路、m_sdwMS その経路を歩いた時間 (ms, 負なら出発までの時間)
// 列車の乗り継ぎ (列車の行き先の 3): m_sbTRI 駅の並びの今の駅、
//   m_sdwMS >= 0 その駅で待ち始めた時刻 (1 日の中の ms)、< 0 列車 -1-m_sdwMS に乗っている
class Traveler
{
    public static int m_max = 0;
    /// <summary>
    /// Scales walking speed in getRYX's distance formula.
    /// </summary>
    public static int m_timesc = 0;
    public static short[] m_swDI = null;
    public static sbyte[] m_sbDTI = null;
    public static sbyte[] m_sbTRI = null;
    public static int[] m_sdwMS = null;
    public static short[] m_swNP = null;

    /// <summary>
    /// 7200000 ms is two hours.
    /// </summary>
    public const int WAITMS = 7200000;     // 駅でこれだけ待って来なければあきらめる

    public static void resize(int n)
    {
        m_swDI = TUJLib.arrayresize(m_swDI, n, (short)-1);
        m_sbDTI = TUJLib.arrayresize(m_sbDTI, n);
        m_sbTRI = TUJLib.arrayresize(m_sbTRI, n);
        m_sdwMS = TUJLib.arrayresize(m_sdwMS, n);
        m_swNP = TUJLib.arrayresize(m_swNP, n);
    }

    public static int size() { return m_swDI.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_swDI[n] >= 0) ? (byte)1 : (byte)0;
    }

    // 行き先 di の最初から歩き出す p 人。m_max 組いれば -1
    public static int add(int di, int ms, int p)
    {
        int n;
        for (n = 0; n < size(); n++)
        {
            if (isValid(n) == 0) break;
        }
        if (n >= m_max) return -1;
        // Reuses the first free slot. Only a group at the end grows the arrays, and it is refused
        // at m_max.
        if (n == size()) resize(n + 1);
        m_swDI[n] = (short)di;
        m_sbDTI[n] = 0;
        m_sbTRI[n] = 0;
        m_sdwMS[n] = ms;
        m_swNP[n] = (short)p;
        return n;
    }

    public static void remove(int n)
    {
        // Only marks the slot free. Train passenger counts are adjusted by callers.
        m_swDI[n] = -1;
    }

    // 今、列車の区間にいる (駅で待つか乗っている)
    public static byte isTrainLeg(int n)
    {
        return (Destination.isTrain(m_swDI[n]) != 0 && Destination.getTransferTyp(m_swDI[n], m_sbDTI[n]) == 3) ? (byte)1 : (byte)0;
    }

    // 乗っている列車、乗っていなければ -1
    public static int getTrain(int n)
    {
        if (isValid(n) == 0 || isTrainLeg(n) == 0 || m_sdwMS[n] >= 0) return -1;
        // A rider stores -1 - ti, so train 0 is stored as -1.
        return -1 - m_sdwMS[n];
    }

    // 駅の並びの k 番目の駅 (無ければ -1)
    public static int getStation(int n, int k)
    {
        int s = Transfer.getRI(Destination.getTI(m_swDI[n], m_sbDTI[n]), k);
        if (s < 0) return -1;
        // The mask strips the station flag bit 16384.
        return s & 16383;
    }

    // ms だけ進める。tod は今の時刻 (1 日の中の ms)
    public static void advance(int ms, int tod)
    {
        int n, di, ri, t;
        for (n = 0; n < size(); n++)
        {
            if (isValid(n) == 0) continue;
            di = m_swDI[n];
            if (isTrainLeg(n) != 0)
            {
                // A rider is dropped if its train reports isArrange as 0. A waiting group is
                // dropped after WAITMS. Adding a day before % keeps the difference non-negative
                // across midnight, so a wait from 23:30 to 00:10 counts as 40 minutes. Train legs
                // skip the walking step below.
                if (m_sdwMS[n] < 0)
                {
                    if (Train.isArrange(-1 - m_sdwMS[n]) == 0) remove(n);
                }
                else if ((tod - m_sdwMS[n] + Sub.MILLSECPERDAY) % Sub.MILLSECPERDAY > WAITMS)
                {
                    remove(n);
                }
                continue;
            }
            // A negative value is a delay before starting, and it is used up first.
            m_sdwMS[n] += ms;
            while (m_sdwMS[n] >= 0)
            {
                ri = Destination.getRouteIndex(di, m_sbDTI[n], m_sbTRI[n]);
                if (ri >= 0)
                {
                    t = Route.getWalkMS(ri);
                    // Each route's walk time is subtracted in turn. With 5000 ms and routes of
                    // 3000 and 4000, the group moves into the second route with 2000 spent and
                    // stops there.
                    if (m_sdwMS[n] < t) break;
                    m_sdwMS[n] -= t;
                    m_sbTRI[n]++;
                    continue;
                }
                // 乗り継ぎの終わり
                m_sbTRI[n] = 0;
                // A negative route index ends the current transfer.
                m_sbDTI[n]++;
                if (Destination.getTI(di, m_sbDTI[n]) < 0)
                {
                    remove(n);      // 着いた
                    break;
                }
                if (isTrainLeg(n) != 0)
                {
                    // Reaching a train leg stops the time loop. The group waits at its first
                    // station from now, and leftover ms are dropped.
                    m_sdwMS[n] = tod;   // 最初の駅で待つ
                    break;
                }
            }
        }
    }

    // 今いる所 (実座標)。歩いていれば経路の上、待っていれば駅、乗っていれば列車
    public static int[] getRYX(int n)
    {
        int[] r = null;
        int ri, d, s;
        if (isValid(n) == 0) return null;
        if (isTrainLeg(n) != 0)
        {
            // A rider is placed at its train's first car. A waiting group is placed at the center
            // of its station's cell (cell*100 + 50).
            if (m_sdwMS[n] < 0) return Train.getRCYX(-1 - m_sdwMS[n], 0);
            s = getStation(n, m_sbTRI[n]);
            r = new int[2];
            r[0] = Station.m_y[s] * 100 + 50;
            r[1] = Station.m_x[s] * 100 + 50;
            return r;
        }
        ri = Destination.getRouteIndex(m_swDI[n], m_sbDTI[n], m_sbTRI[n]);
        if (ri < 0) return null;
        // 歩いた道のり (実座標)
        d = m_sdwMS[n] > 0 ? (int)((long)m_sdwMS[n] * 40 * m_timesc / Sub.UMPERRY) : 0;
        r = new int[2];
        // d is the walked distance in real units, ms*40*m_timesc/Sub.UMPERRY. The position starts
        // at the center of the route's first cell and moves d steps of the route's per-unit
        // vector.
        r[0] = Route.getFY(ri) * 100 + 50 + Route.getVYS(ri) * d;
        r[1] = Route.getFX(ri) * 100 + 50 + Route.getVXS(ri) * d;
        return r;
    }

    // 列車 ti に乗っている組
    public static int[] getTakeTrainList(int ti)
    {
        int n;
        int[] r = new int[0];
        for (n = 0; n < size(); n++)
        {
            if (getTrain(n) == ti) r = TUJLib.arrayadd(r, n);
        }
        return r;
    }

    // 列車 ti が止まっている駅で、次の駅へ行く列車を待っていた組を乗せる
    // 返り値: [0] 乗った人数 [1] そのうち住宅から出て最初に乗った人数 [2] 事業所から出て最初に乗った人数
    public static int[] takeTrain(int ti)
    {
        int[] r = new int[3];
        int n, si, a, k;
        // si is the station the train's current form entry points to. Only groups waiting there
        // are considered.
        si = Form.m_st[Train.m_NF[ti]];
        for (n = 0; n < size(); n++)
        {
            if (isValid(n) == 0 || isTrainLeg(n) == 0 || m_sdwMS[n] < 0) continue;
            if (getStation(n, m_sbTRI[n]) != si) continue;
            // The group boards only if the train will reach the next station in its list.
            if (Train.searchArrive(ti, si, getStation(n, m_sbTRI[n] + 1)) == 0) continue;
            // addPassenger returns how many it took. Zero skips the group.
            a = Train.addPassenger(ti, m_swNP[n]);
            if (a <= 0) continue;
            if (a < m_swNP[n])
            {
                // 乗れなかった人は待ち続ける
                k = add(m_swDI[n], m_sdwMS[n], m_swNP[n] - a);
                // The unseated rest becomes a new group with the same wait start and indices. If
                // no slot is free, the seats are given back and the whole group keeps waiting.
                if (k < 0)
                {
                    Train.m_iPassenger[ti] -= a;
                    continue;
                }
                m_sbDTI[k] = m_sbDTI[n];
                m_sbTRI[k] = m_sbTRI[n];
                m_swNP[n] = (short)a;
            }
            m_sdwMS[n] = -1 - ti;
            r[0] += a;
            // m_sbTRI 0 means boarding at the first station of the leg. The start type decides
            // whether these count as leaving from a house or from a workplace.
            if (m_sbTRI[n] == 0)
            {
                if (Map.isHouse(Destination.getTypeStart(m_swDI[n])) != 0) r[1] += a;
                else r[2] += a;
            }
        }
        return r;
    }

    // 列車を降りて駅の並びの次の駅に立つ。最後の駅なら次の乗り継ぎを歩き出し、でなければ待つ
    public static void getOff(int n, int tod)
    {
        m_sbTRI[n]++;
        // With no station after the new one, the train leg is over and the next transfer starts
        // walking at 0 ms. Otherwise the group waits for another train from now.
        if (getStation(n, m_sbTRI[n] + 1) < 0)
        {
            m_sbTRI[n] = 0;
            m_sbDTI[n]++;
            m_sdwMS[n] = 0;
        }
        else
        {
            m_sdwMS[n] = tod;
        }
    }

    // 線路から外れた列車 ti の乗客は消える
    public static void setNonPlacement(int ti)
    {
        int n;
        for (n = 0; n < size(); n++)
        {
            if (getTrain(n) == ti) remove(n);
        }
        Train.m_iPassenger[ti] = 0;
    }

    // 駅 si が無くなった: そこを通る行き先の人と、その行き先を消す
    public static void remove_Station(int si)
    {
        int n, di, ti, k;
        for (di = 0; di < Destination.size(); di++)
        {
            if (Destination.isTrain(di) == 0) continue;
            // Only transfer 1 of a train destination is searched for the station. getRI on an
            // invalid transfer returns -1, which ends the search at once.
            ti = Destination.getTI(di, 1);
            for (k = 0; Transfer.getRI(ti, k) >= 0; k++)
            {
                if ((Transfer.getRI(ti, k) & 16383) == si) break;
            }
            // A -1 here means the loop ran off the list without finding si.
            if (Transfer.getRI(ti, k) < 0) continue;
            for (n = 0; n < size(); n++)
            {
                if (isValid(n) == 0 || m_swDI[n] != di) continue;
                // Riders are taken off their train's passenger count before the group is freed.
                if (getTrain(n) >= 0) Train.m_iPassenger[getTrain(n)] -= m_swNP[n];
                remove(n);
            }
            Destination.del(di);
            Block.eraseDestination(di);
        }
    }

    public static byte isUseDestination(int di)
    {
        int n;
        for (n = 0; n < size(); n++)
        {
            if (isValid(n) != 0 && m_swDI[n] == di) return 1;
        }
        return 0;
    }
}
