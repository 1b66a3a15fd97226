// セーブとロード: ファイル (プログラムの横に 1 つ) と、ゲームのサーバー
using System;
using System.IO;

partial class MainCanvas : Canvas
{
    // セーブのファイル: プログラムと同じフォルダの Train.sav
    public static string m_sSaveFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Train.sav");
    // ゲームのサーバー (設定: 環境変数 TRAIN_SERVER、無ければこの機械)
    public static string m_sServerURL = Environment.GetEnvironmentVariable("TRAIN_SERVER") ?? "http://localhost/train";

    // セーブする配列を setSaveAry と同じ順に
    public MTP[] getSaveAry()
    {
        // The array length must match the number of entries below, because loadGame_main walks
        // every slot. The order is part of the file format: loadGame_main reads index 1 (m_swa)
        // back as the map size. A new field needs a larger count, an entry here, and the same
        // index in setSaveAry.
        MTP[] mtpa = new MTP[117];
        mtpa[0] = new MTP("m_sba", m_sba);
        mtpa[1] = new MTP("m_swa", m_swa);
        mtpa[2] = new MTP("m_sdwa", m_sdwa);
        mtpa[3] = new MTP("m_la", m_la);
        mtpa[4] = new MTP("Map.m_aTyC", Map.m_aTyC);
        mtpa[5] = new MTP("Map.m_aSLC", Map.m_aSLC);
        mtpa[6] = new MTP("Block.m_sb", Block.m_sb);
        mtpa[7] = new MTP("Block.m_sw", Block.m_sw);
        mtpa[8] = new MTP("Block.m_swLV", Block.m_swLV);
        mtpa[9] = new MTP("BuyTrainClr", BuyTrainClr);
        mtpa[10] = new MTP("Bunki.m_sbaDia", Bunki.m_sbaDia);
        mtpa[11] = new MTP("Bunki.m_z", Bunki.m_z);
        mtpa[12] = new MTP("Bunki.m_y", Bunki.m_y);
        mtpa[13] = new MTP("Bunki.m_x", Bunki.m_x);
        mtpa[14] = new MTP("Bunki.m_my", Bunki.m_my);
        mtpa[15] = new MTP("Bunki.m_mx", Bunki.m_mx);
        mtpa[16] = new MTP("Station.m_y", Station.m_y);
        mtpa[17] = new MTP("Station.m_x", Station.m_x);
        mtpa[18] = new MTP("Station.m_PDH", Station.m_PDH);
        mtpa[19] = new MTP("Station.m_PDO", Station.m_PDO);
        mtpa[20] = new MTP("Station.m_PLM", Station.m_PLM);
        mtpa[21] = new MTP("Station.m_PTM", Station.m_PTM);
        mtpa[22] = new MTP("Station.m_sName", Station.m_sName);
        mtpa[23] = new MTP("Train.m_n", Train.m_n);
        mtpa[24] = new MTP("Train.m_rc", Train.m_rc);
        mtpa[25] = new MTP("Train.m_rs", Train.m_rs);
        mtpa[26] = new MTP("Train.m_re", Train.m_re);
        mtpa[27] = new MTP("Train.m_NF", Train.m_NF);
        mtpa[28] = new MTP("Train.m_NP", Train.m_NP);
        mtpa[29] = new MTP("Train.m_SP", Train.m_SP);
        mtpa[30] = new MTP("Train.m_lLastMS", Train.m_lLastMS);
        mtpa[31] = new MTP("Train.m_Typ", Train.m_Typ);
        mtpa[32] = new MTP("Train.m_Clr", Train.m_Clr);
        mtpa[33] = new MTP("Train.m_IncomeD", Train.m_IncomeD);
        mtpa[34] = new MTP("Train.m_IncomeM", Train.m_IncomeM);
        mtpa[35] = new MTP("Train.m_IncomeY", Train.m_IncomeY);
        mtpa[36] = new MTP("Train.m_DiaIdx", Train.m_DiaIdx);
        mtpa[37] = new MTP("Train.m_aDiaFo", Train.m_aDiaFo);
        mtpa[38] = new MTP("Train.m_aDiaAr", Train.m_aDiaAr);
        mtpa[39] = new MTP("Train.m_aDiaLe", Train.m_aDiaLe);
        mtpa[40] = new MTP("Train_rs.m_ac", Train_rs.m_ac);
        mtpa[41] = new MTP("Train_rs.m_ari", Train_rs.m_ari);
        mtpa[42] = new MTP("Train_rs.m_arp", Train_rs.m_arp);
        mtpa[43] = new MTP("Train_rs.m_gym", Train_rs.m_gym);
        mtpa[44] = new MTP("Train_rs.m_az", Train_rs.m_az);
        mtpa[45] = new MTP("Train_rs.m_ay", Train_rs.m_ay);
        mtpa[46] = new MTP("Train_rs.m_ax", Train_rs.m_ax);
        mtpa[47] = new MTP("Rail.m_typ", Rail.m_typ);
        mtpa[48] = new MTP("Rail.m_iFZ", Rail.m_iFZ);
        mtpa[49] = new MTP("Rail.m_iFY", Rail.m_iFY);
        mtpa[50] = new MTP("Rail.m_iFX", Rail.m_iFX);
        mtpa[51] = new MTP("Rail.m_iTZ", Rail.m_iTZ);
        mtpa[52] = new MTP("Rail.m_iTY", Rail.m_iTY);
        mtpa[53] = new MTP("Rail.m_iTX", Rail.m_iTX);
        mtpa[54] = new MTP("Rail.m_iHS", Rail.m_iHS);
        mtpa[55] = new MTP("Rail.m_iSS", Rail.m_iSS);
        mtpa[56] = new MTP("Rail.m_iSE", Rail.m_iSE);
        mtpa[57] = new MTP("Form.m_st", Form.m_st);
        mtpa[58] = new MTP("Form.m_ari", Form.m_ari);
        mtpa[59] = new MTP("Form.m_arp", Form.m_arp);
        mtpa[60] = new MTP("Form.m_DD", Form.m_DD);
        mtpa[61] = new MTP("FoBuild.m_typ", FoBuild.m_typ);
        mtpa[62] = new MTP("FoBuild.m_fo", FoBuild.m_fo);
        mtpa[63] = new MTP("FoBuild.m_ri", FoBuild.m_ri);
        mtpa[64] = new MTP("FoBuild.m_fz", FoBuild.m_fz);
        mtpa[65] = new MTP("FoBuild.m_fy", FoBuild.m_fy);
        mtpa[66] = new MTP("FoBuild.m_fx", FoBuild.m_fx);
        mtpa[67] = new MTP("FoBuild.m_tz", FoBuild.m_tz);
        mtpa[68] = new MTP("FoBuild.m_ty", FoBuild.m_ty);
        mtpa[69] = new MTP("FoBuild.m_tx", FoBuild.m_tx);
        mtpa[70] = new MTP("FoBuild.m_gym", FoBuild.m_gym);
        mtpa[71] = new MTP("StBuild.m_st", StBuild.m_st);
        mtpa[72] = new MTP("StBuild.m_my", StBuild.m_my);
        mtpa[73] = new MTP("StBuild.m_mx", StBuild.m_mx);
        mtpa[74] = new MTP("StBuild.m_gym", StBuild.m_gym);
        mtpa[75] = new MTP("Building.m_type", Building.m_type);
        mtpa[76] = new MTP("Building.m_my", Building.m_my);
        mtpa[77] = new MTP("Building.m_mx", Building.m_mx);
        mtpa[78] = new MTP("Building.m_id", Building.m_id);
        mtpa[79] = new MTP("Heisoku.m_ti", Heisoku.m_ti);
        mtpa[80] = new MTP("Heisoku.m_si0", Heisoku.m_si0);
        mtpa[81] = new MTP("Heisoku.m_si1", Heisoku.m_si1);
        mtpa[82] = new MTP("Antenna.m_t", Antenna.m_t);
        mtpa[83] = new MTP("Antenna.m_z", Antenna.m_z);
        mtpa[84] = new MTP("Antenna.m_y", Antenna.m_y);
        mtpa[85] = new MTP("Antenna.m_x", Antenna.m_x);
        mtpa[86] = new MTP("Signal.m_st", Signal.m_st);
        mtpa[87] = new MTP("Road.m_sb", Road.m_sb);
        mtpa[88] = new MTP("Road.m_my", Road.m_my);
        mtpa[89] = new MTP("Road.m_mx", Road.m_mx);
        mtpa[90] = new MTP("Road.m_vy", Road.m_vy);
        mtpa[91] = new MTP("Road.m_vx", Road.m_vx);
        mtpa[92] = new MTP("Traveler.m_swDI", Traveler.m_swDI);
        mtpa[93] = new MTP("Traveler.m_sbDTI", Traveler.m_sbDTI);
        mtpa[94] = new MTP("Traveler.m_sbTRI", Traveler.m_sbTRI);
        mtpa[95] = new MTP("Traveler.m_sdwMS", Traveler.m_sdwMS);
        mtpa[96] = new MTP("Traveler.m_swNP", Traveler.m_swNP);
        mtpa[97] = new MTP("Destination.m_swaP", Destination.m_swaP);
        mtpa[98] = new MTP("Destination.m_swaT", Destination.m_swaT);
        mtpa[99] = new MTP("Transfer.m_typ", Transfer.m_typ);
        mtpa[100] = new MTP("Transfer.m_swaP", Transfer.m_swaP);
        mtpa[101] = new MTP("Transfer.m_swaR", Transfer.m_swaR);
        mtpa[102] = new MTP("Route.m_sw", Route.m_sw);
        mtpa[103] = new MTP("Crossing.m_my", Crossing.m_my);
        mtpa[104] = new MTP("Crossing.m_mx", Crossing.m_mx);
        mtpa[105] = new MTP("Crossing.m_aNI", Crossing.m_aNI);
        mtpa[106] = new MTP("Crossing.m_aNT", Crossing.m_aNT);
        mtpa[107] = new MTP("Car.m_swDI", Car.m_swDI);
        mtpa[108] = new MTP("Car.m_sbDTI", Car.m_sbDTI);
        mtpa[109] = new MTP("Car.m_sbTRI", Car.m_sbTRI);
        mtpa[110] = new MTP("Car.m_swNP", Car.m_swNP);
        mtpa[111] = new MTP("Car.m_fy", Car.m_fy);
        mtpa[112] = new MTP("Car.m_fx", Car.m_fx);
        mtpa[113] = new MTP("Car.m_ty", Car.m_ty);
        mtpa[114] = new MTP("Car.m_tx", Car.m_tx);
        mtpa[115] = new MTP("Car.m_SP", Car.m_SP);
        mtpa[116] = new MTP("Car.m_RP", Car.m_RP);
        return mtpa;
    }

