using System;

partial class MainCanvas : Canvas
{
    public void departH(int i, int p)
    {
        int c;
        int f;
        int n = 0;
        while (n < 4 && p > 0)
        {
            f = Block.getDestinationH(i);
            if (f < -1)
            {
                Block.setDestinationH(i, f + 1);
                return;
            }
            else
            {
                if (f < 0)
                {
                    c = Block.getDestinationIdxH(i);
                    if (n > 0 && c > 2)
                    {
                        return;
                    }
                    int u;
                    if (c == 3)
                    {
                        u = rndHouse();
                        p = p / 2 + 1;
                    }
                    else
                    {
                        u = rndOffice();
                    }
                    f = searchDestinationH(i, toBl_Bu(u));
                    if (f < 0)
                    {
                        byte c1;
                        byte c2;
                        byte c3;
                        if (c == 0 && Block.isHouse(i) != 0)
                        {
                            c3 = 1;
                        }
                        else
                        {
                            c3 = 0;
                        }
                        if (c == 2)
                        {
                            c2 = 1;
                        }
                        else
                        {
                            c2 = 0;
                        }
                        if (c == 1)
                        {
                            c1 = 1;
                        }
                        else
                        {
                            c1 = 0;
                        }
                        f = createDestination(rndHouse(i), u, c1, c2, c3);
                        if (f < 0)
                        {
                            Block.setDestinationH(i, -8);
                            return;
                        }
                        Block.setDestinationH(i, f);
                    }
                }
                if (Destination.isTrain(f) == 0)
                {
                    p = p / 2 + 1;
                }
                p = p - createTraveler(f, -RND_get(3600000), p);
                n = n + 1;
            }
        }
    }

    public void departO(int i, int p)
    {
        int c;
        int f;
        int n = 0;
        while (n < 8 && p > 0)
        {
            f = Block.getDestinationO(i);
            if (f < -1)
            {
                Block.setDestinationO(i, f + 1);
                return;
            }
            else
            {
                if (f < 0)
                {
                    c = Block.getDestinationIdxO(i);
                    if (n > 0 && c > 2)
                    {
                        return;
                    }
                    int l;
                    if (c == 3)
                    {
                        l = rndOffice();
                        p = p / 2 + 1;
                    }
                    else
                    {
                        l = rndHouse();
                    }
                    f = searchDestinationO(i, toBl_Bu(l));
                    if (f < 0)
                    {
                        byte c1;
                        byte c2;
                        byte c3;
                        if (c == 0 && Block.isHouse(i) == 0)
                        {
                            c3 = 1;
                        }
                        else
                        {
                            c3 = 0;
                        }
                        if (c == 2)
                        {
                            c2 = 1;
                        }
                        else
                        {
                            c2 = 0;
                        }
                        if (c == 1)
                        {
                            c1 = 1;
                        }
                        else
                        {
                            c1 = 0;
                        }
                        f = createDestination(rndOffice(i), l, c1, c2, c3);
                        if (f < 0)
                        {
                            Block.setDestinationO(i, -8);
                            return;
                        }
                        Block.setDestinationO(i, f);
                    }
                }
                if (Destination.isTrain(f) == 0)
                {
                    p = p / 2 + 1;
                }
                p = p - createTraveler(f, -RND_get(3600000), p);
                n = n + 1;
            }
        }
    }

    public int createTraveler(int di, int ms, int p)
    {
        int t;
        int z;
        int x;
        int[] rx_ = null;
        int[] rx = null;
        if (di < 0)
        {
            t = 0;
        }
        else
        {
            rx_ = Destination.getRYXStart(di);
            rx = Destination.getRYXEnd(di);
            if (rx_ == null || rx == null)
            {
                t = 0;
            }
            else
            {
                int y_ = rx_[0] / 100 / 8;
                int x_ = rx_[1] / 100 / 8;
                x = rx[0] / 100 / 8;
                z = rx[1] / 100 / 8;
                if (isHouse(Destination.getTypeEnd(di)) != 0)
                {
                    if (p > Block.resHInRest(x, z))
                    {
                        p = Block.resHInRest(x, z);
                    }
                    if (p <= 0)
                    {
                        return 0;
                    }
                    Block.addHIn(x, z, p);
                }
                else
                {
                    if (p > Block.resOInRest(x, z))
                    {
                        p = Block.resOInRest(x, z);
                    }
                    if (p <= 0)
                    {
                        return 0;
                    }
                    Block.addOIn(x, z, p);
                }
                if (isHouse(Destination.getTypeStart(di)) != 0)
                {
                    Block.addHOut(y_, x_, p);
                }
                else
                {
                    Block.addOOut(y_, x_, p);
                }
                if (Destination.isWalk(di) != 0)
                {
                    Traveler.add(di, ms, p);
                }
                else
                {
                    Car.add(di, ms, p);
                }
                t = p;
            }
        }
        return t;
    }

