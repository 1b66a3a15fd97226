/*
 * Writes a height grid (XML), a track drawing (DXF) and a station list (CSV) to a temporary folder
 * and hands their names to MainCanvas.setStartFile. It then presses the select key through two
 * timer ticks, which starts the game from those files. The asserts check heights, rails and the
 * link between station buildings, platforms and yards.
 */
using System.IO;
using J2ME_DotNet;
using javax.microedition.lcdui;
using Xunit;

public class LoadTests
{
    static unsafe void setStartFile(MainCanvas mc, string csv, string dxf, string xml)
    {
        // fixed pins the three sbyte arrays while setStartFile reads them through pointers; the
        // appended "\0" ends each name.
        fixed (sbyte* c = new J_String(csv + "\0").m_sb, d = new J_String(dxf + "\0").m_sb, x = new J_String(xml + "\0").m_sb)
            mc.setStartFile(c, d, x);
    }

    [Fact]
    public unsafe void StartFilesGiveHeightsTrackAndStations()
    {
        string dir = Path.Combine(Path.GetTempPath(), "loadtest");
        Directory.CreateDirectory(dir);
        string xml = Path.Combine(dir, "ground.xml"), dxf = Path.Combine(dir, "track.dxf"), csv = Path.Combine(dir, "stations.csv");
        // Two rows give six heights, including the spaced "15" and the negative −25. Cell (2, 0),
        // outside the rows, reads 0.
        File.WriteAllText(xml, "<?xml version=\"1.0\"?>\n<topogr>\n<row>0,10,20</row>\n<row>5, 15,-25</row>\n</topogr>\n");
        // 直線 (y 2000, x 1000..4000)、続く坂 (z 0..100)、離れた車庫線。CIRCLE は線路にしない
        File.WriteAllText(dxf, ("  0\nSECTION\n  2\nENTITIES\n"
            + "  0\nLINE\n  8\n0\n 10\n1000.0\n 20\n2000.0\n 30\n0.0\n 11\n4000.0\n 21\n2000.0\n 31\n0.0\n"
            + "  0\nCIRCLE\n  8\n0\n 10\n9000.0\n 20\n9000.0\n 30\n0.0\n 40\n500.0\n"
            + "  0\nLINE\n  8\n0\n 10\n4000.0\n 20\n2000.0\n 30\n0.0\n 11\n5000.0\n 21\n3000.0\n 31\n100.0\n"
            + "  0\nLINE\n  8\n0\n 10\n1000.0\n 20\n6000.0\n 30\n0.0\n 11\n3000.0\n 21\n6000.0\n 31\n0.0\n"
            + "  0\nENDSEC\n  0\nEOF\n").Replace("\n", "\r\n"));
        // Record kinds 1 and 2 become FoBuild types 0 and 1. The x range 1500..3500 lies on rail
        // 0, and y 6000 lies on rail 2. The blank line takes no slot.
        File.WriteAllText(csv, "0,21,25\r\n1,0,2000,1500,0,2000,3500\r\n\r\n2,0,6000,1500,0,6000,2500\r\n");

        MainCanvas mc = new MainCanvas();
        setStartFile(mc, csv, dxf, xml);
        // タイトルで「自由に始める」: startGame_main2 が地形、線路、駅を読む
        mc.setKey(0x00100000, true);
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        mc.setKey(0x00100000, false);
        mc.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        Assert.Equal(14, mc.m_iState);
        Assert.Equal(4, mc.m_sba[5]);   // 3D 表示

        Assert.Equal(new int[] { 0, 10, 20, 5, 15, -25, 0 },
            new int[] { Map.getZ(0, 0), Map.getZ(0, 1), Map.getZ(0, 2), Map.getZ(1, 0), Map.getZ(1, 1), Map.getZ(1, 2), Map.getZ(2, 0) });

        Assert.Equal(3, Rail.size());
        // DXF group codes 10, 20 and 30 are the start x, y and z, and 11, 21 and 31 the end.
        // Rail.searchIndex takes (z, y, x) twice, so the first LINE is (0, 2000, 1000) to (0,
        // 2000, 4000).
        Assert.Equal(0, Rail.searchIndex(0, 2000, 1000, 0, 2000, 4000));
        Assert.Equal(1, Rail.searchIndex(0, 2000, 4000, 100, 3000, 5000));
        Assert.Equal(new int[] { 100, 3000, 5000 }, Rail.getEndZYX(1));
        // The straight line ends and the slope starts at (0, 2000, 4000), so two rails meet there.
        Assert.Equal(2, Rail.getAll_RZYX(0, 2000, 4000).Length);   // 直線と坂がつながる
        Assert.Equal(2, Rail.searchIndex(0, 6000, 1000, 0, 6000, 3000));

        // 駅舎 (21,25) とホームは同じ駅、車庫は別の駅
        int si = StBuild.m_st[0];
        Assert.Equal(23, mc.getMapTyp(21, 25));
        Assert.Equal(new int[] { 0, 0, 1500, 3500 }, new int[] { FoBuild.m_typ[0], FoBuild.m_ri[0], FoBuild.m_fx[0], FoBuild.m_tx[0] });
        Assert.Equal(si, Form.m_st[FoBuild.m_fo[0]]);
        Assert.Equal(new int[] { 1, 2 }, new int[] { FoBuild.m_typ[1], FoBuild.m_ri[1] });
        Assert.NotEqual(si, Form.m_st[FoBuild.m_fo[1]]);
        Assert.Equal(1, Station.isYard(Form.m_st[FoBuild.m_fo[1]]));
    }
}