    // ゲームを書く: 地図を圧縮し、配列を順に、最後に名前の無い MTP (SPRead が 0 を返す)
    public int saveGame_main(DataOutputStream dos)
    {
        // sz adds up the byte counts that SPWrite returns for each entry.
        int i, sz = 0;
        MTP[] mtpa = null;
        // getSaveAry reads the static fields at the moment it is called, so compressing first
        // makes the captured map arrays current. loadGame_main undoes this with Map.decompress
        // after setSaveAry.
        Map.compress();
        mtpa = getSaveAry();
        for (i = 0; i < mtpa.Length; i++)
        {
            // Entries are written in array order, and loading reads them back in exactly this
            // order.
            sz += SPWrite(dos, mtpa[i], -1);
        }
        // The trailing byte counts toward the returned size, so entries totalling 5000 bytes
        // return 5001.
        dos.writeByte(0);
        return sz + 1;
    }

    // 読めた配列のバイト数、読めなければ 0 (今のゲームはそのまま)
    public int loadGame_main(DataInputStream dis)
    {
        int i, j, r, sz = 0;
        short[] sw = null;
        // The entries start out holding the live arrays. The type checks below keep each entry's
        // element type while giving SPRead a fresh empty array to fill.
        MTP[] mtpa = getSaveAry();
        for (i = 0; i < mtpa.Length; i++)
        {
            // 今のゲームの配列ではなく、同じ型の新しい配列へ読む
            if (mtpa[i].sb != null) mtpa[i].sb = new sbyte[0];
            if (mtpa[i].sw != null) mtpa[i].sw = new short[0];
            if (mtpa[i].sdw != null) mtpa[i].sdw = new int[0];
            if (mtpa[i].sqw != null) mtpa[i].sqw = new long[0];
            // SPRead returning 0 ends the load before any live array has been replaced. This
            // covers a truncated or empty file, and the unnamed end marker arriving too early.
            r = SPRead(dis, mtpa[i]);
            if (r == 0)
            {
                return 0;
            }
            sz += r;
        }
        // 地図の大きさ (Sub, Block, Map, 地図の番号) を合わせてから、読んだ配列に替える
        setMapSize(mtpa[1].sw[0], mtpa[1].sw[1]);
        // The read arrays replace the live ones only after setMapSize has sized the map to match.
        // Map.decompress then rebuilds the map from the loaded compressed arrays.
        setSaveAry(mtpa);
        Map.decompress();
        // 道路の交差点への向きは startGame_main2 の Crossing.setRoadCrossingAll で付け直す
        for (i = 0; i < m_swa[0]; i++)
        {
            // m_swa now holds the loaded map size, so these loops cover every map cell: i runs
            // over m_swa[0] and j over m_swa[1].
            for (j = 0; j < m_swa[1]; j++)
            {
                if (Map.isRoad(i, j) != 0)
                {
                    Map.setPrmAll(i, j, -1, -1);
                }
            }
        }
        // ブロックの点数は保存したもの (setMapIdxAll は建物の点数を足す)
        sw = (short[])Block.m_sw.Clone();
        // The clone must be taken before setMapIdxAll adds building points into Block.m_sw.
        // Without the restore afterwards, the loaded block points would be replaced by recomputed
        // ones.
        setMapIdxAll();
        Block.m_sw = sw;
        // renewSumLv runs after the restore, so it sees the saved Block.m_sw values.
        renewSumLv();
        // 列車の乗客数は保存しないので、乗っている組から数え直す
        Train.clearPassenger();
        for (i = 0; i < Traveler.size(); i++)
        {
            if (Traveler.getTrain(i) >= 0)
            {
                Train.m_iPassenger[Traveler.getTrain(i)] += Traveler.m_swNP[i];
            }
        }
        // The terminator byte is never read here, so unlike saveGame_main the returned size does
        // not add 1.
        return sz;
    }

