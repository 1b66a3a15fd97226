// メニューとウィンドウの中身
// 地図で取消 (Soft1, 0, 右ボタン) はコマンドの窓、選択 (決定, 左クリック) はカーソルの所の物を選ぶ窓
// 窓の旗 (m_bCmd, m_bCRail ...) は出ている印。奥の窓から順にキーを受け取る
// 地図のコマンド (m_iCmdNow) の間はメニューを隠し、終わると元の窓に戻る
partial class MainCanvas : Canvas
{
    // m_iCmdNow: 地図のコマンド。十の位はコマンドの窓の行、一の位はその下の窓の行
    public const int CMD_LAY = 1, CMD_KOUKA = 2, CMD_CONNECT = 3, CMD_RREMOVE = 4, CMD_RTYPE = 5;
    /// <summary>
    /// The tens digit counts command-window rows from 0, and the ones digit counts sub-window rows
    /// from 1, matching startCommand(10 + r) and the like. For example, CMD_ROADERASE 52 is the
    /// second entry under the sixth row.
    /// </summary>
    public const int CMD_STBUILD = 11, CMD_FORM = 12, CMD_YARD = 13, CMD_STREMOVE = 14;
    public const int CMD_PLACE = 21;
    public const int CMD_SIGSET = 31, CMD_SIGERASE = 32;
    public const int CMD_TBUY = 41, CMD_TSELL = 42;
    public const int CMD_ROADMAKE = 51, CMD_ROADERASE = 52;
    // ホームのダイヤの値 (Form.m_DD、advanceTrain の読み方) と分岐のダイヤ (0 直進, 1 分岐) の色
    public static readonly string[] m_saDD = { "待機", "折返", "停車", "長停車", "通過" };
    public static readonly int[] m_iaDiaClr = { 0x3399ff, 0xff66cc, 0x66ff66, 0xffcc33, 0x999999 };
    /// <summary>
    /// This array is indexed by the kind k given to addChoice, from 1 to 6.
    /// </summary>
    public static readonly string[] m_saChoice = { "", "列車 ", "ホーム ", "駅 ", "分岐", "歩行者 ", "車 " };
    /// <summary>
    /// Entries 0 to 2 are the open periods read by the income window, and 3 to 5 are the closed
    /// periods read by the account window.
    /// </summary>
    public static readonly string[] m_saPeriod = { "今日", "今月", "今年", "前日", "前月", "前年" };

    // メニューの窓を作る (createWnd から)。コマンドの窓は 1 行足せば項目が増える
    public void createWndMenu()
    {
        int i;
        TUWnd.addText(m_iWndDiaM, 4, 0, "");      // ダイヤの窓を 2 段目の帯の下まで
        // Choosing row r here raises the sub-window flag handled by case r of the top window in
        // checkMenuKey.
        m_iWndCmd = TUWnd.add(2, 0, "線路\n駅\n列車\n信号\n土地\n道路\n機能\n情報\nシステム");
        m_iWndCRail = TUWnd.add(2, 10, "敷設\n高架\n接続\n撤去\n種別変更");
        m_iWndCRKouka = TUWnd.add(2, 20, "上り\n水平\n下り");
        m_iWndCStation = TUWnd.add(2, 10, "駅舎\nホーム\n留置線\n撤去");
        m_iWndCTrain = TUWnd.add(2, 10, "列車一覧");
        m_iWndCSignal = TUWnd.add(2, 10, "設置\n撤去");
        m_iWndCTochi = TUWnd.add(2, 10, "購入\n売却");
        m_iWndCRoad = TUWnd.add(2, 10, "建設\n撤去");
        m_iWndCFunc = TUWnd.add(2, 10, "視点\n閉塞の色\n線路の色\n文字の大きさ");
        m_iWndCInfo = TUWnd.add(2, 10, "資産\n収支\n決算");
        m_iWndSystem = TUWnd.add(2, 10, "セーブ\nロード\nサーバーへセーブ");
        m_iWndAssets = TUWnd.add(3, TUWnd.CENTER, "車両\n建物\n土地\n線路\n資産計\n資金\n自己資本比率");
        // Texts are numbered in creation order. The seven labels are texts 0 to 6, so these
        // padding texts are 7 to 13, which putInfo overwrites with values.
        for (i = 0; i < 7; i++) { TUWnd.addText(m_iWndAssets, i, 13, "              "); }
        m_iWndIncome = TUWnd.add(3, TUWnd.CENTER, "            収入         支出");
        // Text 0 is the header, and texts 1 to 3 are the period rows that putInfo fills.
        for (i = 1; i < 4; i++) { TUWnd.addText(m_iWndIncome, i, 0, ""); }
        m_iWndAccount = TUWnd.add(3, TUWnd.CENTER, "            収入         支出         損益");
        for (i = 1; i < 4; i++) { TUWnd.addText(m_iWndAccount, i, 0, ""); }
        m_iRailTyp = 11;       // 線路の型 (checkCursorKeyR は 11..19 を回す)
        // Texts 0 and 1 are the arrows, and text 2 is the speed and cost line that putMenu fills.
        m_iWndRailTyp = TUWnd.add(-2, 0, "←");
        TUWnd.addText(m_iWndRailTyp, 0, 19, "→");
        TUWnd.addText(m_iWndRailTyp, 0, 3, "");
        m_iWndYesNo = TUWnd.add(-3, TUWnd.CENTER, "はい");
        TUWnd.addText(m_iWndYesNo, 0, 6, "いいえ");
        // There are eight lines, the most setChoiceWnd can list, because addChoice keeps at most
        // eight pairs.
        m_iWndChoice = TUWnd.add(2, 0, "\n\n\n\n\n\n\n");
        // 列車: 一覧 6 行、買う型の一覧 6 行、買う窓 (行 0..3 は ← 値 →、4 購入 5 やめる、6 名前 11 価格)
        m_iWndTrainList = TUWnd.add(2, 0, "\n\n\n\n\n");
        m_iWndBuyTrainList = TUWnd.add(2, 22, "\n\n\n\n\n");
        // The five labels are texts 0 to 4, so やめる is text 5, and checkMenuKey treats m_iBuyTrainP
        // 5 as cancel.
        m_iWndBuyTrainPrm = TUWnd.add(8, 22, "両数\n赤\n緑\n青\n購入");
        TUWnd.addText(m_iWndBuyTrainPrm, 4, 6, "やめる");
        TUWnd.addText(m_iWndBuyTrainPrm, 0, 17, "");
        for (i = 0; i < 4; i++) { TUWnd.addText(m_iWndBuyTrainPrm, i, 11, "  "); }
        TUWnd.addText(m_iWndBuyTrainPrm, 1, 17, "             ");
        for (i = 0; i < 4; i++)
        {
            TUWnd.addText(m_iWndBuyTrainPrm, i, 8, "←");
            TUWnd.addText(m_iWndBuyTrainPrm, i, 14, "→");
        }
        m_iWndTrainPrm = TUWnd.add(2, 22, "\n\n\n\n\n\n");
        m_iWndTrainCmd = TUWnd.add(9, 22, "配置\n視点\n運転\n売却");
        // ダイヤ: ホームの窓 (駅名、状態、値を決める) と分岐の窓 (直進・分岐)
        m_iWndStationNameS = TUWnd.add(6, 0, "");
        m_iWndFormState = TUWnd.add(7, 0, "\n");
        m_iWndFormCmd = TUWnd.add(6, 16, string.Join("\n", m_saDD));
        for (i = 0; i < m_saDD.Length; i++) { TUWnd.setTextFC(m_iWndFormCmd, i, m_iaDiaClr[i]); }
        m_iWndPointCmd = TUWnd.add(6, 0, "直進\n分岐");
        TUWnd.setTextFC(m_iWndPointCmd, 0, m_iaDiaClr[0]);
        TUWnd.setTextFC(m_iWndPointCmd, 1, m_iaDiaClr[1]);
        // 駅: 名前、頁 (利用、発展)、頁を選ぶ窓
        m_iWndStationName = TUWnd.add(2, 0, "");
        m_iWndStationWait = TUWnd.add(3, 0, "\n");
        m_iWndStationState = TUWnd.add(3, 0, "\n");
        m_iWndStationCmd = TUWnd.add(3, 16, "利用\n発展");
        m_iWndTravelerPrm = TUWnd.add(2, 0, "\n\n\n");
        m_iWndTravelerCmd = TUWnd.add(6, 0, "視点");
        m_iWndCarPrm = TUWnd.add(2, 0, "\n\n");
        m_iWndCarCmd = TUWnd.add(5, 0, "視点");
        TUWnd2.startCmd(m_iWndCmd);
        TUWnd2.startCmd(m_iWndCRail);
        TUWnd2.startCmd(m_iWndCRKouka);
        TUWnd2.startCmd(m_iWndCStation);
        TUWnd2.startCmd(m_iWndCTrain);
        TUWnd2.startCmd(m_iWndCSignal);
        TUWnd2.startCmd(m_iWndCTochi);
        TUWnd2.startCmd(m_iWndCRoad);
        TUWnd2.startCmd(m_iWndCFunc);
        TUWnd2.startCmd(m_iWndCInfo);
        TUWnd2.startCmd(m_iWndSystem);
        TUWnd2.startCmd(m_iWndTrainCmd);
        TUWnd2.startCmd(m_iWndFormCmd);
        TUWnd2.startCmd(m_iWndPointCmd);
        TUWnd2.startCmd(m_iWndTravelerCmd);
        TUWnd2.startCmd(m_iWndCarCmd);
        TUWnd.swapTextColor(m_iWndTrainList, 0);
        TUWnd.swapTextColor(m_iWndBuyTrainList, 0);
        TUWnd.swapTextColor(m_iWndBuyTrainPrm, 0);
    }

