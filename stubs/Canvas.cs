// Stand-in for the DoJa UI (com.nttdocomo.ui): Canvas, Graphics and Font, drawn with
// System.Drawing. A Canvas works with no window (its graphics go to an offscreen bitmap);
// the host window (javax.microedition.lcdui.Display) forwards keys, mouse, size and a timer to it.
using System.Drawing;

namespace com.nttdocomo.ui
{
    public class Canvas
    {
        public int m_iWidth = 640;
        public int m_iHeight = 480;
        public int m_iKeyState;         // キー押下中
        public int m_iKeyLatch;         // 次の読み取りまで残す押下
        public System.Windows.Forms.Control m_ctl;

        public int getWidth() { return m_iWidth; }
        public int getHeight() { return m_iHeight; }

        public void setSize(int w, int h) { m_iWidth = w; m_iHeight = h; }

        public void repaint()
        {
            if (m_ctl != null) m_ctl.Invalidate();
        }

        // 押されたキーは読まれるまで残す(タイマーの合間の短い押下も拾う)
        public int getKeypadState()
        {
            // DoJa's getKeypadState reports only the keys held at the call. Here a press that has
            // already been released also shows up once before the latch clears.
            int s = m_iKeyState | m_iKeyLatch;
            m_iKeyLatch = 0;
            return s;
        }

        public void setKey(int bits, bool down)
        {
            if (down) { m_iKeyState |= bits; m_iKeyLatch |= bits; }
            else m_iKeyState &= ~bits;
        }

        public virtual void paint(Graphics g) { }

        public virtual void processEvent(int type, int param) { }

        public virtual unsafe void processIMEEvent(sbyte* s) { }

        // DoJa の imeOn: ホストの文字入力を開く (dm 1 は伏せ字)。確定した文字は processIMEEvent へ。窓が無ければ何もしない
        public void imeOn(J2ME_DotNet.J_String s, int dm)
        {
            if (m_ctl is javax.microedition.lcdui.Display) ((javax.microedition.lcdui.Display)m_ctl).imeOn(s, dm);
        }
    }

    public class Font
    {
        public System.Drawing.Font m_font;
        public int m_iHeight;

        public Font(int h)
        {
            m_iHeight = h;
            m_font = new System.Drawing.Font(FontFamily.GenericSansSerif, h * 3 / 4 > 1 ? h * 3 / 4 : 1, GraphicsUnit.Pixel);
        }

        public int getHeight() { return m_iHeight; }
    }

    public class Graphics
    {
        public Bitmap m_bmp;
        public System.Drawing.Graphics m_g;
        public Color m_clr = Color.Black;
        public Font m_font = new Font(12);

        public Graphics(int w, int h)
        {
            m_bmp = new Bitmap(w > 0 ? w : 1, h > 0 ? h : 1);
            m_g = System.Drawing.Graphics.FromImage(m_bmp);
        }

        public void setColor(int c) { m_clr = Color.FromArgb(255, (c >> 16) & 255, (c >> 8) & 255, c & 255); }

        public void setFont(Font f) { m_font = f; }

        public void drawLine(int x1, int y1, int x2, int y2)
        {
            using (var p = new Pen(m_clr)) m_g.DrawLine(p, x1, y1, x2, y2);
        }

        public void drawRect(int x, int y, int w, int h)
        {
            using (var p = new Pen(m_clr)) m_g.DrawRectangle(p, x, y, w, h);
        }

        public void fillRect(int x, int y, int w, int h)
        {
            using (var b = new SolidBrush(m_clr)) m_g.FillRectangle(b, x, y, w, h);
        }

        public void fillPolygon(int[] xs, int[] ys, int n)
        {
            var pt = new Point[n];
            for (int i = 0; i < n; i++) pt[i] = new Point(xs[i], ys[i]);
            using (var b = new SolidBrush(m_clr)) m_g.FillPolygon(b, pt);
        }

        // y は文字の上端
        public void drawString(string s, int x, int y)
        {
            // DoJa treats y as the text baseline. GDI+ DrawString puts the top of the layout box
            // at y instead.
            using (var b = new SolidBrush(m_clr)) m_g.DrawString(s, m_font.m_font, b, x, y, StringFormat.GenericTypographic);
        }
    }
}
