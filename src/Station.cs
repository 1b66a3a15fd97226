// 駅: 位置、名前、乗降の数
class Station
{
    public static int m_max = 0;
    public static short[] m_y = null;       // 駅のメッシュ、-1 無効
    public static short[] m_x = null;
    public static int[] m_PDH = null;       // 住宅を建てる元になる乗客
    public static int[] m_PDO = null;       // 事業所を建てる元になる乗客
    public static int[] m_PLM = null;       // 先月の乗客
    public static int[] m_PTM = null;       // 今月の乗客
    public static sbyte[] m_sName = null;   // 名前 16 バイトずつ (Shift_JIS, 0 終わり)

    public static void resize(int n)
    {
        // m_y doubles as the free flag, so only it is padded with -1; the name buffer grows by 16
        // bytes per station.
        m_y = TUJLib.arrayresize(m_y, n, (short)-1);
        m_x = TUJLib.arrayresize(m_x, n);
        m_PDH = TUJLib.arrayresize(m_PDH, n);
        m_PDO = TUJLib.arrayresize(m_PDO, n);
        m_PLM = TUJLib.arrayresize(m_PLM, n);
        m_PTM = TUJLib.arrayresize(m_PTM, n);
        m_sName = TUJLib.arrayresize(m_sName, n * 16);
    }

    public static int size() { return m_y.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_y[n] >= 0) ? (byte)1 : (byte)0;
    }

    // 新しい駅。m_max 個あれば -1
    public static int add(int my, int mx, byte yard)
    {
        int i, n, si;
        sbyte[] a = null;
        n = 0;
        si = -1;
        // One pass counts live stations and remembers the lowest free slot; the limit applies to
        // the live count, and a full table returns -1 before anything changes.
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) != 0) n++;
            else if (si < 0) si = i;
        }
        if (n >= m_max)
        {
            return -1;
        }
        if (si < 0)
        {
            si = size();
            resize(si + 1);
        }
        m_y[si] = (short)my;
        m_x[si] = (short)mx;
        m_PDH[si] = 0;
        m_PDO[si] = 0;
        m_PLM[si] = 0;
        m_PTM[si] = 0;
        // The default name is the yard or station word followed by the 1-based slot number, so
        // slot 0 gets number 1.
        a = new J_String((yard != 0 ? "車庫" : "駅") + (si + 1)).getBytes();
        for (i = 0; i < 16; i++)
        {
            // Bytes beyond 16 are dropped and shorter names are padded with 0; a name of exactly
            // 16 bytes has no terminator, which getName handles by stopping at 16.
            m_sName[si * 16 + i] = i < a.Length ? a[i] : (sbyte)0;
        }
        return si;
    }

    // 駅舎を建てて番号を返す。si < 0 なら新しい駅
    public static int addStBuild(byte yard, int my, int mx, int si, int ym)
    {
        int sb;
        // With no station given, a new one is made at the building's own mesh; the only failure is
        // the station limit, and then no building is made.
        if (si < 0)
        {
            si = add(my, mx, yard);
            if (si < 0)
            {
                return -1;
            }
        }
        // The building slot is chosen as in Road.add: the first free slot, or one more slot at the
        // end.
        for (sb = 0; sb < StBuild.size(); sb++)
        {
            if (StBuild.isValid(sb) == 0) break;
        }
        if (sb == StBuild.size())
        {
            StBuild.resize(sb + 1);
        }
        StBuild.m_st[sb] = (short)si;
        StBuild.m_my[sb] = (short)my;
        StBuild.m_mx[sb] = (short)mx;
        StBuild.m_gym[sb] = (short)ym;
        return sb;
    }

    // 駅舎を壊してその番号を返す (無ければ -1)。駅舎もホームも無くなった駅は無効に
    public static int removeStBuild(int my, int mx)
    {
        int sb, si;
        sb = searchStBuild(my, mx);
        if (sb < 0)
        {
            return -1;
        }
        si = StBuild.m_st[sb];
        // The building is marked free before isUsed runs, so it no longer counts toward its own
        // station; in the other order the station could not be freed here.
        StBuild.m_st[sb] = -1;
        if (isUsed(si) == 0)
        {
            m_y[si] = -1;
        }
        return sb;
    }

    static int searchStBuild(int my, int mx)
    {
        int i;
        for (i = 0; i < StBuild.size(); i++)
        {
            if (StBuild.isValid(i) != 0 && StBuild.m_my[i] == my && StBuild.m_mx[i] == mx) return i;
        }
        return -1;
    }

    // 駅舎かホームがある駅
    public static byte isUsed(int si)
    {
        int i;
        for (i = 0; i < StBuild.size(); i++)
        {
            // Free building slots hold -1, so for a station number of 0 or more they cannot match
            // and need no isValid check.
            if (StBuild.m_st[i] == si) return 1;
        }
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) != 0 && Form.m_st[FoBuild.m_fo[i]] == si) return 1;
        }
        return 0;
    }

    // そのメッシュの駅舎かホームの駅、無ければ -1
    public static int searchStIndex_myx(int my, int mx)
    {
        int i;
        // A building at the exact mesh wins over platforms; otherwise the first valid platform
        // whose rail from (fy, fx) to (ty, tx) passes through the mesh gives the station.
        i = searchStBuild(my, mx);
        if (i >= 0)
        {
            return StBuild.m_st[i];
        }
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0) continue;
            // searchIndex2 returns -2 when the pair is absent, so an index of 0 or more is a hit.
            if (TUJLib.searchIndex2(Sub.getUseMeshRail(FoBuild.m_fy[i], FoBuild.m_fx[i], FoBuild.m_ty[i], FoBuild.m_tx[i]), my, mx) >= 0)
            {
                return Form.m_st[FoBuild.m_fo[i]];
            }
        }
        return -1;
    }

    // (my, mx) から r メッシュ (縦+横) 以内の駅を近い順に。車庫は除く
    public static int[] getStList(int my, int mx, int r)
    {
        int[] a = new int[0];
        int[] d = new int[0];
        int si, l, i;
        for (si = 0; si < size(); si++)
        {
            if (isValid(si) == 0 || isYard(si) != 0) continue;
            l = TUJLib.abs(m_y[si] - my) + TUJLib.abs(m_x[si] - mx);
            if (l > r) continue;
            a = TUJLib.arrayadd(a, si);
            d = TUJLib.arrayadd(d, l);
            // Insertion step: the new entry moves left only past strictly larger distances, so
            // ties keep ascending station order. Example: distances 3, 1, 3 for stations 0, 1, 2
            // give the list 1, 0, 2.
            for (i = a.Length - 1; i > 0 && d[i - 1] > l; i--)
            {
                a[i] = a[i - 1];
                d[i] = d[i - 1];
                a[i - 1] = si;
                d[i - 1] = l;
            }
        }
        return a;
    }

    public static J_String getName(int si)
    {
        int l;
        for (l = 0; l < 16 && m_sName[si * 16 + l] != 0; l++) ;
        return new J_String(m_sName, si * 16, l);
    }

    // 駅舎もホームも無く、留置線だけの駅
    public static byte isYard(int si)
    {
        int i;
        for (i = 0; i < StBuild.size(); i++)
        {
            if (StBuild.m_st[i] == si) return 0;
        }
        for (i = 0; i < FoBuild.size(); i++)
        {
            // Only platforms with m_typ 0 make a station a non-yard; a station with just other
            // platform types counts as a yard.
            if (FoBuild.m_typ[i] == 0 && Form.m_st[FoBuild.m_fo[i]] == si) return 0;
        }
        return 1;
    }
}
