// 起動後の画面、時間の進行、表示の補助
partial class MainCanvas : Canvas
{
    public OpenGL m_gl = new OpenGL();

    public void nextFrame(int ms, int f) { throw new System.NotImplementedException(); }
    public void changeStop() { throw new System.NotImplementedException(); }
    public void downSpeed() { throw new System.NotImplementedException(); }
    public void upSpeed() { throw new System.NotImplementedException(); }
    public void putDT() { throw new System.NotImplementedException(); }
    public void putBalanceName() { throw new System.NotImplementedException(); }
    public void putCoordinateR() { throw new System.NotImplementedException(); }
    public void setWndCost(long c) { throw new System.NotImplementedException(); }
    public void setFund() { }   // 資金の表示を更新 (表示は別の issue)。ここでは何もしない
    public void createTimeString(ref J_String a, int h, int m) { throw new System.NotImplementedException(); }
    public void IntToString(ref J_String a, int v, int n, int c) { throw new System.NotImplementedException(); }
    public void IntToHex(ref J_String a, int v, int n, int c) { throw new System.NotImplementedException(); }
    public void LongToFundString(ref J_String a, long v, int n) { throw new System.NotImplementedException(); }
}