    /// <summary>
    /// Creates or truncates the save file, then writes the game into it. Returns saveGame_main's
    /// byte count, or 0 when opening or writing throws.
    /// </summary>
    public int saveGame()
    {
        int sz = 0;
        FileStream fs = null;
        try
        {
            fs = new FileStream(m_sSaveFile, FileMode.Create);
            sz = saveGame_main(new DataOutputStream(fs));
        }
        catch (Exception)
        {
            sz = 0;
        }
        // The file is closed on both the success path and the exception path.
        if (fs != null)
        {
            fs.Close();
        }
        return sz;
    }

    // 無いファイル、空のファイルは 0 (読まない)
    public int loadGame()
    {
        int sz = 0;
        FileStream fs = null;
        try
        {
            // A missing file makes FileMode.Open throw, and the catch turns that into 0.
            // execSystem and the title menu then report that there is no save.
            fs = new FileStream(m_sSaveFile, FileMode.Open, FileAccess.Read);
            sz = loadGame_main(new DataInputStream(fs));
        }
        catch (Exception)
        {
            sz = 0;
        }
        if (fs != null)
        {
            fs.Close();
        }
        return sz;
    }

    // サーバーへセーブ: 見出し (ID, パスワード, "Train", "save", データのバイト数) とファイルと同じデータを POST する。
    //  つながらない、OK と答えないなら 0
    public unsafe int saveGameNet()
    {
        int sz;
        J_String a = null;
        MemoryStream ms = new MemoryStream();
        HttpConnection hc = null;
        DataOutputStream dos = null;
        // Both names end in an explicit NUL, so their bytes can be passed as C-style strings
        // through the pinned pointers below.
        sbyte[] apl = new J_String("Train\0").getBytes();
        sbyte[] cmd = new J_String("save\0").getBytes();
        // The game is serialized into memory first, so its byte count can go into the header
        // before the body is sent.
        sz = saveGame_main(new DataOutputStream(ms));
        // fixed pins the two arrays for the duration of getPostHed. getPostHed builds the header
        // text into a.
        fixed (sbyte* pa = apl, pc = cmd)
        {
            getPostHed(ref a, pa, pc, new J_String("" + sz));
        }
        hc = new HttpConnection(m_sServerURL);
        try
        {
            dos = new DataOutputStream(hc.openOutputStream());
            // The header is sent first, then the body. Going through Array is how C# lets the
            // byte[] from ms be used as sbyte[].
            writeDOS(dos, a.getBytes());
            writeDOS(dos, (sbyte[])(Array)ms.ToArray());
            // On success the returned size is the body length only, without the header.
            if (saveGameNet_read_close(hc) == 0)
            {
                sz = 0;
            }
        }
        catch (Exception)
        {
            // Any exception while opening, writing or reading the reply closes the connection and
            // reports 0.
            hc.close();
            sz = 0;
        }
        return sz;
    }