    // メニューのキー (checkGameKey から、カーソルより先に)。受け取ったら 1、地図に任せるなら 0
    public int checkMenuKey(int ms)
    {
        int r;
        // The account popup's countdown runs on every call, before any window takes the key.
        if (m_iAccountWait > 0)
        {
            m_iAccountWait = m_iAccountWait > ms ? m_iAccountWait - ms : 0;
            if (m_iAccountWait == 0) { m_bAccount = 0; repaint(); }
        }
        if (m_bYesNo != 0)
        {
            r = checkYesNoKey(0, 0);
            if (r == 1) { execYes(); }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bCStatus != 0)
        {
            if (m_sbaKey[4] == 1 || m_sbaKey[5] == 1 || isMouseClickL() != 0 || m_iMouseR == 1)
            {
                m_bCStatus = 0;
                repaint();
            }
            return 1;
        }
        if (m_bTrain != 0)
        {
            checkPlaceKey();
            return 1;
        }
        if (m_iCmdNow != 0)
        {
            // A running map command hides the menu, so the key goes on to the map cursor and
            // checkMapKey.
            return 0;
        }
        if (m_bBuyTrainPrm != 0)
        {
            r = checkBuyTrainPrmKey();
            // m_iBuyTrainP 5 is the やめる entry. Any other confirmation prices type m_iBuyTrainS +
            // m_iBuyTrainC times m_iBuyTrainCom + 1, then asks Yes/No; for example, 2000 with
            // m_iBuyTrainCom 2 gives 6000.
            if (r == -1 || (r == 1 && m_iBuyTrainP == 5)) { m_bBuyTrainPrm = 0; }
            else if (r == 1)
            {
                m_sqwCost = (long)Train.getPrice(m_iBuyTrainS + m_iBuyTrainC) * (m_iBuyTrainCom + 1);
                startWndYesNo();
            }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bBuyTrainList != 0)
        {
            r = checkBuyTrainListKey();
            if (r == -1) { m_bBuyTrainList = 0; }
            if (r == 1)
            {
                // The counter is reset, the name goes into text 6, and the window is resized to
                // the new name before the values are drawn.
                m_bBuyTrainPrm = 1;
                m_iBuyTrainCom = 0;
                TUWnd.setString(m_iWndBuyTrainPrm, 6, new J_String(Train.m_sSpecName[m_iBuyTrainS + m_iBuyTrainC]));
                TUWnd2._wm_size_main(m_iWndBuyTrainPrm, TUWnd.m_iaFH[m_iWndBuyTrainPrm]);
                putBuyTrainPrm();
            }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bTrainCmd != 0)
        {
            checkTrainCmdKey();
            return 1;
        }
        if (m_bBuyTrain != 0)
        {
            r = checkTrainListKey();
            if (r == -1) { m_bBuyTrain = 0; }
            if (r == 1)
            {
                // An unbought number leads to the type list. A bought number opens the train
                // window through the same path the choice window uses.
                if (Train.isNonPurchaseFromNo(m_iTrainS + m_iTrainC) != 0)
                {
                    m_bBuyTrainList = 1;
                    putBuyTrainList();
                }
                else
                {
                    openChoiceWnd(1, Train.toIndex(m_iTrainS + m_iTrainC));
                }
            }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bFormCmd != 0)
        {
            r = checkDiaKey(m_iWndFormCmd);
            // Cancel closes both the command and the band. Row r stores value r - 1 at slot
            // m_iDiaPos of form m_iIdx, with 144 slots per form.
            if (r < 0) { m_bFormCmd = 0; m_bFormDia = 0; }
            if (r > 0) { Form.m_DD[m_iIdx * 144 + m_iDiaPos] = (sbyte)(r - 1); }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bPointCmd != 0)
        {
            r = checkDiaKey(m_iWndPointCmd);
            if (r < 0) { m_bPointCmd = 0; m_bPointDia = 0; }
            // The bit number is m_iIdx * 144 + m_iDiaPos. The 144 bits per point are the 18 bytes
            // per point that Bunki.isStraight reads.
            if (r > 0) { setABit(Bunki.m_sbaDia, m_iIdx * 144 + m_iDiaPos, r - 1); }
            // The arrow is refreshed on every call while the window stays open.
            if (m_bPointCmd != 0) { setArrowPoint(); }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bStation != 0)
        {
            r = checkWndKey(m_iWndStationCmd, 0);
            if (r < 0) { TUWnd2.endCmd(m_iWndStationCmd); m_bStation = 0; }
            // Rows 1 and 2 set m_iWndStation_p to the usage page or the growth page.
            if (r == 1) { m_iWndStation_p = m_iWndStationWait; }
            if (r == 2) { m_iWndStation_p = m_iWndStationState; }
            if (r != 0) { repaint(); }
            return 1;
        }
        if (m_bTravelerCmd != 0)
        {
            r = checkWndKey(m_iWndTravelerCmd, 0);
            // Any answer closes the window and gives the cursor back, but only a chosen row starts
            // the view.
            if (r != 0) { m_bTravelerCmd = 0; m_bCursorR = 1; repaint(); }
            if (r > 0) { startTravelerView(); }
            return 1;
        }
        if (m_bCarCmd != 0)
        {
            r = checkWndKey(m_iWndCarCmd, 0);
            if (r != 0) { m_bCarCmd = 0; m_bCursorR = 1; repaint(); }
            if (r > 0) { startCarView(); }
            return 1;
        }
        if (m_iaChoiceWnd != null)
        {
            r = checkWndKey(m_iWndChoice, 0);
            // r - 1 indexes the kind and index pairs, and the list is dropped after any answer.
            if (r != 0) { TUWnd2.endCmd(m_iWndChoice); repaint(); }
            if (r > 0) { execChoiceWnd(r - 1); }
            if (r != 0) { m_iaChoiceWnd = null; }
            return 1;
        }
        if (m_bCRKouka != 0)
        {
            r = checkSubKey(ref m_bCRKouka, m_iWndCRKouka);
            if (r > 0)
            {
                // 上り (r 1) gives 5, 水平 (r 2) gives 0 and 下り (r 3) gives -5. startCommand keeps
                // this value because it sets m_iCmdPrm only for CMD_LAY.
                m_iCmdPrm = (2 - r) * 5;
                startCommand(CMD_KOUKA, m_iWndCRKouka, r);
            }
            return 1;
        }
        if (m_bCRail != 0)
        {
            r = checkSubKey(ref m_bCRail, m_iWndCRail);
            // Row 2 opens the height window. The other rows equal their command numbers; for
            // example, row 4 is CMD_RREMOVE.
            if (r == 2) { m_bCRKouka = 1; }
            else if (r > 0) { startCommand(r, m_iWndCRail, r); }
            return 1;
        }
        if (m_bCStation != 0)
        {
            r = checkSubKey(ref m_bCStation, m_iWndCStation);
            // Row r maps to 10 + r, so row 4 is CMD_STREMOVE. The signal, land and road windows
            // below add 30, 40 and 50 the same way.
            if (r > 0) { startCommand(10 + r, m_iWndCStation, r); }
            return 1;
        }
        if (m_bCTrain != 0)
        {
            r = checkSubKey(ref m_bCTrain, m_iWndCTrain);
            if (r > 0)
            {
                // The only row opens the train list.
                m_bBuyTrain = 1;
                putTrainList();
            }
            return 1;
        }
        if (m_bCSignal != 0)
        {
            r = checkSubKey(ref m_bCSignal, m_iWndCSignal);
            if (r > 0) { startCommand(30 + r, m_iWndCSignal, r); }
            return 1;
        }
        if (m_bCTochi != 0)
        {
            r = checkSubKey(ref m_bCTochi, m_iWndCTochi);
            if (r > 0) { startCommand(40 + r, m_iWndCTochi, r); }
            return 1;
        }
        if (m_bCRoad != 0)
        {
            r = checkSubKey(ref m_bCRoad, m_iWndCRoad);
            if (r > 0) { startCommand(50 + r, m_iWndCRoad, r); }
            return 1;
        }
        if (m_bCFunc != 0)
        {
            r = checkSubKey(ref m_bCFunc, m_iWndCFunc);
            if (r == 1) { change3D(); }
            // Rows 2 and 3 flip m_sba[12] and m_sba[14] between 0 and 1. Row 4 cycles m_sba[16]
            // through 0, 1 and 2, then lays the screen out again with wm_size.
            if (r == 2) { m_sba[12] = (sbyte)(1 - m_sba[12]); }
            if (r == 3) { m_sba[14] = (sbyte)(1 - m_sba[14]); }
            if (r == 4)
            {
                m_sba[16] = (sbyte)((m_sba[16] + 1) % 3);
                wm_size();
            }
            return 1;
        }
        if (m_bCInfo != 0)
        {
            r = checkSubKey(ref m_bCInfo, m_iWndCInfo);
            if (r > 0)
            {
                m_bCStatus = 1;
                // Row 1 picks assets, row 2 income and any later row the account window.
                // m_bCStatus keeps the window up until a key or click.
                m_iSubCmdPos = r == 1 ? m_iWndAssets : (r == 2 ? m_iWndIncome : m_iWndAccount);
            }
            return 1;
        }
        if (m_bCSystem != 0)
        {
            r = checkSubKey(ref m_bCSystem, m_iWndSystem);
            if (r > 0) { execSystem(r); }
            return 1;
        }
        if (m_bCmd != 0)
        {
            // Rows 1 to 9 raise the sub-window flags tested above. Because those are tested first,
            // the newest window gets the next key.
            r = checkSubKey(ref m_bCmd, m_iWndCmd);
            switch (r)
            {
            case 1: m_bCRail = 1; break;
            case 2: m_bCStation = 1; break;
            case 3: m_bCTrain = 1; break;
            case 4: m_bCSignal = 1; break;
            case 5: m_bCTochi = 1; break;
            case 6: m_bCRoad = 1; break;
            case 7: m_bCFunc = 1; break;
            case 8: m_bCInfo = 1; break;
            case 9: m_bCSystem = 1; break;
            }
            return 1;
        }
        // With no window open, the key is left for the map.
        return 0;
    }

