/*
 * Checks track building on a blank 256×256 map: branching from the middle of a track, where points
 * may be made, which ways a train may leave a point, how a train looks ahead for platforms, and
 * how a signal splits a platform. Each test builds a new canvas through blank() or line() and then
 * reads the static tables of Rail, Bunki, Form and FoBuild directly. Test runs are not parallel
 * across the assembly (set in StartTests), since these tables are static.
 */
using Xunit;

public class RailTests
{
    /// <summary>
    /// Scale between map coordinates and the unit searchForm takes and returns distances in; 9900 *
    /// U is the 9900 coordinates from x = 1100 to the east end at 11000.
    /// </summary>
    const long U = Sub.UMPERRY;

    /// <summary>
    /// New canvas with an empty map, so track and form indexes in each test start from 0.
    /// </summary>
    static MainCanvas blank()
    {
        MainCanvas mc = new MainCanvas();
        mc.setMapSize(256, 256);
        return mc;
    }

    // 線路を延ばす: カーソル (y, x) まで、費用を見てから敷く
    static void extend(MainCanvas mc, int fy, int fx, int y, int x)
    {
        // Start point in m_iFZ/m_iFY/m_iFX and cursor in m_sdwa[12..14] (z, y, x); getAllRail_FR
        // below reads the same fields.
        mc.m_iFZ = 0; mc.m_iFY = fy; mc.m_iFX = fx;
        mc.m_sdwa[12] = 0; mc.m_sdwa[13] = y; mc.m_sdwa[14] = x;
        mc.extendRail(0);
    }

    [Fact]
    public void BranchFromTheMiddleMakesAPointWithATimetable()
    {
        MainCanvas mc = blank();
        // Lays a type-11 track from (z 0, y 1000, x 1000) to (0, 1000, 2000), which becomes rail
        // 0.
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        mc.m_iRailTyp = 11;
        // The start (1000, 1500) is halfway along rail 0, so the new track leaves from its middle.
        extend(mc, 1000, 1500, 1500, 2500);          // 向き (1, 2): 線路から 27 度
        mc.constructRail();
        // 線路 0 は分岐点で分かれ、後ろ半分が 1、分かれた線が 2
        Assert.Equal(new int[] { 0, 1000, 1500 }, Rail.getEndZYX(0));
        Assert.Equal(0, Bunki.searchIndex(0, 1000, 1500));
        Assert.Equal(1, Rail.getConnect(0, 0));
        Assert.Equal(2, Rail.getConnect(0, 1));
        // Rail ids carry the reversed-direction bit 16384 (1 << 14); -1 in a connection slot means
        // no track there.
        Assert.Equal(16384, Rail.getConnect(2 | 16384, 0));  // 分かれた線からは元の線へだけ
        Assert.Equal(-1, Rail.getConnect(2 | 16384, 1));
        // Each point has 18 bytes, one bit per ten-minute slot: slot d is bit d % 8 of byte b * 18
        // + d / 8, so slot 10 of point 0 is byte 1, bit 2.
        Bunki.m_sbaDia[1] = 1 << 2;                 // 区分 10 だけ分岐側
        Assert.Equal(0, Bunki.isStraight(Rail.getEndZYX(0), 10));
        Assert.Equal(1, Bunki.isStraight(Rail.getEndZYX(0), 11));
        // 始点とカーソルの両方に端のある線路。始点に線路が無ければ無い
        mc.m_iFY = 1000; mc.m_iFX = 1000; mc.m_sdwa[13] = 1000; mc.m_sdwa[14] = 1500;
        // Rail 0 now runs from x 1000 to the point at 1500, so it is the one track with ends at
        // both places.
        Assert.Equal(new int[] { 0 }, mc.getAllRail_FR());
        mc.m_iFX = 5000;
        Assert.Empty(mc.getAllRail_FR());
    }

