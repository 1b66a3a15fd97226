/*
 * Drives the game through key presses to save, load and send a game. game() builds a small town
 * with a signalled track, platform, station, two-car train and seven passengers; state() snapshots
 * the static tables that make up a game, and the first test saves through the System menu,
 * restarts from the title and compares every table. The other tests check that a missing, empty,
 * one-byte or cut-short file is refused with the running game untouched, and that a login typed at
 * the title is sent with the save data through HttpConnection, which writes it under m_sFolder.
 */
using System.IO;
using com.nttdocomo.io;
using J2ME_DotNet;
using javax.microedition.lcdui;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Bit masks for setKey; 0x00000002, used below, is the 1 key.
    /// </summary>
    const int UP = 0x00020000, DOWN = 0x00080000, SELECT = 0x00100000, CANCEL = 0x00200000;

    // キーを押して 1 フレーム、放して 1 フレーム
    static void frame(MainCanvas c, int key)
    {
        c.setKey(key, true);
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        c.setKey(key, false);
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
    }

    // タイトルから自由に始めた街に、線路 (信号つき)、ホームと駅舎、2 両の列車 1 本
    static MainCanvas game()
    {
        MainCanvas mc = new MainCanvas();
        // SELECT on the title takes its first entry, a free start.
        frame(mc, SELECT);
        frame(mc, 0x00000002);                      // 1: 停止
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 3000);
        mc.setSignal(0, 1000, 2000);
        mc.constructFoBuild((byte)0, -1, 0, 1000, 1000, 0, 1000, 1200, -1);
        mc.constructStation((byte)0, 8, 11);
        mc.buyTrain_main(0, 2, 0);                  // 2 両の列車を東向きに信号の東へ
        // Puts the head at x 2600, east of the signal at 2000.
        Train.setRail(0, 0, 1000, 2600, 0, 1);
        // 列車 0 に乗っている 7 人 (行き先: 歩き、列車、…)
        int di = Destination.add(1, 1, 2, 2, new int[] {
            Transfer.add(1, 0, 0, 0, 0, new int[] { 0 }), Transfer.add(3, 0, 0, 0, 0, new int[] { 16384, 16384 }) });
        int n = Traveler.add(di, 0, 7);
        Traveler.m_sbDTI[n] = 1; Traveler.m_sdwMS[n] = -1;
        // Set by hand to match the seven travellers, so getTakeP(0) can be checked against 7 after
        // loading.
        Train.m_iPassenger[0] = 7;
        return mc;
    }

    /// <summary>
    /// Line i of window w, read through TUWnd's index into TUW_Text.
    /// </summary>
    static string text(int w, int i) { return TUW_Text.m_sa[TUWnd.getText(w, i)].ToString(); }

    // 地図で取消 → コマンドの窓の最後の行「システム」→ その k 行目
    static void system(MainCanvas mc, int k)
    {
        frame(mc, CANCEL);
        // UP from the top line of the command window moves to its last line.
        frame(mc, UP);
        frame(mc, SELECT);
        for (int i = 0; i < k; i++) frame(mc, DOWN);
        frame(mc, SELECT);
    }

    static object[] state(MainCanvas mc)
    {
        // Recomputes the house and office level sums first so both snapshots compare up-to-date
        // values.
        mc.renewSumLv();
        return new object[] {
            mc.m_la, mc.m_sdwa, mc.m_sba, Map.m_aTyp, Map.m_aSLv, Map.m_aPrm, Rail.m_iFX, Rail.m_iHS, Rail.m_iSE,
            Heisoku.m_ti, Signal.m_st, Station.m_y, Station.m_sName, StBuild.m_st, FoBuild.m_fo, Form.m_ari,
            Train.m_NP, Train.m_SP, Train.m_rc, Train_rs.m_ari, Train_rs.m_arp, Train_rs.m_ac, Train_rs.m_ax, Block.m_sw, Building.m_type,
            Traveler.m_sdwMS, Destination.m_swaT, Crossing.m_aNI, mc.m_sdwaMapIdx, new int[] { mc.m_iSumHouseLv, mc.m_iSumOfficeLv } };
    }

    [Fact]
    public void SavedGameStartsFromTheTitleWithTheSameRailsStationsTrainsAndMoney()
    {
        MainCanvas mc = game();
        object[] before = state(mc);
        string fund = TUW_Text.m_sa[TUWnd.getText(mc.m_iWndFund, 0)].ToString();
        system(mc, 0);                              // システム → セーブ
        Assert.Equal("セーブしました", text(mc.m_iWndMsg, 0));
        Assert.True(File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Train.sav")));

        // A new canvas opens on the title; two DOWNs reach its third entry.
        mc = new MainCanvas();
        frame(mc, DOWN);
        frame(mc, DOWN);
        frame(mc, SELECT);                          // 続きから始める
        // 14 is the state StartTests sees once play has begun.
        Assert.Equal(14, mc.m_iState);
        object[] after = state(mc);
        // Arrays compare element by element, so every saved table must come back equal.
        for (int i = 0; i < before.Length; i++) Assert.Equal(before[i], after[i]);
        // 保存しない配列も遊べる形に
        Assert.Equal(Block.m_sw.Length / 6 * 8, Block.m_swaDH.Length);
        Assert.Equal(7, Train.getTakeP(0));
        Assert.Equal(1, Rail.getConnect(0, 0));
        Assert.Equal(0, mc.searchFormIndex(Sub.RtoM(1000, 1100)));
        Assert.Empty(Map.m_aTyC);
        // 再開すると列車は走る
        int x = Train.getRX(0, 0);
        // Key 1 again ends the pause game() set.
        frame(mc, 0x00000002);
        for (int i = 0; i < 10; i++) frame(mc, 0);
        Assert.NotEqual(x, Train.getRX(0, 0));
        Assert.Equal("1970/04/01", text(mc.m_iWndDate, 0));
        Assert.Equal(fund, text(mc.m_iWndFund, 0));
        // 遊んでいる間にシステム → ロードで、セーブした時へ戻る
        system(mc, 1);
        Assert.Equal("ロードしました", text(mc.m_iWndMsg, 0));
        // Load brings back the money and the train position from the time of the save.
        Assert.Equal(before[0], mc.m_la);
        Assert.Equal(x, Train.getRX(0, 0));
    }

    [Fact]
    public void MissingEmptyOrCutShortFileIsRefusedAndTheGameKept()
    {
        MainCanvas mc = game();
        mc.saveGame();
        byte[] all = File.ReadAllBytes(MainCanvas.m_sSaveFile);
        J_String s = null;
        // The file begins with a named array record, the name coming back through s.
        Assert.Equal(5, mc.readDIS(new DataInputStream(new MemoryStream(all)), ref s));   // 最初の配列の名前
        Assert.Equal("m_sba", s.ToString());
        // Changes the money so any load that went through would show.
        mc.addFund(-500);
        long fund = mc.m_la[1];
        int rails = Rail.size();

        File.Delete(MainCanvas.m_sSaveFile);
        Assert.Equal(0, mc.loadGame());
        File.WriteAllBytes(MainCanvas.m_sSaveFile, new byte[0]);
        Assert.Equal(0, mc.loadGame());
        File.WriteAllBytes(MainCanvas.m_sSaveFile, new byte[] { 0 });       // 終わりの印だけ
        Assert.Equal(0, mc.loadGame());
        byte[] half = new byte[all.Length / 2];
        System.Array.Copy(all, half, half.Length);
        File.WriteAllBytes(MainCanvas.m_sSaveFile, half);
        Assert.Equal(0, mc.loadGame());
        Assert.Equal(fund, mc.m_la[1]);
        Assert.Equal(rails, Rail.size());
        // The last byte of a whole save is 0, the same single byte that alone was refused above.
        Assert.Equal(0, all[all.Length - 1]);

        // タイトルでは断ってタイトルのまま
        File.Delete(MainCanvas.m_sSaveFile);
        mc = new MainCanvas();
        frame(mc, DOWN);
        frame(mc, DOWN);
        frame(mc, SELECT);
        Assert.Equal(0, mc.m_iState);
        // A failed load leaves state 0 and the third title line still offering to continue.
        Assert.StartsWith("続きから始める (", text(mc.m_iWndTitleHajime, 2));
    }

    static unsafe void type(MainCanvas mc, string s)
    {
        frame(mc, SELECT);                          // ホストの文字入力を開き、打った文字が届く
        // The text goes NUL-terminated as bytes pinned by fixed, since processIMEEvent takes a
        // pointer; the next timer event lets the canvas take it in.
        fixed (sbyte* p = new J_String(s + "\0").getBytes()) mc.processIMEEvent(p);
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
    }

    [Fact]
    public void LoginAtTheTitleThenServerSaveSendsItWithTheData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "train_server_test");
        HttpConnection.m_sFolder = dir;
        MainCanvas mc = new MainCanvas();
        // The fourth title entry is login.
        for (int i = 0; i < 3; i++) frame(mc, DOWN);
        frame(mc, SELECT);                          // ログイン
        type(mc, "tetsu");
        // DOWN moves to the password line.
        frame(mc, DOWN);
        type(mc, "pw1");
        // The three characters of "pw1" show as three stars.
        Assert.Equal("パスワード ***", text(mc.m_iWndTitleLogin, 1));
        frame(mc, CANCEL);
        Assert.Equal(0, mc.m_bLogin);
        // Back up to the first entry, a free start.
        for (int i = 0; i < 3; i++) frame(mc, UP);
        frame(mc, SELECT);

        system(mc, 2);                              // システム → サーバーへセーブ
        Assert.Equal("サーバーへセーブしました", text(mc.m_iWndMsg, 0));
        byte[] post = File.ReadAllBytes(Path.Combine(dir, "tetsu.save"));
        // The header runs up to and including the first LF (byte 10).
        string hed = System.Text.Encoding.ASCII.GetString(post, 0, System.Array.IndexOf(post, (byte)10) + 1);
        Assert.StartsWith("id=tetsu&pass=pw1&apl=Train&cmd=save&prm=", hed);
        // The header prefix is 41 characters long, so what follows it is the size of the data
        // sent.
        int sz = int.Parse(hed.Substring(41).Trim());
        // The body after the header is exactly that size.
        Assert.Equal(hed.Length + sz, post.Length);
        // つながらない (フォルダの所がファイル)、NG と答える (ID が無い) なら、できないと言う
        HttpConnection.m_sFolder = Path.Combine(dir, "tetsu.save");
        mc.execSystem(3);
        Assert.Equal("サーバーへセーブできません", text(mc.m_iWndMsg, 0));
        HttpConnection.m_sFolder = dir;
        mc.LoginID[0] = 0;
        // saveGameNet reports failure with 0.
        Assert.Equal(0, mc.saveGameNet());
        // 送ったデータはファイルと同じ形で、読み戻せる
        long fund = mc.m_la[1];
        mc = new MainCanvas();
        // The body alone loads in a new game, returning a positive value on success.
        Assert.True(mc.loadGame_main(new DataInputStream(new MemoryStream(post, hed.Length, sz))) > 0);
        Assert.Equal(fund, mc.m_la[1]);
        Directory.Delete(dir, true);
    }
}