    // コマンドの窓 wnd のキー。取消なら flag を 0 に。選んだ行 (1 から) を返す
    public int checkSubKey(ref int flag, int wnd)
    {
        int r = checkWndKey(wnd, 0);
        // Cancel clears the caller's flag through ref. Both cancel and no input return 0, so
        // callers only test for a positive row.
        if (r < 0) { flag = 0; }
        if (r != 0) { repaint(); }
        return r > 0 ? r : 0;
    }

    // カーソルを動かした後 (checkGameKey から)。c はカーソルの選択 1、取消 -1
    public void checkMapKey(int c)
    {
        if (m_bDrive != 0)
        {
            // 運転中: 選択はブレーキ、取消で運転をやめる
            if (c == -1) { m_bDrive = 0; repaint(); }
            return;
        }
        if (m_iCmdNow == 0)
        {
            // Without a command, select opens the choice of things under the cursor and cancel
            // opens the command window.
            if (c == 1) { setChoiceWnd(); }
            if (c == -1) { m_bCmd = 1; repaint(); }
            return;
        }
        // The cost is refreshed before select, so selectCmd decides on the cursor's current place.
        renewCmdCost();
        if (c == 1) { selectCmd(); }
        if (c == -1) { cancelCmd(); }
    }

    // 地図のコマンドを始める。名前 (窓 wnd の行 r) を知らせる
    public void startCommand(int c, int wnd, int r)
    {
        m_iCmdNow = c;
        // -1 means no start point has been chosen yet.
        m_iFY = -1;
        m_sqwCost = 0;
        // The rail-type window shows only for commands that build or retype rail.
        m_bRailTyp = (c == CMD_LAY || c == CMD_KOUKA || c == CMD_CONNECT || c == CMD_RTYPE) ? 1 : 0;
        m_bCursorM = isMeshCmd(c);      // メッシュのコマンドはメッシュのカーソルで
        // m_iFT steers putMenu: 0 and 10 leave the cost to putCursorR, and -1 marks one-point
        // commands whose cost shows at once. CMD_KOUKA keeps the m_iCmdPrm set by its window.
        switch (c)
        {
        case CMD_LAY: m_iFT = 0; m_iCmdPrm = 32767; break;
        case CMD_KOUKA: m_iFT = 10; break;
        case CMD_CONNECT: m_iFT = 50; break;
        case CMD_TBUY: m_iFT = 100; break;
        case CMD_TSELL: m_iFT = 101; break;
        case CMD_FORM: case CMD_YARD: m_iFT = 300; break;
        case CMD_STREMOVE: m_iFT = 301; break;
        default: m_iFT = -1; break;
        }
        // Text r - 1 of wnd is the row just chosen, shown as the command name.
        putMsg(TUW_Text.m_sa[TUWnd.getText(wnd, r - 1)], 3000);
        repaint();
    }

