// 分岐(ポイント)と、その 144 区分の直進・分岐ダイヤ (1 つ 18 バイト)
class Bunki
{
    /// <summary>
    /// 18 bytes per point give 144 bits, one for each 10-minute slot of the day.
    /// </summary>
    public static sbyte[] m_sbaDia = null;
    public static short[] m_z = null;
    public static int[] m_y = null;
    public static int[] m_x = null;
    public static short[] m_my = null;
    public static short[] m_mx = null;

    public static void init(int n)
    {
        // Shrinking to 0 first drops the old entries so every slot is filled afresh, with m_y at
        // -1 meaning free.
        resize(0);
        resize(n);
    }

    public static void resize(int n)
    {
        m_sbaDia = TUJLib.arrayresize(m_sbaDia, n * 18);
        m_z = TUJLib.arrayresize(m_z, n);
        m_y = TUJLib.arrayresize(m_y, n, -1);
        m_x = TUJLib.arrayresize(m_x, n);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
    }

    public static int size() { return m_y.Length; }

    public static byte isValid(int n)
    {
        return (n >= 0 && n < size() && m_y[n] >= 0) ? (byte)1 : (byte)0;
    }

    // 空いている番号。無ければ -1
    public static int addIndex()
    {
        // This never grows the arrays, so callers get -1 when every slot is in use.
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
                return i;
        }
        return -1;
    }

    public static int searchIndex(int z, int y, int x)
    {
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) != 0 && m_z[i] == z && m_y[i] == y && m_x[i] == x)
                return i;
        }
        return -1;
    }

    // 分岐を置く (ダイヤは全部直進)。既にあればその番号
    public static int add(int z, int y, int x, int d)
    {
        int i = searchIndex(z, y, x);
        if (i >= 0)
            return i;
        i = addIndex();
        if (i < 0)
            return -1;
        m_z[i] = (short)z;
        m_y[i] = y;
        m_x[i] = x;
        // Mesh coordinates are the real coordinates divided by 100; for example, y 1234 lies in
        // mesh row 12.
        m_my[i] = (short)(y / 100);
        m_mx[i] = (short)(x / 100);
        // All bits are set to 0, so every time slot starts as straight.
        for (int k = 0; k < 18; k++)
            m_sbaDia[i * 18 + k] = 0;
        return i;
    }

    // (z, y, x) から角度 d に線路を出すと分岐になるか:
    // そこに線路の端が 2 つ (途中を通る線路も 2 つと数える) あり、
    // d がそのどちらかの出る向きと 90 度未満で、どれとも重ならない。
    // (ty, tx) は新しい線路の先の点で、(y, x) と同じなら線路は無い (長さ 0)
    public static byte isSet(int z, int y, int x, int d, int ty, int tx)
    {
        int[] a = Rail.getAll_RZYX(z, y, x);
        int[] v = new int[0];
        // If there is no rail at the point, or the new rail has zero length, no point is made.
        if (a == null || (ty == y && tx == x))
            return 0;
        for (int i = 0; i < a.Length; i++)
        {
            // Each rail end that is not at (y, x) adds one leaving direction; the end-0 direction
            // uses the index with 16384 set. A rail ending here adds one direction, and a rail
            // passing through adds two.
            int[] e = Rail.getZYX(a[i], 0);
            if (e[1] != y || e[2] != x)
                v = TUJLib.arrayadd(v, Rail.getAngleYX360(a[i] | 16384));
            e = Rail.getZYX(a[i], 1);
            if (e[1] != y || e[2] != x)
                v = TUJLib.arrayadd(v, Rail.getAngleYX360(a[i]));
        }
        // Exactly two directions are required, for example two rails ending here or one passing
        // through. A d equal to either of them counts as an overlap.
        if (v.Length != 2 || TUJLib.diffAngle360(d, v[0]) == 0 || TUJLib.diffAngle360(d, v[1]) == 0)
            return 0;
        return (TUJLib.diffAngle360(d, v[0]) < 90 || TUJLib.diffAngle360(d, v[1]) < 90) ? (byte)1 : (byte)0;
    }

    // 分岐 (zyx) が時間帯 dia (10 分ごと 0..143) に直進か。ダイヤの bit が 0 で直進、1 で分岐
    public static byte isStraight(int[] zyx, int dia)
    {
        int i = searchIndex(zyx[0], zyx[1], zyx[2]);
        // A point that is not found counts as straight.
        if (i < 0)
            return 1;
        dia %= 144;
        // Slot dia is bit dia % 8 of byte dia / 8. For example, slot 100 is bit 4 of byte 12
        // within the point's 18 bytes.
        return (m_sbaDia[i * 18 + dia / 8] >> (dia % 8) & 1) == 0 ? (byte)1 : (byte)0;
    }

    // メッシュ (my, mx) に接する分岐を消す。be = 0 は地上 (z = 0)、それ以外は高架 (z > 0)
    public static void removeM(int my, int mx, byte be)
    {
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) == 0 || (be != 0 ? m_z[i] <= 0 : m_z[i] != 0))
                continue;
            // A point counts if it lies within 50 of the mesh centre on both axes, so points on
            // the mesh border are included. Setting m_y to -1 frees the slot.
            if (TUJLib.abs(m_y[i] - my * 100 - 50) <= 50 && TUJLib.abs(m_x[i] - mx * 100 - 50) <= 50)
                m_y[i] = -1;
        }
    }
}
