/*
 * Checks the view modes and model colouring: key 6 steps the display mode from 2 to 4 and then,
 * with a train chosen, to the train view; each paint passes the building and rail models to the
 * renderer m_gl; driving with the up key starts a stopped train whose head the eye follows; and a
 * model's colour pairs fill triangle faces before quads.
 */
using Xunit;
using javax.microedition.lcdui;
using com.nttdocomo.ui;

public class View3DTests
{
    static void frame(MainCanvas c, int key)
    {
        c.setKey(key, true);
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
        c.setKey(key, false);
        c.processEvent(Display.TIMER_EXPIRED_EVENT, 20);
    }

    // 6 のキーで 2D → TV → QV → 3D と進み、どれも場面 (建物、線路…) を描画器に渡す。列車を選んでいれば 3D の次は
    // 列車の視点。運転では止まった列車が上のキーの速度で走りだし、視点はその列車を追う
    [Fact]
    public void ViewKeysCycleAndTheTrainViewFollowsTheDrivenTrain()
    {
        MainCanvas c = new MainCanvas();
        Graphics g = new Graphics(640, 480);
        frame(c, 0x00080000);                   // 下、選択: 路線のある街で始める
        frame(c, 0x00100000);
        for (int m = 2; m <= 4; m++)
        {
            frame(c, 0x00000040);               // 6: 表示の切り替え
            // m_sba[5] holds the mode; paint hands it to m_gl.
            Assert.Equal(m, c.m_sba[5]);
            c.paint(g);
            Assert.Equal(m, c.m_gl.m_iMode);
            Assert.Contains(c.m_modelBuilding[24].m_prTP, c.m_gl.m_lPr);
            Assert.Contains(c.m_prRail2, c.m_gl.m_lPr);
        }
        c.m_iTrainIdx = 0;                      // 列車の窓で視点と運転を選んだように
        c.m_bTrainLock = 1;
        frame(c, 0x00000040);
        Assert.Equal(1, c.m_bTrainView);
        c.m_bDrive = 1;
        // Up to 30 one-second events while the speed is still negative.
        for (int i = 0; i < 30 && Train.m_SP[0] < 0; i++)     // 駅を出る時刻を過ぎても速度 0 で止まっている
        {
            c.processEvent(Display.TIMER_EXPIRED_EVENT, 1000);
        }
        c.paint(g);
        // Eye position before driving, to show it moves.
        int[] e = c.m_gl.m_iaEye;
        Assert.Equal(0, Train.m_SP[0]);
        frame(c, 0x00020000);                   // 上: 速度を上げる
        frame(c, 0);
        c.paint(g);
        // One up press brings the driving speed to its maximum.
        Assert.Equal(c.m_iDriveMaxSpeed, c.m_iDriveSpeed);
        // Train speed is the driving speed × m_timesc / 100.
        Assert.Equal(c.m_iDriveSpeed * Train.m_timesc / 100, Train.m_SP[0]);
        Assert.True(Train.m_SP[0] < Train.getMaxSP_um(0));
        // The eye sits at the head of train 0.
        Assert.Equal(new int[] { Train.getRCY(0, 0), Train.getRCX(0, 0) }, new int[] { c.m_gl.m_iaEye[0], c.m_gl.m_iaEye[1] });
        Assert.NotEqual(e[1], c.m_gl.m_iaEye[1]);
        c.m_bDrive = 0;
        c.m_swa[3] = 0;
        frame(c, 0x00000200);                   // 9: 左へ回ると 0 度の次は 359 度
        Assert.Equal(359, c.m_swa[3]);
    }

    // 模型の色の表は (色, 面) の組で、面が負なら組の番号の面。照らさない模型の面は三角形の後に四角形
    [Fact]
    public void ModelColoursGoToTheirFacesTrianglesThenQuads()
    {
        MainCanvas c = new MainCanvas();
        c.m_sba[21] = 0;
        Model m = c.createModel(24);
        // Number of triangles, the faces numbered before the quads.
        int l = m.m_prTN.size();
        // Pairs of (colour, face): -1 means the pair's own number, face 0; l + 1 is the second
        // quad.
        m.setColor(new int[] { 0x111111, -1, 0x222222, l + 1 });
        m.useColor(0);
        Assert.Equal(0x111111, m.m_prTN.getColorArray()[0]);
        // Quad 0 stays 0; quad 1 gets the second colour.
        Assert.Equal(new int[] { 0, 0x222222 }, new int[] { m.m_prQN.getColorArray()[0], m.m_prQN.getColorArray()[1] });
    }
}
