// ウィンドウ: 位置と文字列の並び
class TUWnd
{
    public static int[] m_iaX = null;
    public static int[] m_iaY = null;

    public static int size() { return m_iaX.Length; }

    public static void acg(int w, int i, J_String s) { throw new System.NotImplementedException(); }
    public static int getText(int w, int i) { throw new System.NotImplementedException(); }
    public static void setString(int w, int i, J_String s) { throw new System.NotImplementedException(); }
    public static void setTextFC(int w, int i, int c) { throw new System.NotImplementedException(); }
    public static void setTextX(int w, int i, int x) { throw new System.NotImplementedException(); }
    public static void swapTextColor(int w, int i) { throw new System.NotImplementedException(); }
}
