// ウィンドウの選択位置、表示、大きさの計算
// 文字の高さ fh のとき: 文字列は窓の左上から (fh/6 + 行 * fh*13/12, fh/6 + 半角桁 * fh/2)
class TUWnd2
{
    /// <summary>
    /// Indexed by window number. Holds the highlighted entry as an offset from 0 to m_iaN-1 into
    /// that window's run of texts, which starts at TUW_Text index m_iaT[wnd].
    /// </summary>
    public static int[] m_ia2Pos = null;   // 窓の選択中の行 (文字列の番号)
    public static TUGrph m_tug = null;     // 描く先
    public static int m_iScrH, m_iScrW;    // 画面の大きさ

    public static void init()
    {
        TUWnd.m_iaX = new int[0];
        TUWnd.m_iaY = new int[0];
        TUWnd.m_iaW = new int[0];
        TUWnd.m_iaH = new int[0];
        TUWnd.m_iaPY = new int[0];
        TUWnd.m_iaPX = new int[0];
        TUWnd.m_iaFH = new int[0];
        TUWnd.m_iaT = new int[0];
        TUWnd.m_iaN = new int[0];
        TUWnd.m_sbaPut = new sbyte[0];
        m_ia2Pos = new int[0];
        TUW_Text.init();
    }

    // 画面の大きさ h, w と文字の高さ fs で全部の窓を並べ直す
    public static void _wm_size(int h, int w, int fs)
    {
        // These are stored before the loop because _wm_size_main reads them to place windows that
        // are anchored to the bottom or right edge, or centered.
        m_iScrH = h;
        m_iScrW = w;
        for (int i = 0; i < TUWnd.size(); i++)
        {
            setTextFont(i, fs);
            _wm_size_main(i, fs);
        }
    }

    // 窓の大きさを文字列から、位置を置き場所から決める
    public static void _wm_size_main(int wnd, int fh)
    {
        // r ends as the number of rows used (highest row + 1) and c as the rightmost end column in
        // half-width cells. A window with no texts gets only its margins.
        int i, t, r = 0, c = 0;
        for (i = 0; i < TUWnd.m_iaN[wnd]; i++)
        {
            t = TUWnd.m_iaT[wnd] + i;
            if (TUW_Text.m_iaR[t] + 1 > r) { r = TUW_Text.m_iaR[t] + 1; }
            if (TUW_Text.m_iaC[t] + TUW_Text.length(t) > c) { c = TUW_Text.m_iaC[t] + TUW_Text.length(t); }
        }
        int py = TUWnd.m_iaPY[wnd];
        int px = TUWnd.m_iaPX[wnd];
        // With fh = 12, c = 10 and r = 3, the width is 60 + 4 = 64 and the height is 39 + 3 = 42.
        // This leaves the fh/6 inset that setTextFont gives texts at the top and left.
        TUWnd.m_iaW[wnd] = c * fh / 2 + fh / 3;
        TUWnd.m_iaH[wnd] = r * fh * 13 / 12 + fh / 4;
        // A non-negative py counts steps of fh*4/3 down from the top. A negative py counts up from
        // the bottom, and -1 puts the bottom edge on the screen edge. With screen height 480, fh =
        // 12, height 42 and py = -2, the top is 480 - 42 - 16 = 422.
        if (py >= 0) { TUWnd.m_iaY[wnd] = py * fh * 4 / 3;
        } else { TUWnd.m_iaY[wnd] = m_iScrH - TUWnd.m_iaH[wnd] + (py + 1) * fh * 4 / 3; }
        // CENTER is tested before the sign. Otherwise px counts half-width cells of fh/2, and a
        // negative px anchors the right edge the way a negative py anchors the bottom.
        if (px == TUWnd.CENTER) { TUWnd.m_iaX[wnd] = (m_iScrW - TUWnd.m_iaW[wnd]) / 2;
        } else if (px >= 0) { TUWnd.m_iaX[wnd] = px * fh / 2;
        } else { TUWnd.m_iaX[wnd] = m_iScrW - TUWnd.m_iaW[wnd] + (px + 1) * fh / 2; }
    }

    // 文字列の位置を文字の高さ fh に合わせる
    public static void setTextFont(int wnd, int fh)
    {
        TUWnd.m_iaFH[wnd] = fh;
        for (int i = 0; i < TUWnd.m_iaN[wnd]; i++)
        {
            int t = TUWnd.m_iaT[wnd] + i;
            TUW_Text.m_iaX[t] = fh / 6 + TUW_Text.m_iaC[t] * fh / 2;
            TUW_Text.m_iaY[t] = fh / 6 + TUW_Text.m_iaR[t] * fh * 13 / 12;
        }
    }

    // 選択を一つ下へ (最後からは最初へ)
    public static void cmdDown(int wnd)
    {
        // The entry at the old index goes to swapTextColor before the index moves, and the new one
        // after. cmdUp and cmdSet use the same pairing.
        TUWnd.swapTextColor(wnd, m_ia2Pos[wnd]);
        m_ia2Pos[wnd] = (m_ia2Pos[wnd] + 1) % TUWnd.m_iaN[wnd];
        TUWnd.swapTextColor(wnd, m_ia2Pos[wnd]);
    }

