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
        // Zero length or a width of 1 or less falls back to a plain line, which also keeps the
        // divisions by l below from seeing zero.
        int l = TUJLib.getLength(y1, x1, y2, x2);
        if (l == 0 || w <= 1)
        {
            m_g.drawLine(x1, y1, x2, y2);
            return;
        }
        // 幅の向き (dy, dx) を長さ w に丸め、線の両側に半分ずつ
        int dy = ((x2 - x1) * w * 2 / l + TUJLib.getSign(x2 - x1)) / 2;
        int dx = ((y1 - y2) * w * 2 / l + TUJLib.getSign(y1 - y2)) / 2;
        // Example: (0, 0) to (10, 0) with w 4 gives dy 4, dx 0 and a rectangle from y 2 to y -2,
        // centred on the line.
        int[] xs = { x1 + dx / 2, x2 + dx / 2, x2 + dx / 2 - dx, x1 + dx / 2 - dx };
        int[] ys = { y1 + dy / 2, y2 + dy / 2, y2 + dy / 2 - dy, y1 + dy / 2 - dy };
        m_g.fillPolygon(xs, ys, 4);
    }
}
