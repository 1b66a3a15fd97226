using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilTests
{
    [Fact]
    public void CompressedMapComesBackTheSame()
    {
        sbyte[] t = new sbyte[300];
        short[] h = new short[300];
        for (int i = 0; i < 300; i++) { t[i] = (sbyte)(i / 140); h[i] = (short)(i % 7 == 0 ? i : 5); }
        Assert.Equal(t, TUJLib.decompressSB(TUJLib.compressSB(t)));
        Assert.Equal(h, TUJLib.decompressSW(TUJLib.compressSW(h)));
    }

    [Fact]
    public void RailOnGridLineUsesMeshesOnBothSides()
    {
        // 格子線 y=500 を x=300..500 で通る: 行 4 と 5、列 3 と 4
        int[] m = Sub.getUseMeshRail(500, 300, 500, 500);
        Assert.Equal(new int[] { 4, 3, 5, 3, 4, 4, 5, 4 }, m);
        // 斜めは通り抜けるメッシュだけ
        Assert.Equal(new int[] { 0, 0, 1, 1 }, Sub.getUseMeshRail(0, 0, 200, 200));
    }

    [Fact]
    public void AnglesFollowSinAndCos()
    {
        Assert.Equal(90, TUJLib.getAngleYX360(1, 0));
        Assert.Equal(315, TUJLib.getAngleYX360(-1, 1));
        Assert.Equal(1, TUJLib.getSign(FastMath.sin(90)));
        Assert.Equal(0, TUJLib.diffAngle90(0, 180));
        Assert.Equal(-2, TUJLib.searchIndex2(new int[] { 1, 2 }, 3, 4));
    }
}
