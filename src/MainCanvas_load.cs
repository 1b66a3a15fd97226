// 起動ファイル (CSV, DXF, XML) の読み込み
partial class MainCanvas : Canvas
{
    // ホストのファイルを開くダイアログ。選んだパスを fn に (Shift_JIS, 0 終わり, len バイトまで)
    //  filter は Win32 の形 ("説明\0*.csv\0 ... \0\0")
    public static unsafe int openFile(sbyte* fn, sbyte* filter, int len, int a, int b)
    {
        System.Windows.Forms.OpenFileDialog d = new System.Windows.Forms.OpenFileDialog();
        string s = "";
        // The zero-separated pieces are joined with '|', the form the .NET dialog expects; for
        // example, "CSV\0*.csv\0\0" becomes "CSV|*.csv". The empty piece at the double zero ends
        // the loop.
        while (*filter != 0) {
            J_String f = new J_String(filter);
            s = s + (s.Length == 0 ? "" : "|") + f.ToString();
            filter = filter + f.length() + 1;
        }
        d.Filter = s;
        // Cancel returns 0 and leaves fn untouched.
        if (d.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
            d.Dispose();
            return 0;
        }
        sbyte[] sb = new J_String(d.FileName).getBytes();
        d.Dispose();
        int i;
        // At most len - 1 bytes are copied so the terminator fits, and a longer path is cut short.
        for (i = 0; i < sb.Length && i < len - 1; i++) {
            fn[i] = sb[i];
        }
        fn[i] = 0;
        return 1;
    }

    // ファイルを全部読む (0 終わり)
    public unsafe sbyte[] readFile(sbyte* fn)
    {
        uint size = getFileSize(fn);
        // The one spare byte stays 0 in the new array and ends the text for the parsers.
        sbyte[] sb = new sbyte[size + 1];
        uint n = 0;
        // GENERIC_READ, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL
        void* h = Module1.CreateFileA(fn, 0x80000000u, 0u, null, 3u, 0x80u, null);
        fixed (sbyte* p = sb) {
            Module1.ReadFile(h, p, size, &n, null);
        }
        Module1.CloseHandle(h);
        return sb;
    }

    // 行に分ける: 改行 (CR, LF) を 0 にして各行の先頭の位置を返す
    public int[] toLines(sbyte[] sb)
    {
        int[] ia = new int[0];
        byte bNL = 1;
        for (int i = 0; i < sb.Length; i++) {
            if (bNL != 0) {
                ia = TUJLib.arrayadd(ia, i);
            }
            // The LF test runs before the byte is overwritten with 0. With CRLF, the CR ends the
            // string and the LF starts nothing. A final LF before the spare terminator gives one
            // empty last line; for example, "A\r\nB\n" gives line starts 0, 3 and 5.
            bNL = (byte)(sb[i] == '\n' ? 1 : 0);
            if (sb[i] == '\r' || sb[i] == '\n') {
                sb[i] = 0;
            }
        }
        return ia;
    }

    // 地形: <row>z0,z1,...</row> が格子点の 1 行 (gy = 0, 1, ...)、z は gx = 0, 1, ... の高さ
    public unsafe void loadTopogr(sbyte* fn, int f)
    {
        sbyte[] sb = readFile(fn);
        int i, j, gy = 0;
        int[] a;
        fixed (sbyte* p = sb) {
            // The condition i + 5 < length keeps the five-byte tag test inside the buffer.
            for (i = 0; i + 5 < sb.Length; i++) {
                if (p[i] != '<' || p[i + 1] != 'r' || p[i + 2] != 'o' || p[i + 3] != 'w' || p[i + 4] != '>') {
                    continue;
                }
                j = i + 5;
                // The values end at the '<' of the closing tag or at the terminator. That byte is
                // set to 0 so CSVtoArray stops there.
                while (p[j] != '<' && p[j] != 0) {
                    j++;
                }
                p[j] = 0;
                a = CSVtoArray(p + i + 5);
                for (j = 0; a != null && j < a.Length; j++) {
                    Map.setSLv(gy, j, (short)a[j]);
                }
                // The row counter moves on even when a row gives no values.
                gy++;
            }
        }
    }

    // 線路: ASCII DXF の LINE (10/20/30 始点 x/y/z, 11/21/31 終点)
    public unsafe void loadRail(sbyte* fn)
    {
        sbyte[] sb = readFile(fn);
        int[] ia = toLines(sb);
        int[] c = new int[6];     // fz, fy, fx, tz, ty, tx
        byte bLine = 0;
        int i, g;
        sbyte* v;
        fixed (sbyte* p = sb) {
            // DXF alternates a group code line with a value line, so lines are read in pairs.
            for (i = 0; i + 1 < ia.Length; i += 2) {
                g = Module1.atoi(p + ia[i]);
                v = p + ia[i + 1];
                if (g == 0) {
                    // Group 0 begins the next entity, so a pending LINE is complete at that point
                    // and is added with type 11. A LINE is added only once a later group 0 follows
                    // it.
                    if (bLine != 0) {
                        addRail(11, c[0], c[1], c[2], c[3], c[4], c[5]);
                    }
                    bLine = (byte)(new J_String(v).ToString() == "LINE" ? 1 : 0);
                } else if (g == 10 || g == 11) {
                    // Code 10 fills c[2] (fx) and code 11 fills c[5] (tx). The other codes map the
                    // same way, y to y and z to z, each read as an integer by atoi.
                    c[(g - 10) * 3 + 2] = Module1.atoi(v);
                } else if (g == 20 || g == 21) {
                    c[(g - 20) * 3 + 1] = Module1.atoi(v);
                } else if (g == 30 || g == 31) {
                    c[(g - 30) * 3] = Module1.atoi(v);
                }
            }
        }
    }

    // 駅: 1 行に 1 つ。0,my,mx 駅舎 / 1,fz,fy,fx,tz,ty,tx ホーム / 2,fz,fy,fx,tz,ty,tx 車庫
    public unsafe void loadStation(sbyte* fn)
    {
        sbyte[] sb = readFile(fn);
        int[] ia = toLines(sb);
        int[] a;
        fixed (sbyte* p = sb) {
            for (int i = 0; i < ia.Length; i++) {
                a = CSVtoArray(p + ia[i]);
                if (a == null) {
                    continue;
                }
                // Kind 0 builds a station at the mesh. Kinds 1 and 2 become FoBuild types 0
                // (platform) and 1 (yard).
                if (a[0] == 0) {
                    constructStation(0, a[1], a[2]);
                } else {
                    constructFoBuild((byte)(a[0] - 1), a[1], a[2], a[3], a[4], a[5], a[6]);
                }
            }
        }
    }
}
