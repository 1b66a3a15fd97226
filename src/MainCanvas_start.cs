// 起動後の画面、時間の進行、表示の補助
partial class MainCanvas : Canvas
{
    public OpenGL m_gl = new OpenGL();
    /// <summary>
    /// Indexed by getCapitalState in putBalanceName, so that state must stay within 0..4. State 0
    /// shows an empty string.
    /// </summary>
    public static readonly string[] m_saBalanceName = { "", "注意", "警告", "危険", "債務超過" };

    // 起動 (コンストラクタの最後): キーとフォントを用意し、窓を作ってタイトル (シナリオ選び) を出す
    public void init()
    {
        initKey();
        DJFont.m_iScr = 0;      // この MainCanvas のフォントはまだない
        initFont();
        createWnd();
        wm_size();
        // The start menu is the window that nextTimer polls with checkWndKey while no game is
        // running.
        TUWnd2.startCmd(m_iWndTitleHajime);
    }

    // 窓を作る。置き場所は行 (負は下から) と半角桁 (負は右から)。文字列の番号は put… が使う並び
    public void createWnd()
    {
        int i;
        TUWnd2.m_tug = m_tug;
        m_iWndTitleBG = TUWnd.add(2, TUWnd.CENTER, "Train");
        m_iWndTitleHajime = TUWnd.add(5, TUWnd.CENTER, "自由に始める\n路線のある街で始める\n続きから始める\nログイン");
        m_iWndTitleLogin = TUWnd.add(10, TUWnd.CENTER, "ID\nパスワード");
        m_iWndDate = TUWnd.add(0, 0, "0000/00/00");
        m_iWndTime = TUWnd.add(0, 11, "00:00:00.0");
        // Text 1 of the time window is the speed line that putDT fills in. Text 1 of the fund
        // window below is the balance name.
        TUWnd.addText(m_iWndTime, 0, 11, "×2048");
        m_iWndFund = TUWnd.add(0, -1, "-1,000,000,000");
        TUWnd.addText(m_iWndFund, 0, 15, "債務超過");
        m_iWndMsg = TUWnd.add(1, 0, "                                        ");
        m_iWndCoordinateR = TUWnd.add(-1, -1, "Y:000 X:000 Z:00000");
        m_iWndCost = TUWnd.add(-1, -22, "費用-1,000,000,000");
        m_iWndTrainStateC = TUWnd.add(-1, -1, "");
        m_iWndDiaTime = TUWnd.add(1, 0, "00:00");
        m_iWndDiaM = TUWnd.add(1, 0, "0");
        // Places 13 labels in two rows of seven. i / 7 picks row 0 or 2, i % 7 picks a column six
        // half-widths apart, and the label is (i / 7) * 12 + (i % 7) * 2. For example, i = 9 goes
        // to row 2, column 12, with text 16. i starts at 1 because the window's own text already
        // shows 0.
        for (i = 1; i < 14; i++)
        {
            TUWnd.addText(m_iWndDiaM, i / 7 * 2, i % 7 * 6, "" + ((i / 7) * 12 + (i % 7) * 2));
        }
        createWndMenu();
    }

    // ホストからの出来事: タイマー (param = 実時間 ms)、マウス (param = (y << 16) | x)、大きさ
    public override void processEvent(int type, int param)
    {
        // Mouse params pack y in the upper 16 bits and x in the lower 16, so 0x00C80064 gives y
        // 200 and x 100.
        int y = param >> 16;
        int x = param & 0xffff;
        switch (type)
        {
        case Display.TIMER_EXPIRED_EVENT:
            nextTimer(param);
            break;
        case Display.WM_MOUSEMOVE:
            m_iMouseY = y; m_iMouseX = x;
            m_bMouseMove = 1;
            break;
        case Display.WM_LBUTTONDOWN:
            m_iMouseY = y; m_iMouseX = x;
            m_iMouseLY = y; m_iMouseLX = x;
            // The press point and m_sdwa[15], m_sdwa[16] are recorded at press time, so later
            // frames can compare against where the press began.
            m_iMouseLRCY = m_sdwa[15]; m_iMouseLRCX = m_sdwa[16];
            m_iMouseL = 1;
            m_bMouseClick = 0;
            // 1 when the press hit no window (searchWnd < 0), meaning it landed on the map.
            m_bCursorMap = TUWnd2.searchWnd(y, x) < 0 ? 1 : 0;
            break;
        case Display.WM_LBUTTONUP:
            m_iMouseY = y; m_iMouseX = x;
            m_iMouseL = -1;
            break;
        case Display.WM_RBUTTONDOWN:
            m_iMouseR = 1;
            break;
        case Display.WM_MBUTTONDOWN:
            m_iMouseM = 1;
            break;
        case Display.WM_MOUSEWHEEL:
            // Wheel steps add up until nextTimer clears them, so several events within one frame
            // combine.
            m_iMouseWheel = m_iMouseWheel + param;
            break;
        case Display.WM_SIZE:
            // Layout and block size are redone only when initFont returns non-zero.
            if (initFont() != 0)
            {
                wm_size();
                renewBlockSize(0);
                repaint();
            }
            break;
        }
    }

