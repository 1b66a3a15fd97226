// 信号の表示 (0 赤, 5 青)。閉塞の入口ごとに 1 つ、Heisoku.renew が閉塞ごとにまとめて番号をつける
class Signal
{
    public static sbyte[] m_st = null;

    public static void resize(int n)
    {
        m_st = TUJLib.arrayresize(m_st, n, (sbyte)-1);
    }
}
