// 駅のホーム (のりば): 駅、位置、144 区分の停車ダイヤ m_DD
class Form
{
    public static short[] m_st = null;
    public static short[] m_ari = null;
    public static long[] m_arp = null;
    public static sbyte[] m_DD = null;

    public static void resize(int n)
    {
        m_st = TUJLib.arrayresize(m_st, n, (short)-1);
        m_ari = TUJLib.arrayresize(m_ari, n * 2, (short)-1);
        m_arp = TUJLib.arrayresize(m_arp, n * 2);
        m_DD = TUJLib.arrayresize(m_DD, n * 144);
    }

    public static int size() { return m_st.Length; }

    public static int getDD(int form, int dia) { throw new System.NotImplementedException(); }
    public static int[] searchIndex(int y, int x) { throw new System.NotImplementedException(); }
    public static int searchIndex_ri(int ri) { throw new System.NotImplementedException(); }
}
