/*
 * Starts a free game from the title with real key presses and checks the first frames: the state
 * moves on, the date, time and fund windows are filled, key 1 pauses, and a painted 640×480 frame
 * shows the town centre at the expected pixel.
 */
using Xunit;
using javax.microedition.lcdui;
using com.nttdocomo.ui;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    /// <summary>
    /// Unlike the other test files, this sends no timer event after the release.
    /// </summary>
    static void frame(MainCanvas c, int key)
    {
        c.setKey(key, true);
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        c.setKey(key, false);
    }

    [Fact]
    public void TitleKeysStartAFreeGameThatShowsTheTownAndPauses()
    {
        MainCanvas c = new MainCanvas();
        frame(c, 0x00100000);                   // 選択: 自由に始める
        Assert.Equal(13, c.m_iState);
        frame(c, 0);
        Assert.Equal(14, c.m_iState);
        Assert.Equal("1970/04/01", TUW_Text.m_sa[TUWnd.getText(c.m_iWndDate, 0)].ToString());
        Assert.Equal("09:00:00.0", TUW_Text.m_sa[TUWnd.getText(c.m_iWndTime, 0)].ToString());
        Assert.Equal("1,000,000", TUW_Text.m_sa[TUWnd.getText(c.m_iWndFund, 0)].ToString().Trim());
        frame(c, 0x00000002);                   // 1: 停止
        Assert.Equal("停止", TUW_Text.m_sa[TUWnd.getText(c.m_iWndTime, 1)].ToString());
        // 画面の中央から右上のメッシュは街の中心の道路
        Graphics g = new Graphics(640, 480);
        c.paint(g);
        // Masks off the alpha byte before comparing colours.
        Assert.Equal(0x707070, g.m_bmp.GetPixel(320 + c.m_iBlockSize / 2, 240 - c.m_iBlockSize / 2).ToArgb() & 0xffffff);
    }
}
