/*
 * Plays the game through MainCanvas as a player would, with key presses and cursor moves, then
 * checks what the menus left in canvas fields and in static tables such as Rail, FoBuild, Station,
 * Train and Traveler. Every key goes through frame, which holds it down for one timer event, and
 * keys adds an empty frame after each press. game gives each test a new MainCanvas, at moves the
 * cursor, and run advances game time. Build tests mostly pick a command, select points, read the
 * quoted cost in m_sqwCost, confirm, then compare funds in m_la[1].
 */
using Xunit;
using javax.microedition.lcdui;
using com.nttdocomo.ui;

// メニュー: 地図で取消 → コマンドの窓、選択 → カーソルの所の物。キーはゲームの処理 (nextTimer) を通す
public class MenuTests
{
    /// <summary>
    /// Key bit masks handed to setKey; every test presses them one at a time.
    /// </summary>
    const int UP = 0x00020000, DOWN = 0x00080000, RIGHT = 0x00040000, SEL = 0x00100000, CAN = 0x00200000;
    const int SHARP = 0x00000800;

    /// <summary>
    /// The key is down only while one TIMER_EXPIRED_EVENT (with 20 as its parameter) is processed,
    /// so the game's per-frame handling sees it for a single frame.
    /// </summary>
    static void frame(MainCanvas c, int key)
    {
        c.setKey(key, true);
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        c.setKey(key, false);
    }

    // 押して離す (次のキーが新しく押されたことになるよう 1 フレーム空ける)
    static void keys(MainCanvas c, params int[] k)
    {
        // For CAN, SEL, SEL this runs six frames: CAN, empty, SEL, empty, SEL, empty.
        for (int i = 0; i < k.Length; i++)
        {
            frame(c, k[i]);
            frame(c, 0);
        }
    }

    // 自由に始めて止める
    static MainCanvas game()
    {
        MainCanvas c = new MainCanvas();
        // Select on the title screen starts free play, the same press PeopleTests.newGame uses.
        keys(c, SEL);
        keys(c, 0x00000002);
        return c;
    }

    // カーソルを格子点 (y, x) へ (メッシュのカーソルはそのメッシュへ)
    static void at(MainCanvas c, int y, int x)
    {
        // m_sdwa[13] and [14] hold the cursor's fine y and x, at 100 units per mesh, and m_swa[4]
        // and [5] its mesh; both are written so they agree, e.g. 20500 gives mesh 205.
        c.m_sdwa[13] = y;
        c.m_sdwa[14] = x;
        c.m_swa[4] = (short)(y / 100);
        c.m_swa[5] = (short)(x / 100);
        // The empty frame lets the game react to the new position; several tests read the quoted
        // cost in m_sqwCost right after at, with no key pressed.
        frame(c, 0);
    }

    // 時間を ms 進める (始める前の早回しと同じ nextFrame)
    static void run(MainCanvas c, int ms)
    {
        // m_dwLastRefresh is set to the current clock before nextFrame(ms, 1) advances game time
        // by ms; 3600000 is one hour.
        c.m_dwLastRefresh = Generated.Module1.timeGetTime();
        c.nextFrame(ms, 1);
    }

    /// <summary>
    /// Finds which string slot item i of window w uses and returns that string from TUW_Text.
    /// </summary>
    static string text(int w, int i) { return TUW_Text.m_sa[TUWnd.getText(w, i)].ToString(); }

