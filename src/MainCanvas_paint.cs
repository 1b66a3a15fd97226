// 画面: タイトル、2D/2DH の地図、カーソル、窓
partial class MainCanvas : Canvas
{
    // 地形の色 (0 未設定, 2 買った土地, 3 空き地, 4 草地, 5 林, 6 鉄道用地)
    public static readonly int[] m_iaMapClr = { 0x000000, 0x000000, 0xd8c090, 0xc8c8a0, 0x90c070, 0x407040, 0xa8a8a8 };

    public override void paint(Graphics g)
    {
        // Keep the previous drawing target so it can be put back once this frame is drawn; the put
        // and draw helpers below draw through m_tug.m_g, which points at g until then.
        Graphics g0 = m_tug.m_g;
        m_tug.m_g = g;
        m_dwLastRefresh = Module1.timeGetTime();
        TUWnd2.clearPut();
        setFontStandard();
        m_tug.setColor(0x000000);
        // Black fill over the whole canvas; state 13 and states above 14 draw nothing more, so the
        // screen stays black in those states.
        g.fillRect(0, 0, getWidth(), getHeight());
        // States below 13 show the title screen, with the login window added when m_bLogin is set.
        if (m_iState < 13)
        {
            TUWnd2.put(m_iWndTitleBG);
            TUWnd2.put(m_iWndTitleHajime);
            if (m_bLogin != 0)
            {
                TUWnd2.put(m_iWndTitleLogin);
            }
        }
        else if (m_iState == 14)
        {
            // m_sba[5] below 2 selects a 2D map and 2 or more the 3D one; the two tests do not
            // overlap, so exactly one map is drawn.
            if (m_sba[5] < 2)
            {
                putMap2D();
            }
            if (m_sba[5] >= 2) { putMap3D(); }
            // Drawing order sets layering: map, cursors, arrows, menu, date and time, fund, and
            // the message window last, on top of everything.
            if (m_bCursorM != 0)
            {
                putCursorM();
            }
            if (m_bCursorR != 0)
            {
                putCursorR(g);
            }
            if (m_bTrain != 0 || m_bPointDia != 0)
            {
                drawArrow();
            }
            // 開いている窓 (メニュー)
            putMenu();
            if (m_bPutDateTime != 0)
            {
                TUWnd2.put(m_iWndDate);
                TUWnd2.put(m_iWndTime);
            }
            TUWnd2.put(m_iWndFund);
            if (m_iMsgWait != 0)
            {
                TUWnd2.put(m_iWndMsg);
            }
        }
        // Put the saved target back so drawing outside paint goes where it did before.
        m_tug.m_g = g0;
    }

    // 2D (m_sba[5] 1) と 2DH (0) の地図: 地形、道路、建物、ホーム、線路、信号、列車、車、歩行者
    public void putMap2D()
    {
        int i, j, n;
        int[] a = null;
        int[] b = null;
        int bs = m_iBlockSize;
        // The bottom pixel row gives y0 and the top row gives y1, so map rows count upward on
        // screen; only meshes in view are drawn.
        int y0 = getMYfromRY(getRYfromPY(getHeight() - 1));
        int y1 = getMYfromRY(getRYfromPY(0));
        int x0 = getMXfromSX(0);
        int x1 = getMXfromSX(getWidth() - 1);
        // Clamp to the map of m_swa[0] rows by m_swa[1] columns; a view lying wholly outside makes
        // a loop run zero times.
        if (y0 < 0) { y0 = 0; }
        if (x0 < 0) { x0 = 0; }
        if (y1 >= m_swa[0]) { y1 = m_swa[0] - 1; }
        if (x1 >= m_swa[1]) { x1 = m_swa[1] - 1; }
        for (i = y0; i <= y1; i++)
        {
            for (j = x0; j <= x1; j++)
            {
                putMesh2D(i, j);
            }
        }
        m_tug.setColor(0xe0e0e0);
        for (i = 0; i < FoBuild.size(); i++)
        {
            if (FoBuild.isValid(i) == 0) { continue; }
            m_tug.drawLineD(getSXfromRX(FoBuild.m_fx[i]), getPYfromRY(FoBuild.m_fy[i]),
                getSXfromRX(FoBuild.m_tx[i]), getPYfromRY(FoBuild.m_ty[i]), bs * 3 / 2);
        }
        for (i = 0; i < Rail.size(); i++)
        {
            if (Rail.isValid(i) == 0) { continue; }
            // The third argument is 1 when either end of the rail has a positive Z; the fourth is
            // 1 only in 2DH mode (m_sba[5] 0).
            putRail2D(i, 0xffffff, (byte)(Rail.m_iFZ[i] > 0 || Rail.m_iTZ[i] > 0 ? 1 : 0), (byte)(m_sba[5] == 0 ? 1 : 0));
            putSignal2D(i);
        }
        // 列車: 車両 n は端 2n から 2n+1 まで
        n = bs * 2 / 5 > 3 ? bs * 2 / 5 : 3;
        for (i = 0; i < Train.size(); i++)
        {
            if (Train.isArrange(i) == 0) { continue; }
            m_tug.setColor(Train.m_Clr[i]);
            for (j = 0; j < Train.m_rc[i]; j++)
            {
                a = Train.getRYX(i, j * 2);
                b = Train.getRYX(i, j * 2 + 1);
                m_tug.drawLineD(getSXfromRX(a[1]), getPYfromRY(a[0]), getSXfromRX(b[1]), getPYfromRY(b[0]), n);
            }
        }
        // Cars and travellers are squares of side bs/6, at least 2, centred by subtracting n/2: bs
        // 24 gives 4.
        n = bs / 6 > 2 ? bs / 6 : 2;
        m_tug.setColor(0xff9900);
        for (i = 0; i < Car.size(); i++)
        {
            if (Car.isValid(i) == 0) { continue; }
            a = Car.getRYX(i);
            m_tug.m_g.fillRect(getSXfromRX(a[1]) - n / 2, getPYfromRY(a[0]) - n / 2, n, n);
        }
        m_tug.setColor(0x3333ff);
        for (i = 0; i < Traveler.size(); i++)
        {
            if (Traveler.isValid(i) == 0) { continue; }
            a = Traveler.getRYX(i);
            // A traveller's position can be null; such travellers are skipped.
            if (a == null) { continue; }
            m_tug.m_g.fillRect(getSXfromRX(a[1]) - n / 2, getPYfromRY(a[0]) - n / 2, n, n);
        }
    }

