// ウィンドウの文字列: 文字と色。窓の中の置き場所は行と半角桁、描く位置は画素
class TUW_Text
{
    public const int FILL = 0x2000000;     // 文字色のこの bit: 枠をその色で塗り、文字は黒
    public static J_String[] m_sa = null;
    public static int[] m_iaR = null;      // 行
    public static int[] m_iaC = null;      // 半角桁
    public static int[] m_iaX = null;      // 窓の左上からの画素
    public static int[] m_iaY = null;
    public static int[] m_iaFC = null;     // 文字色
    public static int[] m_iaBC = null;     // 地の色

    public static void init()
    {
        // init must run before add or size, since both read m_sa; it also empties every array, so
        // indices restart at 0.
        m_sa = new J_String[0];
        m_iaR = new int[0];
        m_iaC = new int[0];
        m_iaX = new int[0];
        m_iaY = new int[0];
        m_iaFC = new int[0];
        m_iaBC = new int[0];
    }

    public static int size() { return m_sa.Length; }

    public static int add(int r, int c, J_String s)
    {
        // All seven arrays grow together, so index n names the same text in each; a new text
        // starts white on the window colour at pixel 0, 0.
        int n = size();
        J_String[] sa = new J_String[n + 1];
        System.Array.Copy(m_sa, sa, n);
        sa[n] = s;
        m_sa = sa;
        m_iaR = TUJLib.arrayadd(m_iaR, r);
        m_iaC = TUJLib.arrayadd(m_iaC, c);
        m_iaX = TUJLib.arrayadd(m_iaX, 0);
        m_iaY = TUJLib.arrayadd(m_iaY, 0);
        m_iaFC = TUJLib.arrayadd(m_iaFC, 0xffffff);
        m_iaBC = TUJLib.arrayadd(m_iaBC, TUWnd.CLR);
        return n;
    }

    // 半角で数えた長さ
    public static int length(int t) { return m_sa[t].length(); }

    // 文字色と地の色を入れ替える (選択中の行の反転)
    public static void swapColor(int t)
    {
        // Calling it twice restores the original colours.
        int c = m_iaFC[t];
        m_iaFC[t] = m_iaBC[t];
        m_iaBC[t] = c;
    }
}