    [Fact]
    public void PointsAreMadeOnlyWhereABranchCanLeave()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        Assert.Equal(0, Bunki.isSet(0, 1000, 2000, 0, 0, 0));      // 端から延ばすだけ
        Assert.Equal(0, Bunki.isSet(0, 1000, 1500, 180, 0, 0));    // 線路に重なる
        Assert.Equal(0, Bunki.isSet(0, 1000, 1500, 90, 0, 0));     // 直角
        // 153 degrees is 27 degrees off the reversed track, the same departure the first test
        // accepted.
        Assert.Equal(1, Bunki.isSet(0, 1000, 1500, 153, 0, 0));
        Assert.Equal(0, Bunki.isSet(0, 1000, 1500, 153, 1000, 1500));  // 長さ 0 の線路
        Assert.Equal(0, Bunki.isSet(0, 1500, 1500, 0, 0, 0));      // 線路が無い
        mc.m_iRailTyp = 11;
        // From (1000, 1500) to (1500, 2000) both offsets are 500, a 45 degree leave.
        extend(mc, 1000, 1500, 1500, 2000);                         // 45 度は延ばさない
        mc.constructRail();
        // The extension was refused, so rail 0 was not split either.
        Assert.Equal(1, Rail.size());
    }

    [Fact]
    public void TrainDirectionsAtAPoint()
    {
        MainCanvas mc = blank();
        mc.constructRail(11, 0, 1000, 1000, 0, 1000, 2000);
        // In the middle of a track both ways along it, (0, 1) and (0, -1), are open; at the east
        // end only westward.
        Assert.Equal(new int[] { 0, 1, 0, -1 }, Rail.getAllDVYX(0, 1000, 1500));
        Assert.Equal(new int[] { 0, -1 }, Rail.getAllDVYX(0, 1000, 2000));
        // Going west from the middle follows rail 0 in reverse, hence the 16384 bit.
        Assert.Equal(16384, Rail.getRB_rzyxwv(0, 1000, 1500, 0, -1));
        Assert.Equal(-1, Rail.getRB_rzyxwv(0, 1000, 2000, 0, 1));   // 終点から先は無い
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
        // The head at x 1100 is already on platform 0, so nothing lies ahead before the dead end
        // 100 away.
        Assert.Equal(new long[] { -1, 100 * U }, Rail.searchForm(0, 100 * U, -1));   // 西へ: 行き止まりまで
        Assert.Equal(1, Rail.isStopForm(0));
        Assert.Equal(0, Rail.isStopForm(1));
        Assert.Equal(1, Rail.isStopForm(2));
        // x = 3000 に分岐: その先は決まらないので分岐まで
        mc.constructRail(11, 0, 1000, 3000, 0, 1500, 4000);
        Assert.Equal(new long[] { -1, 1900 * U }, Rail.searchForm(16384, 1900 * U, -1));
        // Rail 1 runs 3000..11000, so a head 7000 from its east end is at x 4000 and meets
        // platform 1 at 5000, 1000 ahead.
        Assert.Equal(new long[] { 1, 1000 * U }, Rail.searchForm(1 | 16384, 7000 * U, -1));
        Assert.Equal(1, Form.searchIndex_ri(1));
    }

    [Fact]
    public void SignalInAPlatformSplitsIt()
    {
        MainCanvas mc = line();
        // The signal at x 5100 falls inside platform 1 (5000..5200).
        mc.setSignal(0, 1000, 5100);
        Assert.Equal(100, FoBuild.getFormTotalLength(1));
        Assert.Equal(new int[] { 3 }, Form.searchIndex(1000, 5150));
        Assert.Equal(Form.m_st[1], Form.m_st[3]);
        // Rail 1 is now the part east of the signal, 5100..11000; a head 5900 from its east end
        // stands on the signal and finds form 3 starting there, at distance 0.
        Assert.Equal(new long[] { 3, 0 }, Rail.searchForm(1 | 16384, 5900 * U, -1));
    }
}