    // 1 フレーム: キーを読み、状態ごとに処理し、時間を進める
    public void nextTimer(int ms)
    {
        int r;
        scanKey(ms);
        // State 13 sets the game up through both startGame_main1 and startGame_main2. A load goes
        // through startGame_load, which skips startGame_main1.
        if (m_iState == 13)
        {
            newGameState();
            startGame_main1();
            startGame_main2();
        }
        else if (m_iState == 14)
        {
            if (m_iMsgWait > 0)
            {
                // Counts down without going below zero. 2500 with ms 1000 becomes 1500, while 300
                // with ms 1000 becomes 0 and triggers one repaint.
                m_iMsgWait = m_iMsgWait > ms ? m_iMsgWait - ms : 0;
                if (m_iMsgWait == 0) { repaint(); }
            }
            checkGameKey(ms);
            nextFrame(ms, 0);
        }
        else if (m_bLogin != 0)
        {
            checkLoginKey();
        }
        else
        {
            // Rows 1 and 2 start scenario r - 1. 0 means nothing was chosen this frame, and a
            // negative r does nothing.
            r = checkWndKey(m_iWndTitleHajime, 0);
            if (r == 3)
            {
                if (startGame_load() != 0)
                {
                    // The title menu closes only on a successful load. On failure, row 2's text
                    // changes so the player can see why and choose again.
                    TUWnd2.endCmd(m_iWndTitleHajime);
                }
                else
                {
                    TUWnd.setStringFit(m_iWndTitleHajime, 2, new J_String("続きから始める (セーブがありません)"));
                    repaint();
                }
            }
            else if (r == 4)
            {
                startLogin();
            }
            else if (r > 0)
            {
                startScenario(r - 1);
            }
        }
        // マウス: L は押して 1、押している間 ms を足し、離して -1 (1 フレーム)。R, M, ホイール、移動は 1 フレーム
        if (m_iMouseL == -1) { m_iMouseL = 0;
        } else if (m_iMouseL > 0) { m_iMouseL = m_iMouseL + ms; }
        // After a press, m_iMouseL reads 1 in the first frame and then gains ms each frame: 1, 17,
        // 33 at 16 ms frames. The inputs below are cleared here, so each press or wheel step is
        // seen by exactly one frame.
        m_iMouseR = 0;
        m_iMouseM = 0;
        m_iMouseWheel = 0;
        m_bMouseMove = 0;
        // All repaint requests made during the frame merge into this single repaint.
        if (m_bRepaint != 0)
        {
            m_bRepaint = 0;
            repaint();
        }
    }

    // 新しいゲーム: 列車も線路の始点も選んでいない、点のカーソルと日時を出す
    public void newGameState()
    {
        m_iTrainIdx = -1;
        m_iFY = -1;
        m_bCursorR = 1;
        m_bPutDateTime = 1;
    }

    // 遊んでいる間のキー。メニューの窓はカーソルより先にここで見る
    public void checkGameKey(int ms)
    {
        // When the menu uses the key, the frame's key handling ends here, so the cursor does not
        // also move.
        if (checkMenuKey(ms) != 0) { return; }
        if (m_bCursorM != 0)
        {
            checkMapKey(checkCursorKeyM(ms));
        }
        else
        {
            checkMapKey(checkCursorKeyR(ms));
        }
    }