    [Fact]
    public void LayTrackFromAPointAsksWithItsCost()
    {
        MainCanvas c = game();
        keys(c, CAN, SEL, SEL);                     // 線路 → 敷設
        Assert.Equal(MainCanvas.CMD_LAY, c.m_iCmdNow);
        at(c, 20000, 20000);
        keys(c, SEL);                               // 始点
        at(c, 20000, 21000);
        keys(c, SEL);
        // m_bYesNo 1 is the open confirm prompt; the money is taken only on the next SEL, after f
        // has been read.
        Assert.Equal(1, c.m_bYesNo);
        Assert.Equal(11000, c.m_sqwCost);           // 長さ 1000 x 型 11
        long f = c.m_la[1];
        keys(c, SEL);                               // はい
        Assert.Equal(new int[] { 0, 20000, 21000 }, Rail.getEndZYX(0));
        // Checked with <= rather than ==: funds must have fallen by at least the 11000 quoted.
        Assert.True(c.m_la[1] <= f - 11000);
        Assert.Equal(21000, c.m_iFX);               // 続けて延ばせる
        at(c, 20000, 22000);
        // End point, then yes; the second segment starts at 21000 without a new start point.
        keys(c, SEL, SEL);
        Assert.Equal(1, Rail.getConnect(0, 0));     // 前の線路から続き、信号が無いので同じ閉塞
        Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);
        keys(c, CAN, CAN);
        Assert.Equal(0, c.m_iCmdNow);
        Assert.Equal(1, c.m_bCRail);                // 元の窓へ
    }

    [Fact]
    public void ElevatedTrackClimbsByTheChosenSlope()
    {
        MainCanvas c = game();
        keys(c, CAN, SEL, DOWN, SEL, SEL);          // 線路 → 高架 → 上り
        // m_iCmdPrm carries the chosen elevated-track option into the laying code.
        Assert.Equal(5, c.m_iCmdPrm);
        at(c, 20000, 20000);
        keys(c, SEL);
        at(c, 20000, 21000);
        keys(c, SEL, SEL);
        // Starting at height 0, the end 1000 further along x is at height 50.
        Assert.Equal(new int[] { 50, 20000, 21000 }, Rail.getEndZYX(0));
    }

    [Fact]
    public void ConnectTwoPointsPaysForTheTrack()
    {
        MainCanvas c = game();
        // constructRail takes the type, then start z, y, x and end z, y, x, the order getEndZYX
        // returns; this puts down track 0, which the connection then joins.
        c.constructRail(11, 0, 20300, 20400, 0, 20600, 20800);
        keys(c, CAN, SEL, DOWN, DOWN, SEL);         // 線路 → 接続
        at(c, 20000, 20000);
        keys(c, SEL);
        at(c, 20300, 20400);
        keys(c, SEL);
        // The new track runs from (20000, 20000) to (20300, 20400): 300 by 400, so length 500, and
        // 500 × 11 = 5500.
        Assert.Equal(5500, c.m_sqwCost);           // 長さ 500 x 型 11
        keys(c, SEL);
        Assert.Equal(new int[] { 0, 20300, 20400 }, Rail.getEndZYX(1));
        Assert.Equal(0, Rail.getConnect(1, 0));     // その先の線路へ続く
        // m_la[6] equals the quoted cost, so it starts at 0 in a new game and grows by what the
        // connection cost.
        Assert.Equal(5500, c.m_la[6]);
        // Unlike laying, connecting keeps no start point for a follow-on segment.
        Assert.Equal(-1, c.m_iFY);
    }

    [Fact]
    public void RemoveTrackAndItsPlatformOverARegion()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 21000);
        // Besides the ground track, an elevated track at height 30 on row 20300, a platform on
        // track 0 from 20200 to 20600, and a branching track.
        c.constructRail(11, 30, 20300, 20000, 30, 20300, 21000);    // 高架
        c.constructFoBuild((byte)0, -1, 0, 20000, 20200, 0, 20000, 20600);
        c.constructRail(11, 0, 20000, 20600, 0, 20500, 21600);      // (20000, 20600) に分岐
        keys(c, CAN, SEL, DOWN, DOWN, DOWN, SEL);   // 線路 → 撤去
        at(c, 20000, 20500);
        keys(c, SEL);                               // メッシュ (200, 205) から
        at(c, 20200, 20600);                        // (202, 206) まで。高架はこちらの端だけを通る
        Assert.Equal(1040, c.m_sqwCost);            // 地上 20、高架 20、ホーム 1000
        // SEL marks the second corner of the region and SEL answers yes.
        keys(c, SEL, SEL);
        Assert.Equal(0, Rail.isValid(0) + Rail.isValid(1) + Rail.isValid(2) + Rail.isValid(3));
        Assert.Equal(-1, Bunki.searchIndex(0, 20000, 20600));
        Assert.Equal(0, FoBuild.isValid(0));
        Assert.Equal(2, c.getMapTyp(200, 205));
    }

    [Fact]
    public void ChangeRailTypeWithSharpAndPay()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 21000);
        keys(c, CAN, SEL, UP, SEL);                 // 線路 → 種別変更
        at(c, 20000, 20500);
        // SHARP steps the chosen type from 11 to 12 and the quoted cost follows at once, before
        // any SEL.
        keys(c, SHARP);
        Assert.Equal(12, c.m_iRailTyp);
        c.paint(new Graphics(640, 480));
        Assert.Equal("120km/h 費用1,200", text(c.m_iWndRailTyp, 2).Trim());
        // 12000 = length 1000 × new type 12, the same length-times-type rule as laying.
        Assert.Equal(12000, c.m_sqwCost);
        long f = c.m_la[1];
        keys(c, SEL, SEL);
        Assert.Equal(12, Rail.getTyp(0));
        Assert.Equal(f - 12000, c.m_la[1]);
    }

    [Fact]
    public void BuildAStationBuildingOnGrass()
    {
        MainCanvas c = game();
        keys(c, CAN, DOWN, SEL, SEL);               // 駅 → 駅舎
        c.m_sdwa[15] = 20200; c.m_sdwa[16] = 20500; // 画面 (640x480) の中心がメッシュ (202, 205) の左下の角
        // WM_MOUSEMOVE packs y in the high 16 bits and x in the low ones: y 216 and x 344 on the
        // 640 × 480 screen, 24 pixels above and right of the centre (320, 240).
        c.processEvent(Display.WM_MOUSEMOVE, ((240 - 24) << 16) | (320 + 24));  // マウスはそのメッシュの右上寄り
        frame(c, 0);
        // A station building costs 10000 plus the land value of its mesh.
        Assert.Equal(10000 + c.getLandValue_myx(202, 205), c.m_sqwCost);
        // f is the expected balance after paying, taken before the purchase.
        long f = c.m_la[1] - c.m_sqwCost;
        keys(c, SEL, SEL);
        Assert.Equal(23, c.getMapTyp(202, 205));
        Assert.Equal(f, c.m_la[1]);
        Assert.Equal(4, Road.size());               // 4 方へ伸びる道路の先端
        at(c, 20000, 20500);                        // 道路には建てない
        keys(c, SEL);
        Assert.Equal(0, c.m_bYesNo);
    }

    [Fact]
    public void PlatformAndYardBetweenTwoPoints()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 22000);
        keys(c, CAN, DOWN, SEL, DOWN, SEL);         // 駅 → ホーム
        at(c, 20000, 20200);
        keys(c, SEL);
        at(c, 20000, 20600);
        keys(c, SEL);
        // From 20200 to 20600 is 400, and 400 × 100 = 40000.
        Assert.Equal(40000, c.m_sqwCost);           // ホームは長さ x 100
        keys(c, SEL);
        Assert.Equal(400, FoBuild.getFormTotalLength(0));
        Assert.Equal(2, Form.getDD(0, 70));         // ダイヤは初め全部 2 (次の区分まで待つ)
        // The new platform starts at the previous end, 20600, so marking 20800 adds 200 to the
        // same form, giving 600.
        keys(c, SEL);                               // 続けて建てると同じホームが延びる
        at(c, 20000, 20800);
        keys(c, SEL, SEL);
        Assert.Equal(600, FoBuild.getFormTotalLength(0));
        keys(c, SEL);                               // 重なるところには建てない
        at(c, 20000, 20700);
        keys(c, SEL, SEL);
        // The overlapping attempt adds nothing: FoBuild still holds just the first platform and
        // its extension.
        Assert.Equal(2, FoBuild.size());
        keys(c, CAN, DOWN, SEL);                    // 留置線
        at(c, 20000, 21500);
        keys(c, SEL);
        at(c, 20000, 21900);
        keys(c, SEL);
        // From 21500 to 21900 is 400, charged as 400 with no factor.
        Assert.Equal(400, c.m_sqwCost);             // 留置線は長さだけ
        keys(c, SEL);
        // The yard is FoBuild entry 2, of type 1, on a station flagged as a yard and named with
        // its number.
        Assert.Equal(1, FoBuild.m_typ[2]);
        Assert.Equal(1, Station.isYard(Form.m_st[FoBuild.m_fo[2]]));
        Assert.Equal("車庫2", Station.getName(Form.m_st[FoBuild.m_fo[2]]).ToString());
    }

    [Fact]
    public void RemoveAStationBuildingAndPartOfAPlatform()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 22000);
        c.constructFoBuild((byte)0, -1, 0, 20000, 20200, 0, 20000, 20600);
        // Station building on mesh (201, 204), where the removal cursor goes next.
        c.constructStation((byte)0, 201, 204);
        keys(c, CAN, DOWN, SEL, UP, SEL);           // 駅 → 撤去
        at(c, 20100, 20400);                        // 駅舎のメッシュ
        // The removal cost is quoted as soon as the cursor is over the building, before any SEL.
        Assert.Equal(1000, c.m_sqwCost);
        keys(c, SEL, SEL);
        Assert.Equal(2, c.getMapTyp(201, 204));
        for (int r = 0; r < 4; r++) Assert.Equal(0, Road.isValid(r));   // 駅舎の道路の先端も
        Assert.Equal(1, Station.isValid(0));        // ホームが残る駅は残る
        // A region from 20300 to 20500 cuts the middle out of the 20200..20600 platform.
        at(c, 20000, 20300);                        // ホームの 20300..20500 を取り除く
        keys(c, SEL);
        at(c, 20000, 20500);
        keys(c, SEL);
        Assert.Equal(1000, c.m_sqwCost);
        keys(c, SEL);
        // 20200..20300 が残り、先の 20500..20600 は同じ駅の別のホーム
        Assert.Equal(100, FoBuild.getFormTotalLength(0));
        Assert.Equal(100, FoBuild.getFormTotalLength(1));
        Assert.Equal(Form.m_st[0], Form.m_st[1]);
    }

    [Fact]
    public void SetAndEraseASignalOnTrack()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 21000);
        keys(c, CAN, DOWN, DOWN, DOWN, SEL, SEL);   // 信号 → 設置
        at(c, 20000, 20500);
        // A signal costs 1000, quoted with the cursor on the track at 20500.
        Assert.Equal(1000, c.m_sqwCost);
        long f = c.m_la[1];
        keys(c, SEL, SEL);
        Assert.Equal(f - 1000, c.m_la[1]);
        Assert.NotEqual(Rail.m_iHS[0], Rail.m_iHS[1]);  // 信号で閉塞が分かれる
        keys(c, CAN, DOWN, SEL);                    // 撤去
        // Erasing works at the cursor, which is still on 20500.
        keys(c, SEL);
        Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);
        // -1 from getSignal means track 1 carries no signal.
        Assert.Equal(-1, Rail.getSignal(1));
    }

    [Fact]
    public void BuyAndSellLandInARegion()
    {
        MainCanvas c = game();
        // b keeps the building's index, read from the map, so its removal can be checked after
        // buying.
        c.constructBuilding(203, 206, 24);          // 家の建つ土地も買える
        int b = c.getMapIdx(203, 206);
        keys(c, CAN, UP, UP, UP, UP, UP, SEL, SEL); // 土地 → 購入
        // The region from mesh (202, 205) to (203, 207) is 2 × 3 = 6 meshes.
        at(c, 20200, 20500);
        keys(c, SEL);
        at(c, 20300, 20700);
        keys(c, SEL);
        // Five plain meshes share the price of (202, 205) and the house mesh adds its own price.
        Assert.Equal(5 * c.getPrice(202, 205) + c.getPrice(203, 206), c.m_sqwCost);
        keys(c, SEL);
        Assert.Equal(2, c.getMapTyp(203, 207));
        Assert.Equal(0, Building.isValid(b));       // 家は取り壊す
        keys(c, CAN, DOWN, SEL);                    // 売却
        // Two SELs on the same mesh, (203, 207), mark a region of one mesh.
        keys(c, SEL, SEL);                          // 1 メッシュ
        long f = c.m_la[1], a = c.m_la[5];
        keys(c, SEL);
        Assert.Equal(3, c.getMapTyp(203, 207));
        // The seller gets 95 % of the land value with integer division: a value of 1234 gives
        // 117230 / 100 = 1172.
        Assert.Equal(c.getLandValue_myx(203, 207) * 95 / 100, c.m_la[1] - f);
        // The land asset drops by the full value, not by the 95 % paid.
        Assert.Equal(a - c.getLandValue_myx(203, 207), c.m_la[5]);     // 土地の資産
    }

    [Fact]
    public void BuildAndEraseARoad()
    {
        MainCanvas c = game();
        keys(c, CAN, UP, UP, UP, UP, SEL, SEL);     // 道路 → 建設
        at(c, 20200, 20500);
        // A road costs the land price of its mesh plus 1000.
        Assert.Equal(c.getPrice(202, 205) + 1000, c.m_sqwCost);
        long f = c.m_la[1] - c.m_sqwCost;
        keys(c, SEL, SEL);
        Assert.Equal(1, c.isRoad(202, 205));
        Assert.Equal(f, c.m_la[1]);
        // Road.add puts a road tip on mesh (202, 205); r keeps its index for the check after
        // removal.
        int r = Road.add(0, 202, 205, 0, 1);        // 先端がここにある道路は伸びなくなる
        keys(c, CAN, DOWN, SEL);                    // 撤去
        // SEL on the same mesh, then yes.
        keys(c, SEL, SEL);
        Assert.Equal(3, c.getMapTyp(202, 205));
        Assert.Equal(0, Road.isValid(r));
    }

    [Fact]
    public void FunctionMenuSwitchesViewColoursAndFont()
    {
        MainCanvas c = game();
        keys(c, CAN, UP, UP, UP, SEL);              // 機能
        // Each DOWN, SEL moves down one row and switches it, so three options go from 0 to 1.
        keys(c, DOWN, SEL, DOWN, SEL, DOWN, SEL);   // 閉塞の色、線路の色、文字の大きさ
        Assert.Equal(1, c.m_sba[12]);
        Assert.Equal(1, c.m_sba[14]);
        Assert.Equal(1, c.m_sba[16]);
        // The font option gives the command window the line height of m_fontS.
        Assert.Equal(c.m_fontS.getHeight(), TUWnd.m_iaFH[c.m_iWndCmd]);
        keys(c, DOWN, SEL);                         // 視点: 2D → TV
        Assert.Equal(2, c.m_sba[5]);
    }

    [Fact]
    public void InformationWindowsShowAssetsAndAccounts()
    {
        MainCanvas c = game();
        keys(c, CAN, UP, UP, SEL, SEL);             // 情報 → 資産
        c.paint(new Graphics(640, 480));
        Assert.Equal("1,000,000", text(c.m_iWndAssets, 12).Trim());
        Assert.Equal("100% ", text(c.m_iWndAssets, 13));
        keys(c, SEL, UP, SEL);                      // 閉じて 決算
        c.m_sdwa[4] = 5000;                         // 前月の収入
        c.m_sdwa[10] = 2000;
        c.paint(new Graphics(640, 480));
        // The previous-month row shows 5000, the m_sdwa[10] value 2000 and their difference 3000,
        // right-aligned with thousands separators.
        Assert.Equal("前月        5,000        2,000        3,000", text(c.m_iWndAccount, 2));
    }

    [Fact]
    public void MonthEndShowsTheAccountsForAWhile()
    {
        MainCanvas c = game();
        // 29 days and 14 hours are added to the clock m_la[0]; run then moves one hour across
        // midnight into the next month.
        c.m_la[0] += 29L * 86400000 + 14 * 3600000;  // 4 月 30 日 23 時
        c.putDT();
        run(c, 3600000);
        // Crossing the month end opens the accounts display.
        Assert.Equal(1, c.m_bAccount);
        // A single timer event with 10000 as its parameter is enough to close it again.
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 10000);
        Assert.Equal(0, c.m_bAccount);
    }
    // カーソルの所を選び、選ぶ窓が出たら種類 k の最初の行へ下りて決める
    static void choose(MainCanvas c, int k)
    {
        keys(c, SEL);
        // null means SEL opened the item directly, without a list to choose from.
        if (c.m_iaChoiceWnd == null) return;
        // m_iaChoiceWnd holds pairs of kind and index, e.g. {2, 0, 3, 0}; DOWN is pressed once per
        // row until the kind is k, so k must appear among the even entries.
        for (int i = 0; c.m_iaChoiceWnd[i * 2] != k; i++) keys(c, DOWN);
        keys(c, SEL);
    }

    [Fact]
    public void WalkerWindowShowsItsPeopleAndTripAndGivesItsView()
    {
        MainCanvas c = game();
        run(c, 3600000);                    // 10 時に人が出る
        int n = 0;
        while (Traveler.isValid(n) == 0) n++;
        int[] a = Traveler.getRYX(n);
        // Dividing then multiplying by 100 drops the part within the mesh: 20573 becomes 20500.
        at(c, a[0] / 100 * 100, a[1] / 100 * 100);
        choose(c, 5);
        Assert.Equal(1, c.m_bTravelerCmd);
        c.paint(new Graphics(640, 480));
        Assert.Equal("歩行者 " + Traveler.m_swNP[c.m_iIdx] + "人", text(c.m_iWndTravelerPrm, 0));
        int[] e = Destination.getRYXEnd(Traveler.m_swDI[c.m_iIdx]);
        // The destination shows mesh numbers padded to three digits: an end y of 20550 prints as
        // 205.
        Assert.Equal("行先 Y:" + (e[0] / 100).ToString("000") + " X:" + (e[1] / 100).ToString("000"), text(c.m_iWndTravelerPrm, 2));
        // SEL on the first row switches to following that walker and closes its command window.
        keys(c, SEL);                               // 視点
        Assert.Equal(1, c.m_bTravelerView);
        Assert.Equal(0, c.m_bTravelerCmd);
    }

    [Fact]
    public void CarWindowShowsItsPeopleAndTrip()
    {
        MainCanvas c = game();
        run(c, 3600000);
        int n = 0;
        while (Car.isValid(n) == 0) n++;
        int[] a = Car.getRYX(n);
        // Adding 50 first rounds the car's position to the nearest multiple of 100: 20550 becomes
        // 20600 and 20549 becomes 20500.
        at(c, (a[0] + 50) / 100 * 100, (a[1] + 50) / 100 * 100);
        choose(c, 6);
        Assert.Equal(1, c.m_bCarCmd);
        c.paint(new Graphics(640, 480));
        Assert.Equal("車 " + Car.m_swNP[c.m_iIdx] + "人", text(c.m_iWndCarPrm, 0));
        Assert.True(Car.m_swNP[c.m_iIdx] > 0);
        keys(c, CAN);
        Assert.Equal(0, c.m_bCarCmd);
        // Cancel closes the car window and sets m_bCursorR.
        Assert.Equal(1, c.m_bCursorR);
    }

    [Fact]
    public void PlatformTimetableFromTheChoiceWindow()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 22000);
        c.constructFoBuild((byte)0, -1, 0, 20000, 20200, 0, 20000, 20600);
        at(c, 20000, 20400);
        keys(c, SEL);                               // ホームと駅
        Assert.Equal(new int[] { 2, 0, 3, 0 }, c.m_iaChoiceWnd);
        // SEL on the first row, the platform, opens its timetable.
        keys(c, SEL);
        Assert.Equal(1, c.m_bFormCmd);
        // p is the timetable slot under the cursor; RIGHT moves to p + 1, the next ten minutes.
        int p = c.m_iDiaPos;
        keys(c, RIGHT, UP, SEL);                    // 次の 10 分を 通過
        // UP changed that slot from its initial 2 to 4, which the window labels 通過.
        Assert.Equal(4, Form.m_DD[p + 1]);
        c.paint(new Graphics(640, 480));
        Assert.Equal("通過", text(c.m_iWndFormState, 1));
        keys(c, CAN);
        Assert.Equal(0, c.m_bFormDia);
    }

    [Fact]
    public void StationWindowTurnsItsPages()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 22000);
        c.constructFoBuild((byte)0, -1, 0, 20000, 20200, 0, 20000, 20600);
        // Station 0's office count is set directly so the page shows a known value.
        Station.m_PDO[0] = 12;
        at(c, 20000, 20400);
        choose(c, 3);
        Assert.Equal(1, c.m_bStation);
        // DOWN, SEL picks the second page, and m_iWndStation_p then holds the state window.
        keys(c, DOWN, SEL);                         // 発展
        Assert.Equal(c.m_iWndStationState, c.m_iWndStation_p);
        c.paint(new Graphics(640, 480));
        Assert.Equal("駅1", text(c.m_iWndStationName, 0));
        Assert.Equal("事業所     12", text(c.m_iWndStationState, 1));
    }

    [Fact]
    public void PointTimetableTurnsTheArrowAndSetsABranchSlot()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 21000);
        c.constructRail(11, 0, 20000, 20500, 0, 20500, 21500);     // (20000, 20500) に分岐
        at(c, 20000, 20500);
        keys(c, SEL);                               // 分岐だけなのですぐ開く
        Assert.Equal(1, c.m_bPointCmd);
        Assert.Equal(new int[] { 0, 1 }, new int[] { c.m_iArrowY, c.m_iArrowX });
        // DOWN moves the arrow from (0, 1) to (1, 2), the branch direction.
        keys(c, DOWN);                              // 分岐
        Assert.Equal(new int[] { 1, 2 }, new int[] { c.m_iArrowY, c.m_iArrowX });
        // SEL writes the branch setting into the current slot only; the next slot keeps straight.
        keys(c, SEL);
        Assert.Equal(0, Bunki.isStraight(new int[] { 0, 20000, 20500 }, c.m_iDiaPos));
        Assert.Equal(1, Bunki.isStraight(new int[] { 0, 20000, 20500 }, c.m_iDiaPos + 1));
    }

    [Fact]
    public void BuyATrainFromTheList()
    {
        MainCanvas c = game();
        keys(c, CAN, DOWN, DOWN, SEL, SEL);         // 列車 → 列車一覧
        Assert.Equal(1, c.m_bBuyTrain);
        keys(c, SEL);                               // 01 未購入 → 型の一覧
        // The third row of the type list, which is index 2 for Train.getPrice.
        keys(c, DOWN, DOWN, SEL);                   // 車両80
        // Each RIGHT adds one car, starting from 1; item 7 pads the count to two characters.
        keys(c, RIGHT, RIGHT);                      // 3 両
        Assert.Equal(" 3", text(c.m_iWndBuyTrainPrm, 7));
        keys(c, SEL);
        // The price is per car: 3 × getPrice(2).
        Assert.Equal(3 * Train.getPrice(2), c.m_sqwCost);
        long f = c.m_la[1];
        keys(c, SEL);                               // はい
        Assert.Equal(0, Train.toIndex(0));
        Assert.Equal(3, Train.m_rc[0]);
        Assert.Equal(2, Train.m_Typ[0]);
        Assert.Equal(f - 3 * Train.getPrice(2), c.m_la[1]);
        // m_la[3], the train asset, equals the price paid, so it starts at 0 in a new game.
        Assert.Equal(3 * Train.getPrice(2), c.m_la[3]);
        Assert.Equal(Train.m_re[0], Train.getRSIndex(0, 2));                // 3 両がつながる
        Assert.Equal("01 車両80 ×3 未配置", text(c.m_iWndTrainList, 0));
        // Both buying windows close after the purchase.
        Assert.Equal(0, c.m_bBuyTrainPrm + c.m_bBuyTrainList);
        // Funds are set so that debt exceeds assets by exactly 1.
        c.m_la[1] = -c.getAssets() - 1;             // 借金が資産より多いと買えない
        // The same buying path for list row 02 ends without a train.
        keys(c, DOWN, SEL, SEL, SEL, SEL);
        Assert.Equal(-1, Train.toIndex(1));
        Train.m_max = 1;                            // 列車の数の上限なら買えず、払わない
        f = c.m_la[1];
        // buyTrain_main returns 0 when refused and leaves funds and the train asset untouched.
        Assert.Equal(0, c.buyTrain_main(0, 1, 1));
        Assert.Equal(new long[] { f, 3 * Train.getPrice(2) }, new long[] { c.m_la[1], c.m_la[3] });
    }

    // 線路と、買ってまだ置いていない列車 0 の窓
    static MainCanvas trainWindow()
    {
        MainCanvas c = game();
        c.constructRail(11, 0, 20000, 20000, 0, 20000, 22000);
        // Train 0 is bought directly, without the menus, so the window opens on a bought but
        // unplaced train.
        c.buyTrain_main(0, 2, 0);
        keys(c, CAN, DOWN, DOWN, SEL, SEL, SEL);    // 列車 → 列車一覧 → 01
        Assert.Equal(1, c.m_bTrainCmd);
        return c;
    }

    [Fact]
    public void PlaceATrainWithADirectionAndChooseIt()
    {
        MainCanvas c = trainWindow();
        keys(c, SEL);                               // 配置
        at(c, 20000, 21900);
        keys(c, SEL);                               // 向きを選ぶ: 初めは東
        Assert.Equal(1, c.m_bTrain);
        Assert.Equal(new int[] { 0, 1 }, new int[] { c.m_iArrowY, c.m_iArrowX });
        keys(c, RIGHT);                             // 西
        keys(c, SEL);
        Assert.Equal(1, Train.isArrange(0));
        Assert.Equal(21600, Train.getRX(0, 0));     // 後ろ (東) の 2 両が線路の端に収まるよう前へ
        Assert.Equal(22000, Train.getRX(0, 3));
        // Train 0 now holds the block of track 0.
        Assert.Equal(0, Heisoku.m_ti[Rail.m_iHS[0]]);
        // From the front at 21600 west to the dead end at 20000 is 1600, times Sub.UMPERRY.
        Assert.Equal(1600 * Sub.UMPERRY, Train.m_NP[0]);    // ホームは無く、西の行き止まりまで
        Assert.Equal("01 車両40 ×2", text(c.m_iWndTrainList, 0));    // 一覧もすぐ
        Assert.Equal(1, c.m_bTrainCmd);             // 列車の窓に戻る
        keys(c, CAN, CAN, CAN, CAN);                // 窓、一覧、列車、コマンドを閉じる
        at(c, 20000, 21700);
        // Kind 1 in the choice list is the train; choosing it reopens train 0's window.
        choose(c, 1);
        Assert.Equal(1, c.m_bTrainCmd);
        Assert.Equal(0, c.m_iTrainIdx);
    }

    [Fact]
    public void DriveATrainInItsViewAndStop()
    {
        MainCanvas c = trainWindow();
        // Drive is the third row; with the train unplaced, no drive mode starts.
        keys(c, DOWN, DOWN, SEL);                   // 運転: 置いていない
        Assert.Equal(0, c.m_bDrive);
        c.m_iTrainIdx = 0;
        // The train is put on track 0 directly, skipping the placing menus.
        Train.setRail(0, 0, 20000, 21000, 0, 1);
        keys(c, SEL);
        Assert.Equal(1, c.m_bDrive);
        Assert.Equal(1, c.m_bTrainView);
        // Driving closes the train, buy and command windows.
        Assert.Equal(0, c.m_bTrainCmd + c.m_bBuyTrain + c.m_bCmd);
        keys(c, UP);                                // 速く
        // UP raises m_iDriveMaxSpeed above 0.
        Assert.True(c.m_iDriveMaxSpeed > 0);
        keys(c, CAN);
        Assert.Equal(0, c.m_bDrive);
    }

    [Fact]
    public void SellATrainForEightTenthsOfItsValue()
    {
        MainCanvas c = trainWindow();
        Train.setRail(0, 0, 20000, 21000, 0, 1);
        // v is the train's value for the current year and month from getYM.
        int v = Train.getValue(0, c.getYM());
        keys(c, UP, SEL);                           // 売却
        // A negative cost means money comes in: 80 % of v with integer division, e.g. v 1005 gives
        // 804.
        Assert.Equal(-(v * 8 / 10), c.m_sqwCost);
        long f = c.m_la[1];
        keys(c, SEL);
        Assert.Equal(0, Train.isValid(0));
        Assert.Equal(f + v * 8 / 10, c.m_la[1]);
        Assert.Equal(0, c.m_la[3]);                 // 列車の資産は無くなり、2 割は損
        // m_la[8] records the rest as a loss: 1005 - 804 = 201.
        Assert.Equal(v - v * 8 / 10, c.m_la[8]);
        // A negative entry in Heisoku.m_ti means no train holds the block.
        Assert.True(Heisoku.m_ti[Rail.m_iHS[0]] < 0);   // 閉塞を空ける
        Assert.Equal("01 未購入", text(c.m_iWndTrainList, 0));
    }
}
