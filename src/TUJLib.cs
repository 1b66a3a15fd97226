// 配列・角度・長さの共通関数
class TUJLib
{
    public static int abs(int n)
    {
        return n < 0 ? -n : n;
    }

    public static int getSign(int n)
    {
        if (n > 0) return 1;
        else if (n < 0) return -1;
        else return 0;
    }

    public static int getSign(float f)
    {
        return f > 0 ? 1 : (f < 0 ? -1 : 0);
    }

    // 配列の長さを変える(増えた所は 0)
    public static int[] arrayresize(int[] a, int n)
    {
        int[] r = new int[n];
        // A null array counts as empty; shrinking drops the tail and growing leaves zeros.
        if (a != null) System.Array.Copy(a, r, a.Length < n ? a.Length : n);
        return r;
    }

    public static long[] arrayresize(long[] a, int n)
    {
        long[] r = new long[n];
        if (a != null) System.Array.Copy(a, r, a.Length < n ? a.Length : n);
        return r;
    }

    public static short[] arrayresize(short[] a, int n)
    {
        short[] r = new short[n];
        if (a != null) System.Array.Copy(a, r, a.Length < n ? a.Length : n);
        return r;
    }

    public static sbyte[] arrayresize(sbyte[] a, int n)
    {
        sbyte[] r = new sbyte[n];
        if (a != null) System.Array.Copy(a, r, a.Length < n ? a.Length : n);
        return r;
    }

    // 増えた所を v で埋める
    public static short[] arrayresize(short[] a, int n, short v)
    {
        int l = a == null ? 0 : a.Length;
        short[] r = arrayresize(a, n);
        // Only slots beyond the old length get v; when n is not larger, nothing is filled.
        for (int i = l; i < n; i++) r[i] = v;
        return r;
    }

    public static sbyte[] arrayresize(sbyte[] a, int n, sbyte v)
    {
        int l = a == null ? 0 : a.Length;
        sbyte[] r = arrayresize(a, n);
        for (int i = l; i < n; i++) r[i] = v;
        return r;
    }

    public static int[] arrayresize(int[] a, int n, int v)
    {
        int l = a == null ? 0 : a.Length;
        int[] r = arrayresize(a, n);
        for (int i = l; i < n; i++) r[i] = v;
        return r;
    }

    public static int[] arrayadd(int[] a, int v)
    {
        int l = a == null ? 0 : a.Length;
        // Every call copies into a new array one longer, so callers must keep the returned array.
        int[] r = arrayresize(a, l + 1);
        r[l] = v;
        return r;
    }

    public static short[] arrayadd(short[] a, short v)
    {
        int l = a == null ? 0 : a.Length;
        short[] r = arrayresize(a, l + 1);
        r[l] = v;
        return r;
    }

    public static int[] arrayadd(int[] a, int[] b)
    {
        int l = a == null ? 0 : a.Length;
        // A null b still returns a new copy of a, or an empty array when a is null.
        if (b == null) return arrayresize(a, l);
        int[] r = arrayresize(a, l + b.Length);
        System.Array.Copy(b, 0, r, l, b.Length);
        return r;
    }

    // n 個組の先頭が同じ組を取り除く
    public static int[] eraseRepeatN(int[] a, int n)
    {
        int[] r = new int[0];
        if (a == null) return r;
        // a's length must be a multiple of n. The first group for each leading value is kept: with
        // n 2, (1, 5, 2, 6, 1, 7) gives (1, 5, 2, 6).
        for (int i = 0; i < a.Length; i += n)
        {
            int j;
            for (j = 0; j < r.Length; j += n)
            {
                if (r[j] == a[i]) break;
            }
            if (j < r.Length) continue;
            for (j = 0; j < n; j++) r = arrayadd(r, a[i + j]);
        }
        return r;
    }

    // 2 個組 (v0, v1) の位置を返す。無ければ -2
    public static int searchIndex2(int[] a, int v0, int v1)
    {
        // Only even positions are tested, so a pair never straddles two groups; a trailing odd
        // element is ignored.
        for (int i = 0; i + 1 < a.Length; i += 2)
        {
            if (a[i] == v0 && a[i + 1] == v1) return i;
        }
        return -2;
    }

    // ランレングス圧縮 (長さ, 値) の繰り返し
    public static sbyte[] compressSB(sbyte[] a)
    {
        sbyte[] r = new sbyte[a.Length * 2];
        int n = 0;
        // Runs stop at 127 so the count fits in an sbyte; example: (3, 3, 3, 0) becomes (3, 3, 1,
        // 0), and an empty input gives an empty output.
        for (int i = 0; i < a.Length; )
        {
            int c = 1;
            while (i + c < a.Length && c < 127 && a[i + c] == a[i]) c++;
            r[n++] = (sbyte)c;
            r[n++] = a[i];
            i += c;
        }
        return arrayresize(r, n);
    }