    // 時間を進める。f == 0: ms は実時間で、速度の設定 (m_sba[3], 負は停止) をかける
    // f != 0: 始める前の早回しで ms はゲームの時間
    public void nextFrame(int ms, int f)
    {
        int i, t;
        int[] ia = null;
        // m0 is the game minute before this step (m_la[0] is in ms). The loop below runs for each
        // whole minute the step crosses.
        long m0 = m_la[0] / 60000;
        if (f == 0)
        {
            if (m_sba[3] <= 0)
            {
                return;
            }
            // Speed step s multiplies time by 2^(s-1): s 1 is ×1 and s 12 is ×2048. At top speed,
            // 50 ms of real time becomes 102400 ms of game time.
            ms = ms * pow_2(m_sba[3] - 1);
        }
        drive(ms);
        // Cars advance by the value advanceTrain returns, which is not necessarily the original
        // step.
        ms = advanceTrain(ms);
        ia = Car.advance(ms);
        for (i = 0; i < ia.Length; i++)
        {
            // Car.advance returns the indices to remove, and they are removed only after it has
            // finished.
            Car.remove(ia[i]);
        }
        // 1 分ごとに街が育ち、乗客と行き先が入れ替わる。6 時から 21 時は毎時、家と事業所から人が出る
        for (long m = m0 + 1; m <= m_la[0] / 60000; m++)
        {
            // Each crossed minute runs once, even when one frame spans many minutes. Departures
            // fire on whole hours from 6 to 21. For example, m = 1980 is 33 h, which is hour 9, so
            // it fires; m = 1350 is 22:30, so it does not.
            if (m % 60 == 0 && m / 60 % 24 >= 6 && m / 60 % 24 <= 21)
            {
                for (i = 0; i < Building.size(); i++)
                {
                    if (Building.isValid(i) == 0) { continue; }
                    t = Building.m_type[i];
                    // The second argument is t - 24 + 1 for houses and t - 36 + 1 for offices, so
                    // house type 26 passes 3.
                    if (isHouse(t) != 0) { departH(toBl_Bu(i), t - 24 + 1); }
                    if (isOffice(t) != 0) { departO(toBl_Bu(i), t - 36 + 1); }
                }
            }
            develop();
            renewPassenger(f);
            renewDestination(0);
        }
        // Fields 1, 2 and 3 are the year, month and day that putDT stores. The close below runs
        // whenever the day differs from the one last shown, and putDT at the end records the new
        // day.
        Calendar c = Calendar.getInstance();
        c.setTimeInMillis(m_la[0]);
        if (c.get(3) != m_iBeforeDay)
        {
            // 日、月、年 (4 月から) の締め: 今の期の収入 m_sdwa[0..2]、支出 [6..8] を前の期 [3..5]、[9..11] へ
            renewSumLv();
            closeAccount(0);
            for (t = 0; t < Train.size(); t++) { Train.m_IncomeD[t] = 0; }
            if (c.get(2) != m_iBeforeMonth)
            {
                closeAccount(1);
                for (t = 0; t < Train.size(); t++) { Train.m_IncomeM[t] = 0; }
                // This month's passenger count m_PTM becomes last month's m_PLM and restarts from
                // 0.
                for (t = 0; t < Station.size(); t++) { Station.m_PLM[t] = Station.m_PTM[t]; Station.m_PTM[t] = 0; }
                putBalanceName();
                m_bAccount = 1; m_iAccountWait = 10000;
                if (c.get(2) == 4)
                {
                    // The yearly close runs when the new month is 4, so the year runs from April.
                    closeAccount(2);
                    for (t = 0; t < Train.size(); t++) { Train.m_IncomeY[t] = 0; }
                }
            }
        }
        putDT();
    }

    /// <summary>
    /// For example, n = 1 moves income m_sdwa[1] to [4] and expense [7] to [10], then zeroes [1]
    /// and [7].
    /// </summary>
    public void closeAccount(int n)
    {
        m_sdwa[n + 3] = m_sdwa[n];
        m_sdwa[n + 9] = m_sdwa[n + 6];
        m_sdwa[n] = 0;
        m_sdwa[n + 6] = 0;
    }

    // 1 停止/再開
    public void changeStop()
    {
        // Negating keeps the step size, so 5 becomes -5 (stopped) and then 5 again, and resuming
        // restores the same multiplier.
        m_sba[3] = (sbyte)(-m_sba[3]);
        putDT();
        repaint();
    }

    // 2 遅く
    public void downSpeed()
    {
        // Only steps above 1 go down, so a stopped (negative) speed is left unchanged.
        if (m_sba[3] > 1)
        {
            m_sba[3] = (sbyte)(m_sba[3] - 1);
        }
        putDT();
        repaint();
    }

    // 3 速く (最大 2048 倍)
    public void upSpeed()
    {
        // The bound 12 gives 2^11 = 2048. A stopped speed is not raised.
        if (m_sba[3] > 0 && m_sba[3] < 12)
        {
            m_sba[3] = (sbyte)(m_sba[3] + 1);
        }
        putDT();
        repaint();
    }

