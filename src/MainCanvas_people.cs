// 乗客の降車
partial class MainCanvas : Canvas
{
    public void trainGetOff(int t, int si) { throw new System.NotImplementedException(); }
}
