// ウィンドウ: 位置と文字列の並び。窓の文字列は TUW_Text に続けて並ぶ (m_iaT から m_iaN 個)
class TUWnd
{
    public const int CENTER = 0x4000;      // 横の置き場所: 中央
    public const int CLR = 0x003366;       // 窓の地の色
    public static int[] m_iaX = null;      // 左上 (画素、y は上から)
    public static int[] m_iaY = null;
    public static int[] m_iaW = null;      // 大きさ (画素)
    public static int[] m_iaH = null;
    public static int[] m_iaPY = null;     // 置き場所: 行 (負は下から -1, -2 ...)
    public static int[] m_iaPX = null;     // 半角桁 (負は右から -1, -2 ..., CENTER は中央)
    public static int[] m_iaFH = null;     // 並べた文字の高さ
    public static int[] m_iaT = null;      // 最初の文字列の番号
    public static int[] m_iaN = null;      // 文字列の数
    public static sbyte[] m_sbaPut = null; // 今の描画で出した

    public static int size() { return m_iaX.Length; }

    // 窓を作る。s の行 ("\n" で区切る) が文字列 0, 1, ... になる
    public static int add(int py, int px, string s)
    {
        int i, w = size();
        m_iaX = TUJLib.arrayadd(m_iaX, 0);
        m_iaY = TUJLib.arrayadd(m_iaY, 0);
        m_iaW = TUJLib.arrayadd(m_iaW, 0);
        m_iaH = TUJLib.arrayadd(m_iaH, 0);
        m_iaPY = TUJLib.arrayadd(m_iaPY, py);
        m_iaPX = TUJLib.arrayadd(m_iaPX, px);
        m_iaFH = TUJLib.arrayadd(m_iaFH, 0);
        // The new window's texts start at the current end of TUW_Text, so they must be appended
        // before any other window adds text.
        m_iaT = TUJLib.arrayadd(m_iaT, TUW_Text.size());
        m_iaN = TUJLib.arrayadd(m_iaN, 0);
        // Kept the same length as the other per-window arrays; the new entry starts at 0.
        m_sbaPut = TUJLib.arrayresize(m_sbaPut, w + 1);
        // TUWnd2.m_ia2Pos gets one entry per window as well.
        TUWnd2.m_ia2Pos = TUJLib.arrayadd(TUWnd2.m_ia2Pos, 0);
        // An empty s still gives one empty text, and a trailing "\n" adds one more.
        string[] sa = s.Split('\n');
        for (i = 0; i < sa.Length; i++)
        {
            addText(w, i, 0, sa[i]);
        }
        return w;
    }

    // 最後に作った窓 w に文字列を足す: r 行, c 半角桁。窓の中の番号を返す
    public static int addText(int w, int r, int c, string s)
    {
        TUW_Text.add(r, c, new J_String(s));
        m_iaN[w] = m_iaN[w] + 1;
        // Returns the index inside the window, not the global TUW_Text index.
        return m_iaN[w] - 1;
    }

    // 窓 w の i 番目の文字列の番号。なければ -1
    public static int getText(int w, int i)
    {
        // The setters below use the result directly as an array index, so they need an i that is
        // in range.
        if (i < 0 || i >= m_iaN[w])
        {
            return -1;
        }
        return m_iaT[w] + i;
    }

    public static void setString(int w, int i, J_String s)
    {
        TUW_Text.m_sa[getText(w, i)] = new J_String(s);
    }

    // 文字列を替え、窓の大きさを合わせる
    public static void setStringFit(int w, int i, J_String s)
    {
        setString(w, i, s);
        // Resizes using the text height stored for this window.
        TUWnd2._wm_size_main(w, m_iaFH[w]);
    }

    // 文字色 (| TUW_Text.FILL で枠を塗る)
    public static void setTextFC(int w, int i, int c)
    {
        TUW_Text.m_iaFC[getText(w, i)] = c;
    }

    // 文字列の横の位置 (窓の左からの画素)
    public static void setTextX(int w, int i, int x)
    {
        TUW_Text.m_iaX[getText(w, i)] = x;
    }

    public static void swapTextColor(int w, int i)
    {
        TUW_Text.swapColor(getText(w, i));
    }
}