    // 取消: 始点があれば始点を、なければコマンドをやめる
    public void cancelCmd()
    {
        // The first cancel drops only the start point; a second cancel ends the command.
        if (m_iFY != -1)
        {
            m_iFY = -1;
        }
        else
        {
            // Cancelling a placement returns to the train window with the map cursor off.
            if (m_iCmdNow == CMD_PLACE) { m_bTrainCmd = 1; m_bCursorR = 0; }
            m_iCmdNow = 0;
            m_bRailTyp = 0;
            if (m_bCursorM != 0) { m_bCursorM = 0; setRYXfromAYX(); }  // 点のカーソルをそのメッシュへ
        }
        repaint();
    }

    // メッシュ (m_swa[4], m_swa[5]) に働くコマンド
    public byte isMeshCmd(int c)
    {
        return (c == CMD_RREMOVE || c == CMD_RTYPE || c == CMD_STBUILD || c == CMD_TBUY || c == CMD_TSELL
            || c == CMD_ROADMAKE || c == CMD_ROADERASE) ? (byte)1 : (byte)0;
    }

    // 点 (y, x) を通る線路の高さ。無ければ地面 (m_sdwa[12])
    public int getRailZ(int y, int x)
    {
        // When several valid rails pass the point, the first one wins. With none, m_sdwa[12] is
        // returned unchanged, so its last value serves as the ground.
        for (int i = 0; i < Rail.size(); i++)
        {
            if (Rail.isValid(i) != 0 && Rail.isOnLine(Rail.m_iFY[i], Rail.m_iFX[i], Rail.m_iTY[i], Rail.m_iTX[i], y, x) != 0)
            {
                return Rail.getZ(i, y, x);
            }
        }
        return m_sdwa[12];
    }