    public int rndHouse(int bi)
    {
        int i;
        int[] a_rn = Sub.RND_getAry(64);
        int cx;
        int cy;
        int by = bi / Sub.m_iBX * 8;
        int bx = bi % Sub.m_iBX * 8;
        for (i = 0; i < 64; i = i + 1)
        {
            cy = by + a_rn[i] / 8;
            cx = bx + a_rn[i] % 8;
            if (Map.isHouse(cy, cx) != 0)
            {
                return Building.searchIndex(cy, cx);
            }
        }
        return -1;
    }

    public int rndHouse()
    {
        return Building.nextHouse();
    }

    public int rndOffice(int bi)
    {
        int i;
        int[] a_rn = Sub.RND_getAry(64);
        int cx;
        int cy;
        int by = bi / Sub.m_iBX * 8;
        int bx = bi % Sub.m_iBX * 8;
        for (i = 0; i < 64; i = i + 1)
        {
            cy = by + a_rn[i] / 8;
            cx = bx + a_rn[i] % 8;
            if (Map.isOffice(cy, cx) != 0)
            {
                return Building.searchIndex(cy, cx);
            }
        }
        return -1;
    }

    public int rndOffice()
    {
        return Building.nextOffice();
    }

    public byte isHouse(int t)
    {
        byte u;
        if (t >= 24 && t <= 35)
        {
            u = 1;
        }
        else
        {
            u = 0;
        }
        return u;
    }

    public byte isOffice(int t)
    {
        byte u;
        if (t >= 36 && t <= 47)
        {
            u = 1;
        }
        else
        {
            u = 0;
        }
        return u;
    }

    public void walk(int ms)
    {
        Traveler.advance(ms, (int)(m_la[0] % Sub.MILLSECPERDAY));
    }

    public void getTimeString(ref J_String a, long t)
    {
        Calendar c = Calendar.getInstance();
        c.setTimeInMillis(t);
        getTimeString_main(ref a, c);
    }

    public void getTimeString_main(ref J_String a, Calendar c)
    {
        int w = getTextWidth();
        if (w >= 25)
        {
            createTimeString(ref a, c.get(4), c.get(5), c.get(6), c.get(7));
        }
        else
        {
            if (w >= 23)
            {
                createTimeString(ref a, c.get(4), c.get(5), c.get(6));
            }
            else
            {
                createTimeString(ref a, c.get(4), c.get(5));
            }
        }
    }

    public void createTimeString(ref J_String a, int h, int m, int s, int ms)
    {
        J_String sh = null;
        createTimeString(ref sh, h, m, s);
        sh.op_AdditionAssignment(".");
        J_String m6 = null;
        IntToString(ref m6, ms / 100, 1, 48);
        sh.op_AdditionAssignment(m6);
        a = new J_String(sh);
    }

    public void createTimeString(ref J_String a, int h, int m, int s)
    {
        J_String sh = null;
        createTimeString(ref sh, h, m);
        sh.op_AdditionAssignment(":");
        J_String m7 = null;
        IntToString(ref m7, s, 2, 48);
        sh.op_AdditionAssignment(m7);
        a = new J_String(sh);
    }

    public int getCursorY(int y)
    {
        return (y - m_sdwa[15] / 100) * m_iBlockSize + getHeight() / 2;
    }

    public int getCursorX(int x)
    {
        return (x - m_sdwa[16] / 100) * m_iBlockSize + getWidth() / 2;
    }

