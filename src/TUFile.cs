// サーバーへ送るデータの見出し
class TUFile
{
    public static void getPostHed(ref J_String a, J_String id, J_String pass, J_String apl, J_String cmd, J_String prm) { throw new System.NotImplementedException(); }
}
