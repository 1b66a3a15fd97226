/*
 * Exercises the people simulation through static tables: a destination (Destination) is a chain of
 * transfers (Transfer), each a list of routes (Route) or of stations, and travelers (Traveler) and
 * cars (Car) move along it by walking, driving or riding trains. Blocks (Block) keep destination
 * indices in m_swaDH and m_swaDO, indexed as block × 8 + slot. newGame reaches a built-up map
 * through the title screen, while newMap gives a bare 256 × 256 map whose limits setMax sets by
 * hand. setTrain, trainTrip, waiting and stations assemble trains, trips and waiting travelers
 * piece by piece for the boarding, fare and removal checks.
 */
using Xunit;
using javax.microedition.lcdui;

public class PeopleTests
{
    // startGame_main2 の最初の行と同じ値 (256 の地図、既定の時間の速さ)
    static void setMax()
    {
        // newMap does not go through startGame_main2, so these time scales and table limits are
        // set here.
        Route.m_timesc = 32000; Traveler.m_timesc = 32000; Car.m_timesc = 32000; Train.m_timesc = 32000;
        Route.m_max = 7000; Traveler.m_max = 7000; Transfer.m_max = 7000; Destination.m_max = 7000;
    }

    // タイトルで「自由に始める」(startGame_main1, startGame_main2)
    static MainCanvas newGame()
    {
        MainCanvas mc = new MainCanvas();
        // SEL is held for one frame and then one frame runs with no key.
        mc.setKey(0x00100000, true);
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        mc.setKey(0x00100000, false);
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        // State 14 and the startGame_main2 limits show the game has started.
        Assert.Equal(14, mc.m_iState);
        Assert.Equal(32000, Traveler.m_timesc);
        Assert.Equal(7000, Destination.m_max);
        return mc;
    }

