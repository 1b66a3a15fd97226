// 画面の大きさに合わせたフォント (1 小, 2 中, 3 大)
class DJFont
{
    public static int m_iScr;
    public Font m_font;

    public static DJFont getFont(int n)
    {
        DJFont f = new DJFont();
        // Height scales with the screen and the size step, e.g. m_iScr 480, n 2 gives 480*5/120 =
        // 20.
        int h = m_iScr * (n + 3) / 120;
        // Never smaller than 8.
        f.m_font = new Font(h > 8 ? h : 8);
        return f;
    }

    public int getHeight()
    {
        return m_font.getHeight();
    }
}
