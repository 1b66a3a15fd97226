// 地図の大きさと座標変換の共通関数
class Sub
{
    public const int MILLSECPERDAY = 86400000;
    public const long UMPERRY = 115200000L;     // 実座標 1 あたりの um
    public static int m_iMY, m_iMX, m_iMS;
    public static int m_iBY, m_iBX;             // 8x8 メッシュのブロック数
    static int s_iRnd = 12345;

    public static void init(int my, int mx, int ms)
    {
        m_iMY = my;
        m_iMX = mx;
        m_iMS = ms;
        // Block counts round up, so a map 100 meshes across spans 13 blocks of 8.
        m_iBY = (my + 7) / 8;
        m_iBX = (mx + 7) / 8;
    }

    /// <summary>
    /// Direction codes: 0 is +x, 1 is +y, 2 is -x, 3 is -y; any other code gives (0, 0).
    /// </summary>
    public static int getVY4(int d4)
    {
        if (d4 == 1) return 1;
        if (d4 == 3) return -1;
        return 0;
    }

    public static int getVX4(int d4)
    {
        if (d4 == 0) return 1;
        if (d4 == 2) return -1;
        return 0;
    }

    public static long pow_2_8(int n)
    {
        // The whole eights of n give a power of two times 256, and the remainder picks a factor m
        // / d from the two tables; example: n 8 gives 512 and n 0 gives 256.
        long b = (1L << (n / 8)) * 256;
        int[] m = { 1, 253, 44, 83, 239, 128, 37, 255 };
        int[] d = { 1, 232, 37, 64, 169, 83, 22, 139 };
        return b * m[n % 8] / d[n % 8];
    }

    // 0..n-1 を並べ替えた配列
    public static int[] RND_getAry(int n)
    {
        int[] r = new int[n];
        int i;
        for (i = 0; i < n; i++) r[i] = i;
        // Shuffles from the end, swapping each slot with a random slot at or before it; the
        // generator state is static, so each call continues the sequence left by earlier calls,
        // and int overflow wraps.
        for (i = n - 1; i > 0; i--)
        {
            s_iRnd = s_iRnd * 1103515245 + 12345;
            // The mask keeps 15 bits, so j is never negative even when the state has wrapped below
            // zero.
            int j = ((s_iRnd >> 16) & 0x7fff) % (i + 1);
            int t = r[i]; r[i] = r[j]; r[j] = t;
        }
        return r;
    }

    // 実座標の点が接するメッシュ (y, x) の組
    public static int[] RtoM(int y, int x)
    {
        int[] r = new int[0];
        int my = y / 100, mx = x / 100;
        // A point on a grid line touches the meshes on both sides: (200, 150) gives (1, 1) and (2,
        // 1).
        for (int i = (y % 100 == 0 ? my - 1 : my); i <= my; i++)
        {
            for (int j = (x % 100 == 0 ? mx - 1 : mx); j <= mx; j++)
            {
                r = TUJLib.arrayadd(r, i);
                r = TUJLib.arrayadd(r, j);
            }
        }
        return r;
    }

    // 線路が通るメッシュ (y, x) の組。格子線上を通るときは両側
    public static int[] getUseMeshRail(int fy, int fx, int ty, int tx)
    {
        int[] r = new int[0];
        int l = TUJLib.abs(ty - fy) > TUJLib.abs(tx - fx) ? TUJLib.abs(ty - fy) : TUJLib.abs(tx - fx);
        // Samples sit at the centres of n equal pieces of the line, with n = ceil(l / 50) * 2 over
        // the longer axis; l 120 gives n 6, one sample every 20 units. A zero-length line gives no
        // samples and an empty result.
        int n = (l + 49) / 50 * 2;
        for (int k = 1; k < n * 2; k += 2)
        {
            double y = fy + (double)(ty - fy) * k / (n * 2);
            double x = fx + (double)(tx - fx) * k / (n * 2);
            int my = (int)System.Math.Floor(y / 100), mx = (int)System.Math.Floor(x / 100);
            for (int i = (y % 100 == 0 ? my - 1 : my); i <= my; i++)
            {
                for (int j = (x % 100 == 0 ? mx - 1 : mx); j <= mx; j++)
                {
                    int m;
                    // Meshes already listed are skipped, so each pair appears once.
                    for (m = 0; m < r.Length; m += 2)
                    {
                        if (r[m] == i && r[m + 1] == j) break;
                    }
                    if (m < r.Length) continue;
                    r = TUJLib.arrayadd(r, i);
                    r = TUJLib.arrayadd(r, j);
                }
            }
        }
        return r;
    }

    public static long getLength_um(int fy, int fx, int ty, int tx)
    {
        double l = System.Math.Sqrt((double)(ty - fy) * (ty - fy) + (double)(tx - fx) * (tx - fx));
        // The Euclidean length in real units is converted to um and truncated.
        return (long)(l * UMPERRY);
    }
}