    // 建物の無い地図 (速いテスト用)
    static MainCanvas newMap()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(256, 256);
        setMax();
        return mc;
    }

    static int count(System.Func<int, byte> v, int n)
    {
        int c = 0;
        // Adds the 0/1 flags from v for indexes 0..n-1; with isValid this counts live entries.
        for (int i = 0; i < n; i++) c += v(i);
        return c;
    }

    static int sumBlock(int k)
    {
        int s = 0;
        // Block.m_sw holds six values per block and m_swLV has one entry per block; this sums
        // value k over all blocks.
        for (int i = 0; i < Block.m_swLV.Length; i++) s += Block.m_sw[i * 6 + k];
        return s;
    }

    // 駅 a (ホーム 0) と b (ホーム 1) を a -> b -> a と走る列車 0 (1 両)。ホーム 0 に止まっている
    static void setTrain(int a, int b)
    {
        Form.resize(2);
        Form.m_st[0] = (short)a; Form.m_st[1] = (short)b;
        Train.resize(1);
        // A single car; m_NF 0 goes with the train standing at form 0.
        Train.m_n[0] = 0; Train.m_rc[0] = 1; Train.m_NF[0] = 0;
        Train.clearDia(0);
        Train.m_DiaIdx[0] = 0;
        // Stop 0 is form 0, arriving at 0 and leaving at 60000 (one minute); stop 1 is form 1,
        // arriving at 600000 (ten minutes) and leaving a minute later.
        Train.m_aDiaFo[0] = 0; Train.m_aDiaAr[0] = 0; Train.m_aDiaLe[0] = 60000;
        Train.m_aDiaFo[1] = 1; Train.m_aDiaAr[1] = 600000; Train.m_aDiaLe[1] = 660000;
    }

    // (y, x) に近い空き地か林
    static int[] nearLand(MainCanvas mc, int y, int x)
    {
        // Scans squares of growing radius d around (y, x) row by row, so within a radius the
        // top-left hit wins; there is no limit on d, so such land must exist, and the bound 256
        // assumes a 256-wide map.
        for (int d = 1; ; d++)
            for (int i = -d; i <= d; i++)
                for (int j = -d; j <= d; j++)
                    if (y + i >= 0 && y + i < 256 && x + j >= 0 && x + j < 256 && (mc.getMapTyp(y + i, x + j) == 4 || mc.getMapTyp(y + i, x + j) == 5)) return new int[] { y + i, x + j };
    }

    static int dist(int f, int t)
    {
        // Manhattan distance in meshes between buildings f and t.
        return System.Math.Abs(Building.m_my[f] - Building.m_my[t]) + System.Math.Abs(Building.m_mx[f] - Building.m_mx[t]);
    }

    // 最初の住宅と、そこから lo..hi メッシュの最初の事業所
    static int[] pair(int lo, int hi)
    {
        // The outer loop runs over houses, so the result is the first house in table order with an
        // office in range, paired with its first such office; null if there is none.
        for (int f = 0; f < Building.size(); f++)
            for (int t = 0; t < Building.size(); t++)
                if (Map.isHouse(Building.m_type[f]) != 0 && Map.isOffice(Building.m_type[t]) != 0 && dist(f, t) >= lo && dist(f, t) <= hi)
                    return new int[] { f, t };
        return null;
    }

    [Fact]
    public void HousesAndOfficesSendWalkersAndCars()
    {
        MainCanvas mc = newGame();
        // 9 時から 1 時間: 10 時に家と事業所から人が出る
        mc.m_dwLastRefresh = Generated.Module1.timeGetTime();
        // Same as run in MenuTests: the clock is reset, then one game hour passes.
        mc.nextFrame(3600000, 1);
        Assert.True(count(Traveler.isValid, Traveler.size()) > 0);
        Assert.True(Car.count() > 0);
        // 出た人と、着く人がブロックに数えてある
        Assert.True(sumBlock(4) > 0 && sumBlock(5) > 0);
        Assert.True(sumBlock(2) > 0 && sumBlock(3) > 0);
        // 歩く人と車は、ブロックの枠にある行き先を使う
        for (int n = 0; n < Traveler.size(); n++)
        {
            if (Traveler.isValid(n) == 0) continue;
            Assert.Equal(1, Destination.isWalk(Traveler.m_swDI[n]));
            Assert.True(System.Array.IndexOf(Block.m_swaDH, Traveler.m_swDI[n]) >= 0 || System.Array.IndexOf(Block.m_swaDO, Traveler.m_swDI[n]) >= 0);
        }
        for (int n = 0; n < Car.size(); n++)
            if (Car.isValid(n) != 0) Assert.Equal(0, Destination.isWalk(Car.m_swDI[n]));
    }

    [Fact]
    public void WalkerFollowsItsRoutesAtWalkingSpeedAndArrives()
    {
        MainCanvas mc = newGame();
        int[] p = pair(20, 100);
        int f = p[0], t = p[1];
        int di = mc.createDestination(f, t, 0, 1, 0);
        Assert.Equal(1, Destination.isWalk(di));
        Assert.Equal(0, Destination.isTrain(di));
        // Blocks are 8 × 8 meshes numbered row by row: a target on mesh (100, 60) lies in block 12
        // × m_iBX + 7.
        Assert.Equal(Building.m_my[t] / 8 * Sub.m_iBX + Building.m_mx[t] / 8, Destination.getBI(di, 1));
        // 経路は出発の建物から目的の建物までつながる
        int ti = Destination.getTI(di, 0), y = Building.m_my[f], x = Building.m_mx[f], k;
        Assert.Equal(0, Transfer.m_typ[ti]);
        for (k = 0; Transfer.getRI(ti, k) >= 0; k++)
        {
            int ri = Transfer.getRI(ti, k);
            Assert.Equal(new int[] { y, x }, new int[] { Route.getFY(ri), Route.getFX(ri) });
            // m_sw holds four shorts per route, with the end y and x at offsets 2 and 3; the next
            // route must start there.
            y = Route.m_sw[ri * 4 + 2]; x = Route.m_sw[ri * 4 + 3];
        }
        Assert.Equal(new int[] { Building.m_my[t], Building.m_mx[t] }, new int[] { y, x });
        // -1 means there is no second transfer, so the whole trip is the one walking leg.
        Assert.Equal(-1, Destination.getTI(di, 1));

        // createTraveler returns the people count, 3 here; the -1000 is balanced by the walk(1000)
        // that follows, after which they stand at the centre of the start building.
        Assert.Equal(3, mc.createTraveler(di, -1000, 3));
        int r0 = Transfer.getRI(ti, 0);
        mc.walk(1000);
        // Positions are in hundredths of a mesh, with +50 the mesh centre.
        Assert.Equal(new int[] { Building.m_my[f] * 100 + 50, Building.m_mx[f] * 100 + 50 }, Traveler.getRYX(0));
        // 1 メッシュ 9 秒 (時速 4 km)
        mc.walk(9000);
        Assert.Equal(new int[] { Building.m_my[f] * 100 + 50 + Route.getVYS(r0) * 100, Building.m_mx[f] * 100 + 50 + Route.getVXS(r0) * 100 }, Traveler.getRYX(0));
        // Elapsed walking is now 9000 + dist × 9000 - 9001 = dist × 9000 - 1 ms, one millisecond
        // short of dist meshes at 9 s each.
        mc.walk(dist(f, t) * 9000 - 9001);
        Assert.Equal(1, Traveler.isValid(0));
        // The last millisecond completes the trip and the traveler is removed.
        mc.walk(1);
        Assert.Equal(0, Traveler.isValid(0));
    }

    [Fact]
    public void CarDrivesOverCrossingsToItsGoal()
    {
        MainCanvas mc = newGame();
        int f = 0, t = -1, di = -1;
        while (di < 0)
        {
            // t runs through all buildings and f moves on when t wraps, until createDestination
            // returns a non-negative index for a house f and an office t.
            if (++t == Building.size()) { t = 0; f++; }
            if (Map.isHouse(Building.m_type[f]) != 0 && Map.isOffice(Building.m_type[t]) != 0)
                di = mc.createDestination(f, t, 1, 0, 0);
        }
        // 建物 -> 道路 -> 最初の交差点 -> 交差点を伝って -> 目的地の前の道路 -> 建物
        for (int k = 0; k < 5; k++) Assert.Equal(new int[] { 2, 3, 5, 4, 2 }[k], Destination.getTransferTyp(di, k));
        Assert.Equal(0, Destination.isWalk(di));
        Assert.Equal(5, mc.createTraveler(di, 0, 5));
        int[] ia = new int[0];
        // Up to 3600 one-second steps, one game hour, ending as soon as advance reports an arrival
        // or the car is gone.
        for (int i = 0; i < 3600 && ia.Length == 0 && Car.isValid(0) != 0; i++) ia = Car.advance(1000);
        // 目的の建物に入って着く。行き先は枠でまた使うので残る
        Assert.Equal(new int[] { 0 }, ia);
        Assert.Equal(new int[] { Building.m_my[t], Building.m_mx[t] }, new int[] { Car.getMY(0), Car.getMX(0) });
        Assert.Equal(1, Destination.isValid(di));
    }

    // 行より列の多い地図 (64 x 256): 64 列より東で建物から道路へ出た車は着く。次の乗り継ぎに経路が無ければ消える
    [Fact]
    public void CarsOnAWideMapArriveAndWithoutARouteLeave()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(64, 256);
        setMax();
        mc.setMapTyp(10, 101, 12);
        // One transfer of type 2 from (10, 100) to (10, 101) over a single route; the new car
        // arrives within one second, and advance returns its index.
        int di = Destination.add(10, 100, 10, 101, new int[] { Transfer.add(2, 10, 100, 10, 101, Route.add(10, 100, 10, 101), -2) });
        Assert.Equal(new int[] { Car.add(di, 0, 1) }, Car.advance(1000));
        Car.remove(0);
        // The second trip adds a type-3 transfer with no routes after the first leg.
        di = Destination.add(10, 100, 10, 101, new int[] {
            Transfer.add(2, 10, 100, 10, 101, Route.add(10, 100, 10, 101), -2), Transfer.add(3, 10, 101, 10, 120, new int[0]) });
        int n = Car.add(di, 0, 1);
        // The car finishes the first leg, has nothing to follow, and is removed without being
        // reported as arrived.
        Assert.Empty(Car.advance(1000));
        Assert.Equal(0, Car.isValid(n));
        new WaitingRide().delTraveler(0);           // 送迎を待つ人がまだ無い
    }

    [Fact]
    public void PassengerWalksToStationWaitsRidesGetsOffAndArrives()
    {
        MainCanvas mc = newGame();
        // The two buildings are so far apart that, as the first assertion shows, no destination
        // exists without a train.
        int[] p = pair(150, 300);
        int f = p[0], t = p[1];
        int[] ya = nearLand(mc, Building.m_my[f], Building.m_mx[f]), yb = nearLand(mc, Building.m_my[t], Building.m_mx[t]);
        int a = mc.constructStation(0, ya[0], ya[1], -1), b = mc.constructStation(0, yb[0], yb[1], -1);
        // constructStation returns a StBuild index; StBuild.m_st turns it into the station index
        // used by Form and Destination.
        a = StBuild.m_st[a]; b = StBuild.m_st[b];
        // 列車が無ければ行けない
        Assert.Equal(-1, mc.createDestination(f, t, 0, 1, 0));
        setTrain(a, b);
        int di = mc.createDestination(f, t, 0, 1, 0);
        Assert.Equal(1, Destination.isTrain(di));
        Assert.Equal(1, Destination.isWalk(di));
        // Transfer 1 is the train leg; its station list holds a, then b, each or-ed with 16384.
        Assert.Equal(a | 16384, Destination.getRouteIndex(di, 1, 0));
        Assert.Equal(b | 16384, Destination.getRouteIndex(di, 1, 1));

        Assert.Equal(10, mc.createTraveler(di, 0, 10));
        mc.m_la[0] = 7808400000L;
        // Clock and walkers advance together one minute at a time until the travelers reach the
        // station and m_sbDTI leaves 0, for at most 200 minutes.
        for (int i = 0; i < 200 && Traveler.m_sbDTI[0] == 0; i++) { mc.m_la[0] += 60000; mc.walk(60000); }
        // 駅 a で待つ
        Assert.Equal(new int[] { ya[0] * 100 + 50, ya[1] * 100 + 50 }, Traveler.getRYX(0));
        Assert.Empty(Traveler.getTakeTrainList(0));
        // One hour of waiting, under the two-hour limit checked in StrandedPeopleLeaveTheGame.
        mc.m_la[0] += 3600000; mc.walk(3600000);
        mc.m_iTrainIdx = 0;     // 列車 0 を選んでいる
        // All 10 waiting at a board train 0, and station a counts them in m_PTM and m_PDH.
        mc.takeTrain(0);
        Assert.Equal(new int[] { 0 }, Traveler.getTakeTrainList(0));
        Assert.Equal(10, mc.m_iTakeTrainNum);
        Assert.Equal(10, Train.m_iPassenger[0]);
        Assert.Equal(10, Station.m_PTM[a]);
        Assert.Equal(10, Station.m_PDH[a]);
        // Another hour of walk leaves the riders in place and valid.
        mc.walk(3600000);
        Assert.Equal(1, Traveler.isValid(0));

        long fund = mc.m_la[1];
        mc.trainGetOff(0, b);
        Assert.Empty(Traveler.getTakeTrainList(0));
        Assert.Equal(0, Train.m_iPassenger[0]);
        // 運賃 1 人 120 円 + 1 メッシュ 0.2 円 (資金 1 = 1000 円、収入は 1/300000 の単位)
        long yen = 10 * (120 + (System.Math.Abs(ya[0] - yb[0]) + System.Math.Abs(ya[1] - yb[1])) / 5);
        Assert.Equal(yen * 300, Train.m_IncomeD[0]);
        Assert.Equal(yen * 300, (mc.m_la[1] - fund) * 300000 + mc.m_la[9]);
        // 駅 b から歩いて着く
        Assert.Equal(2, Traveler.m_sbDTI[0]);
        for (int i = 0; i < 200 && Traveler.isValid(0) != 0; i++) mc.walk(60000);
        Assert.Equal(0, Traveler.isValid(0));
    }

    [Fact]
    public void UnusedTripIsRenewedAndItsSlotFreed()
    {
        MainCanvas mc = newGame();
        int[] p = pair(20, 100);
        // bf is the house's block, 8 × 8 meshes per block as in getBI.
        int bf = Building.m_my[p[0]] / 8 * Sub.m_iBX + Building.m_mx[p[0]] / 8;
        int d0 = mc.createDestination(p[0], p[1], 0, 1, 0), d1 = mc.createDestination(p[1], p[0], 0, 1, 0);
        // Both trips go into slot 1 of that block by hand: d0 among the house slots, d1 among the
        // office slots.
        Block.m_swaDH[bf * 8 + 1] = (short)d0;
        Block.m_swaDO[bf * 8 + 1] = (short)d1;
        // A traveler now uses d1, so only d0 is unused.
        mc.createTraveler(d1, 0, 1);
        int ro = count(Route.isValid, Route.size());
        // 使われている d1 は残り、d0 が消えて枠が空く
        mc.renewDestination(1);
        Assert.Equal(0, Destination.isValid(d0));
        Assert.Equal(-1, Block.m_swaDH[bf * 8 + 1]);
        Assert.Equal(d1, Block.m_swaDO[bf * 8 + 1]);
        // Only d1's single walking transfer survives; d0's transfer and its routes are freed.
        Assert.Equal(1, count(Transfer.isValid, Transfer.size()));
        Assert.True(count(Route.isValid, Route.size()) < ro);
        // 空いた番号は次の行き先に
        Assert.Equal(d0, mc.createDestination(p[0], p[1], 0, 1, 0));
    }

    [Fact]
    public void NoTripWithoutAWayAndNothingLeftBehind()
    {
        MainCanvas mc = newMap();
        // A house at (10, 10) and offices 200 and 10 meshes east, on a map with no roads or
        // stations.
        mc.setMapTyp(10, 10, 24);
        mc.setMapTyp(10, 210, 36);
        mc.setMapTyp(10, 20, 36);
        // 遠すぎて歩けず、駅も道路も無い
        Assert.Equal(-1, mc.createDestination(10, 10, 10, 210, 1, 1, 1));
        // 歩ける所でも歩かない枠なら作らない
        Assert.Equal(-1, mc.createDestination(10, 10, 10, 20, 0, 0, 0));
        Assert.Equal(0, count(Transfer.isValid, Transfer.size()));
        Assert.Equal(0, count(Route.isValid, Route.size()));
        Assert.Equal(0, count(Destination.isValid, Destination.size()));
        // 行き先の表がいっぱいなら -2
        Destination.m_max = 0;
        // -2 marks a full table, apart from -1 for no way.
        Assert.Equal(-2, mc.createDestination(10, 10, 10, 20, 0, 1, 0));
    }

    [Fact]
    public void WalkingLimitFollowsTheTimeScale()
    {
        MainCanvas mc = newMap();
        // (7 - m_sba[17]) * 16 メッシュ未満だけ歩ける。曲がるのは 1 回
        int[] w = mc.createTransferW(0, 0, 0, 5000, 6000, 1);
        Assert.Equal(-1, Transfer.getRI(w[0], 2));
        // 111 meshes in a straight line is under 112; 112 is not, and createTransferW returns
        // null.
        Assert.NotNull(mc.createTransferW(0, 0, 0, 11100, 0, 1));
        Assert.Null(mc.createTransferW(0, 0, 0, 11200, 0, 1));
        // With m_sba[17] at 2 the limit is 5 × 16 = 80: 79 meshes pass and 80 fail.
        mc.m_sba[17] = 2;
        Assert.NotNull(mc.createTransferW(0, 0, 0, 7900, 0, 1));
        Assert.Null(mc.createTransferW(0, 0, 0, 8000, 0, 1));
    }

    // 住宅 (10,10) から事業所 (10,60) へ、駅 st[0] から st[1].. と乗り継ぐ行き先
    static int trainTrip(MainCanvas mc, int[] st)
    {
        mc.setMapTyp(10, 10, 24);
        mc.setMapTyp(10, 60, 36);
        int[] ra = new int[st.Length];
        // Station indices go into the list with 16384 or-ed in, as getRouteIndex reports them.
        for (int i = 0; i < st.Length; i++) ra[i] = st[i] | 16384;
        // Walking legs from fine (1000, 1000), mesh (10, 10), to the first station, and from the
        // last station to (1000, 6000), mesh (10, 60).
        int w0 = mc.createTransferW(1, 1000, 1000, Station.m_y[st[0]] * 100, Station.m_x[st[0]] * 100, 1)[0];
        int w1 = mc.createTransferW(1, Station.m_y[st[st.Length - 1]] * 100, Station.m_x[st[st.Length - 1]] * 100, 1000, 6000, 1)[0];
        // Three transfers in order: walk, train (type 3) over the station list, walk.
        return Destination.add(10, 10, 10, 60, new int[] { w0, Transfer.add(3, 0, 0, 0, 0, ra), w1 });
    }

    // p 人が駅の並びの k 番目で待ち始めた (時刻 ms)
    static int waiting(int di, int k, int p, int ms)
    {
        int n = Traveler.add(di, 0, p);
        // m_sbDTI 1 puts them on the train transfer, m_sbTRI k at the k-th station of its list,
        // and m_sdwMS is when waiting began.
        Traveler.m_sbDTI[n] = 1; Traveler.m_sbTRI[n] = (sbyte)k; Traveler.m_sdwMS[n] = ms;
        return n;
    }

    static int[] stations()
    {
        int[] st = new int[3];
        for (int i = 0; i < 3; i++)
        {
            // Stations on row 12 at columns 15, 35 and 55, turned from StBuild to station indexes.
            st[i] = Station.addStBuild(0, 12, 15 + i * 20, -1, 0);
            st[i] = StBuild.m_st[st[i]];
        }
        return st;
    }

    [Fact]
    public void TrainTakesThoseGoingToItsNextStopsUpToCapacity()
    {
        MainCanvas mc = newMap();
        int[] st = stations();
        setTrain(st[0], st[1]);
        int abc = trainTrip(mc, st), ac = trainTrip(mc, new int[] { st[0], st[2] });
        // In an empty table these are travelers 0, 1 and 2.
        int n0 = waiting(abc, 0, 300, 0), n1 = waiting(ac, 0, 5, 0), n2 = waiting(abc, 1, 5, 0);
        // この列車は c へ行かない、b の人は別のホーム。1 両 255 人まで乗り、残りは待ち続ける
        Assert.Equal(new int[] { 255, 255, 0 }, Traveler.takeTrain(0));
        Assert.Equal(new int[] { n0 }, Traveler.getTakeTrainList(0));
        int rest = 3;
        // The split-off group keeps n0's station position 0 and its waiting start 0.
        Assert.Equal(new int[] { 45, 0, 0 }, new int[] { Traveler.m_swNP[rest], Traveler.m_sbTRI[rest], Traveler.m_sdwMS[rest] });
        Assert.Equal(-1, Traveler.getTrain(n1));
        Assert.Equal(-1, Traveler.getTrain(n2));
        // b で降りて c への列車を待つ
        mc.m_la[0] = 5000;
        mc.trainGetOff(0, st[1]);
        // Getting off at b, short of their end, puts them back to waiting: position 1 on the list,
        // waiting since the current time 5000, still on the train transfer.
        Assert.Equal(new int[] { 1, 5000 }, new int[] { Traveler.m_sbTRI[n0], Traveler.m_sdwMS[n0] });
        Assert.Equal(1, Traveler.m_sbDTI[n0]);
        Assert.Equal(0, Train.m_iPassenger[0]);
        // 乗った駅へ戻ってきたら降りて待ち直す
        Traveler.takeTrain(0);
        mc.trainGetOff(0, st[0]);
        Assert.Equal(5000, Traveler.m_sdwMS[rest]);
        Assert.Equal(0, Train.m_iPassenger[0]);
        // 試運転の列車には乗らない
        Train.m_DiaIdx[0] = -1;
        mc.takeTrain(0);
        Assert.Empty(Traveler.getTakeTrainList(0));
    }

    [Fact]
    public void StrandedPeopleLeaveTheGame()
    {
        MainCanvas mc = newMap();
        int[] st = stations();
        setTrain(st[0], st[1]);
        int ab = trainTrip(mc, new int[] { st[0], st[1] }), bc = trainTrip(mc, new int[] { st[1], st[2] });
        // 2 時間待っても来なければあきらめる (日をまたいでも)
        int n0 = waiting(ab, 0, 5, Sub.MILLSECPERDAY - 3600000);
        mc.m_la[0] = 3600000;
        mc.walk(0);
        Assert.Equal(1, Traveler.isValid(n0));
        mc.m_la[0] = 3600001;
        mc.walk(0);
        Assert.Equal(0, Traveler.isValid(n0));
        // 線路から外れた列車の乗客は消える
        n0 = waiting(ab, 0, 5, 3600000);
        Traveler.takeTrain(0);
        // setNonPlacement removes train 0's riders and clears its passenger count.
        Traveler.setNonPlacement(0);
        Assert.Equal(0, Traveler.isValid(n0));
        Assert.Equal(0, Train.m_iPassenger[0]);
        n0 = waiting(ab, 0, 5, 3600000);
        Traveler.takeTrain(0);
        // m_NF -3 removes them as well, on the next walk.
        Train.m_NF[0] = -3;
        mc.walk(0);
        Assert.Equal(0, Traveler.isValid(n0));
        // 無くなった駅を通る行き先は、その人ごと消えて枠も空く
        n0 = waiting(ab, 0, 5, 3600000);
        int n1 = waiting(bc, 0, 5, 3600000);
        // Slot 0 of the house slots points at bc so that its clearing can be checked.
        Block.m_swaDH[0] = (short)bc;
        // Removing station c ends the travelers and destinations whose station list contains it;
        // ab, over a and b only, stays.
        Traveler.remove_Station(st[2]);
        Assert.Equal(1, Traveler.isValid(n0));
        Assert.Equal(0, Traveler.isValid(n1));
        Assert.Equal(0, Destination.isValid(bc));
        Assert.Equal(-1, Block.m_swaDH[0]);
        Assert.Equal(1, Destination.isValid(ab));
    }
}