    public static short[] compressSW(short[] a)
    {
        short[] r = new short[a.Length * 2];
        int n = 0;
        // Same scheme as compressSB, with runs capped at 32767 so the count fits in a short.
        for (int i = 0; i < a.Length; )
        {
            int c = 1;
            while (i + c < a.Length && c < 32767 && a[i + c] == a[i]) c++;
            r[n++] = (short)c;
            r[n++] = a[i];
            i += c;
        }
        return arrayresize(r, n);
    }

    public static sbyte[] decompressSB(sbyte[] a)
    {
        int n = 0, i, j;
        // The first pass sums the run lengths to size the output exactly; the input must be
        // (length, value) pairs with an even count.
        for (i = 0; i < a.Length; i += 2) n += a[i];
        sbyte[] r = new sbyte[n];
        n = 0;
        for (i = 0; i < a.Length; i += 2)
        {
            for (j = 0; j < a[i]; j++) r[n++] = a[i + 1];
        }
        return r;
    }

    public static short[] decompressSW(short[] a)
    {
        int n = 0, i, j;
        for (i = 0; i < a.Length; i += 2) n += a[i];
        short[] r = new short[n];
        n = 0;
        for (i = 0; i < a.Length; i += 2)
        {
            for (j = 0; j < a[i]; j++) r[n++] = a[i + 1];
        }
        return r;
    }

    // (y, x) 方向の角度 0..359 (x 軸から y 軸へ)
    public static int getAngleYX360(int y, int x)
    {
        // Math.Round rounds halves to even, and an angle just under 360 that rounds up to 360
        // wraps to 0.
        int r = (int)System.Math.Round(getAngle(y, x));
        return r % 360;
    }

    public static float getAngle(int y, int x)
    {
        double d = System.Math.Atan2(y, x) * 180 / System.Math.PI;
        // Atan2 gives -180 to 180; negatives move up by 360, so y -1, x 0 gives 270.
        if (d < 0) d += 360;
        return (float)d;
    }

    // 角度差 0..180
    public static int diffAngle360(int a, int b)
    {
        // Example: 350 and 10 differ by 340, which folds to 20.
        int d = abs(a - b) % 360;
        if (d > 180) d = 360 - d;
        return d;
    }

    // 向きを問わない角度差 0..90
    public static int diffAngle90(int a, int b)
    {
        // Opposite directions count as equal: 10 and 190 give 0.
        int d = abs(a - b) % 180;
        if (d > 90) d = 180 - d;
        return d;
    }

    public static int getAngle16from360(int a)
    {
        // Adding 11 centres sector 0 on 0 degrees: 349 to 11 map to 0 and 12 maps to 1, each
        // sector about 22.5 degrees wide.
        return ((a + 11) * 16 / 360) % 16;
    }

    public static int[] getCenter(int[] a, int[] b)
    {
        int[] r = new int[a.Length];
        // Integer halving truncates toward zero; b must be at least as long as a.
        for (int i = 0; i < a.Length; i++) r[i] = (a[i] + b[i]) / 2;
        return r;
    }

    public static int[] subVector(int[] a, int[] b)
    {
        int[] r = new int[a.Length];
        for (int i = 0; i < a.Length; i++) r[i] = a[i] - b[i];
        return r;
    }

    // 最大公約数(両方 0 なら 1)
    public static int getGCD(int a, int b)
    {
        a = abs(a);
        b = abs(b);
        // Euclid's algorithm on absolute values: 12 and -18 give 6, while 0 and 0 give 1 so
        // callers can divide by the result.
        while (b != 0)
        {
            int t = a % b;
            a = b;
            b = t;
        }
        return a == 0 ? 1 : a;
    }

    public static int getLength(int fy, int fx, int ty, int tx)
    {
        // Squares are taken in long so large differences do not overflow int; the root is the
        // integer floor.
        return sqrt_sqw((long)(ty - fy) * (ty - fy) + (long)(tx - fx) * (tx - fx));
    }

    public static int getLength(int fz, int fy, int fx, int tz, int ty, int tx)
    {
        return sqrt_sqw((long)(tz - fz) * (tz - fz) + (long)(ty - fy) * (ty - fy) + (long)(tx - fx) * (tx - fx));
    }

    // 長さ len のベクトル
    public static int[] getVector_Len(int y, int x, int len)
    {
        int[] r = new int[2];
        int l = getLength(0, 0, y, x);
        if (l == 0) return r;
        // Each part is scaled by len / l with truncation: (3, 4) with len 10 gives (6, 8); a zero
        // vector gives (0, 0).
        r[0] = y * len / l;
        r[1] = x * len / l;
        return r;
    }

    public static float sqrt_f(double v)
    {
        return (float)System.Math.Sqrt(v);
    }

    // 整数の平方根(切り捨て)
    public static int sqrt_sqw(long v)
    {
        if (v <= 0) return 0;
        // The double root can be off by one for large v; the two loops that follow step r to the
        // exact floor.
        long r = (long)System.Math.Sqrt(v);
        while (r * r > v) r--;
        while ((r + 1) * (r + 1) <= v) r++;
        return (int)r;
    }
}