    // 日付と時刻の窓。日付は m_iBeforeYear/Month/Day にも残す
    public void putDT()
    {
        J_String s = null;
        J_String a = null;
        Calendar c = Calendar.getInstance();
        c.setTimeInMillis(m_la[0]);
        // nextFrame compares against these stored fields to find the next day change, so putDT
        // must follow each time step.
        m_iBeforeYear = c.get(1);
        m_iBeforeMonth = c.get(2);
        m_iBeforeDay = c.get(3);
        IntToString(ref s, m_iBeforeYear, 4, 48);
        IntToString(ref a, m_iBeforeMonth, 2, 48);
        s.op_AdditionAssignment("/");
        s.op_AdditionAssignment(a);
        IntToString(ref a, m_iBeforeDay, 2, 48);
        s.op_AdditionAssignment("/");
        s.op_AdditionAssignment(a);
        TUWnd.setString(m_iWndDate, 0, s);
        getTimeString_main(ref a, c);
        TUWnd.setString(m_iWndTime, 0, a);
        // For example, step 4 shows ×8, and any value of 0 or below shows the stop text.
        if (m_sba[3] <= 0)
        {
            s = new J_String("停止");
        }
        else
        {
            IntToString(ref a, pow_2(m_sba[3] - 1), 1, 48);
            s = new J_String("×");
            s.op_AdditionAssignment(a);
        }
        TUWnd.setString(m_iWndTime, 1, s);
    }

    // 資金の窓に経営の状態 (getCapitalState) の名前
    public void putBalanceName()
    {
        m_iCapitalState = getCapitalState();
        TUWnd.setString(m_iWndFund, 1, new J_String(m_saBalanceName[m_iCapitalState]));
    }

    // カーソルの座標の窓 (格子点の番号と高さ)
    public void putCoordinateR()
    {
        J_String s = new J_String("Y:");
        J_String a = null;
        // m_sdwa[13] and [14] become mesh indices padded to three digits, so 2350 with mesh size
        // 100 shows 023. The height m_sdwa[12] is shown without padding.
        IntToString(ref a, m_sdwa[13] / m_swMeshSize, 3, 48);
        s.op_AdditionAssignment(a);
        IntToString(ref a, m_sdwa[14] / m_swMeshSize, 3, 48);
        s.op_AdditionAssignment(" X:");
        s.op_AdditionAssignment(a);
        IntToString(ref a, m_sdwa[12], 1, 48);
        s.op_AdditionAssignment(" Z:");
        s.op_AdditionAssignment(a);
        TUWnd.setString(m_iWndCoordinateR, 0, s);
        TUWnd2.put(m_iWndCoordinateR);
    }

    // 費用の窓
    public void setWndCost(long c)
    {
        J_String s = new J_String("費用");
        J_String a = null;
        LongToFundString(ref a, c, 14);
        s.op_AdditionAssignment(a);
        TUWnd.setString(m_iWndCost, 0, s);
        TUWnd2.put(m_iWndCost);
    }

    // 資金の窓 (m_la[1])、負は赤
    public void setFund()
    {
        J_String s = null;
        LongToFundString(ref s, m_la[1], 14);
        TUWnd.setString(m_iWndFund, 0, s);
        TUWnd.setTextFC(m_iWndFund, 0, m_la[1] < 0 ? 0xff6666 : 0xffffff);
    }

    /// <summary>
    /// Both parts are padded to two digits, so h 7, m 5 gives 07:05.
    /// </summary>
    public void createTimeString(ref J_String a, int h, int m)
    {
        J_String sm = null;
        IntToString(ref a, h, 2, 48);
        IntToString(ref sm, m, 2, 48);
        a.op_AdditionAssignment(":");
        a.op_AdditionAssignment(sm);
    }

    // v を 10 進で n 桁以上に。足りない桁を文字 c (48 '0', 32 ' ') で埋める
    public void IntToString(ref J_String a, int v, int n, int c)
    {
        // Padding is added in front one character at a time and nothing is ever cut, so 12345 with
        // n 3 stays 12345.
        string s = v.ToString();
        while (s.Length < n) { s = (char)c + s; }
        a = new J_String(s);
    }

    // 16 進 (大文字)
    public void IntToHex(ref J_String a, int v, int n, int c)
    {
        // For example, 255 with n 4 and c 48 gives 00FF.
        string s = v.ToString("X");
        while (s.Length < n) { s = (char)c + s; }
        a = new J_String(s);
    }

    // 3 桁ごとに "," を入れ、幅 n に右寄せ
    public void LongToFundString(ref J_String a, long v, int n)
    {
        // The invariant culture fixes ',' as the separator on any locale. -1234567 with n 14 gives
        // four spaces followed by -1,234,567.
        string s = v.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
        while (s.Length < n) { s = " " + s; }
        a = new J_String(s);
    }
}
