// ウィンドウの文字列: 文字と色
class TUW_Text
{
    public static void swapColor(int t) { throw new System.NotImplementedException(); }
}
