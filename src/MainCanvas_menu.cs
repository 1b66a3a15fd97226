// メニューとウィンドウの中身
partial class MainCanvas : Canvas
{
    public void putBuyTrainList() { throw new System.NotImplementedException(); }
    public void putTrainList() { throw new System.NotImplementedException(); }
    public void putTrainPrm() { throw new System.NotImplementedException(); }
    public void putDiaData(sbyte[] a, int off) { throw new System.NotImplementedException(); }
    public void putFormState(int w) { throw new System.NotImplementedException(); }
    public void putStationState(int w, int si) { throw new System.NotImplementedException(); }
}