    public static void cmdUp(int wnd)
    {
        TUWnd.swapTextColor(wnd, m_ia2Pos[wnd]);
        // Adding m_iaN before subtracting keeps the left operand non-negative, so % cannot yield
        // -1. With 4 entries, 0 goes to 3, and cmdDown takes 3 to 0.
        m_ia2Pos[wnd] = (m_ia2Pos[wnd] + TUWnd.m_iaN[wnd] - 1) % TUWnd.m_iaN[wnd];
        TUWnd.swapTextColor(wnd, m_ia2Pos[wnd]);
    }

    // マウスの下の文字列を選ぶ。選択が動いたら 1
    public static byte cmdSet(int wnd, int y, int x)
    {
        int i = searchTextIndex(wnd, y, x);
        // A miss, or a hit on the entry that is already selected, changes no colors and returns 0.
        if (i < 0 || i == m_ia2Pos[wnd])
        {
            return 0;
        }
        TUWnd.swapTextColor(wnd, m_ia2Pos[wnd]);
        m_ia2Pos[wnd] = i;
        TUWnd.swapTextColor(wnd, i);
        return 1;
    }

    // 選ぶ窓を始める: 最初の行を反転
    public static void startCmd(int wnd)
    {
        m_ia2Pos[wnd] = 0;
        TUWnd.swapTextColor(wnd, 0);
    }

    // 選ぶ窓を終える: 反転を戻す
    public static void endCmd(int wnd)
    {
        TUWnd.swapTextColor(wnd, m_ia2Pos[wnd]);
    }

    // 窓を描く (字体は描く先の今のもの)
    public static void put(int wnd)
    {
        int i, t, fc, tx, ty, tw;
        int x = TUWnd.m_iaX[wnd];
        int y = TUWnd.m_iaY[wnd];
        int fh = TUWnd.m_iaFH[wnd];
        Graphics g = m_tug.m_g;
        m_tug.setColor(TUWnd.CLR);
        // drawRect is given width and height minus one so the white frame lies inside the filled
        // area.
        g.fillRect(x, y, TUWnd.m_iaW[wnd], TUWnd.m_iaH[wnd]);
        m_tug.setColor(0xffffff);
        g.drawRect(x, y, TUWnd.m_iaW[wnd] - 1, TUWnd.m_iaH[wnd] - 1);
        for (i = 0; i < TUWnd.m_iaN[wnd]; i++)
        {
            t = TUWnd.m_iaT[wnd] + i;
            tx = x + TUW_Text.m_iaX[t];
            ty = y + TUW_Text.m_iaY[t];
            tw = TUW_Text.length(t) * fh / 2;
            fc = TUW_Text.m_iaFC[t];
            // With the FILL flag, the low 24 bits of the text color become its background and the
            // text is drawn black. Otherwise a background is painted only when it differs from the
            // window color that is already filled.
            if ((fc & TUW_Text.FILL) != 0)
            {
                m_tug.setColor(fc & 0xffffff);
                g.fillRect(tx, ty, tw, fh);
                fc = 0x000000;
            }
            else if (TUW_Text.m_iaBC[t] != TUWnd.CLR)
            {
                m_tug.setColor(TUW_Text.m_iaBC[t]);
                g.fillRect(tx, ty, tw, fh);
            }
            m_tug.setColor(fc);
            g.drawString(TUW_Text.m_sa[t].ToString(), tx, ty);
        }
        // The mark lets searchWnd consider only windows drawn since the last clearPut.
        TUWnd.m_sbaPut[wnd] = 1;
    }

    // 描画の始めに: 出した窓の印を消す
    public static void clearPut()
    {
        for (int i = 0; i < TUWnd.size(); i++)
        {
            TUWnd.m_sbaPut[i] = 0;
        }
    }

    // 点 (y, x) にある文字列の窓の中の番号。なければ -1
    public static int searchTextIndex(int wnd, int y, int x)
    {
        int fh = TUWnd.m_iaFH[wnd];
        for (int i = 0; i < TUWnd.m_iaN[wnd]; i++)
        {
            int t = TUWnd.m_iaT[wnd] + i;
            int tx = TUWnd.m_iaX[wnd] + TUW_Text.m_iaX[t];
            int ty = TUWnd.m_iaY[wnd] + TUW_Text.m_iaY[t];
            // The hit height fh*13/12 equals the row pitch, so rows laid out by setTextFont leave
            // no gap between them. The width matches the one put draws, and the first text in
            // window order that contains the point wins.
            if (tx <= x && x < tx + TUW_Text.length(t) * fh / 2 && ty <= y && y < ty + fh * 13 / 12)
            {
                return i;
            }
        }
        return -1;
    }

    // 点 (y, x) にある、今の描画で出した窓。なければ -1
    public static int searchWnd(int y, int x)
    {
        // The scan runs from the highest index down, so where marked windows overlap, the
        // highest-numbered one is returned.
        for (int i = TUWnd.size() - 1; i >= 0; i--)
        {
            if (TUWnd.m_sbaPut[i] != 0 && TUWnd.m_iaX[i] <= x && x < TUWnd.m_iaX[i] + TUWnd.m_iaW[i]
                && TUWnd.m_iaY[i] <= y && y < TUWnd.m_iaY[i] + TUWnd.m_iaH[i])
            {
                return i;
            }
        }
        return -1;
    }
}
