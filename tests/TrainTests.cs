/*
 * Runs trains over small hand-built layouts and a scenario start and checks their paths at points
 * and dead ends, timetable stops, fares, block signalling, value over time and speed limits.
 * blank() sets the clock and the train time scale; line() adds two dead-end platforms with one
 * timetable slot each and a one-car train; run() advances game time in chunks. Results are read
 * straight from the static tables of Train, Form, Heisoku and Signal.
 */
using Xunit;
using javax.microedition.lcdui;

public class TrainTests
{
    // 256x256 の白地図、1970/04/01 9:00。列車の時間の倍率は startGame_main2 と同じ
    static MainCanvas blank()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(256, 256);
        // 7808400000 = 90 × 86400000 + 9 × 3600000: 90 days after 1 January (31 + 28 + 31) plus
        // nine hours.
        mc.m_la[0] = 7808400000L;
        mc.putDT();
        Train.m_timesc = 32000;
        return mc;
    }

    // ゲームの時間 ms だけ列車を走らせる (advanceTrain は実時間 0.5 秒で描くために戻るので、そのたびに続ける)
    static void run(MainCanvas mc, long ms)
    {
        for (long end = mc.m_la[0] + ms; mc.m_la[0] < end; )
        {
            // Reset before each call so each advanceTrain starts its real-time measure afresh.
            mc.m_dwLastRefresh = Generated.Module1.timeGetTime();
            // Passes the game time still left; the loop runs until m_la[0] reaches the end.
            mc.advanceTrain((int)(end - mc.m_la[0]));
        }
    }

    [Fact]
    public void TrainRunsAcrossAPointByItsTimetableAndTurnsAtTheEnd()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 3000);
        mc.constructRail(11, 0, 1000, 2000, 0, 1500, 3000);                // (1000, 2000) に分岐
        int b = Bunki.searchIndex(0, 1000, 2000), d = mc.getDiaTime();
        // d is the current slot; e.g. slot 60 (10:00 in line()) would be byte b * 18 + 7, bit 4.
        Bunki.m_sbaDia[b * 18 + d / 8] = (sbyte)(1 << d % 8);               // 今の 10 分だけ分岐側
        mc.buyTrain_main(0, 2, 0);
        // Head at x 1500, heading east toward the point.
        Train.setRail(0, 0, 1000, 1500, 0, 1);
        run(mc, 13000);
        Assert.Equal(2 | 16384, Train.getRI(0, 0));                         // 先頭は分岐の線路を出ていく
        Assert.Equal(0 | 16384, Train.getRI(0, 3));                         // 最後は分岐の手前
        run(mc, 8000);
        Assert.Equal(2, Train.getRI(0, 0));                                 // 行き止まりで折り返した
        Assert.True(Train.getRX(0, 3) > 2990);                              // 前だった端が後ろに
        run(mc, 17000);
        Assert.Equal(0, Train.getRI(0, 0));                                 // 元の線路を西へ
        Assert.Equal(0, Train.getRI(0, 3));
        run(mc, 82000);
        Assert.True(mc.m_la[8] > 0);                                        // 走る費用
        // With no fares, the train's income is exactly the negative of the running cost built from
        // m_la[8] and m_la[2].
        Assert.Equal(-(mc.m_la[8] * 300000 + mc.m_la[2]), Train.m_IncomeD[0]);
    }

    // 東西 140 メッシュの線路 (y = 1000, x = 1000..15000) の両端のホーム A (駅 0) と B (駅 1)。どちらも行き止まり。
    // ダイヤは A が 10:00 の区分 (5 分停車: 10:05 発)、B が 10:10 の区分 (10:15 発) のほかは 0 (次の発車まで待つ)。
    // 列車 0 (1 両) を A に東向きに置く
    static MainCanvas line()
    {
        MainCanvas mc = blank();
        Route.m_timesc = 32000; Traveler.m_timesc = 32000;
        Route.m_max = 7000; Traveler.m_max = 7000; Transfer.m_max = 7000; Destination.m_max = 7000;
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 15000);
        mc.constructFoBuild((byte)0, 0, 1000, 1000, 0, 1000, 1200);
        mc.constructFoBuild((byte)0, 0, 1000, 14800, 0, 1000, 15000);
        // Form f's 144 slots start at 144 × f, so form 1's slot 61 is m_DD[205].
        for (int i = 0; i < 144; i++)
        {
            Form.m_DD[i] = (sbyte)(i == 60 ? 3 : 0);
            Form.m_DD[144 + i] = (sbyte)(i == 61 ? 3 : 0);
        }
        mc.buyTrain_main(0, 1, 0);
        Train.setRail(0, 0, 1000, 1100, 0, 1);
        return mc;
    }

    [Fact]
    public void TrainStopsByThePlatformTimetableAndRecordsItsOwn()
    {
        MainCanvas mc = line();
        // Placed at x 1100, the head is reported at 1200, the east end of platform A.
        Assert.Equal(new int[] { 1000, 1200 }, Train.getRYX(0, 0));         // A の上
        Assert.Equal(1, Train.m_NF[0]);                                     // 次は B
        run(mc, 150000);
        Assert.Equal(new int[] { 1000, 15000 }, Train.getRYX(0, 1));        // B で折り返して待つ
        Assert.True(Train.m_SP[0] < 0);
        Assert.Equal(1, Train.isTestRun(0));                                // 試運転: 着いた時刻を記録していく
        // 542 is 9 × 60 + 2, arrival at B at 9:02.
        Assert.Equal(new int[] { 1, 542 }, new int[] { Train.getDiaFo(0, 0), Train.getDiaMin2(0, 0) });
        // Whole days, at most three, until the test run ends.
        for (int d = 0; d < 3 && Train.isTestRun(0) != 0; d++)
            run(mc, 86400000);
        Assert.Equal(0, Train.isTestRun(0));                                // 同じ時刻に同じ区間を出たのでダイヤができた
        Assert.Equal(1, Train.isService(0));
        // A 10:05 発 -> B 10:07 着 10:15 発 -> A 10:17 着 を毎日
        Assert.Equal(2, Train.getDiaSize(0));
        // Entries alternate arrival and departure minutes: A arrives 617 (10:17) and leaves 605
        // (10:05), B arrives 607 and leaves 615.
        Assert.Equal(new int[] { 0, 617, 605, 1, 607, 615 }, new int[] { Train.getDiaFo(0, 0), Train.getDiaMin2(0, 0), Train.getDiaMin2(0, 1),
            Train.getDiaFo(0, 1), Train.getDiaMin2(0, 2), Train.getDiaMin2(0, 3) });
    }

    [Fact]
    public void TrainCarriesPassengersFromStationToStation()
    {
        MainCanvas mc = line();
        for (int d = 0; d < 3 && Train.isService(0) == 0; d++)
            run(mc, 86400000);
        // Running whole days leaves the clock at 9:00.
        Assert.Equal(9 * 3600000, mc.m_la[0] % 86400000);
        // A の隣 (11, 11) から B の隣 (11, 149) の事業所へ 10 人: A まで歩いて 10:05 の列車を待つ
        mc.setMapTyp(11, 149, 36, -1);
        int di = mc.createDestination(11, 11, 11, 149, (byte)0, (byte)1, (byte)0);
        Assert.Equal(1, Destination.isTrain(di));
        mc.createTraveler(di, 0, 10);
        // Cost and income before the trip, so only this trip's fares count.
        long cost = mc.m_la[8] * 300000 + mc.m_la[2], income = Train.m_IncomeD[0];
        // 3960000 ms is 66 minutes, 9:00 to 10:06, just past the 10:05 departure.
        run(mc, 3960000);
        Assert.Equal(10, Train.m_iPassenger[0]);                            // 10:05 に乗った
        Assert.Equal(10, Station.m_PTM[0]);
        // Four more minutes, to 10:10, past the 10:07 arrival.
        run(mc, 240000);
        Assert.Equal(0, Train.m_iPassenger[0]);                             // 10:07 に B で降り、歩いて着いた
        Assert.Equal(0, Traveler.isValid(0));
        // 運賃 10 人 x (120 円 + 駅の間 138 メッシュ x 0.2 円) が列車の収入に (走る費用を除いて)
        Assert.Equal(1470 * 300, Train.m_IncomeD[0] - income + mc.m_la[8] * 300000 + mc.m_la[2] - cost);
    }

    [Fact]
    public void StarterLineCarriesItsTrainBetweenItsPlatforms()
    {
        MainCanvas mc = new MainCanvas();
        mc.startScenario(1);                                                // 路線のある街: 32 日早回しして始まる
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        Assert.Equal(14, mc.m_iState);
        Assert.Equal(1, Train.isArrange(0));
        // 線路に並ぶホーム 0..4 (駅 0..4) と端の留置線 5 を隣へ隣へと走り、ホームで 5 分、留置線で 30 秒止まる
        int s0 = 0, s1 = 0;
        for (int i = 0; i < 10; i++)
        {
            int f = Train.getDiaFo(0, i);
            // Each timetable stop is next to the one before: station numbers differ by 1.
            Assert.Equal(1, System.Math.Abs(Form.m_st[Train.getDiaFo(0, i + 1)] - Form.m_st[f]));
            // Times are in ms: 300000 at a platform, 30000 at the siding, form 5.
            Assert.Equal(f == 5 ? 30000 : 300000, Train.getDiaLe(0, i) - Train.getDiaAr(0, i));
            Assert.True(Train.getDiaAr(0, i + 1) > Train.getDiaLe(0, i));
            s0 += Form.m_st[f] == 0 ? 1 : 0;
            s1 += Form.m_st[f] == 1 ? 1 : 0;
        }
        Assert.True(s0 > 0 && s1 > 0);
    }

    // ダイヤの位置と乗り場の番号は別。出発はひとつ前の位置の発車、所要時間はダイヤの終わりから頭へ回って探す
    [Fact]
    public void TimetableLookupsReadPositionsAndWrapAround()
    {
        // Only resets the static tables; the canvas is not kept.
        blank();
        Form.resize(3);
        Form.m_st[0] = 6; Form.m_st[1] = 7; Form.m_st[2] = 5;
        Train.resize(1);
        Train.clearDia(0);
        Train.m_aDiaFo[0] = 2; Train.m_aDiaAr[0] = 600000; Train.m_aDiaLe[0] = 660000;     // 駅 5
        Train.m_aDiaFo[1] = 0; Train.m_aDiaAr[1] = 900000; Train.m_aDiaLe[1] = 960000;     // 駅 6
        Train.m_aDiaFo[2] = 1;                                                              // 終わり
        // The current position is entry 1, so the previous stop is entry 0.
        Train.m_DiaIdx[0] = 1;
        // Departure of entry 0, station 5, at 660000.
        Assert.Equal(660000, Train.getStartMS(0));
        // Leaving station 6 at 960000, the next station 5 arrival is entry 0's 600000 on the next
        // day.
        Assert.Equal(600000 + 86400000 - 960000, Train.searchTimeRequired(0, 6, 5));
    }

    [Fact]
    public void ValueHalvesEveryEightYears()
    {
        MainCanvas mc = blank();
        mc.buyTrain_main(0, 2, 0);
        int ym = mc.getYM(), p = Train.getPrice(0);
        // 96 months is eight years; at that age the value is half its value at 11 months.
        Assert.Equal(2 * p, Train.getValue(0, ym + 11));
        Assert.Equal(p, Train.getValue(0, ym + 96));
    }

    [Fact]
    public void OneTrainPerBlock()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 5000);
        mc.setSignal(0, 1000, 3000);                                        // 線路 0 (西) と 1 (東) の閉塞に分ける
        mc.buyTrain_main(0, 1, 0);
        mc.buyTrain_main(0, 1, 1);
        // Train 0 in the east block, train 1 in the west, both heading east.
        Train.setRail(0, 0, 1000, 4000, 0, 1);
        Train.setRail(1, 0, 1000, 2000, 0, 1);
        run(mc, 20000);
        Assert.Equal(new int[] { 1000, 3000 }, Train.getRYX(1, 0));         // 信号の前で待つ
        Assert.True(Train.m_SP[1] < 0);
        Assert.Equal(0, Signal.m_st[Rail.getSignal(1)]);
        Train.setNonPlacement(0);                                           // 先の列車がいなくなると入る
        run(mc, 3000);
        // Train 1 holds both blocks while it crosses the signal.
        Assert.Equal(1, Heisoku.m_ti[Rail.m_iHS[1]]);
        Assert.Equal(1, Heisoku.m_ti[Rail.m_iHS[0]]);
        run(mc, 7000);                                                      // 最後が出ると後ろの閉塞を空ける
        Assert.True(Train.getRX(1, 1) > 3000);
        // -1 marks a free block.
        Assert.Equal(-1, Heisoku.m_ti[Rail.m_iHS[0]]);
        Assert.Equal(5, Signal.m_st[Rail.getSignal(0 | 16384)]);
    }

    [Fact]
    public void WhenBlocksAreRebuiltASecondTrainInABlockIsTakenOff()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 5000);
        mc.buyTrain_main(0, 1, 0);
        mc.buyTrain_main(0, 1, 1);
        Train.setRail(0, 0, 1000, 2000, 0, 1);
        Train.setRail(1, 0, 1000, 4000, 0, 1);
        // Rebuilding the blocks leaves train 0 placed and takes off train 1, which shared its
        // block.
        mc.constructRail(11, 0, 3000, 1000, 0, 3000, 2000);               // 別の線路を敷くと閉塞を作り直す
        Assert.Equal(1, Train.isArrange(0));
        Assert.Equal(1, Train.isNonPlacement(1));
        Assert.Equal(0, Heisoku.m_ti[Rail.m_iHS[0]]);
    }

    [Fact]
    public void TrainRunsPastASignalSetAndErasedOnItsLine()
    {
        MainCanvas mc = new MainCanvas();
        mc.startScenario(1);
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        mc.setSignal(0, 9800, 17200);                                       // 列車 (x = 15900..16100) から 11 メッシュ先で線路を分ける
        Assert.Equal(1, Train.isArrange(0));
        Assert.Equal(-1, Heisoku.m_ti[Rail.m_iHS[1]]);                      // 列車のいない東の閉塞は空き
        int x = Train.getRX(0, 0), east = 0, west = 0;
        for (int k = 0; k < 120; k++)                                       // 2 時間、1 分ごとに
        {
            mc.m_dwLastRefresh = Generated.Module1.timeGetTime();
            mc.nextFrame(60000, 1);
            // Counts crossings of the signal's x in each direction, once a minute.
            east += x < 17200 && Train.getRX(0, 0) > 17200 ? 1 : 0;
            west += x > 17200 && Train.getRX(0, 0) < 17200 ? 1 : 0;
            x = Train.getRX(0, 0);
        }
        Assert.True(east > 0 && west > 0);
        mc.eraseSignal(0, 9800, 17200);
        Assert.Equal(1, Train.isArrange(0));
        // After the erase the single block belongs to train 0 again.
        Assert.Equal(0, Heisoku.m_ti[Rail.m_iHS[0]]);
    }

    [Fact]
    public void SignalUnderAnElevatedPlatformLeavesThePlatformWhole()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 5000);
        // A second track over the first at height 300, carrying the platform.
        mc.constructRail(11, 300, 1000, 1000, 300, 1000, 5000);
        mc.constructFoBuild((byte)0, 300, 1000, 2000, 300, 1000, 3000);
        mc.setSignal(0, 1000, 2500);
        // The ground-level signal gives rails 0 and 2 different blocks, while the platform keeps
        // its full 1000 length as a single platform.
        Assert.NotEqual(Rail.m_iHS[0], Rail.m_iHS[2]);
        Assert.Equal(1000, FoBuild.getFormTotalLength(0));
        Assert.Equal(1, FoBuild.size());
    }

    [Fact]
    public void RailTypeLimitsSpeed()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        mc.constructRail(19, 0, 1000, 2000, 0, 1000, 3000);
        mc.buyTrain_main(11, 1, 0);                                         // 500 km/h
        mc.buyTrain_main(0, 1, 1);                                          // 40 km/h
        Train.setRail(0, 0, 1000, 2600, 0, 1);
        // Speeds are tenths of km/h times the time scale 32000, so 190 km/h is 1900 × 32000.
        Assert.Equal(1900 * 32000, Train.getMaxSP_um(0));                   // 型 19: 190 km/h
        Train.setRail(0, 0, 1000, 2100, 0, 1);                              // 後ろが型 11 に残る
        // While part of the train is still on type 11 its limit applies.
        Assert.Equal(1100 * 32000, Train.getMaxSP_um(0));
        Train.setRail(1, 0, 1000, 1500, 0, 1);
        Assert.Equal(400 * 32000, Train.getMaxSP_um(1));
    }
}