    // カーソルの所でコマンドにかかる費用 m_sqwCost (-1 できない)。敷設と高架は描くとき (putCursorR) に
    public void renewCmdCost()
    {
        // t is the map type of the mesh cursor, used by the one-point cases.
        int i, j, t = getMapTyp(m_swa[4], m_swa[5]);
        if (m_iFY != -1)
        {
            switch (m_iCmdNow)
            {
            case CMD_CONNECT:
                // The end height comes from the rail under the cursor and stays in m_sdwa[12] for
                // execYes.
                m_sdwa[12] = getRailZ(m_sdwa[13], m_sdwa[14]);
                m_sqwCost = getRailCost(m_sdwa[12] - m_iFZ, m_sdwa[13] - m_iFY, m_sdwa[14] - m_iFX, m_iRailTyp);
                break;
            case CMD_TBUY: selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -1); break;
            case CMD_TSELL: selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -2); break;
            case CMD_RREMOVE:
                // 範囲の地上と高架、それぞれ 20。範囲にホームがあれば 1000
                m_sqwCost = (getRailListM(0, 0, 1).Length > 0 ? 20 : 0) + (getRailListM(1, 32767, 1).Length > 0 ? 20 : 0);
                // Every mesh of the range is checked, in either corner order. The < 1000 test adds
                // 1000 at most once; for example, both layers plus a platform give 1040.
                for (i = System.Math.Min(m_iFY, m_swa[4]); i <= System.Math.Max(m_iFY, m_swa[4]); i++)
                {
                    for (j = System.Math.Min(m_iFX, m_swa[5]); j <= System.Math.Max(m_iFX, m_swa[5]); j++)
                    {
                        if (m_sqwCost < 1000 && FoBuild.getAllM_main(i, j, 0, 32767).Length > 0) { m_sqwCost += 1000; }
                    }
                }
                break;
            case CMD_FORM: renewCostForm(0); break;
            case CMD_YARD: renewCostForm(1); break;
            case CMD_STREMOVE: renewCostRForm(); break;
            }
            return;
        }
        switch (m_iCmdNow)
        {
        case CMD_RREMOVE:
            // 地上と高架、それぞれ 20。ホームがあれば 1000
            m_sqwCost = (getRailListM(0, 0).Length > 0 ? 20 : 0) + (getRailListM(1, 32767).Length > 0 ? 20 : 0)
                + (FoBuild.getAllM_main(m_swa[4], m_swa[5], 0, 32767).Length > 0 ? 1000 : 0);
            break;
        case CMD_RTYPE:
            // There are five ints per rail, the first being its index. Only rails of another type
            // cost anything, priced on their length in cm.
            m_iaRailList = getRailListM(-32768, 32767);
            m_sqwCost = 0;
            for (i = 0; i < m_iaRailList.Length; i += 5)
            {
                if (Rail.getTyp(m_iaRailList[i]) != m_iRailTyp)
                {
                    m_sqwCost += getRailCost(Rail.length_cm(m_iaRailList[i]), m_iRailTyp);
                }
            }
            break;
        case CMD_STBUILD:
            // Types 6 and 23, roads and negative types give -1. Otherwise the cost is the station
            // cost plus the land value, except on type 2.
            m_sqwCost = (t == 6 || t == 23 || isRoad(t) != 0 || t < 0) ? -1
                : StBuild.getCost() + (t != 2 ? getLandValue_myx(m_swa[4], m_swa[5]) : 0);
            break;
        // Type 23 costs 1000. A cost of 0 lets selectCmd start a platform removal instead.
        case CMD_STREMOVE: m_sqwCost = t == 23 ? 1000 : 0; break;
        case CMD_SIGSET:
            // The cost is 1000 when a rail passes the point at the height found there, and -1
            // otherwise.
            m_sqwCost = Rail.getAll_RZYX(getRailZ(m_sdwa[13], m_sdwa[14]), m_sdwa[13], m_sdwa[14]) != null ? 1000 : -1;
            break;
        case CMD_ROADMAKE:
            // The same refusals as for a station apply. Otherwise the cost is the mesh price plus
            // 1000.
            m_sqwCost = (t == 6 || t == 23 || isRoad(t) != 0 || t < 0) ? -1 : getPrice(m_swa[4], m_swa[5]) + 1000;
            break;
        case CMD_ROADERASE: m_sqwCost = isRoad(t) != 0 ? 1000 : -1; break;
        }
    }

    // コマンドの選択: 2 点のコマンドは始点を決め、決まっていれば費用を見せて はい/いいえ
    public void selectCmd()
    {
        switch (m_iCmdNow)
        {
        case CMD_LAY: case CMD_KOUKA: case CMD_CONNECT: case CMD_FORM: case CMD_YARD:
            if (m_iFY == -1)
            {
                // The start keeps the rail height found there, so later costs use m_sdwa[12] -
                // m_iFZ.
                m_iFZ = getRailZ(m_sdwa[13], m_sdwa[14]);
                m_iFY = m_sdwa[13];
                m_iFX = m_sdwa[14];
                repaint();
                return;
            }
            // Laying and elevation extend the drawn rail before the cost check, while connect,
            // platform and yard go straight to Yes/No.
            if (m_iCmdNow == CMD_LAY || m_iCmdNow == CMD_KOUKA) { extendRail(0); }
            break;
        case CMD_RREMOVE: case CMD_TBUY: case CMD_TSELL:
            if (m_iFY == -1)
            {
                // Mesh commands take the start from the mesh cursor and recost at once so the
                // range cost shows.
                m_iFY = m_swa[4];
                m_iFX = m_swa[5];
                renewCmdCost();
                repaint();
                return;
            }
            break;
        case CMD_STREMOVE:
            // Only a cost of 0 (no station building) starts a platform removal. With no platform
            // at the point, the break falls through to the cost check, which refuses.
            if (m_iFY == -1 && m_sqwCost == 0)
            {
                // 駅舎でなければホームの一部を取り除く始点
                if (FoBuild.getAll_RYX(m_sdwa[13], m_sdwa[14]) == null) { break; }
                m_iFZ = getRailZ(m_sdwa[13], m_sdwa[14]);
                m_iFY = m_sdwa[13];
                m_iFX = m_sdwa[14];
                repaint();
                return;
            }
            break;
        case CMD_SIGERASE:
            eraseSignal(getRailZ(m_sdwa[13], m_sdwa[14]), m_sdwa[13], m_sdwa[14]);
            repaint();
            return;
        case CMD_PLACE:
            selectPlace();
            return;
        }
        // Both -1 (not possible here) and 0 (nothing to do) refuse, so only a positive cost asks
        // Yes/No.
        if (m_sqwCost <= 0)
        {
            putMsg(new J_String("ここではできません"), 3000);
        }
        else
        {
            startWndYesNo();
        }
        repaint();
    }

    // はい: 今の窓かコマンドを行う
    public void execYes()
    {
        if (m_bBuyTrainPrm != 0)
        {
            // On failure the windows stay open for another try.
            if (buyTrain() == 0)
            {
                putMsg(new J_String("資金が足りません"), 3000);
                return;
            }
            m_bBuyTrainPrm = 0;
            m_bBuyTrainList = 0;
            putTrainList();
            return;
        }
        // Passengers are taken off before the train leaves the rail, then the train is sold and
        // removed. Setting m_iTrainIdx to -1 and giving the cursor back ends the train window.
        if (m_iCmdNow == 0 && m_bTrainCmd != 0)
        {
            // 売る: 線路から外し、乗客を降ろし、車両を消す
            if (Train.isArrange(m_iTrainIdx) != 0)
            {
                Traveler.setNonPlacement(m_iTrainIdx);
                Train.setNonPlacement(m_iTrainIdx);
            }
            sellTrain(m_iTrainIdx);
            Train.remove(m_iTrainIdx);
            m_iTrainIdx = -1;
            m_bTrainCmd = 0;
            m_bCursorR = 1;
            putTrainList();
            return;
        }
        switch (m_iCmdNow)
        {
        case CMD_LAY: case CMD_KOUKA:
            constructRail();
            break;
        case CMD_CONNECT:
            // m_la[6] is the rail figure that the asset window shows, and the same cost comes out
            // of the fund.
            m_la[6] += m_sqwCost;
            addFund(-m_sqwCost);
            constructRail(m_iRailTyp, m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14]);
            break;
        case CMD_RREMOVE:
            // 範囲 (始めのメッシュからカーソルのメッシュ) の地上の線路、次に高架の線路を取り除く
            m_iaRailList = getRailListM(0, 0, 1);
            if (m_iaRailList.Length > 0) { removeRail(0, 1); }
            m_iaRailList = getRailListM(1, 32767, 1);
            if (m_iaRailList.Length > 0) { removeRail(1, 1); }
            m_iFY = -1;
            break;
        case CMD_RTYPE: changeRail(); break;
        case CMD_STBUILD: constructStation(); break;
        case CMD_FORM: constructFoBuild(0); m_iFY = -1; break;
        case CMD_YARD: constructFoBuild(1); m_iFY = -1; break;
        case CMD_STREMOVE:
            // With no start point, the station building at the cursor is removed. With a start
            // point, the section from the start to the cursor point is removed.
            if (m_iFY == -1)
            {
                removeStBuild();
            }
            else
            {
                m_iNY = m_sdwa[13];
                m_iNX = m_sdwa[14];
                removeFoBuild();
                m_iFY = -1;
            }
            break;
        case CMD_SIGSET: setSignal(getRailZ(m_sdwa[13], m_sdwa[14]), m_sdwa[13], m_sdwa[14]); break;
        // Clearing the start lets the next select begin a new range.
        case CMD_TBUY: buyTochi(); m_iFY = -1; break;
        case CMD_TSELL: sellTochi(); m_iFY = -1; break;
        case CMD_ROADMAKE: createRoad(); break;
        case CMD_ROADERASE: eraseRoad(); break;
        }
    }

    // 列車の窓 (putTrainPrm) のコマンド: 配置、視点、運転、売却
    public void checkTrainCmdKey()
    {
        int r = checkWndKey(m_iWndTrainCmd, 0);
        if (r < 0)
        {
            m_bTrainCmd = 0;
            m_bCursorR = 1;
        }
        if (r == 1)
        {
            m_bTrainCmd = 0;
            m_bCursorR = 1;
            // Placing runs as a map command, and cancelCmd returns here with the window reopened.
            startCommand(CMD_PLACE, m_iWndTrainCmd, r);
        }
        if (r == 2 || r == 3)
        {
            // View and drive need a placed train. Drive starts with speed, top speed and handle
            // all at 0.
            if (Train.isArrange(m_iTrainIdx) == 0)
            {
                putMsg(new J_String("配置されていません"), 3000);
            }
            else
            {
                if (r == 3)
                {
                    m_bDrive = 1;
                    m_iDriveSpeed = 0;
                    m_iDriveMaxSpeed = 0;
                    m_iDriveHandle = 0;
                }
                closeMenu();
                startTrainView();
            }
        }
        if (r == 4)
        {
            // A negative cost means income: 80% of the value at this year and month, shown by
            // setWndCost in the Yes/No window. For example, a value of 10000 gives -8000.
            m_sqwCost = -(Train.getValue(m_iTrainIdx, getYM()) * 8 / 10);
            startWndYesNo();
        }
        if (r != 0) { repaint(); }
    }

    // 窓を全部閉じて地図へ
    public void closeMenu()
    {
        // Only the train windows and the top command window close, and the map cursor comes back.
        m_bTrainCmd = 0;
        m_bBuyTrain = 0;
        m_bCmd = 0;
        m_bCTrain = 0;
        m_bCursorR = 1;
    }

    // 列車を置く 1: カーソルの点の線路で向きを選び始める
    public void selectPlace()
    {
        int z = getRailZ(m_sdwa[13], m_sdwa[14]);
        // These are the directions available at this rail point; the first one starts the arrow.
        int[] dvyx = Rail.getAllDVYX(z, m_sdwa[13], m_sdwa[14]);
        if (dvyx.Length == 0)
        {
            putMsg(new J_String("ここではできません"), 3000);
            return;
        }
        m_sdwa[12] = z;
        m_iArrowY = dvyx[0];
        m_iArrowX = dvyx[1];
        // m_bTrain routes the next keys to checkPlaceKey.
        m_iArrowR = -1;
        m_bTrain = 1;
        repaint();
    }

    // 列車を置く 2: 矢印の向きで線路に置く (checkArrowKey → Train.setRail)
    public void checkPlaceKey()
    {
        int r = checkArrowKey();
        if (r == -1)
        {
            m_bTrain = 0;
        }
        if (r == 1)
        {
            m_bTrain = 0;
            // A placed train is taken off first, so placing it again moves it.
            if (Train.isArrange(m_iTrainIdx) != 0)
            {
                Traveler.setNonPlacement(m_iTrainIdx);
                Train.setNonPlacement(m_iTrainIdx);
            }
            // On failure, CMD_PLACE keeps running for another point. On success, the command ends
            // and the train window reopens.
            if (Train.setRail(m_iTrainIdx, m_sdwa[12], m_sdwa[13], m_sdwa[14], m_iArrowY, m_iArrowX) == 0)
            {
                putMsg(new J_String("ここではできません"), 3000);
            }
            else
            {
                m_iCmdNow = 0;
                m_bTrainCmd = 1;
                m_bCursorR = 0;
            }
            putTrainList();
        }
        if (r != 0) { repaint(); }
    }

    // カーソルの所の物 (列車、ホーム、駅、分岐、歩行者、車) を選ぶ窓。1 つならすぐ開く
    public void setChoiceWnd()
    {
        int i, n;
        int y = m_sdwa[13];
        int x = m_sdwa[14];
        int[] a = null;
        J_String s = null;
        m_iaChoiceWnd = new int[0];
        Train.setAS4R();
        // Trains near the point pass through eraseRepeatN before they are listed.
        a = TUJLib.eraseRepeatN(Train.searchIndex_syx(y, x), 1);
        for (i = 0; i < a.Length; i++) { addChoice(1, a[i]); }
        a = searchFormIndex(y, x);
        for (i = 0; a != null && i < a.Length; i++) { addChoice(2, a[i]); }
        i = searchStationIndex();
        if (i >= 0) { addChoice(3, i); }
        for (i = 0; i < Bunki.size(); i++)
        {
            // A point is listed only when its coordinates equal the cursor point exactly.
            if (Bunki.isValid(i) != 0 && Bunki.m_y[i] == y && Bunki.m_x[i] == x) { addChoice(4, i); }
        }
        for (i = 0; i < Traveler.size(); i++)
        {
            if (Traveler.isValid(i) == 0) { continue; }
            a = Traveler.getRYX(i);
            // Pedestrians are listed within 50 on both axes, and cars use the same radius through
            // Car.searchIndex.
            if (a != null && abs(a[0] - y) <= 50 && abs(a[1] - x) <= 50) { addChoice(5, i); }
        }
        a = Car.searchIndex(y, x, 50);
        for (i = 0; i < a.Length; i++) { addChoice(6, a[i]); }
        n = m_iaChoiceWnd.Length / 2;
        // If nothing is found, no window opens; a single thing opens directly without the list.
        if (n == 0)
        {
            m_iaChoiceWnd = null;
            return;
        }
        if (n == 1)
        {
            execChoiceWnd(0);
            m_iaChoiceWnd = null;
            repaint();
            return;
        }
        // 窓の行を選べる物の数に (作ったときの 8 行まで)
        TUWnd.m_iaN[m_iWndChoice] = n;
        for (i = 0; i < n; i++)
        {
            int k = m_iaChoiceWnd[i * 2], idx = m_iaChoiceWnd[i * 2 + 1];
            s = new J_String(m_saChoice[k]);
            // Trains show their number as m_n + 1.
            if (k == 1) { IntToString(ref s, Train.m_n[idx] + 1, 2, 48); s = new J_String("列車 No." + s); }
            if (k == 2) { s.op_AdditionAssignment(Station.getName(Form.m_st[idx])); }
            if (k == 3) { s.op_AdditionAssignment(Station.getName(idx)); }
            if (k == 5) { s.op_AdditionAssignment(Traveler.m_swNP[idx] + "人"); }
            if (k == 6) { s.op_AdditionAssignment(Car.m_swNP[idx] + "人"); }
            TUWnd.setString(m_iWndChoice, i, s);
        }
        TUWnd2.setTextFont(m_iWndChoice, TUWnd.m_iaFH[m_iWndChoice]);
        TUWnd2._wm_size_main(m_iWndChoice, TUWnd.m_iaFH[m_iWndChoice]);
        // The window opens at the screen point plus half a block, pulled left or up to stay on
        // screen. For example, width 640, window 200 and x 500 give 440.
        x = getSXfromRX(x) + m_iBlockSize / 2;
        y = getPYfromRY(y) + m_iBlockSize / 2;
        TUWnd.m_iaX[m_iWndChoice] = x + TUWnd.m_iaW[m_iWndChoice] < getWidth() ? x : getWidth() - TUWnd.m_iaW[m_iWndChoice];
        TUWnd.m_iaY[m_iWndChoice] = y + TUWnd.m_iaH[m_iWndChoice] < getHeight() ? y : getHeight() - TUWnd.m_iaH[m_iWndChoice];
        TUWnd2.startCmd(m_iWndChoice);
        repaint();
    }

    public void addChoice(int k, int idx)
    {
        // 16 ints hold 8 pairs, the line count of the choice window, and further hits are dropped.
        if (m_iaChoiceWnd.Length < 16)
        {
            m_iaChoiceWnd = TUJLib.arrayadd(m_iaChoiceWnd, k);
            m_iaChoiceWnd = TUJLib.arrayadd(m_iaChoiceWnd, idx);
        }
    }

    // 一覧から列車の窓を開く (選ぶ窓と同じ execChoiceWnd で)
    public void openChoiceWnd(int k, int idx)
    {
        // A single pair reuses execChoiceWnd. Clearing the list afterwards keeps the choice window
        // from being drawn or keyed.
        m_iaChoiceWnd = new int[] { k, idx };
        execChoiceWnd(0);
        m_iaChoiceWnd = null;
    }

    // 開いている窓を描く (paint の窓のところから)
    public void putMenu()
    {
        if (m_bRailTyp != 0)
        {
            J_String s = null;
            J_String a = null;
            // Speed is the type times 10, so type 11 shows 110 km/h, followed by the cost of 100
            // length units of that type.
            IntToString(ref s, m_iRailTyp * 10, 3, 32);
            s.op_AdditionAssignment("km/h 費用");
            LongToFundString(ref a, getRailCost(100, m_iRailTyp), 1);
            s.op_AdditionAssignment(a);
            TUWnd.setStringFit(m_iWndRailTyp, 2, s);
            TUWnd2.put(m_iWndRailTyp);
        }
        // With a start point, every command except laying and elevation shows its cost. Before
        // one, only one-point commands and CMD_STREMOVE show it, except placing and signal
        // removal. A cost of -1 never shows.
        if (m_iCmdNow != 0)
        {
            // 費用: 2 点のコマンドは始点を決めてから (敷設と高架は putCursorR が出す)、1 点のコマンドはいつも
            if (m_sqwCost >= 0 && (m_iFY != -1 ? m_iFT != 0 && m_iFT != 10
                : (m_iFT == -1 || m_iCmdNow == CMD_STREMOVE) && m_iCmdNow != CMD_PLACE && m_iCmdNow != CMD_SIGERASE))
            {
                // Selling shows a 95% refund as a negative amount; for example, 2000 gives -1900.
                setWndCost(m_iCmdNow == CMD_TSELL ? -(m_sqwCost * 95 / 100) : m_sqwCost);
            }
        }
        else if (m_bBuyTrain == 0)
        {
            // The command windows stay hidden while the train list is open.
            if (m_bCmd != 0) { TUWnd2.put(m_iWndCmd); }
            if (m_bCRail != 0) { TUWnd2.put(m_iWndCRail); }
            if (m_bCRKouka != 0) { TUWnd2.put(m_iWndCRKouka); }
            if (m_bCStation != 0) { TUWnd2.put(m_iWndCStation); }
            if (m_bCTrain != 0) { TUWnd2.put(m_iWndCTrain); }
            if (m_bCSignal != 0) { TUWnd2.put(m_iWndCSignal); }
            if (m_bCTochi != 0) { TUWnd2.put(m_iWndCTochi); }
            if (m_bCRoad != 0) { TUWnd2.put(m_iWndCRoad); }
            if (m_bCFunc != 0) { TUWnd2.put(m_iWndCFunc); }
            if (m_bCInfo != 0) { TUWnd2.put(m_iWndCInfo); }
            if (m_bCSystem != 0) { TUWnd2.put(m_iWndSystem); }
        }
        if (m_iCmdNow == 0)
        {
            if (m_bBuyTrain != 0) { TUWnd2.put(m_iWndTrainList); }
            if (m_bBuyTrainList != 0) { TUWnd2.put(m_iWndBuyTrainList); }
            if (m_bBuyTrainPrm != 0) { TUWnd2.put(m_iWndBuyTrainPrm); }
            if (m_bTrainCmd != 0)
            {
                putTrainPrm();
                TUWnd2.put(m_iWndTrainPrm);
                TUWnd2.put(m_iWndTrainCmd);
            }
        }
        if (m_bFormDia != 0) { putFormDia(); }
        if (m_bPointDia != 0) { putPointDia(); }
        if (m_bStation != 0) { putStation(); }
        if (m_bTravelerCmd != 0)
        {
            putTravelerPrm();
            TUWnd2.put(m_iWndTravelerPrm);
            TUWnd2.put(m_iWndTravelerCmd);
        }
        if (m_bCarCmd != 0)
        {
            putCarPrm();
            TUWnd2.put(m_iWndCarPrm);
            TUWnd2.put(m_iWndCarCmd);
        }
        if (m_iaChoiceWnd != null) { TUWnd2.put(m_iWndChoice); }
        if (m_bCStatus != 0 || m_bAccount != 0)
        {
            // A status window that was asked for takes priority over the account popup.
            int w = m_bCStatus != 0 ? m_iSubCmdPos : m_iWndAccount;
            putInfo(w);
            TUWnd2.put(w);
        }
        if (m_bYesNo != 0)
        {
            // Without a command, the Yes/No cost comes from buying or selling a train.
            if (m_iCmdNow == 0) { setWndCost(m_sqwCost); }
            TUWnd2.put(m_iWndYesNo);
        }
        if (m_bPutTrainStC != 0 && m_iTrainIdx >= 0) { TUWnd2.put(m_iWndTrainStateC); }
    }

    // 資産、収支 (今の期)、決算 (締めた期) の窓の数字
    public void putInfo(int w)
    {
        int i;
        J_String s = null;
        J_String a = null;
        if (w == m_iWndAssets)
        {
            // Vehicles, buildings, land, rail, total and fund go to texts 7 to 12, and the ratio
            // with the capital state goes to text 13.
            long[] v = { m_la[3], m_la[4], m_la[5], m_la[6], getAssets(), m_la[1] };
            for (i = 0; i < 6; i++)
            {
                LongToFundString(ref a, v[i], 14);
                TUWnd.setString(w, i + 7, a);
            }
            IntToString(ref a, getEquityRatio(), 3, 32);
            a.op_AdditionAssignment("% ");
            a.op_AdditionAssignment(m_saBalanceName[getCapitalState()]);
            TUWnd.setString(w, 13, a);
            return;
        }
        for (i = 0; i < 3; i++)
        {
            // Income reads periods 0 to 2 and account reads 3 to 5. m_sdwa[k] is income and
            // m_sdwa[k + 6] is spending; for example, 前日 uses m_sdwa[3] and m_sdwa[9].
            int k = w == m_iWndIncome ? i : i + 3;
            s = new J_String(m_saPeriod[k]);
            LongToFundString(ref a, m_sdwa[k], 13);
            s.op_AdditionAssignment(a);
            LongToFundString(ref a, m_sdwa[k + 6], 13);
            s.op_AdditionAssignment(a);
            if (w == m_iWndAccount)
            {
                // The cast makes the subtraction happen in long.
                LongToFundString(ref a, (long)m_sdwa[k] - m_sdwa[k + 6], 13);
                s.op_AdditionAssignment(a);
            }
            TUWnd.setStringFit(w, i + 1, s);
        }
    }

    // 買う型の一覧 (6 行): 名前と 1 両の価格
    public void putBuyTrainList()
    {
        int i, t;
        J_String s = null;
        J_String a = null;
        for (i = 0; i < 6; i++)
        {
            // Six types are listed from m_iBuyTrainS, with names padded to 8 characters before the
            // price.
            t = m_iBuyTrainS + i;
            s = new J_String(Train.m_sSpecName[t]);
            while (s.length() < 8) { s.op_AdditionAssignment(" "); }
            LongToFundString(ref a, Train.getPrice(t), 11);
            s.op_AdditionAssignment(a);
            TUWnd.setStringFit(m_iWndBuyTrainList, i, s);
        }
    }

    // 列車の一覧 (6 行): 番号、型、両数、置いていなければ 未配置。買っていなければ 未購入
    public void putTrainList()
    {
        int i, n, t;
        J_String s = null;
        for (i = 0; i < 6; i++)
        {
            n = m_iTrainS + i;
            // A toIndex result below 0 means that number has not been bought.
            t = Train.toIndex(n);
            IntToString(ref s, n + 1, 2, 48);
            if (t < 0)
            {
                s.op_AdditionAssignment(" 未購入");
            }
            else
            {
                s.op_AdditionAssignment(" " + Train.m_sSpecName[Train.m_Typ[t]] + " ×" + Train.m_rc[t]);
                if (Train.isNonPlacement(t) != 0) { s.op_AdditionAssignment(" 未配置"); }
            }
            TUWnd.setStringFit(m_iWndTrainList, i, s);
        }
    }

    // 列車の窓 (m_iTrainIdx): 番号と型、最高速度、乗客、収入 (今日、今月、今年)、次の駅
    public void putTrainPrm()
    {
        int i, t = m_iTrainIdx;
        J_String s = null;
        J_String a = null;
        long[] v = { Train.m_IncomeD[t], Train.m_IncomeM[t], Train.m_IncomeY[t] };
        IntToString(ref a, Train.m_n[t] + 1, 2, 48);
        TUWnd.setStringFit(m_iWndTrainPrm, 0, new J_String("No." + a + " " + Train.m_sSpecName[Train.m_Typ[t]] + " ×" + Train.m_rc[t]));
        TUWnd.setStringFit(m_iWndTrainPrm, 1, new J_String("最高 " + Train.getMaxSP_km(t) / 10 + "km/h"));
        TUWnd.setStringFit(m_iWndTrainPrm, 2, new J_String("乗客 " + Train.getTakeP(t) + "/" + Train.getCapacity(t)));
        for (i = 0; i < 3; i++)
        {
            s = new J_String(i == 0 ? "収入" : "    ");
            s.op_AdditionAssignment(m_saPeriod[i]);
            LongToFundString(ref a, v[i] / 300000, 12);    // 走行費 (m_la[2]) と同じ 1/300000 の単位
            s.op_AdditionAssignment(a);
            TUWnd.setStringFit(m_iWndTrainPrm, i + 3, s);
        }
        s = new J_String("");
        // The next station is the station of the train's next form m_NF, shown only when it has
        // one.
        if (Train.isNonPlacement(t) != 0) { s = new J_String("未配置"); }
        else if (Train.m_NF[t] >= 0) { s = new J_String("次 "); s.op_AdditionAssignment(Station.getName(Form.m_st[Train.m_NF[t]])); }
        TUWnd.setStringFit(m_iWndTrainPrm, 6, s);
    }

    // ダイヤの帯: a[off..off+143] (10 分ごと) を値の色で、2 段 (0〜12 時、12〜24 時)。m_iDiaPos に枠と時刻
    public void putDiaData(sbyte[] a, int off)
    {
        int i, f = 0;
        J_String s = null;
        int y = TUWnd.m_iaY[m_iWndDiaM] + m_fontM.getHeight() + m_iDiaSizeY + m_iDiaSizeY / 2;
        int x = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
        // The band is drawn in runs, with equal neighbouring slots drawn in one call and i = 144
        // closing the last run. For example, slots 0..35 at 0 and 36..143 at 2 make two calls.
        for (i = 1; i <= 144; i++)
        {
            if (i < 144 && a[off + i] == a[off + f]) { continue; }
            m_tug.setColor(m_iaDiaClr[a[off + f]]);
            putDiaData_plan(y, x, f, i - 1);
            f = i;
        }
        i = m_iDiaPos;
        m_tug.setColor(0xffffff);
        // Slot i is column i % 72 of band i / 72, and the second band sits 10 m_iDiaSizeY rows
        // lower. For example, slot 80 is column 8 of the second band.
        m_tug.m_g.drawRect(x + i % 72 * m_iDiaSizeX, y - m_iDiaSizeY / 2 + i / 72 * m_iDiaSizeY * 10, m_iDiaSizeX, m_iDiaSizeY * 4);
        // The time comes from the slot number; for example, slot 80 gives 13:20.
        createTimeString(ref s, i / 6, i % 6 * 10);
        TUWnd.setString(m_iWndDiaTime, 0, s);
        // The time label sits just to the right of the 72-column band.
        TUWnd.m_iaX[m_iWndDiaTime] = x + m_iDiaSizeX * 73;
        TUWnd.m_iaY[m_iWndDiaTime] = y - m_iDiaSizeY / 2 + i / 72 * m_iDiaSizeY * 10;
        TUWnd2.put(m_iWndDiaTime);
    }

    // ホームの状態: 止まれる両数と、m_iDiaPos の区分の値
    public void putFormState(int w)
    {
        J_String s = new J_String("ホーム ");
        // Each car takes 200 length units, so a length of 1000 shows 5 cars.
        s.op_AdditionAssignment(FoBuild.getFormTotalLength(m_iIdx) / 200 + "両");
        TUWnd.setStringFit(w, 0, s);
        TUWnd.setStringFit(w, 1, new J_String(m_saDD[Form.m_DD[m_iIdx * 144 + m_iDiaPos]]));
    }

    // 駅の名前を窓 w に、乗客 (今月、先月) を利用の頁に、住宅と事業所の伸びを発展の頁に
    public void putStationState(int w, int si)
    {
        J_String a = null;
        if (Station.isValid(si) == 0)
        {
            // An invalid station blanks only the name, and the page windows keep their old text.
            TUWnd.setStringFit(w, 0, new J_String(""));
            return;
        }
        TUWnd.setStringFit(w, 0, Station.getName(si));
        IntToString(ref a, Station.m_PTM[si], 7, 32);
        TUWnd.setStringFit(m_iWndStationWait, 0, new J_String("今月 " + a + "人"));
        IntToString(ref a, Station.m_PLM[si], 7, 32);
        TUWnd.setStringFit(m_iWndStationWait, 1, new J_String("先月 " + a + "人"));
        IntToString(ref a, Station.m_PDH[si], 7, 32);
        TUWnd.setStringFit(m_iWndStationState, 0, new J_String("住宅  " + a));
        IntToString(ref a, Station.m_PDO[si], 7, 32);
        TUWnd.setStringFit(m_iWndStationState, 1, new J_String("事業所" + a));
    }

    // 行き先 di の出発と行先 (メッシュの Y, X)
    public J_String getDestinationString(int di, int e)
    {
        J_String s = new J_String(e == 0 ? "出発 " : "行先 ");
        J_String a = null;
        int[] ryx = e == 0 ? Destination.getRYXStart(di) : Destination.getRYXEnd(di);
        // Real coordinates divided by 100 give mesh coordinates, shown as three digits each.
        IntToString(ref a, ryx[0] / 100, 3, 48);
        s.op_AdditionAssignment("Y:" + a);
        IntToString(ref a, ryx[1] / 100, 3, 48);
        s.op_AdditionAssignment(" X:" + a);
        return s;
    }
}