    // 1 メッシュ: 地の色の上に道路 (7..22, +1 東 +2 北 +4 西 +8 南)、駅舎 (23)、家 (24..35)、事業所 (36..47)
    public void putMesh2D(int my, int mx)
    {
        int t = getMapTyp(my, mx);
        int bs = m_iBlockSize;
        int x = getSXfromMX(mx);
        // Subtracting bs makes y the top edge of the mesh, so getPYfromMY is taken as its lower
        // edge.
        int y = getPYfromMY(my) - bs;
        // Road width is half a block rounded up and is centred: bs 9 gives w 5, offset (9-5)/2 =
        // 2.
        int w = (bs + 1) / 2;
        int m = bs / 8;
        Graphics g = m_tug.m_g;
        if (t <= 6)
        {
            // Types up to 6 are plain ground; a negative type uses colour 0.
            m_tug.setColor(m_iaMapClr[t < 0 ? 0 : t]);
            g.fillRect(x, y, bs, bs);
            return;
        }
        if (isRoad(t) != 0)
        {
            int n = t - 7;
            m_tug.setColor(m_iaMapClr[3]);
            g.fillRect(x, y, bs, bs);
            m_tug.setColor(0x707070);
            g.fillRect(x + (bs - w) / 2, y + (bs - w) / 2, w, w);
            // Arms run from the centre to an edge; t 12 gives n 5, east and west arms, a straight
            // east-west road. bs - bs/2 lets odd sizes reach the edge.
            if ((n & 1) != 0) { g.fillRect(x + bs / 2, y + (bs - w) / 2, bs - bs / 2, w); }
            if ((n & 2) != 0) { g.fillRect(x + (bs - w) / 2, y, w, bs / 2); }
            if ((n & 4) != 0) { g.fillRect(x, y + (bs - w) / 2, bs / 2, w); }
            if ((n & 8) != 0) { g.fillRect(x + (bs - w) / 2, y + bs / 2, w, bs - bs / 2); }
            return;
        }
        if (t == 23)
        {
            m_tug.setColor(m_iaMapClr[2]);
            g.fillRect(x, y, bs, bs);
            m_tug.setColor(0xd06030);
        }
        else
        {
            m_tug.setColor(m_iaMapClr[4]);
            g.fillRect(x, y, bs, bs);
            // Each later type is one step darker: house 25 is 0xf0e0a0 - 0x0c0c08 = 0xe4d498.
            if (isHouse(t) != 0) { m_tug.setColor(0xf0e0a0 - (t - 24) * 0x0c0c08);
            } else { m_tug.setColor(0xc0d0e0 - (t - 36) * 0x0c0c0c); }
        }
        // The building is the block inset by bs/8 on each side: bs 16 gives a 12 by 12 square.
        g.fillRect(x + m, y + m, bs - m * 2, bs - m * 2);
    }

    // メッシュのカーソル (m_swa[4], m_swa[5])
    public void putCursorM()
    {
        int bs = m_iBlockSize;
        int x = getSXfromMX(m_swa[5]);
        int y = getPYfromMY(m_swa[4]) - bs;
        m_tug.setColor(0x000000);
        // A black frame one pixel outside the yellow one keeps the cursor visible on any ground
        // colour.
        m_tug.m_g.drawRect(x - 1, y - 1, bs + 1, bs + 1);
        m_tug.setColor(0xffff00);
        m_tug.m_g.drawRect(x, y, bs - 1, bs - 1);
    }
}
