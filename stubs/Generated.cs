// Stand-in for the Win32/CRT calls of the desktop port (Module1, HBITMAP__) and for its
// OpenGL renderer (Globals.wglMakeCurrent, g_hRC, and OpenGL, the type of MainCanvas.m_gl).
// Files are opened through .NET; the renderer draws nothing and keeps what one frame handed to it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Generated
{
    public struct HBITMAP__
    {
        public int unused;
    }

    // 描画器の代わり: 1 フレームに渡されたもの (視点と Primitive) を並べておくだけで何も描かない。
    // 置き方: Primitive の原点を F (y, x, z 実座標) に置き、その x 軸を T へ向け、x の 100 を |FT| に伸ばす
    // (y, z は伸ばさない)。
    public unsafe class OpenGL
    {
        public void* m_hDC;
        public int m_iMode;
        public int[] m_iaEye = new int[3];
        public List<Primitive> m_lPr = new List<Primitive>();

        // 新しいフレーム: mode (m_sba[5] 2 TV, 3 QV, 4 3D)、視点 e と注視点 a (y, x, z)
        public void begin(int mode, int ey, int ex, int ez, int ay, int ax, int az)
        {
            m_iMode = mode;
            m_iaEye = new int[] { ey, ex, ez };
            m_lPr.Clear();
        }

        // null (面のない部分) は描くものがない
        public void render(Primitive pr, int fy, int fx, int fz, int ty, int tx, int tz)
        {
            if (pr == null) return;
            m_lPr.Add(pr);
        }
    }

    public static unsafe class Globals
    {
        public static void* g_hRC;

        public static int wglMakeCurrent(void* hdc, void* hrc) { return 1; }
    }

    public static unsafe class Module1
    {
        static readonly DateTime s_start = DateTime.Now;
        static readonly short[] s_swaKey = new short[256];
        static readonly List<FileStream> s_files = new List<FileStream>();

        public static uint timeGetTime() { return (uint)(DateTime.Now - s_start).TotalMilliseconds; }

        public static short GetKeyState(int vk) { return s_swaKey[vk & 255]; }

        public static void setKeyState(int vk, bool down) { s_swaKey[vk & 255] = (short)(down ? -128 : 0); }

        public static void* CreateFileA(sbyte* fn, uint access, uint share, void* sa, uint disp, uint flags, void* tmpl)
        {
            try
            {
                s_files.Add(new FileStream(new J_String(fn).ToString(), FileMode.Open, FileAccess.Read));
                return (void*)s_files.Count;
            }
            catch (Exception)
            {
                return (void*)-1;
            }
        }

        public static uint GetFileSize(void* h, uint* high)
        {
            long i = (long)h - 1;
            if (i < 0 || i >= s_files.Count || s_files[(int)i] == null) return 0xFFFFFFFF;
            return (uint)s_files[(int)i].Length;
        }

        public static int ReadFile(void* h, void* buf, uint n, uint* nRead, void* ov)
        {
            long i = (long)h - 1;
            if (i < 0 || i >= s_files.Count || s_files[(int)i] == null) return 0;
            byte[] b = new byte[n];
            int r = 0, k;
            while (r < n && (k = s_files[(int)i].Read(b, r, (int)n - r)) > 0) r += k;
            for (k = 0; k < r; k++) ((byte*)buf)[k] = b[k];
            if (nRead != null) *nRead = (uint)r;
            return 1;
        }

        public static int CloseHandle(void* h)
        {
            long i = (long)h - 1;
            if (i < 0 || i >= s_files.Count || s_files[(int)i] == null) return 0;
            s_files[(int)i].Close();
            s_files[(int)i] = null;
            return 1;
        }

        public static int atoi(sbyte* s)
        {
            int v = 0, sg = 1;
            while (*s == ' ' || *s == '\t') s++;
            if (*s == '-' || *s == '+') { if (*s == '-') sg = -1; s++; }
            while (*s >= '0' && *s <= '9') { v = v * 10 + (*s - '0'); s++; }
            return v * sg;
        }

        public static sbyte* strchr(sbyte* s, int c)
        {
            for (; ; s++)
            {
                if (*s == c) return s;
                if (*s == 0) return null;
            }
        }
    }
}
