// サーバーへ送るデータの見出し
class TUFile
{
    // POST の本文の頭: "id=…&pass=…&apl=…&cmd=…&prm=…" と改行 (CR LF)。データはこの後に続く
    public static void getPostHed(ref J_String a, J_String id, J_String pass, J_String apl, J_String cmd, J_String prm)
    {
        // Replaces whatever a held; each value is appended exactly as passed, in this fixed key
        // order, and the closing CR LF separates the header from the data that follows.
        a = new J_String("id=");
        a.op_AdditionAssignment(id);
        a.op_AdditionAssignment("&pass=");
        a.op_AdditionAssignment(pass);
        a.op_AdditionAssignment("&apl=");
        a.op_AdditionAssignment(apl);
        a.op_AdditionAssignment("&cmd=");
        a.op_AdditionAssignment(cmd);
        a.op_AdditionAssignment("&prm=");
        a.op_AdditionAssignment(prm);
        a.op_AdditionAssignment("\r\n");
    }
}