    // ファイルを読めたら新しいゲームと同じに始めて 1 (起動ファイルは使わない)。読めなければ 0 で今のまま
    public unsafe byte startGame_load()
    {
        // Nothing is reset until loadGame succeeds, so a failed load leaves the running game or
        // the title screen untouched.
        if (loadGame() == 0)
        {
            return 0;
        }
        // The locks, views and selections cleared here are not in the save array, so they would
        // otherwise carry over from the game that was running. Unlike state 13 in nextTimer,
        // startGame_main1 is skipped, and only startGame_main2 finishes setup.
        newGameState();
        m_bTrainLock = 0;
        m_bTravelerLock = 0;
        m_bCarLock = 0;
        m_bTrainView = 0;
        m_bTravelerView = 0;
        m_bCarView = 0;
        m_bPutTrainStC = 0;
        m_iaTrainPassenger = null;
        m_sXML.op_Assign((sbyte*)null);
        startGame_main2();
        // Redraws the fund window from the loaded m_la[1].
        setFund();
        repaint();
        return 1;
    }

    // システムの窓: 1 セーブ, 2 ロード, 3 サーバーへセーブ。終わるとメニューを閉じて知らせる
    public void execSystem(int r)
    {
        J_String s = null;
        // Both flags are cleared first, so the menu closes whichever r was chosen.
        m_bCSystem = 0;
        m_bCmd = 0;
        if (r == 1)
        {
            s = new J_String(saveGame() != 0 ? "セーブしました" : "セーブできません");
        }
        if (r == 2)
        {
            s = new J_String(startGame_load() != 0 ? "ロードしました" : "セーブがありません");
        }
        if (r == 3)
        {
            // An empty login ID (strlen 0) shows a prompt to log in from the title instead of
            // attempting a connection.
            if (strlen(LoginID) == 0)
            {
                s = new J_String("タイトルでログインしてください");
            }
            else
            {
                s = new J_String(saveGameNet() != 0 ? "サーバーへセーブしました" : "サーバーへセーブできません");
            }
        }
        putMsg(s, 3000);
        repaint();
    }

