// 3D 表示のモデル
partial class MainCanvas : Canvas
{
    public Primitive createPrimitive(int t, int p) { throw new System.NotImplementedException(); }
}
