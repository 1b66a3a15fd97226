// 角度(度)の三角関数と平方根
class FastMath
{
    static float[] s_faSin = null;

    public static float sin(int d)
    {
        if (s_faSin == null)
        {
            s_faSin = new float[360];
            // 0 度と 180 度はちょうど 0 (sin(π) は 1.2e-16 になる)
            for (int i = 0; i < 360; i++) s_faSin[i] = i % 180 == 0 ? 0 : (float)System.Math.Sin(i * System.Math.PI / 180);
        }
        d %= 360;
        if (d < 0) d += 360;
        return s_faSin[d];
    }

    public static float cos(int d)
    {
        // Cosine is sine shifted by 90 degrees, using the same table.
        return sin(d + 90);
    }

    public static float sqrt(int n)
    {
        return (float)System.Math.Sqrt(n);
    }
}
