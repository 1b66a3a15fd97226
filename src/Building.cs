// 地図上の住宅 (24..35) と事業所 (36..47)
class Building
{
    /// <summary>
    /// This holds the map type recorded when the building was added. -1 marks an unused slot, and
    /// resize fills new slots with -1.
    /// </summary>
    public static sbyte[] m_type = null;
    public static short[] m_my = null;
    public static short[] m_mx = null;
    public static int[] m_id = null;
    /// <summary>
    /// This round-robin position is kept across calls, so successive calls walk through every house
    /// in turn.
    /// </summary>
    static int m_iNH = 0;       // nextHouse の続き
    static int m_iNO = 0;       // nextOffice の続き

    public static void resize(int n)
    {
        m_type = TUJLib.arrayresize(m_type, n, (sbyte)-1);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_id = TUJLib.arrayresize(m_id, n);
    }

    public static int size() { return m_type.Length; }

    // 地図のその場所がもう別のものになっていれば無効
    public static byte isValid(int n)
    {
        if (n < 0 || n >= size() || m_type[n] < 0)
        {
            return 0;
        }
        // An entry stays valid only while the map tile at (m_my, m_mx) still has the recorded
        // type. A replaced tile invalidates the entry without touching these arrays.
        return Map.getTyp(m_my[n], m_mx[n]) == m_type[n] ? (byte)1 : (byte)0;
    }

    // 同じ場所の建物を建て替える。無ければ空き、それも無ければ増やす
    public static int add(int my, int mx, int t, int id)
    {
        int a;
        for (a = 0; a < size(); a++)
        {
            // The first pass matches any used slot at the same place, valid or not, so rebuilding
            // there reuses it.
            if (m_type[a] >= 0 && m_my[a] == my && m_mx[a] == mx) break;
        }
        if (a == size())
        {
            for (a = 0; a < size(); a++)
            {
                // The second pass takes the first invalid slot. If there is none, a equals size()
                // and add_main grows the arrays by one.
                if (isValid(a) == 0) break;
            }
        }
        add_main(my, mx, t, id, a);
        return a;
    }

    public static void add_main(int my, int mx, int t, int id, int a)
    {
        if (a >= size())
        {
            resize(a + 1);
        }
        m_type[a] = (sbyte)t;
        m_my[a] = (short)my;
        m_mx[a] = (short)mx;
        m_id[a] = id;
    }

    public static int searchIndex(int my, int mx)
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            if (m_my[i] == my && m_mx[i] == mx && isValid(i) != 0) return i;
        }
        return -1;
    }

    // 順番に次の住宅。無ければ -1
    public static int nextHouse()
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            // The position advances before the test, so the previous result is checked last. With
            // size 0 the loop never runs and the modulo is never reached.
            m_iNH = (m_iNH + 1) % size();
            if (isValid(m_iNH) != 0 && Map.isHouse(m_type[m_iNH]) != 0) return m_iNH;
        }
        return -1;
    }

    public static int nextOffice()
    {
        int i;
        for (i = 0; i < size(); i++)
        {
            m_iNO = (m_iNO + 1) % size();
            if (isValid(m_iNO) != 0 && Map.isOffice(m_type[m_iNO]) != 0) return m_iNO;
        }
        return -1;
    }
}