    public void putCursorR(Graphics g)
    {
        int hs;
        int y;
        int x;
        if (m_sba[5] < 2)
        {
            y = getPYfromRY(m_sdwa[13]);
            x = getSXfromRX(m_sdwa[14]);
            m_tug.setColor(0x000000);
            g.drawRect(x - 4, y - 4, 9, 9);
            g.drawRect(x - 2, y - 2, 5, 5);
            m_tug.setColor(0xffffff);
            g.drawRect(x - 3, y - 3, 7, 7);
            if (m_sba[5] == 0)
            {
                m_tug.setColor(0x99ff99);
            }
            g.drawLine(0, y, getWidth(), y);
            g.drawLine(x, 0, x, getHeight());
        }
        if (m_iFY == -1)
        {
            putCoordinateR();
        }
        else
        {
            if (m_sba[5] < 2)
            {
                hs = getPYfromRY(m_iFY);
                int cs = getSXfromRX(m_iFX);
                m_tug.setColor(0xff0000);
                g.drawRect(cs - 5, hs - 5, 11, 11);
                g.drawRect(cs - 3, hs - 3, 7, 7);
                m_tug.setColor(0x000000);
                g.drawRect(cs - 4, hs - 4, 9, 9);
            }
            if (m_iFT == 0 || m_iFT == 10)
            {
                extendRail(0);
                setWndCost(m_sqwCost);
            }
            if (m_iFT == 50 || m_iFT == 60)
            {
                byte c1;
                if (m_iFZ <= 0 && m_sdwa[12] <= 0)
                {
                    c1 = 0;
                }
                else
                {
                    c1 = 1;
                }
                putRail(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], 0xff, c1);
            }
            if (m_iFT == 100)
            {
                selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -1);
            }
            if (m_iFT == 101)
            {
                selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -2);
            }
            if (m_iFT == 300)
            {
                int u32 = 0xffff00;
                if (m_sqwCost == -1)
                {
                    u32 = 0xff0000;
                }
                putRail(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], u32, 0);
            }
            if (m_iFT == 301)
            {
                int u33 = 0xff;
                if (m_sqwCost == -1)
                {
                    u33 = 0xff0000;
                }
                putRail(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], u33, 0);
            }
            putCoordinateR();
        }
    }

    public long getPrice(int my, int mx)
    {
        int t = getMapTyp(my, mx);
        long pc;
        long q = getLandValue_myx(my, mx);
        if (t == 2)
        {
            pc = 0;
        }
        else
        {
            if (t == 6)
            {
                pc = 0;
            }
            else
            {
                if (t == 5)
                {
                    pc = q + 100;
                }
                else
                {
                    if (t >= 24 && t <= 35)
                    {
                        t = t - 24;
                        pc = q + pow_2(t) * (t + 2) * 200;
                    }
                    else
                    {
                        if (t >= 36 && t <= 47)
                        {
                            t = t - 36;
                            pc = q + pow_2(t) * (t + 2) * 200;
                        }
                        else
                        {
                            pc = q;
                        }
                    }
                }
            }
        }
        return pc;
    }

    public long selectRegion(int y, int x, int w, int v, int s)
    {
        int i;
        int j;
        long ra = 0;
        if (m_sba[5] > 1)
        {
            for (i = 0; i < m_swa[0] * m_swa[1]; i = i + 1)
            {
                m_sbaSelectRegion[i] = 0;
            }
        }
        m_sqwCost = 0;
        m_tug.setColor(0x666666);
        for (i = y; ; i = i + getSign(w - y))
        {
            for (j = x; ; j = j + getSign(v - x))
            {
                if (s >= -1)
                {
                    if (isBuyLand(i, j) != 0)
                    {
                        if (m_sba[5] > 1)
                        {
                            m_sbaSelectRegion[i * m_swa[1] + j] = 1;
                        }
                        else
                        {
                            m_tug.m_g.drawRect(getSXfromMX(j), getPYfromMY(i) - m_iBlockSize, m_iBlockSize, m_iBlockSize);
                        }
                        m_sqwCost = m_sqwCost + getPrice(i, j);
                        ra = ra + getLandValue_myx(i, j);
                        if (s >= 0)
                        {
                            setMapTyp(i, j, s);
                        }
                    }
                }
                else
                {
                    if (s > -10)
                    {
                        if (getMapTyp(i, j) == 2)
                        {
                            if (m_sba[5] > 1)
                            {
                                m_sbaSelectRegion[i * m_swa[1] + j] = 1;
                            }
                            else
                            {
                                m_tug.m_g.drawRect(getSXfromMX(j), getPYfromMY(i) - m_iBlockSize, m_iBlockSize, m_iBlockSize);
                            }
                            m_sqwCost = m_sqwCost + getLandValue_myx(i, j);
                            if (s == -3)
                            {
                                setMapTyp(i, j, 3);
                            }
                        }
                    }
                    else
                    {
                        if (getMapTyp(i, j) == 6)
                        {
                            if (m_sba[5] > 1)
                            {
                                m_sbaSelectRegion[i * m_swa[1] + j] = 1;
                            }
                            else
                            {
                                m_tug.m_g.drawRect(getSXfromMX(j), getPYfromMY(i) - m_iBlockSize, m_iBlockSize, m_iBlockSize);
                            }
                            m_sqwCost = m_sqwCost + 20;
                        }
                    }
                }
                if (j == v)
                {
                    break;
                }
            }
            if (i == w)
            {
                break;
            }
        }
        return ra;
    }

    public byte isBuyLand(int y, int x)
    {
        byte u;
        int t = getMapTyp(y, x);
        if (t == 2)
        {
            u = 0;
        }
        else
        {
            if (t == 6)
            {
                u = 0;
            }
            else
            {
                if (t == 23)
                {
                    u = 0;
                }
                else
                {
                    u = 1;
                }
            }
        }
        return u;
    }

    public byte isPlugin(int n)
    {
        int i;
        for (i = 0; i < Plugin.Length; i = i + 1)
        {
            if (Plugin[i] == n)
            {
                return 1;
            }
        }
        return 0;
    }

    public int getMaxCompose()
    {
        int s;
        if (isPlugin(4) != 0)
        {
            s = 99;
        }
        else
        {
            s = 8;
        }
        return s;
    }

    public void putBuyTrainPrm()
    {
        J_String hx = null;
        J_String nb = null;
        J_String lh = null;
        int i;
        int[] d_p = null;
        int x;
        int f;
        int ic = getMaxCompose();
        if (m_iBuyTrainCom > 0)
        {
            TUWnd.setTextFC(m_iWndBuyTrainPrm, 12, 0xffffff);
        }
        else
        {
            TUWnd.setTextFC(m_iWndBuyTrainPrm, 12, 0x666666);
        }
        if (m_iBuyTrainCom < ic - 1)
        {
            TUWnd.setTextFC(m_iWndBuyTrainPrm, 13, 0xffffff);
        }
        else
        {
            TUWnd.setTextFC(m_iWndBuyTrainPrm, 13, 0x666666);
        }
        IntToString(ref lh, m_iBuyTrainCom + 1, 2, 32);
        TUWnd.setString(m_iWndBuyTrainPrm, 7, lh);
        f = m_iBuyTrainS + m_iBuyTrainC;
        x = Train.m_BuyColor[f];
        d_p = new int[3];
        d_p[0] = getClrR(x);
        d_p[1] = getClrG(x);
        d_p[2] = getClrB(x);
        for (i = 0; i < 3; i = i + 1)
        {
            if (d_p[i] > 0)
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 14, 0xffffff);
            }
            else
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 14, 0x666666);
            }
            if (d_p[i] < 255)
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 15, 0xffffff);
            }
            else
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 15, 0x666666);
            }
            IntToHex(ref nb, d_p[i], 2, 48);
            TUWnd.setString(m_iWndBuyTrainPrm, i + 8, nb);
        }
        TUWnd.setTextFC(m_iWndBuyTrainPrm, 6, x | TUW_Text.FILL);
        TUWnd.setTextFC(m_iWndBuyTrainPrm, 11, x | TUW_Text.FILL);
        LongToFundString(ref hx, Train.getPrice(f) * (m_iBuyTrainCom + 1), 13);
        TUWnd.setString(m_iWndBuyTrainPrm, 11, hx);
    }

    public float get3DPosY()
    {
        return (float)(FastMath.sin(m_swa[3]) * 13856d);
    }

    public float get3DPosX()
    {
        return (float)(FastMath.cos(m_swa[3]) * 13856d);
    }

    public float get3DVY()
    {
        return FastMath.sin(m_swa[3]);
    }

    public float get3DVX()
    {
        return FastMath.cos(m_swa[3]);
    }

    public int getRailColor(int rn)
    {
        int c = 0x808000;
        c = c | (Rail.m_typ[rn] * 198672 + 1998335 & 0x7f7fff);
        return c;
    }

    public void setRailColor(int c)
    {
        int[] a = m_prRail2.getColorArray();
        a[2] = c;
        a[1] = c;
        a[0] = c;
    }

    public unsafe void putMsg(sbyte* s, int t)
    {
        putMsg(new J_String(s), t);
    }

    public void putMsg(J_String s, int t)
    {
        J_String s1 = new J_String(s);
        TUWnd.setString(m_iWndMsg, 0, s1);
        m_iMsgWait = t;
    }

    public void putPlan()
    {
        extendRail(0);
    }

    public void putDiaData_plan(int y, int x, int f, int t)
    {
        if (f < 72 && t >= 72)
        {
            putDiaData_plan_main(y, x, f, 71);
            putDiaData_plan_main(y, x, 72, t);
        }
        else
        {
            putDiaData_plan_main(y, x, f, t);
        }
    }

    public void putDiaData_plan_main(int y, int x, int f, int t)
    {
        if (f >= 72)
        {
            f = f - 72;
            t = t - 72;
            y = y + m_iDiaSizeY * 10;
        }
        m_tug.m_g.fillRect(x + f * m_iDiaSizeX + 1, y + 1, m_iDiaSizeX * (t - f + 1) - 2, m_iDiaSizeY * 3 - 2);
    }

    public void putDiaGraduation()
    {
        int y;
        int i;
        int x;
        int s;
        int cx = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
        m_tug.setColor(0xffffff);
        for (i = 0; i < 2; i = i + 1)
        {
            y = TUWnd.m_iaY[m_iWndDiaM] + m_fontM.getHeight() + m_iDiaSizeY + m_iDiaSizeY * i * 10;
            for (s = 0; s <= m_iDiaSizeY * 4; s = s + m_iDiaSizeY * 4)
            {
                m_tug.m_g.drawLine(cx, y + s, cx + m_iDiaSizeX * 72, y + s);
            }
            for (x = 0; x <= m_iDiaSizeX * 72; x = x + m_iDiaSizeX * 3)
            {
                m_tug.m_g.drawLine(cx + x, y, cx + x, y + m_iDiaSizeY * 4);
                if (x % (m_iDiaSizeX * 3 * 4) == 0)
                {
                    m_tug.m_g.drawLine(cx + x + 1, y, cx + x + 1, y + m_iDiaSizeY * 4);
                }
            }
        }
    }

    public void putDiaMain()
    {
        int i;
        int ix;
        int cx;
        for (i = 0; i < 7; i = i + 1)
        {
            for (ix = 0; ix < 2; ix = ix + 1)
            {
                cx = m_iDiaSizeX * i * 12 + 3;
                if (ix == 0 && i < 5)
                {
                    cx = cx + m_fontS.getHeight() / 4;
                }
                TUWnd.setTextX(m_iWndDiaM, ix * 7 + i, cx);
            }
        }
        m_tug.setFont(m_fontS);
        TUWnd2.put(m_iWndDiaM);
        m_tug.setFont(getDJFont());
        putDiaGraduation();
    }

    public void putPointDia()
    {
        putDiaMain();
        putDiaData(toASBFromABit(Bunki.m_sbaDia, m_iIdx * 18, 18), 0);
        if (m_bPointCmd != 0)
        {
            TUWnd2.put(m_iWndPointCmd);
        }
    }

    public void putFormDia()
    {
        putDiaMain();
        putDiaData(Form.m_DD, m_iIdx * 144);
        putStationState(m_iWndStationNameS, Form.m_st[m_iIdx]);
        putFormState(m_iWndFormState);
        if (m_bFormCmd != 0)
        {
            TUWnd2.put(m_iWndFormCmd);
            TUWnd2.put(m_iWndStationNameS);
            TUWnd2.put(m_iWndFormState);
        }
    }

    public void putStation()
    {
        putStationState(m_iWndStationName, searchStationIndex());
        TUWnd2.put(m_iWndStationName);
        TUWnd2.put(m_iWndStation_p);
        TUWnd2.put(m_iWndStationCmd);
    }

    public byte isScreen(int y, int x)
    {
        byte u;
        if (y < 0)
        {
            u = 0;
        }
        else
        {
            if (y >= getHeight())
            {
                u = 0;
            }
            else
            {
                if (x < 0)
                {
                    u = 0;
                }
                else
                {
                    if (x >= getWidth())
                    {
                        u = 0;
                    }
                    else
                    {
                        u = 1;
                    }
                }
            }
        }
        return u;
    }

    public void putRail(int fz, int fy, int fx, int tz, int ty, int tx, int c, byte el)
    {
        if (m_sba[5] < 2)
        {
            byte hs;
            if (m_sba[5] == 0)
            {
                hs = 1;
            }
            else
            {
                hs = 0;
            }
            putRail2D(fy, fx, ty, tx, c, el, hs);
        }
        else
        {
            m_bPutRail3D = 1;
            m_iPutRailFZ = fz;
            m_iPutRailFY = fy;
            m_iPutRailFX = fx;
            m_iPutRailTZ = tz;
            m_iPutRailTY = ty;
            m_iPutRailTX = tx;
            m_iPutRailCol = c;
        }
    }

    public void putRail2D(int rn, int c, byte el, byte hs)
    {
        if (Rail.isValid(rn) == 0)
        {
            return;
        }
        if (m_sba[14] != 0 && c == 0xffffff)
        {
            c = getRailColor(rn);
        }
        int c1;
        int z;
        if (hs != 0)
        {
            if (m_sba[12] != 0)
            {
                int hi = Heisoku.m_ti[Rail.m_iHS[rn]];
                if (hi >= 0)
                {
                    c = Train.m_Clr[hi];
                }
            }
            putRail2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn], c, el, hs);
        }
        else
        {
            putRail2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn], c, el, hs);
            if (m_sba[12] != 0)
            {
                z = Heisoku.m_ti[Rail.m_iHS[rn]];
                if (z >= 0)
                {
                    m_tug.setColor(Train.m_Clr[z]);
                    if (2 > m_iBlockSize * 3 / 10)
                    {
                        c1 = 2;
                    }
                    else
                    {
                        c1 = m_iBlockSize * 3 / 10;
                    }
                    m_tug.drawLineD(getSXfromRX(Rail.m_iFX[rn]), getPYfromRY(Rail.m_iFY[rn]), getSXfromRX(Rail.m_iTX[rn]), getPYfromRY(Rail.m_iTY[rn]), c1);
                }
            }
        }
    }

    public void putRail2D(int fy, int fx, int ty, int tx, int c, byte el, byte hs)
    {
        int s;
        int hs_2;
        int hs_1;
        fy = getPYfromRY(fy);
        fx = getSXfromRX(fx);
        ty = getPYfromRY(ty);
        tx = getSXfromRX(tx);
        if (hs != 0)
        {
            if (el != 0)
            {
                m_tug.setColor(0x000000);
                m_tug.drawLineD(fx, fy, tx, ty, 13);
                m_tug.setColor(c);
                m_tug.drawLineD(fx, fy, tx, ty, 9);
                m_tug.setColor(0x000000);
                m_tug.drawLineD(fx, fy, tx, ty, 7);
            }
            m_tug.setColor(c);
            m_tug.drawLineD(fx, fy, tx, ty, 3);
        }
        else
        {
            if (el != 0)
            {
                m_tug.setColor(0xaa4422);
                if (6 > m_iBlockSize * 2 / 3)
                {
                    hs_1 = 6;
                }
                else
                {
                    hs_1 = m_iBlockSize * 2 / 3;
                }
                m_tug.drawLineD(fx, fy, tx, ty, hs_1);
            }
            m_tug.setColor(c);
            if (4 > m_iBlockSize * 3 / 5)
            {
                hs_2 = 4;
            }
            else
            {
                hs_2 = m_iBlockSize * 3 / 5;
            }
            m_tug.drawLineD(fx, fy, tx, ty, hs_2);
            m_tug.setColor(0x000000);
            if (3 > m_iBlockSize * 3 / 10)
            {
                s = 3;
            }
            else
            {
                s = m_iBlockSize * 3 / 10;
            }
            m_tug.drawLineD(fx, fy, tx, ty, s);
        }
    }

    public void putSignal2D(int rn)
    {
        int[] ryx = null;
        int z;
        int si = Rail.getSignal(rn);
        if (si == -1)
        {
            return;
        }
        ryx = Rail.getStartRYX(rn);
        z = 360 - (int)(double)Rail.getAngle(rn);
        ryx[0] = getPYfromRY(ryx[0]) + (int)((double)FastMath.sin(z) * m_iBlockSize / 8);
        ryx[1] = getSXfromRX(ryx[1]) + (int)((double)FastMath.cos(z) * m_iBlockSize / 8);
        z = (z + 270) % 360;
        ryx[0] = ryx[0] + (int)((double)FastMath.sin(z) * m_iBlockSize / 5);
        ryx[1] = ryx[1] + (int)((double)FastMath.cos(z) * m_iBlockSize / 5);
        switch (Signal.m_st[si])
        {
        case 0:
            m_tug.setColor(0xff0000);
            break;
        case 5:
            m_tug.setColor(0x00ff00);
            break;
        }
        int hs;
        if (1 > m_iBlockSize / 6)
        {
            hs = 1;
        }
        else
        {
            hs = m_iBlockSize / 6;
        }
        m_tug.m_g.fillRect(ryx[1] - m_iBlockSize / 10, ryx[0] - m_iBlockSize / 10, hs, hs);
    }

    public void putRail3D(int fy, int fx, int ty, int tx, int c)
    {
        putRail3D(m_iPutRailFZ, fy, fx, m_iPutRailTZ, ty, tx, c);
    }

    public void putTravelerPrm()
    {
        J_String s = null;
        int n = m_iIdx;
        if (Traveler.isValid(n) == 0)
        {
            return;
        }
        IntToString(ref s, Traveler.m_swNP[n], 1, 48);
        TUWnd.acg(m_iWndTravelerPrm, 0, new J_String("歩行者 " + s + "人"));
        TUWnd.acg(m_iWndTravelerPrm, 1, getDestinationString(Traveler.m_swDI[n], 0));
        TUWnd.acg(m_iWndTravelerPrm, 2, getDestinationString(Traveler.m_swDI[n], 1));
        TUWnd.acg(m_iWndTravelerPrm, 3, new J_String(Destination.isTrain(Traveler.m_swDI[n]) != 0 ? "電車で行く" : "歩いて行く"));
    }

    public void putCarPrm()
    {
        J_String s = null;
        int n = m_iIdx;
        if (Car.isValid(n) == 0)
        {
            return;
        }
        IntToString(ref s, Car.m_swNP[n], 1, 48);
        TUWnd.acg(m_iWndCarPrm, 0, new J_String("車 " + s + "人"));
        TUWnd.acg(m_iWndCarPrm, 1, getDestinationString(Car.m_swDI[n], 0));
        TUWnd.acg(m_iWndCarPrm, 2, getDestinationString(Car.m_swDI[n], 1));
    }

    public int getMainHeight()
    {
        return getHeight() - getFontSizeBig() * 3;
    }

    public void setTakeTrainInf()
    {
        int i;
        if (m_iTrainIdx < 0)
        {
            return;
        }
        m_iaTakeTrain = Traveler.getTakeTrainList(m_iTrainIdx);
        m_iTakeTrainNum = 0;
        for (i = m_iaTakeTrain.Length - 1; i >= 0; i = i - 1)
        {
            m_iTakeTrainNum = m_iTakeTrainNum + Traveler.m_swNP[m_iaTakeTrain[i]];
        }
    }

    public long getAssets()
    {
        return m_la[3] + m_la[4] + m_la[5] + m_la[6];
    }

    public void setCursorTrain()
    {
        m_sdwa[15] = Train.getRCY(m_iTrainIdx, 0);
        m_sdwa[16] = Train.getRCX(m_iTrainIdx, 0);
        m_sdwa[13] = m_sdwa[15];
        m_sdwa[14] = m_sdwa[16];
        m_lMCZ = Train.getRZ(m_iTrainIdx, 0) * 1000;
        m_la[13] = m_sdwa[15] * 1000;
        m_la[11] = m_la[13];
        m_la[14] = m_sdwa[16] * 1000;
        m_la[12] = m_la[14];
        m_swa[4] = (short)(m_la[11] / 10 / 100 / m_swMeshSize);
        m_swa[5] = (short)(m_la[12] / 10 / 100 / m_swMeshSize);
    }

    public void setCursorTraveler()
    {
        int[] ryx = Traveler.getRYX(m_iIdx);
        if (ryx == null)
        {
            return;
        }
        m_sdwa[15] = ryx[0];
        m_sdwa[16] = ryx[1];
        m_sdwa[13] = m_sdwa[15];
        m_sdwa[14] = m_sdwa[16];
        m_lMCZ = (long)(Map.getZ_RYX(ryx[0], ryx[1]) * 1000d);
        m_la[11] = m_sdwa[15] * 1000;
        m_la[12] = m_sdwa[16] * 1000;
        m_swa[4] = (short)(m_la[11] / 10 / 100 / m_swMeshSize);
        m_swa[5] = (short)(m_la[12] / 10 / 100 / m_swMeshSize);
    }

    public void setCursorCar()
    {
        int[] ryx = Car.getRYX(m_iIdx);
        m_sdwa[15] = ryx[0];
        m_sdwa[16] = ryx[1];
        m_sdwa[13] = m_sdwa[15];
        m_sdwa[14] = m_sdwa[16];
        m_lMCZ = (long)(Map.getZ_RYX(ryx[0], ryx[1]) * 1000d);
        m_la[11] = m_sdwa[15] * 1000;
        m_la[12] = m_sdwa[16] * 1000;
        m_swa[4] = (short)(m_la[11] / 10 / 100 / m_swMeshSize);
        m_swa[5] = (short)(m_la[12] / 10 / 100 / m_swMeshSize);
    }

    public void renewSumLv()
    {
        int i;
        int t;
        m_iSumHouseLv = 0;
        m_iSumOfficeLv = 0;
        for (i = 0; i < Building.size(); i = i + 1)
        {
            if (Building.isValid(i) == 0)
            {
                continue;
            }
            t = Building.m_type[i];
            if (isHouse(t) != 0)
            {
                m_iSumHouseLv = m_iSumHouseLv + (t - 24 + 1);
            }
            if (isOffice(t) != 0)
            {
                m_iSumOfficeLv = m_iSumOfficeLv + (t - 36 + 1);
            }
        }
    }

    public void setMapIdxAll()
    {
        int i;
        int jx;
        for (i = 0; i < Building.size(); i = i + 1)
        {
            if (Building.isValid(i) != 0)
            {
                setMapIdx(Building.m_my[i], Building.m_mx[i], i);
                addBlockP(Building.m_my[i] / 8, Building.m_mx[i] / 8, Building.m_type[i]);
            }
        }
        for (i = 0; i < m_swa[0]; i = i + 1)
        {
            for (jx = 0; jx < m_swa[1]; jx = jx + 1)
            {
                if (getMapTyp(i, jx) == 6)
                {
                    setMapIdx(i, jx, -1);
                }
            }
        }
        for (i = 0; i < FoBuild.size(); i = i + 1)
        {
            if (FoBuild.isValid(i) == 0)
            {
                continue;
            }
            setMapIdx(Sub.getUseMeshRail(FoBuild.m_fy[i], FoBuild.m_fx[i], FoBuild.m_ty[i], FoBuild.m_tx[i]), i);
        }
        for (i = 0; i < StBuild.size(); i = i + 1)
        {
            if (StBuild.isValid(i) == 0)
            {
                continue;
            }
            setMapIdx(StBuild.m_my[i], StBuild.m_mx[i], i);
        }
    }

    public int readDIS(DataInputStream dis, ref J_String s)
    {
        int u = 0;
        sbyte[] a_ = new sbyte[4096];
        try
        {
            for (; u < a_.Length; u = u + 1)
            {
                a_[u] = dis.readByte();
                if (a_[u] == 0)
                {
                    break;
                }
            }
            s = new J_String(a_, 0, u);
        }
        catch (Exception)
        {
        }
        return u;
    }
}
