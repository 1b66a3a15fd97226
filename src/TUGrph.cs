// 描画の補助。m_g は paint 中は画面、それ以外は画面外の面
class TUGrph
{
    public Graphics m_g = new Graphics(1, 1);

    public void setColor(int c)
    {
        m_g.setColor(c);
    }

    public void setFont(DJFont f)
    {
        m_g.setFont(f.m_font);
    }

    // 幅 w の線
    public void drawLineD(int x1, int y1, int x2, int y2, int w)
    {
        int l = TUJLib.getLength(y1, x1, y2, x2);
        if (l == 0 || w <= 1)
        {
            m_g.drawLine(x1, y1, x2, y2);
            return;
        }
        int dy = (x2 - x1) * w / l / 2;
        int dx = -(y2 - y1) * w / l / 2;
        int[] xs = { x1 + dx, x2 + dx, x2 - dx, x1 - dx };
        int[] ys = { y1 + dy, y2 + dy, y2 - dy, y1 - dy };
        m_g.fillPolygon(xs, ys, 4);
    }
}
