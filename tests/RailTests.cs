using Xunit;

public class RailTests
{
    const long U = Sub.UMPERRY;

    static MainCanvas blank()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(256, 256);
        return mc;
    }

    // 線路を延ばす: カーソル (y, x) まで、費用を見てから敷く
    static void extend(MainCanvas mc, int fy, int fx, int y, int x)
    {
        mc.m_iFZ = 0; mc.m_iFY = fy; mc.m_iFX = fx;
        mc.m_sdwa[12] = 0; mc.m_sdwa[13] = y; mc.m_sdwa[14] = x;
        mc.extendRail(0);
    }

    [Fact]
    public void LayTrackFromAPointWithItsCost()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        mc.m_iRailTyp = 12;
        extend(mc, 1000, 2000, 1000, 3000);
        Assert.Equal(12000, mc.m_sqwCost);          // 長さ 1000 x 型 12 の 1200 / 100
        mc.constructRail();
        Assert.Equal(new int[] { 0, 1000, 3000 }, Rail.getEndZYX(1));
        Assert.Equal(12000, mc.m_la[6]);
        Assert.Equal(1, Rail.getConnect(0, 0));      // 前の線路から続く
        Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);  // 信号が無いので同じ閉塞
    }

    [Fact]
    public void BranchFromTheMiddleMakesAPointWithATimetable()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        mc.m_iRailTyp = 11;
        extend(mc, 1000, 1500, 1500, 2500);          // 向き (1, 2): 線路から 27 度
        mc.constructRail();
        // 線路 0 は分岐点で分かれ、後ろ半分が 1、分かれた線が 2
        Assert.Equal(new int[] { 0, 1000, 1500 }, Rail.getEndZYX(0));
        Assert.Equal(0, Bunki.searchIndex(0, 1000, 1500));
        Assert.Equal(1, Rail.getConnect(0, 0));
        Assert.Equal(2, Rail.getConnect(0, 1));
        Assert.Equal(16384, Rail.getConnect(2 | 16384, 0));  // 分かれた線からは元の線へだけ
        Assert.Equal(-1, Rail.getConnect(2 | 16384, 1));
        Bunki.m_sbaDia[1] = 1 << 2;                 // 区分 10 だけ分岐側
        Assert.Equal(0, Bunki.isStraight(Rail.getEndZYX(0), 10));
        Assert.Equal(1, Bunki.isStraight(Rail.getEndZYX(0), 11));
    }

    [Fact]
    public void PointsAreMadeOnlyWhereABranchCanLeave()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        Assert.Equal(0, Bunki.isSet(0, 1000, 2000, 0, 0, 0));      // 端から延ばすだけ
        Assert.Equal(0, Bunki.isSet(0, 1000, 1500, 180, 0, 0));    // 線路に重なる
        Assert.Equal(0, Bunki.isSet(0, 1000, 1500, 90, 0, 0));     // 直角
        Assert.Equal(1, Bunki.isSet(0, 1000, 1500, 153, 0, 0));
        Assert.Equal(0, Bunki.isSet(0, 1000, 1500, 153, 1000, 1500));  // 長さ 0 の線路
        Assert.Equal(0, Bunki.isSet(0, 1500, 1500, 0, 0, 0));      // 線路が無い
        mc.m_iRailTyp = 11;
        extend(mc, 1000, 1500, 1500, 2000);                         // 45 度は延ばさない
        mc.constructRail();
        Assert.Equal(1, Rail.size());
    }

    [Fact]
    public void TrainDirectionsAtAPoint()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        Assert.Equal(new int[] { 0, 1, 0, -1 }, Rail.getAllDVYX(0, 1000, 1500));
        Assert.Equal(new int[] { 0, -1 }, Rail.getAllDVYX(0, 1000, 2000));
        Assert.Equal(16384, Rail.getRB_rzyxwv(0, 1000, 1500, 0, -1));
        Assert.Equal(-1, Rail.getRB_rzyxwv(0, 1000, 2000, 0, 1));   // 終点から先は無い
    }

    [Fact]
    public void ConnectTwoPoints()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        mc.constructRail(11, 0, 1000, 3000, 0, 1000, 4000);
        Assert.Equal(-1, Rail.getConnect(0, 0));
        mc.constructRail(11, 0, 1000, 2000, 0, 1000, 3000);
        Assert.Equal(2, Rail.getConnect(0, 0));
        Assert.Equal(1, Rail.getConnect(2, 0));
        Assert.Equal(-1, mc.m_iFY);
    }

    [Fact]
    public void ChangeRailType()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        mc.m_swa[4] = 10; mc.m_swa[5] = 15;
        mc.m_iaRailList = mc.getRailListM(0, 0);
        Assert.Equal(new int[] { 0, 1000, 1500, 1000, 1600 }, mc.m_iaRailList);
        mc.m_iRailTyp = 15;
        int paid = mc.m_sdwa[6];
        mc.changeRail();
        Assert.Equal(15, Rail.getTyp(0));
        Assert.Equal(15000, mc.m_sdwa[6] - paid);
    }

    [Fact]
    public void SetAndEraseSignal()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        int paid = mc.m_sdwa[6];
        mc.setSignal(0, 1000, 1500);                 // 線路の途中: そこで分けて閉塞を 2 つに
        Assert.Equal(1000, mc.m_sdwa[6] - paid);
        Assert.NotEqual(Rail.m_iHS[0], Rail.m_iHS[1]);
        int s = Rail.getSignal(1);                   // 信号の点から東へ入る線路の信号
        Assert.Equal(5, Signal.m_st[s]);
        Heisoku.setTI_Rail(1, 0);                    // 列車 0 が東の閉塞に入ると赤
        Assert.Equal(0, Signal.m_st[s]);
        Assert.Equal(5, Signal.m_st[Rail.getSignal(0 | 16384)]);
        Heisoku.delTrain(0);
        Assert.Equal(5, Signal.m_st[s]);
        mc.eraseSignal(0, 1000, 1500);
        Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);
        Assert.Equal(-1, Rail.getSignal(1));
    }

    // 東西の線路 x = 1000..11000 (y = 1000) に、西の行き止まりのホーム 0、途中のホーム 1、東の行き止まりの留置線 2
    static MainCanvas line()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 11000);
        mc.constructFoBuild((byte)0, -1, 0, 1000, 1000, 0, 1000, 1200, 0);
        mc.constructFoBuild((byte)0, -1, 0, 1000, 5200, 0, 1000, 5000, 0);
        mc.constructFoBuild((byte)1, -1, 0, 1000, 10800, 0, 1000, 11000, 0);
        return mc;
    }

    [Fact]
    public void TrainFindsTheNextPlatformAhead()
    {
        MainCanvas mc = line();
        // 東へ進む先頭 x = 1100: 線路は逆向き (0 | 1 << 14) で持ち、東の端まで 9900
        Assert.Equal(new long[] { 1, 3900 * U }, Rail.searchForm(16384, 9900 * U, -1));
        Assert.Equal(new long[] { 2, 9700 * U }, Rail.searchForm(16384, 9900 * U, 1));
        Assert.Equal(new long[] { -1, 100 * U }, Rail.searchForm(0, 100 * U, -1));   // 西へ: 行き止まりまで
        Assert.Equal(1, Rail.isStopForm(0));
        Assert.Equal(0, Rail.isStopForm(1));
        Assert.Equal(1, Rail.isStopForm(2));
        // x = 3000 に分岐: その先は決まらないので分岐まで
        mc.constructRail(11, 0, 1000, 3000, 0, 1500, 4000);
        Assert.Equal(new long[] { -1, 1900 * U }, Rail.searchForm(16384, 1900 * U, -1));
        Assert.Equal(new long[] { 1, 1000 * U }, Rail.searchForm(1 | 16384, 7000 * U, -1));
        Assert.Equal(1, Form.searchIndex_ri(1));
    }

    [Fact]
    public void SignalInAPlatformSplitsIt()
    {
        MainCanvas mc = line();
        mc.setSignal(0, 1000, 5100);
        Assert.Equal(100, FoBuild.getFormTotalLength(1));
        Assert.Equal(new int[] { 3 }, Form.searchIndex(1000, 5150));
        Assert.Equal(Form.m_st[1], Form.m_st[3]);
        Assert.Equal(new long[] { 3, 0 }, Rail.searchForm(1 | 16384, 5900 * U, -1));
    }

    [Fact]
    public void RemovePartOfAPlatform()
    {
        MainCanvas mc = line();
        mc.constructFoBuild((byte)0, -1, 0, 1000, 5200, 0, 1000, 5400, 0);
        mc.m_iFZ = 0; mc.m_iFY = 1000; mc.m_iFX = 5250; mc.m_sdwa[13] = 1000; mc.m_sdwa[14] = 5350;
        mc.renewCostRForm();
        Assert.Equal(1000, mc.m_sqwCost);
        mc.m_iNY = 1000; mc.m_iNX = 5350;
        mc.removeFoBuild();
        // 5000..5250 と 5350..5400 が残り、先の方は同じ駅・同じダイヤの別のホーム
        Assert.Equal(250, FoBuild.getFormTotalLength(1));
        int[] f = Form.searchIndex(1000, 5400);
        Assert.Equal(50, FoBuild.getFormTotalLength(f[0]));
        Assert.Equal(Form.m_st[1], Form.m_st[f[0]]);
        Assert.Equal(new long[] { f[0], 4250 * U }, Rail.searchForm(16384, 9900 * U, 1));
        Assert.Equal(new long[] { 1, 3900 * U }, Rail.searchForm(16384, 9900 * U, -1));
    }

    [Fact]
    public void BuildPlatformsAndYard()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 11000);
        mc.m_iFZ = 0; mc.m_iFY = 1000; mc.m_iFX = 3000; mc.m_sdwa[13] = 1000; mc.m_sdwa[14] = 3200;
        mc.renewCostForm((byte)0);
        Assert.Equal(20000, mc.m_sqwCost);          // ホームは長さ x 100
        int fob = mc.constructFoBuild((byte)0);
        Assert.Equal(20000, mc.m_la[4]);
        Assert.Equal(6, mc.getMapTyp(10, 31));
        Assert.Equal(fob, mc.getMapIdx(9, 31));
        int fo = FoBuild.m_fo[fob];
        Assert.Equal(2, Form.getDD(fo, 70));         // ダイヤは初め全部 2 (次の区分まで待つ)
        Assert.Equal(0, Station.searchStIndex_myx(10, 31));
        mc.m_iFX = 3200; mc.m_sdwa[14] = 3400;       // 続けて建てると同じホームが延びる
        fob = mc.constructFoBuild((byte)0);
        Assert.Equal(fo, FoBuild.m_fo[fob]);
        Assert.Equal(400, FoBuild.getFormTotalLength(fo));
        Assert.Equal(-1, mc.constructFoBuild((byte)0, 0, 1000, 3300, 0, 1000, 3500)); // 重なる
        mc.m_iFX = 10800; mc.m_sdwa[14] = 11000;
        mc.renewCostForm((byte)1);
        Assert.Equal(200, mc.m_sqwCost);            // 留置線は長さだけ
        mc.constructFoBuild((byte)1);
        Assert.Equal(40200, mc.m_la[4]);
        Assert.Equal(1, Station.searchStIndex_myx(10, 109));
        Assert.Equal(1, Station.isYard(1));
    }

    [Fact]
    public void RemoveTrack()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 3000);
        mc.constructRail(11, 0, 1000, 2000, 0, 1500, 3000);        // (1000, 2000) に分岐
        mc.m_swa[4] = 10; mc.m_swa[5] = 20;
        mc.m_iaRailList = mc.getRailListM(0, 0);
        Assert.Equal(10, mc.m_iaRailList.Length);                   // 分岐の先の 2 本
        int paid = mc.m_sdwa[6];
        mc.removeRail((byte)0, (byte)0);
        Assert.Equal(0, Rail.isValid(1) + Rail.isValid(2));
        Assert.Equal(-1, Bunki.searchIndex(0, 1000, 2000));
        Assert.Equal(2, mc.getMapTyp(10, 25));
        Assert.Equal(6, mc.getMapTyp(10, 15));
        Assert.Equal(20, mc.m_sdwa[6] - paid);
        Assert.Equal(-1, Rail.getConnect(0, 0));
    }
}