    // タイトルの「ログイン」: ID とパスワードの窓を開く
    public void startLogin()
    {
        // While m_bLogin is set, nextTimer sends each frame to checkLoginKey instead of the title
        // menu.
        m_bLogin = 1;
        putLogin();
        TUWnd2.startCmd(m_iWndTitleLogin);
        repaint();
    }

    // ログインの窓: 選んだ行の文字をホストの文字入力で打つ (パスワードは伏せ字)。取り消しで閉じる
    public void checkLoginKey()
    {
        int r;
        // While m_b2IME is set, host text is pending. It is stored into the row the window cursor
        // is on, the window is redrawn, and key handling is skipped for this frame.
        if (m_b2IME != 0)
        {
            setLoginIME(TUWnd2.m_ia2Pos[m_iWndTitleLogin]);
            putLogin();
            repaint();
            return;
        }
        // checkWndKey gives row 1 (ID) or 2 (password) when a row is chosen, and a negative value
        // on cancel. r - 1 converts the row to the 0/1 index that imeOn receives.
        r = checkWndKey(m_iWndTitleLogin, 0);
        if (r > 0)
        {
            imeOn(toString(r == 1 ? LoginID : LoginPass), r - 1);
        }
        else if (r < 0)
        {
            // Closing the window and clearing m_bLogin returns nextTimer to the title menu on the
            // next frame.
            TUWnd2.endCmd(m_iWndTitleLogin);
            m_bLogin = 0;
            repaint();
        }
    }

    /// <summary>
    /// Row 0 shows the ID after a padded label. Row 1 shows one '*' per password character, so a
    /// 6-character password appears as ******.
    /// </summary>
    public void putLogin()
    {
        int i;
        J_String s = new J_String("ID         ");
        s.op_AdditionAssignment(toString(LoginID));
        TUWnd.setStringFit(m_iWndTitleLogin, 0, s);
        s = new J_String("パスワード ");
        for (i = strlen(LoginPass); i > 0; i--)
        {
            s.op_AdditionAssignment("*");
        }
        TUWnd.setStringFit(m_iWndTitleLogin, 1, s);
    }

    // ホストの文字入力 (processIMEEvent) で来た文字を n 0 ログイン ID、1 パスワードへ
    public void setLoginIME(int n)
    {
        // With no pending host text this returns without change, so a second call does nothing.
        if (m_b2IME == 0)
        {
            return;
        }
        // Any n other than 0 writes the password. Clearing m_b2IME afterwards marks the text as
        // consumed.
        setSByteA(n == 0 ? LoginID : LoginPass, m_sIME);
        m_b2IME = 0;
    }
}
