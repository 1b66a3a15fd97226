// Stand-in for the host window (the phone's display, later the Win32 window): a Windows
// Forms window that shows what the Canvas paints and forwards keys (as DoJa keypad bits),
// the mouse (as Win32 messages), its size and a timer to the Canvas.
using System.Collections.Generic;
using System.Windows.Forms;

namespace javax.microedition.lcdui
{
    public class Display : System.Windows.Forms.Form
    {
        public const int KEY_PRESSED_EVENT = 0;
        public const int KEY_RELEASED_EVENT = 1;
        public const int TIMER_EXPIRED_EVENT = 7;
        public const int WM_SIZE = 0x0005;
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_RBUTTONDOWN = 0x0204;
        public const int WM_RBUTTONUP = 0x0205;
        public const int WM_MBUTTONDOWN = 0x0207;
        public const int WM_MOUSEWHEEL = 0x020A;

        Canvas m_canvas;
        Graphics m_gBuf;
        readonly Timer m_timer = new Timer();
        readonly Dictionary<Keys, int> m_keys = new Dictionary<Keys, int>();
        uint m_dwLast;

        public Display(Canvas c, string title)
        {
            m_canvas = c;
            c.m_ctl = this;
            Text = title;
            DoubleBuffered = true;
            ClientSize = new System.Drawing.Size(c.getWidth(), c.getHeight());
            m_dwLast = Module1.timeGetTime();
            m_timer.Interval = 20;
            m_timer.Tick += (s, e) => {
                uint now = Module1.timeGetTime();
                int ms = (int)(now - m_dwLast);
                m_dwLast = now;
                m_canvas.processEvent(TIMER_EXPIRED_EVENT, ms);
            };
            m_timer.Start();
        }

        public static void run(Canvas c, string title)
        {
            Application.Run(new Display(c, title));
        }

        static int toKeypad(Keys k, bool shift)
        {
            switch (k)
            {
                case Keys.Up: return 0x00020000;
                case Keys.Down: return 0x00080000;
                case Keys.Left: return 0x00010000;
                case Keys.Right: return 0x00040000;
                case Keys.Enter: case Keys.Space: return 0x00100000;
                case Keys.Escape: case Keys.F1: return 0x00200000;
                case Keys.F2: return 0x00400000;
                case Keys.Multiply: case Keys.Subtract: return 0x00000400;
                case Keys.Divide: case Keys.Add: return 0x00000800;
            }
            if (shift && k == Keys.D8) return 0x00000400;   // '*'
            if (shift && k == Keys.D3) return 0x00000800;   // '#'
            if (k >= Keys.D0 && k <= Keys.D9) return 1 << (k - Keys.D0);
            if (k >= Keys.NumPad0 && k <= Keys.NumPad9) return 1 << (k - Keys.NumPad0);
            return 0;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // 16 is the Win32 virtual-key code for Shift. Module1.GetKeyState sees Shift only as
            // last written here and in the mouse handlers, while Win32 GetKeyState follows the
            // thread's own key messages.
            Module1.setKeyState(16, e.Shift);
            int b = toKeypad(e.KeyCode, e.Shift);
            if (b != 0 && !m_keys.ContainsKey(e.KeyCode))
            {
                m_keys[e.KeyCode] = b;
                m_canvas.setKey(b, true);
                m_canvas.processEvent(KEY_PRESSED_EVENT, b);
            }
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Module1.setKeyState(16, e.Shift);
            int b;
            if (m_keys.TryGetValue(e.KeyCode, out b))
            {
                m_keys.Remove(e.KeyCode);
                m_canvas.setKey(b, false);
                m_canvas.processEvent(KEY_RELEASED_EVENT, b);
            }
        }

        protected override bool IsInputKey(Keys k) { return true; }

        // 文字入力 (Canvas.imeOn): 画面の下の入力欄。Enter で確定し Shift_JIS の 0 終わりで processIMEEvent へ、Esc でやめる。
        // 押したままのキーは放したことにする (放すのは入力欄が受ける)
        public void imeOn(J2ME_DotNet.J_String s, int dm)
        {
            foreach (int b in m_keys.Values) m_canvas.setKey(b, false);
            m_keys.Clear();
            TextBox tb = new TextBox();
            tb.Text = s.ToString();
            if (dm == 1) tb.PasswordChar = '*';
            tb.SetBounds(0, ClientSize.Height - 24, ClientSize.Width, 24);
            tb.KeyDown += (o, e) => {
                if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape) return;
                e.SuppressKeyPress = true;
                Controls.Remove(tb);
                Focus();
                if (e.KeyCode == Keys.Enter) ime(tb.Text);
            };
            Controls.Add(tb);
            tb.Focus();
        }

        unsafe void ime(string t)
        {
            byte[] b = System.Text.Encoding.GetEncoding(932).GetBytes(t + "\0");
            fixed (byte* p = b) m_canvas.processIMEEvent((sbyte*)p);
        }

        static int yx(MouseEventArgs e) { return (e.Y << 16) | (e.X & 0xffff); }

        protected override void OnMouseMove(MouseEventArgs e) { m_canvas.processEvent(WM_MOUSEMOVE, yx(e)); }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Module1.setKeyState(16, (ModifierKeys & Keys.Shift) != 0);
            if (e.Button == MouseButtons.Left) m_canvas.processEvent(WM_LBUTTONDOWN, yx(e));
            if (e.Button == MouseButtons.Right) m_canvas.processEvent(WM_RBUTTONDOWN, yx(e));
            if (e.Button == MouseButtons.Middle) m_canvas.processEvent(WM_MBUTTONDOWN, yx(e));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A Win32 window also gets WM_MBUTTONUP. This stub sends the Canvas no middle-button
            // release.
            if (e.Button == MouseButtons.Left) m_canvas.processEvent(WM_LBUTTONUP, yx(e));
            if (e.Button == MouseButtons.Right) m_canvas.processEvent(WM_RBUTTONUP, yx(e));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Module1.setKeyState(16, (ModifierKeys & Keys.Shift) != 0);
            // In Win32, WM_MOUSEWHEEL carries the delta in units of 120 in the high word of
            // wParam, with key flags in the low word. Here the param is whole notches with no
            // flags, so a delta under 120 from a fine-grained wheel becomes 0.
            m_canvas.processEvent(WM_MOUSEWHEEL, e.Delta / 120);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (m_canvas == null || ClientSize.Width <= 0 || ClientSize.Height <= 0) return;
            m_canvas.setSize(ClientSize.Width, ClientSize.Height);
            m_canvas.processEvent(WM_SIZE, (ClientSize.Height << 16) | ClientSize.Width);
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e) { }

        protected override void OnPaint(PaintEventArgs e)
        {
            int w = m_canvas.getWidth(), h = m_canvas.getHeight();
            if (m_gBuf == null || m_gBuf.m_bmp.Width != w || m_gBuf.m_bmp.Height != h) m_gBuf = new Graphics(w, h);
            m_canvas.paint(m_gBuf);
            e.Graphics.DrawImageUnscaled(m_gBuf.m_bmp, 0, 0);
        }
    }
}
