// ウィンドウの選択位置、表示、大きさの計算
class TUWnd2
{
    public static int[] m_ia2Pos = null;

    public static void init()
    {
        TUWnd.m_iaX = new int[0];
        TUWnd.m_iaY = new int[0];
        m_ia2Pos = new int[0];
    }

    public static void _wm_size(int h, int w, int fs) { throw new System.NotImplementedException(); }
    public static void _wm_size_main(int wnd, int fh) { throw new System.NotImplementedException(); }
    public static void setTextFont(int wnd, int fh) { throw new System.NotImplementedException(); }
    public static void cmdDown(int wnd) { throw new System.NotImplementedException(); }
    public static void cmdUp(int wnd) { throw new System.NotImplementedException(); }
    public static byte cmdSet(int wnd, int y, int x) { throw new System.NotImplementedException(); }
    public static void startCmd(int wnd) { throw new System.NotImplementedException(); }
    public static void endCmd(int wnd) { throw new System.NotImplementedException(); }
    public static void put(int wnd) { throw new System.NotImplementedException(); }
    public static int searchTextIndex(int wnd, int y, int x) { throw new System.NotImplementedException(); }
}
