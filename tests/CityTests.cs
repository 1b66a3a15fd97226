/*
 * Runs xUnit facts against MainCanvas and the static tables it fills: Map, Block, Building,
 * Station, Road and the platform tables FoBuild and Form. Most facts make a MainCanvas, set a
 * small map size, drive it by direct calls, and then read the static arrays straight back. The
 * helpers sumBlock and count total those arrays over every entry. newGame builds a full 256×256
 * game and finds a lot to build on.
 */
using Xunit;

public class CityTests
{
    // 新しい地図 (256x256) を作り、中心近くで道路に面した空き地を返す
    static MainCanvas newGame(out int y, out int x)
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(256, 256);
        mc.startGame_main1();
        // Searches squares of growing radius d around the cell m_swa[4], m_swa[5] (y, x): 3×3 for
        // d = 1, 5×5 for d = 2, with the inner cells checked again each time. It returns at the
        // first cell of map type 4 for which searchNeiRoad4 gives a value of 0 or more. The loop
        // has no other exit, so it runs on while no such cell is found.
        for (int d = 1; ; d++)
            for (y = mc.m_swa[4] - d; y <= mc.m_swa[4] + d; y++)
                for (x = mc.m_swa[5] - d; x <= mc.m_swa[5] + d; x++)
                    if (mc.getMapTyp(y, x) == 4 && mc.searchNeiRoad4(y, x, 0) >= 0) return mc;
    }

    static int sumBlock(int k)
    {
        int s = 0;
        // Adds column k of the six-value rows of Block.m_sw, one row per entry of Block.m_swLV.
        // The facts use k 0 for the house points and 1 for the office points, and compare them
        // with m_iSumHouseLv and m_iSumOfficeLv.
        for (int i = 0; i < Block.m_swLV.Length; i++) s += Block.m_sw[i * 6 + k];
        return s;
    }

    static int count(int lo, int hi)
    {
        int n = 0;
        // Counts cells whose type lies in lo..hi, both ends included, over all of Map.m_aTyp. For
        // example, count(24, 24) counts one type and count(24, 47) a range.
        for (int i = 0; i < Map.m_aTyp.Length; i++) if (Map.m_aTyp[i] >= lo && Map.m_aTyp[i] <= hi) n++;
        return n;
    }

    [Fact]
    public void NewMapHasForestsRoadsCrossingsAndBuildings()
    {
        int y, x;
        MainCanvas mc = newGame(out y, out x);
        // Type 5, types 7..22 and the crossings get only lower bounds; the building count is the
        // one exact number.
        Assert.True(count(5, 5) > 1000);
        Assert.True(count(7, 22) > 1000);
        Assert.True(Crossing.size() > 10);
        Assert.Equal(288, count(24, 47));
        // 288 軒とも有効で、ブロックの点数は建物の段の和
        mc.renewSumLv();
        Assert.Equal(mc.m_iSumHouseLv, sumBlock(0));
        Assert.Equal(mc.m_iSumOfficeLv, sumBlock(1));
    }

    [Fact]
    public void StationGrowsTownAndRoads()
    {
        int y, x;
        MainCanvas mc = newGame(out y, out x);
        // constructStation takes no coordinates here, so the fact first puts the found lot into
        // m_swa[4] and m_swa[5]. The later checks at (y, x) rely on that cell.
        mc.m_swa[4] = (short)y; mc.m_swa[5] = (short)x;
        int sb = mc.constructStation();
        int si = StBuild.m_st[sb];
        Station.m_PDH[si] = 1000000;
        Station.m_PDO[si] = 1000000;
        Station.m_PTM[si] = 1000000;                // 今月の乗客は月末に先月の乗客になる
        // 29 × 86,400,000 + 14 × 3,600,000 = 2,505,600,000 + 50,400,000 = 2,556,000,000 ms are
        // added to the clock. That goes from 09:00 on 1 April to 23:00 on 30 April. The 29L keeps
        // the product in long, since 2,505,600,000 is more than int can hold.
        mc.m_la[0] += 29L * 86400000 + 14 * 3600000;  // 4 月 30 日 23 時
        mc.putDT();
        mc.m_dwLastRefresh = Generated.Module1.timeGetTime();
        // One hour (3,600,000 ms) carries the clock from 23:00 on 30 April past midnight. That is
        // the month end that the asserts on m_PLM and m_PTM check.
        mc.nextFrame(3600000, 1);
        Assert.Equal(1000000, Station.m_PLM[si]);
        Assert.Equal(0, Station.m_PTM[si]);
        mc.renewSumLv();
        int h = mc.m_iSumHouseLv, o = mc.m_iSumOfficeLv;
        for (int i = 0; i < 300; i++) mc.develop();
        mc.renewSumLv();
        Assert.True(mc.m_iSumHouseLv > h + 100);
        Assert.True(mc.m_iSumOfficeLv > o + 100);
        Assert.True(Station.m_PDH[si] < 1000000 && Station.m_PDO[si] < 1000000);
        Assert.True(mc.getMapVal_myx(y, x) > 0);
        // 道路の先端は駅舎から離れていく
        Assert.Contains(true, new bool[] { Road.m_my[0] < y, Road.m_mx[1] < x, Road.m_my[2] > y, Road.m_mx[3] > x });
        // 建て替えも取り壊しもブロックの点数に合う
        Assert.Equal(mc.m_iSumHouseLv, sumBlock(0));
        // The extra 5 matches the station building. BlockPointsFollowMapChanges gives type 23 five
        // office points, and LoadTests finds type 23 at a station building. This assert expects
        // renewSumLv's total to leave those points out.
        Assert.Equal(mc.m_iSumOfficeLv + 5, sumBlock(1));
    }

    [Fact]
    public void HousesDecayWhereMorePeopleLeaveThanArrive()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(8, 8);
        // Fills all 64 cells of the 8×8 map with type 24; cell i goes to row i / 8 and column i %
        // 8, so i = 9 lands on (1, 1).
        for (int i = 0; i < 64; i++) mc.constructBuilding_main(i / 8, i % 8, 24, i);
        Block.addHIn(0, 0, 40);
        Block.addHOut(0, 0, 40);
        mc.renewPassenger(0);
        Assert.Equal(64, count(24, 24));
        // 来た人・出た人は呼ばれるたびに 1/16 (切り上げ) ずつ戻る
        Assert.Equal(37, Block.m_sw[2]);
        mc.renewPassenger(1);
        // This is the second call, so the counter has gone 40 → 37 → 34 (37 − ceil(37 / 16) = 37 −
        // 3).
        Assert.Equal(34, Block.m_sw[4]);
        Block.addHOut(0, 0, 100);
        mc.renewPassenger(0);
        // After 100 more leave, one of the 64 type-24 houses becomes type 3 and 63 remain. Block
        // 0's house column then equals those 63, one point each.
        Assert.Equal(63, count(24, 24));
        Assert.Equal(1, count(3, 3));
        Assert.Equal(63, Block.m_sw[0]);
        mc.renewSumLv();
        Assert.Equal(63, mc.m_iSumHouseLv);
    }

    [Fact]
    public void LandValueFollowsHigherNeighbours()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(24, 24);
        mc.setMapVal_byx(1, 1, 5);
        mc.setMapVal_byx(0, 1, 10);
        mc.checkMapVal(4);
        // After one checkMapVal(4), the asserted values are 5 → 6 at (1, 1), next to the 10 at (0,
        // 1); 10 → 11 at (0, 1); and 0 → 1 at (1, 2).
        Assert.Equal(6, mc.getMapVal_byx(1, 1));
        Assert.Equal(11, mc.getMapVal_byx(0, 1));
        Assert.Equal(1, mc.getMapVal_byx(1, 2));
        // 偶数 (見直し待ちでない) は変わらない
        mc.checkMapVal(4);
        Assert.Equal(6, mc.getMapVal_byx(1, 1));
        // 周りが高くなければ下がる
        mc.checkMapVal(1);
        // None of the set neighbours of (0, 1) is higher than 11, so it drops back to 10.
        Assert.Equal(10, mc.getMapVal_byx(0, 1));
    }

    [Fact]
    public void BlockPointsFollowMapChanges()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(16, 16);
        mc.setMapTyp(9, 9, 26);
        // The asserts read row 3 of Block.m_sw for cell (9, 9): m_sw[18] for houses and m_sw[19]
        // for offices.
        Assert.Equal(3, Block.m_sw[3 * 6]);
        Assert.Equal(1, Block.isHouse(3));
        mc.setMapTyp(9, 9, 37);
        Assert.Equal(0, Block.m_sw[3 * 6]);
        Assert.Equal(2, Block.m_sw[3 * 6 + 1]);
        Assert.Equal(0, Block.isHouse(3));
        mc.setMapTyp(9, 9, 23);
        // Each setMapTyp replaces the cell's old points rather than adding to them: going from 37
        // to 23 gives 5, not 2 + 5.
        Assert.Equal(5, Block.m_sw[3 * 6 + 1]);
        mc.setMapTyp(9, 9, 2);
        Assert.Equal(0, Block.m_sw[3 * 6 + 1]);
    }

    [Fact]
    public void InAndOutAreBoundByPoints()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(16, 16);
        mc.setMapTyp(0, 0, 25);
        mc.setMapTyp(0, 1, 36);
        Assert.Equal(32, Block.resHInRest(0, 0));
        Assert.Equal(16, Block.resOInRest(0, 0));
        Block.addHIn(0, 0, 30);
        Block.addOIn(0, 0, 5);
        Block.addOOut(0, 0, 9);
        // 32 − 30 = 2 places are left.
        Assert.Equal(2, Block.resHInRest(0, 0));
        Assert.Equal(30, Block.getHIn(0, 0));
        // getOIn gives the net value: 5 in minus 9 out is −4. A block with nothing in it gives 0.
        Assert.Equal(-4, Block.getOIn(0, 0));
        Assert.Equal(0, Block.getHIn(1, 1));
    }

    [Fact]
    public void DestinationSlotsTurnAndWait()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(16, 16);
        // 8 枠を順に回り、種類は 1,2,3,0,1,2,3,0
        for (int k = 1; k <= 8; k++)
        {
            // Each round finds no destination (−1) and moves to the next of 8 slots, whose kind is
            // k & 3. setDestinationH(2, −3) then makes that slot wait.
            Assert.Equal(-1, Block.getDestinationH(2));
            Assert.Equal(k & 3, Block.getDestinationIdxH(2));
            Block.setDestinationH(2, -3);
        }
        // 待ちの枠は departH で回ってくるたびに 1 つ数え、-1 で空きに戻る
        for (int n = 0; n < 8; n++) mc.departH(2, 100);
        // Block 2's eight slots are m_swaDH[16..23]. The first 8 departH calls visit each slot
        // once (−3 → −2), and the next 8 visit them again (−2 → −1, which is empty).
        for (int k = 0; k < 8; k++) Assert.Equal(-2, Block.m_swaDH[16 + k]);
        for (int n = 0; n < 8; n++) mc.departH(2, 100);
        for (int k = 0; k < 8; k++) Assert.Equal(-1, Block.m_swaDH[16 + k]);
        // Only the house side was set, so block 2's office side still gives −1.
        Assert.Equal(-1, Block.getDestinationO(2));
    }

    [Fact]
    public void RenewedDestinationIsTheNextOneAndIsErasedEverywhere()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(16, 16);
        Assert.Equal(-1, Block.getDestination(1, 0));
        Block.getDestinationH(1);
        Block.setDestinationH(1, 7);
        Block.getDestinationH(1);
        Block.setDestinationH(1, 9);
        Block.getDestinationO(3);
        Block.setDestinationO(3, 9);
        // Block 1's house slots hold 7, then 9, and getDestination(1, 0) gives 7.
        // eraseDestination(9) clears 9 from block 1's houses and block 3's offices alike, so once
        // 7 is erased block 1 has nothing left.
        Assert.Equal(7, Block.getDestination(1, 0));
        Assert.Equal(-1, Block.getDestination(1, 1));
        Block.eraseDestination(9);
        Assert.Equal(-1, Block.getDestination(3, 1));
        Block.eraseDestination(7);
        Assert.Equal(-1, Block.getDestination(1, 0));
    }

    [Fact]
    public void BuildingsAreReplacedInPlaceAndCountOnlyWhileOnTheMap()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(16, 16);
        mc.constructBuilding_main(1, 1, 24, 0);
        mc.constructBuilding_main(2, 2, 36, 1);
        mc.constructBuilding2(3, 3, 25, 0);
        // The three buildings take indexes 0, 1 and 2, in the order built.
        Assert.Equal(3, Building.size());
        // 空き地になった建物は無効
        mc.setMapTyp(2, 2, 3);
        mc.setMapTyp(3, 3, 3);
        Assert.Equal(0, Building.isValid(1));
        Assert.Equal(-1, Building.searchIndex(3, 3));
        // 同じ場所に建て直すと同じ番号、ほかの場所なら空いた番号
        mc.constructBuilding2(3, 3, 25, 0);
        Assert.Equal(2, Building.searchIndex(3, 3));
        Assert.Equal(0, Building.isValid(1));
        mc.constructBuilding2(5, 5, 40, 0);
        // (5, 5) is a new place, so it takes index 1, which was freed at (2, 2); the table stays
        // at 3 entries.
        Assert.Equal(1, Building.searchIndex(5, 5));
        Assert.Equal(3, Building.size());
        // 次の住宅・事業所は有効なものを順に
        Assert.Equal(2, Building.nextHouse() + Building.nextHouse());
        Assert.Equal(1, Building.nextOffice());
        Assert.Equal(1, Building.nextOffice());
        mc.setMapTyp(1, 1, 4);
        mc.setMapTyp(3, 3, 4);
        Assert.Equal(-1, Building.nextHouse());
    }

    [Fact]
    public void StationGoesWithItsLastPlatformOrBuilding()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(256, 256);
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 5000);
        for (int i = 0; i < 60; i++)                            // 駅の数の上限 (50) を超えて、ホームだけ建てては取り除く
        {
            int fb = mc.constructFoBuild((byte)0, 0, 1000, 2000, 0, 1000, 2200), si = Form.m_st[FoBuild.m_fo[fb]];
            // removeFoBuild takes no arguments. The fact writes the ends just given to
            // constructFoBuild (z 0, y 1000, x 2000 to x 2200) into m_iF* and m_iN* first.
            mc.m_iFZ = 0; mc.m_iFY = 1000; mc.m_iFX = 2000; mc.m_iNZ = 0; mc.m_iNY = 1000; mc.m_iNX = 2200;
            mc.removeFoBuild();
            Assert.Equal(0, Station.isValid(si));
        }
        // The loop made 60 stations against a limit of 50. That one more platform still builds
        // shows each removal freed its station.
        Assert.True(mc.constructFoBuild((byte)0, 0, 1000, 2000, 0, 1000, 2200) >= 0);
        int sb = mc.constructStation((byte)0, 50, 50), st = StBuild.m_st[sb];    // 最後の駅舎を壊しても
        // removeStBuild also takes no coordinates; the cursor is set to the building at (50, 50).
        mc.m_swa[4] = 50; mc.m_swa[5] = 50;
        mc.removeStBuild();
        Assert.Equal(0, Station.isValid(st));
    }

    [Fact]
    public void PlatformsMakeStationsFoundYardsAndNear()
    {
        new MainCanvas();
        Station.m_max = 50;
        int s0 = Station.add(5, 3, 0), s1 = Station.add(5, 10, 1), s2 = Station.add(5, 30, 0);
        FoBuild.resize(2);
        Form.resize(2);
        // ホーム: 格子線 y=500 の x=300..500、留置線: x=1000..1200
        FoBuild.m_typ[0] = 0; FoBuild.m_fo[0] = 0; FoBuild.m_fy[0] = 500; FoBuild.m_fx[0] = 300; FoBuild.m_ty[0] = 500; FoBuild.m_tx[0] = 500;
        FoBuild.m_typ[1] = 1; FoBuild.m_fo[1] = 1; FoBuild.m_fy[1] = 500; FoBuild.m_fx[1] = 1000; FoBuild.m_ty[1] = 500; FoBuild.m_tx[1] = 1200;
        Form.m_st[0] = (short)s0; Form.m_st[1] = (short)s1;
        // Read at 100 units per cell, the platform at y 500, x 300..500 borders rows 4 and 5 at
        // columns 3..5, which is where s0 is found. Row 6 is not next to it. The yard at x
        // 1000..1200 covers column 11 for s1.
        Assert.Equal(s0, Station.searchStIndex_myx(4, 3));
        Assert.Equal(s0, Station.searchStIndex_myx(5, 4));
        Assert.Equal(s1, Station.searchStIndex_myx(4, 11));
        Assert.Equal(-1, Station.searchStIndex_myx(6, 3));
        Assert.Equal(0, Station.isYard(s0));
        Assert.Equal(1, Station.isYard(s1));
        Station.addStBuild(0, 6, 10, s1, 0);
        Assert.Equal(0, Station.isYard(s1));
        Station.addStBuild(0, 6, 30, s2, 0);
        // 近い順、r より遠い駅は入らない
        Assert.Equal(new int[] { s1, s0 }, Station.getStList(5, 9, 10));
        Assert.Equal(new int[] { s2, s1, s0 }, Station.getStList(5, 25, 30));
        // ホームが残る駅は駅舎が無くなっても有効
        Station.addStBuild(0, 6, 3, s0, 0);
        Station.removeStBuild(6, 3);
        // s0 is still valid because platform 0 still points to it.
        Assert.Equal(1, Station.isValid(s0));
    }
}
