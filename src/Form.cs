// 駅のホーム (のりば): 駅、位置、144 区分の停車ダイヤ m_DD
// 1 本の線路の上に続けて建てた FoBuild の集まり。両端 k = 0, 1 は、そこから列車が入ってくる向きの
// 線路 m_ari[n*2+k] (rb) と、その端から rb の終点までの長さ m_arp[n*2+k] (um) (列車の先頭と同じ表し方)
// m_DD (10 分ごと): (dd & 7) == 1 折り返し, 2 次の区分まで待つ, 3 5 分停車, 4 通過 (止まらない)
class Form
{
    public static short[] m_st = null;
    public static short[] m_ari = null;
    public static long[] m_arp = null;
    public static sbyte[] m_DD = null;

    public static void resize(int n)
    {
        // Each form has one station, two ends (two entries each in m_ari and m_arp), and 144
        // diagram slots.
        m_st = TUJLib.arrayresize(m_st, n, (short)-1);
        m_ari = TUJLib.arrayresize(m_ari, n * 2, (short)-1);
        m_arp = TUJLib.arrayresize(m_arp, n * 2);
        m_DD = TUJLib.arrayresize(m_DD, n * 144);
    }

    public static int size() { return m_st.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_st[n] >= 0) ? (byte)1 : (byte)0;
    }

    // 駅 si のホームを作り、ダイヤを全部 s にする
    public static int add(int si, int s)
    {
        int i;
        // The first invalid slot is reused before the arrays grow.
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                break;
        }
        if (i == size())
            resize(i + 1);
        m_st[i] = (short)si;
        // 144 slots of 10 minutes each cover 1440 minutes, one day; all of them start as s.
        for (int k = 0; k < 144; k++)
            m_DD[i * 144 + k] = (sbyte)s;
        return i;
    }

    public static int getDD(int form, int dia)
    {
        // The slot wraps around the day, e.g. dia 150 reads slot 6.
        return m_DD[form * 144 + dia % 144];
    }

    // 両端を建物から求め直す。建物が無くなったら無効に (駅舎もほかのホームも無い駅も)
    public static void renew(int n)
    {
        int ri = -1, si = m_st[n];
        long lo = 0, hi = 0;
        // lo becomes the smallest start and hi the largest end over all buildings of form n. ri is
        // taken from the last building seen, since one form sits on one rail.
        for (int i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0 || FoBuild.m_fo[i] != n)
                continue;
            if (ri < 0 || FoBuild.getPos_um(i, 0) < lo)
                lo = FoBuild.getPos_um(i, 0);
            if (ri < 0 || FoBuild.getPos_um(i, 1) > hi)
                hi = FoBuild.getPos_um(i, 1);
            ri = FoBuild.m_ri[i];
        }
        // A form with no buildings is marked free and its ends are cleared. Its station is freed
        // too when no other form or building uses it.
        if (ri < 0)
        {
            m_st[n] = -1;
            m_ari[n * 2] = m_ari[n * 2 + 1] = -1;
            if (si >= 0 && Station.isUsed(si) == 0)
                Station.m_y[si] = -1;
            return;
        }
        m_ari[n * 2] = (short)ri;
        // End 0 is measured back from the rail's end, e.g. a rail of length 1000 with lo 200 gives
        // 800. End 1 gets bit 16384 set on the rail number to mark the other direction; setTI_Rail
        // masks this bit off with 16383.
        m_arp[n * 2] = Rail.length_um(ri) - lo;
        m_ari[n * 2 + 1] = (short)(ri | 16384);
        m_arp[n * 2 + 1] = hi;
    }

    // 別の線路にある建物と、途切れた先の建物を別のホーム (同じ駅とダイヤ) にする
    public static void split(int n)
    {
        int i, ri = -1, m = -1;
        long lo = 0, hi, h;
        for (i = 0; i < FoBuild.size(); i++)
        {
            // The first valid building fixes ri. After that, only buildings on that rail count
            // toward lo.
            if (FoBuild.isValid(i) == 0 || FoBuild.m_fo[i] != n || (ri >= 0 && FoBuild.m_ri[i] != ri))
                continue;
            if (ri < 0 || FoBuild.getPos_um(i, 0) < lo)
                lo = FoBuild.getPos_um(i, 0);
            ri = FoBuild.m_ri[i];
        }
        hi = lo;
        // The end is pushed past each building that starts at or before hi, and the loop repeats
        // until nothing changes, because the buildings can appear in any order. E.g. [0,100],
        // [100,250], [400,500] stop at hi 250.
        do
        {
            h = hi;
            for (i = 0; i < FoBuild.size(); i++)
            {
                if (FoBuild.isValid(i) != 0 && FoBuild.m_fo[i] == n && FoBuild.m_ri[i] == ri
                    && FoBuild.getPos_um(i, 0) <= hi && FoBuild.getPos_um(i, 1) > hi)
                    hi = FoBuild.getPos_um(i, 1);
            }
        } while (h != hi);
        // Every building on another rail, or starting beyond the connected run, moves to one new
        // form m.
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0 || FoBuild.m_fo[i] != n || (FoBuild.m_ri[i] == ri && FoBuild.getPos_um(i, 0) <= hi))
                continue;
            if (m < 0)
            {
                // The new form copies n's diagram after being created with 0.
                m = add(m_st[n], 0);
                System.Array.Copy(m_DD, n * 144, m_DD, m * 144, 144);
            }
            FoBuild.m_fo[i] = (short)m;
        }
        // The recursive call on m separates any further rails or gaps into their own forms.
        renew(n);
        if (m >= 0)
            split(m);
    }

    // 実座標 (y, x) にあるホーム。無ければ null
    public static int[] searchIndex(int y, int x)
    {
        int[] f = FoBuild.getAll_RYX(y, x);
        int[] r = null;
        for (int i = 0; f != null && i < f.Length; i++)
            r = TUJLib.arrayadd(r, FoBuild.m_fo[f[i]]);
        // One form number is collected per building found at the point, and the list is passed
        // through TUJLib.eraseRepeatN.
        return r == null ? null : TUJLib.eraseRepeatN(r, 1);
    }

    // 線路 ri の上のホーム。無ければ -1
    public static int searchIndex_ri(int ri)
    {
        // Only the form of the first matching building is returned.
        for (int i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) != 0 && FoBuild.m_ri[i] == ri)
                return FoBuild.m_fo[i];
        }
        return -1;
    }
}
