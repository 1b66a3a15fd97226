// 起動: MainCanvas を作り、コマンドラインの起動ファイル (.csv .dxf .xml) を渡し、ホストのウィンドウで動かす
class App
{
    /// <summary>
    /// Main must run on a single-threaded apartment thread because it starts the host window.
    /// </summary>
    [System.STAThread]
    static unsafe void Main(string[] args)
    {
        // Each of the three slots starts as an empty J_String, so setStartFile always gets three
        // values even when no argument matches.
        J_String[] sa = { new J_String(), new J_String(), new J_String() };
        string[] ext = { ".csv", ".dxf", ".xml" };
        for (int i = 0; i < args.Length; i++)
        {
            for (int k = 0; k < 3; k++)
            {
                // The extension test lowercases the argument, so ".CSV" also matches; if several
                // arguments share an extension, the last one wins.
                if (args[i].ToLower().EndsWith(ext[k])) { sa[k] = new J_String(args[i]); }
            }
        }
        MainCanvas c = new MainCanvas();
        c.setStartFile(sa[0]._toCP(), sa[1]._toCP(), sa[2]._toCP());
        Display.run(c, "Train");
    }
}
