// 起動: MainCanvas を作り、ホストのウィンドウに渡して動かす
class App
{
    [System.STAThread]
    static void Main(string[] args)
    {
        MainCanvas c = new MainCanvas();
        Display.run(c, "Train");
    }
}
