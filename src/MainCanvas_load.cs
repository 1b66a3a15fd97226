// 起動ファイル (CSV, DXF, XML) の読み込み
partial class MainCanvas : Canvas
{
    public static unsafe int openFile(sbyte* fn, sbyte* filter, int len, int a, int b) { throw new System.NotImplementedException(); }
    public unsafe void loadTopogr(sbyte* fn, int f) { throw new System.NotImplementedException(); }
    public unsafe void loadRail(sbyte* fn) { throw new System.NotImplementedException(); }
    public unsafe void loadStation(sbyte* fn) { throw new System.NotImplementedException(); }
}
