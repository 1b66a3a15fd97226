/*
 * Simulates how residents and workers leave their blocks and draws much of the map and panel
 * interface. departH and departO take a block's head count, reuse or build a Destination, and pass
 * each group to createTraveler, which clamps it to the target block's free inbound capacity, books
 * the in/out counts on both blocks and adds a walking Traveler or a Car. The rest renders and
 * edits the map: cursor and rail previews, region selection with pricing, rails and signals, the
 * timetable grid, status panels, and cursor jumps to a train, traveler or car. Many of these
 * methods read and write the shared m_sba, m_sdwa, m_swa and m_la arrays. m_sba[5] picks between
 * the two 2D views (below 2) and the 3D path.
 */
using System;

partial class MainCanvas : Canvas
{
    public void departH(int bi, int p)
    {
        // Holds the destination category read from the block; it picks both the target building
        // kind and the transport flags below.
        int c;
        int di;
        int n = 0;
        // Sends out at most four groups per call, stopping early once the remaining count p
        // reaches zero.
        while (n < 4 && p > 0)
        {
            // Negative values are state rather than an index: -1 means no cached destination, and
            // anything below -1 is a countdown after a failed creation.
            di = Block.getDestinationH(bi);
            // Counts the cooldown up by one and sends nobody this call. After a failure stores -8,
            // the calls that see -8 through -2 each return here, which is seven calls, and the
            // eighth call sees -1 and tries again.
            if (di < -1)
            {
                Block.setDestinationH(bi, di + 1);
                return;
            }
            else
            {
                if (di < 0)
                {
                    // Categories above 2 are allowed only for the first group. If a later group
                    // lands on one, the method stops sending people.
                    c = Block.getDestinationIdxH(bi);
                    if (n > 0 && c > 2)
                    {
                        return;
                    }
                    int bu;
                    // Category 3 sends people to another house and halves the group first. For
                    // example, p = 9 becomes 9 / 2 + 1 = 5.
                    if (c == 3)
                    {
                        bu = rndHouse();
                        p = p / 2 + 1;
                    }
                    else
                    {
                        bu = rndOffice();
                    }
                    // A found destination is used for this group only. Only a newly created one
                    // below is saved on the block.
                    di = searchDestinationH(bi, toBl_Bu(bu));
                    if (di < 0)
                    {
                        byte car;
                        byte walk;
                        byte force;
                        // The flags depend only on the category: force is set for category 0 when
                        // the block is a house, car for category 1, and walk for category 2.
                        if (c == 0 && Block.isHouse(bi) != 0)
                        {
                            force = 1;
                        }
                        else
                        {
                            force = 0;
                        }
                        if (c == 2)
                        {
                            walk = 1;
                        }
                        else
                        {
                            walk = 0;
                        }
                        if (c == 1)
                        {
                            car = 1;
                        }
                        else
                        {
                            car = 0;
                        }
                        di = createDestination(rndHouse(bi), bu, car, walk, force);
                        // A failed creation starts the cooldown so that the block does not retry
                        // every call.
                        if (di < 0)
                        {
                            Block.setDestinationH(bi, -8);
                            return;
                        }
                        Block.setDestinationH(bi, di);
                    }
                }
                // Halves the group again for any destination that is not a train trip, so a
                // category 3 walk with p = 9 sends at most 5 / 2 + 1 = 3.
                if (Destination.isTrain(di) == 0)
                {
                    p = p / 2 + 1;
                }
                // createTraveler returns how many people it actually placed, and only those are
                // taken off p. If it places nobody, p stays the same and the loop still counts the
                // attempt.
                p = p - createTraveler(di, -RND_get(3600000), p);
                n = n + 1;
            }
        }
    }

    /// <summary>
    /// Mirrors departH for office blocks, with the house and office roles swapped and up to eight
    /// groups per call. force here needs category 0 on a block that is not a house.
    /// </summary>
    public void departO(int bi, int p)
    {
        int c;
        int di;
        int n = 0;
        while (n < 8 && p > 0)
        {
            // Uses the same cooldown encoding as the house side, but it is stored separately
            // through getDestinationO and setDestinationO.
            di = Block.getDestinationO(bi);
            if (di < -1)
            {
                Block.setDestinationO(bi, di + 1);
                return;
            }
            else
            {
                if (di < 0)
                {
                    c = Block.getDestinationIdxO(bi);
                    if (n > 0 && c > 2)
                    {
                        return;
                    }
                    int bu;
                    if (c == 3)
                    {
                        bu = rndOffice();
                        p = p / 2 + 1;
                    }
                    else
                    {
                        bu = rndHouse();
                    }
                    di = searchDestinationO(bi, toBl_Bu(bu));
                    if (di < 0)
                    {
                        byte car;
                        byte walk;
                        byte force;
                        if (c == 0 && Block.isHouse(bi) == 0)
                        {
                            force = 1;
                        }
                        else
                        {
                            force = 0;
                        }
                        if (c == 2)
                        {
                            walk = 1;
                        }
                        else
                        {
                            walk = 0;
                        }
                        if (c == 1)
                        {
                            car = 1;
                        }
                        else
                        {
                            car = 0;
                        }
                        di = createDestination(rndOffice(bi), bu, car, walk, force);
                        if (di < 0)
                        {
                            Block.setDestinationO(bi, -8);
                            return;
                        }
                        Block.setDestinationO(bi, di);
                    }
                }
                if (Destination.isTrain(di) == 0)
                {
                    p = p / 2 + 1;
                }
                p = p - createTraveler(di, -RND_get(3600000), p);
                n = n + 1;
            }
        }
    }

    /// <summary>
    /// Returns the number of people placed, from 0 up to p. It returns 0 for a negative
    /// destination, missing endpoints, or no remaining capacity at the end block.
    /// </summary>
    public int createTraveler(int di, int ms, int p)
    {
        int t;
        int tbx;
        int tby;
        int[] start = null;
        int[] end = null;
        if (di < 0)
        {
            t = 0;
        }
        else
        {
            start = Destination.getRYXStart(di);
            end = Destination.getRYXEnd(di);
            if (start == null || end == null)
            {
                t = 0;
            }
            else
            {
                // Turns the endpoint coordinates into block row and column by dividing by 100 and
                // then by 8. For example, 2500 gives 25 and then block 3.
                int fby = start[0] / 100 / 8;
                int fbx = start[1] / 100 / 8;
                tby = end[0] / 100 / 8;
                tbx = end[1] / 100 / 8;
                // Whether the end is a house or an office decides which inbound capacity is
                // checked and charged.
                if (isHouse(Destination.getTypeEnd(di)) != 0)
                {
                    // Cuts the group down to the free inbound room, so the block's inbound count
                    // never goes past its limit through this path.
                    if (p > Block.resHInRest(tby, tbx))
                    {
                        p = Block.resHInRest(tby, tbx);
                    }
                    // Returns before anything is booked, so a full destination changes no counters
                    // and creates no traveler.
                    if (p <= 0)
                    {
                        return 0;
                    }
                    Block.addHIn(tby, tbx, p);
                }
                else
                {
                    if (p > Block.resOInRest(tby, tbx))
                    {
                        p = Block.resOInRest(tby, tbx);
                    }
                    if (p <= 0)
                    {
                        return 0;
                    }
                    Block.addOIn(tby, tbx, p);
                }
                // Books the same clamped count as outbound on the start block, picking the house
                // or office counter from the start type.
                if (isHouse(Destination.getTypeStart(di)) != 0)
                {
                    Block.addHOut(fby, fbx, p);
                }
                else
                {
                    Block.addOOut(fby, fbx, p);
                }
                // Walking destinations create a Traveler; every other destination becomes a Car
                // with the same count and start time.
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

    /// <summary>
    /// Picks a house building inside block bi by checking its 8×8 mesh cells in the order
    /// Sub.RND_getAry(64) gives. Returns -1 if none of the checked cells is a house.
    /// </summary>
    public int rndHouse(int bi)
    {
        int i;
        int[] order = Sub.RND_getAry(64);
        int mx;
        int my;
        // Turns the block index into its top-left mesh cell. With m_iBX = 4 and bi = 5, the block
        // is row 1, column 1, so the cell is (8, 8).
        int by = bi / Sub.m_iBX * 8;
        int bx = bi % Sub.m_iBX * 8;
        for (i = 0; i < 64; i = i + 1)
        {
            // Splits each order value into a row and column offset within the block. The value 19
            // gives (8 + 2, 8 + 3) = (10, 11) in the example above.
            my = by + order[i] / 8;
            mx = bx + order[i] % 8;
            if (Map.isHouse(my, mx) != 0)
            {
                return Building.searchIndex(my, mx);
            }
        }
        return -1;
    }

    /// <summary>
    /// This overload takes no block. It asks Building for its next house, which departH and departO
    /// use as the trip target.
    /// </summary>
    public int rndHouse()
    {
        return Building.nextHouse();
    }

    public int rndOffice(int bi)
    {
        int i;
        int[] order = Sub.RND_getAry(64);
        int mx;
        int my;
        int by = bi / Sub.m_iBX * 8;
        int bx = bi % Sub.m_iBX * 8;
        for (i = 0; i < 64; i = i + 1)
        {
            my = by + order[i] / 8;
            mx = bx + order[i] % 8;
            if (Map.isOffice(my, mx) != 0)
            {
                return Building.searchIndex(my, mx);
            }
        }
        return -1;
    }

    public int rndOffice()
    {
        return Building.nextOffice();
    }

    /// <summary>
    /// House types are the twelve codes 24 to 35. getPrice and renewSumLv use this same range as
    /// levels 0 to 11.
    /// </summary>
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

    /// <summary>
    /// Office types are the twelve codes 36 to 47, next to the house range.
    /// </summary>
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
        // Passes the time of day, which is the elapsed clock m_la[0] wrapped at Sub.MILLSECPERDAY,
        // along with the step length ms.
        Traveler.advance(ms, (int)(m_la[0] % Sub.MILLSECPERDAY));
    }

    public void getTimeString(ref J_String a, long t)
    {
        Calendar c = Calendar.getInstance();
        c.setTimeInMillis(t);
        getTimeString_main(ref a, c);
    }

    /// <summary>
    /// Chooses how much detail to show from the text width. At 25 or more it shows up to tenths of
    /// a second, at 23 or 24 it shows seconds, and below that it shows two fields only.
    /// </summary>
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
        J_String tenths = null;
        // Shows the millisecond value as a single tenths digit padded with '0' (48). For example,
        // 750 shows as 7.
        IntToString(ref tenths, ms / 100, 1, 48);
        sh.op_AdditionAssignment(tenths);
        a = new J_String(sh);
    }

    public void createTimeString(ref J_String a, int h, int m, int s)
    {
        J_String sh = null;
        createTimeString(ref sh, h, m);
        sh.op_AdditionAssignment(":");
        J_String secs = null;
        // Shows seconds as two digits padded with '0', so 5 shows as 05.
        IntToString(ref secs, s, 2, 48);
        sh.op_AdditionAssignment(secs);
        a = new J_String(sh);
    }

    public int getCursorY(int y)
    {
        // Turns a map row into a screen row measured from the view centre held in m_sdwa[15]. With
        // y = 12, m_sdwa[15] = 1000, block size 16 and height 480, this gives (12 - 10) * 16 + 240
        // = 272.
        return (y - m_sdwa[15] / 100) * m_iBlockSize + getHeight() / 2;
    }

    public int getCursorX(int x)
    {
        return (x - m_sdwa[16] / 100) * m_iBlockSize + getWidth() / 2;
    }

    public void putCursorR(Graphics g)
    {
        int fy;
        int y;
        int x;
        // The cursor square and crosshair are drawn only in the 2D views. In view 0 the crosshair
        // uses a pale green color.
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
        // m_iFY set to -1 means no first point is anchored, so only the coordinate readout is
        // drawn.
        if (m_iFY == -1)
        {
            putCoordinateR();
        }
        else
        {
            if (m_sba[5] < 2)
            {
                fy = getPYfromRY(m_iFY);
                int fx = getSXfromRX(m_iFX);
                m_tug.setColor(0xff0000);
                g.drawRect(fx - 5, fy - 5, 11, 11);
                g.drawRect(fx - 3, fy - 3, 7, 7);
                m_tug.setColor(0x000000);
                g.drawRect(fx - 4, fy - 4, 9, 9);
            }
            // m_iFT selects which preview to draw from the anchored point (m_iFZ, m_iFY, m_iFX) to
            // the cursor (m_sdwa[12..14]).
            if (m_iFT == 0 || m_iFT == 10)
            {
                extendRail(0);
                setWndCost(m_sqwCost);
            }
            if (m_iFT == 50 || m_iFT == 60)
            {
                byte c1;
                // Turns on the el flag when either end has a height above zero.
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
                int c = 0xffff00;
                // A cost of -1 turns the preview red.
                if (m_sqwCost == -1)
                {
                    c = 0xff0000;
                }
                putRail(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], c, 0);
            }
            if (m_iFT == 301)
            {
                int c = 0xff;
                if (m_sqwCost == -1)
                {
                    c = 0xff0000;
                }
                putRail(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], c, 0);
            }
            putCoordinateR();
        }
    }

    /// <summary>
    /// A cell's price starts from its land value. Types 2 and 6 cost nothing, type 5 adds 100, and
    /// house or office levels add pow_2(L) * (L + 2) * 200. For example, type 26 is level L = 2, so
    /// it adds pow_2(2) * 4 * 200.
    /// </summary>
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

    /// <summary>
    /// Walks every cell of the rectangle between (y, x) and (ty, tx), both corners included, in
    /// either direction. It adds to m_sqwCost and returns the land value of the buyable cells. The
    /// value of s picks the mode: s of -1 or more buys land, s between -9 and -2 works on type 2
    /// cells, and s of -10 or less works on type 6 cells.
    /// </summary>
    public long selectRegion(int y, int x, int ty, int tx, int s)
    {
        int i;
        int j;
        long ra = 0;
        // In the 3D view the selection is stored as per-cell flags, so old flags are cleared
        // first. The 2D views draw an outline instead.
        if (m_sba[5] > 1)
        {
            for (i = 0; i < m_swa[0] * m_swa[1]; i = i + 1)
            {
                m_sbaSelectRegion[i] = 0;
            }
        }
        m_sqwCost = 0;
        m_tug.setColor(0x666666);
        // getSign steps toward the target corner. The break checks at the end of each loop make
        // sure the target row and column are visited, and a single row or column gives exactly one
        // pass.
        for (i = y; ; i = i + getSign(ty - y))
        {
            for (j = x; ; j = j + getSign(tx - x))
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
                        // s of 0 or more also changes every buyable cell to type s. With s = -1
                        // the cells are only priced.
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
                            // Only s = -3 changes the type 2 cells, turning them into type 3.
                            // Other values in that range only add their land value to the cost.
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
                            // Every type 6 cell adds a fixed 20 to the cost, and the returned land
                            // value total stays 0 in this mode.
                            m_sqwCost = m_sqwCost + 20;
                        }
                    }
                }
                if (j == tx)
                {
                    break;
                }
            }
            if (i == ty)
            {
                break;
            }
        }
        return ra;
    }

    /// <summary>
    /// Types 2, 6 and 23 cannot be bought, and every other type can.
    /// </summary>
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

    /// <summary>
    /// Gives the largest train length allowed: 99 cars when plugin 4 is present, otherwise 8.
    /// </summary>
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
        J_String price = null;
        J_String hex = null;
        J_String num = null;
        int i;
        int[] rgb = null;
        int c;
        int typ;
        int ic = getMaxCompose();
        // m_iBuyTrainCom counts cars from zero. The minus and plus arrows (items 12 and 13) turn
        // grey at 0 and at the limit minus one.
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
        IntToString(ref num, m_iBuyTrainCom + 1, 2, 32);
        TUWnd.setString(m_iWndBuyTrainPrm, 7, num);
        typ = m_iBuyTrainS + m_iBuyTrainC;
        c = Train.m_BuyColor[typ];
        rgb = new int[3];
        rgb[0] = getClrR(c);
        rgb[1] = getClrG(c);
        rgb[2] = getClrB(c);
        // For each color channel i, item i*2+14 (decrease) turns grey at 0 and item i*2+15
        // (increase) turns grey at 255. Items 8 to 10 show the channel as two hex digits.
        for (i = 0; i < 3; i = i + 1)
        {
            if (rgb[i] > 0)
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 14, 0xffffff);
            }
            else
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 14, 0x666666);
            }
            if (rgb[i] < 255)
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 15, 0xffffff);
            }
            else
            {
                TUWnd.setTextFC(m_iWndBuyTrainPrm, i * 2 + 15, 0x666666);
            }
            IntToHex(ref hex, rgb[i], 2, 48);
            TUWnd.setString(m_iWndBuyTrainPrm, i + 8, hex);
        }
        TUWnd.setTextFC(m_iWndBuyTrainPrm, 6, c | TUW_Text.FILL);
        TUWnd.setTextFC(m_iWndBuyTrainPrm, 11, c | TUW_Text.FILL);
        // The total price is the unit price times the car count. For example, m_iBuyTrainCom = 2
        // shows "3" and three times Train.getPrice(typ).
        LongToFundString(ref price, Train.getPrice(typ) * (m_iBuyTrainCom + 1), 13);
        TUWnd.setString(m_iWndBuyTrainPrm, 11, price);
    }

    public float get3DPosY()
    {
        // Gives the camera position as the sine and cosine of the angle m_swa[3] scaled by a fixed
        // radius. get3DVY and get3DVX return the same direction without the scale.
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
        // The mask keeps red and green at 7 bits and blue at 8, and the OR with 0x808000 sets the
        // top bit of red and green. So red and green always fall between 0x80 and 0xff, while blue
        // can be anything.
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
        // m_iMsgWait is set to t at the same time as the text is shown.
        m_iMsgWait = t;
    }

    public void putPlan()
    {
        extendRail(0);
    }

    public void putDiaData_plan(int y, int x, int f, int t)
    {
        // The plan has 144 slots drawn as two rows of 72. A range that crosses slot 72 is split,
        // so f = 70 and t = 75 draw slots 70 to 71 on the top row and 72 to 75 on the bottom row.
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
        // Moves bottom-row slots back to 0 to 71 and shifts them down by ten diagram rows.
        if (f >= 72)
        {
            f = f - 72;
            t = t - 72;
            y = y + m_iDiaSizeY * 10;
        }
        // Leaves a one-pixel gap on each side so that neighbouring bars stay apart.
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
            // Draws a tick every 3 slot widths from 0 to 72, which makes 25 lines per band. Every
            // fourth tick, one every 12 slots, gets a second line beside it to look thicker.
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
        // Places 7 labels per row on two rows, at item ix*7 + i, spaced 12 slot widths apart. On
        // the first row the first five labels are shifted by a quarter of the small font height.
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
        // The window is drawn with the small font, and the main font is set back before the grid
        // lines are drawn.
        m_tug.setFont(m_fontS);
        TUWnd2.put(m_iWndDiaM);
        m_tug.setFont(getDJFont());
        putDiaGraduation();
    }

    public void putPointDia()
    {
        putDiaMain();
        // Each point keeps 18 entries in the bit array, taken starting at m_iIdx * 18.
        putDiaData(toASBFromABit(Bunki.m_sbaDia, m_iIdx * 18, 18), 0);
        if (m_bPointCmd != 0)
        {
            TUWnd2.put(m_iWndPointCmd);
        }
    }

    public void putFormDia()
    {
        putDiaMain();
        // Each form's diagram starts at m_iIdx * 144 in Form.m_DD, which matches the 144 slots
        // drawn by putDiaData_plan.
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
        // The 2D views draw right away, and view 0 uses the fixed-width style. In 3D the endpoints
        // and color are only saved, with m_bPutRail3D set, and putRail3D uses the saved heights
        // later.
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
        // When m_sba[14] is set, the default white is replaced by a color worked out from the
        // rail's type.
        if (m_sba[14] != 0 && c == 0xffffff)
        {
            c = getRailColor(rn);
        }
        int w;
        int ti;
        // When m_sba[12] is set, a rail whose Heisoku entry has a train index of 0 or more gets
        // that train's color. The fixed-width style uses the color for the whole rail, while the
        // scaled style draws a thin colored line over the rail.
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
                ti = Heisoku.m_ti[Rail.m_iHS[rn]];
                if (ti >= 0)
                {
                    m_tug.setColor(Train.m_Clr[ti]);
                    // Overlay width is 3/10 of a block but never less than 2 pixels.
                    if (2 > m_iBlockSize * 3 / 10)
                    {
                        w = 2;
                    }
                    else
                    {
                        w = m_iBlockSize * 3 / 10;
                    }
                    m_tug.drawLineD(getSXfromRX(Rail.m_iFX[rn]), getPYfromRY(Rail.m_iFY[rn]), getSXfromRX(Rail.m_iTX[rn]), getPYfromRY(Rail.m_iTY[rn]), w);
                }
            }
        }
    }

    public void putRail2D(int fy, int fx, int ty, int tx, int c, byte el, byte hs)
    {
        int w3;
        int w2;
        int w1;
        fy = getPYfromRY(fy);
        fx = getSXfromRX(fx);
        ty = getPYfromRY(ty);
        tx = getSXfromRX(tx);
        // The fixed-width style stacks lines of 13, 9, 7 and 3 pixels when el is set, and draws
        // only the 3-pixel line when it is not.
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
            // The scaled style uses 2/3, 3/5 and 3/10 of the block size with minimums of 6, 4 and
            // 3. For a block size of 20 this gives 13, 12 and 6.
            if (el != 0)
            {
                m_tug.setColor(0xaa4422);
                if (6 > m_iBlockSize * 2 / 3)
                {
                    w1 = 6;
                }
                else
                {
                    w1 = m_iBlockSize * 2 / 3;
                }
                m_tug.drawLineD(fx, fy, tx, ty, w1);
            }
            m_tug.setColor(c);
            if (4 > m_iBlockSize * 3 / 5)
            {
                w2 = 4;
            }
            else
            {
                w2 = m_iBlockSize * 3 / 5;
            }
            m_tug.drawLineD(fx, fy, tx, ty, w2);
            m_tug.setColor(0x000000);
            if (3 > m_iBlockSize * 3 / 10)
            {
                w3 = 3;
            }
            else
            {
                w3 = m_iBlockSize * 3 / 10;
            }
            m_tug.drawLineD(fx, fy, tx, ty, w3);
        }
    }

    public void putSignal2D(int rn)
    {
        int[] ryx = null;
        int deg;
        int si = Rail.getSignal(rn);
        if (si == -1)
        {
            return;
        }
        ryx = Rail.getStartRYX(rn);
        // Places the signal 1/8 block along the rail's direction from its start, then 1/5 block
        // sideways after turning the angle by 270 degrees.
        deg = 360 - (int)(double)Rail.getAngle(rn);
        ryx[0] = getPYfromRY(ryx[0]) + (int)((double)FastMath.sin(deg) * m_iBlockSize / 8);
        ryx[1] = getSXfromRX(ryx[1]) + (int)((double)FastMath.cos(deg) * m_iBlockSize / 8);
        deg = (deg + 270) % 360;
        ryx[0] = ryx[0] + (int)((double)FastMath.sin(deg) * m_iBlockSize / 5);
        ryx[1] = ryx[1] + (int)((double)FastMath.cos(deg) * m_iBlockSize / 5);
        // State 0 draws red and state 5 draws green. Any other state keeps whatever color was set
        // before.
        switch (Signal.m_st[si])
        {
        case 0:
            m_tug.setColor(0xff0000);
            break;
        case 5:
            m_tug.setColor(0x00ff00);
            break;
        }
        int w;
        if (1 > m_iBlockSize / 6)
        {
            w = 1;
        }
        else
        {
            w = m_iBlockSize / 6;
        }
        // The square's side is block size / 6, but at least 1 pixel.
        m_tug.m_g.fillRect(ryx[1] - m_iBlockSize / 10, ryx[0] - m_iBlockSize / 10, w, w);
    }

    /// <summary>
    /// Uses the heights saved by the last putRail call in 3D mode together with the given position
    /// and color.
    /// </summary>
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
        TUWnd.setStringFit(m_iWndTravelerPrm, 0, new J_String("歩行者 " + s + "人"));
        TUWnd.setStringFit(m_iWndTravelerPrm, 1, getDestinationString(Traveler.m_swDI[n], 0));
        TUWnd.setStringFit(m_iWndTravelerPrm, 2, getDestinationString(Traveler.m_swDI[n], 1));
        // The fourth line chooses between two fixed labels depending on whether the traveler's
        // destination is a train trip.
        TUWnd.setStringFit(m_iWndTravelerPrm, 3, new J_String(Destination.isTrain(Traveler.m_swDI[n]) != 0 ? "電車で行く" : "歩いて行く"));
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
        TUWnd.setStringFit(m_iWndCarPrm, 0, new J_String("車 " + s + "人"));
        TUWnd.setStringFit(m_iWndCarPrm, 1, getDestinationString(Car.m_swDI[n], 0));
        TUWnd.setStringFit(m_iWndCarPrm, 2, getDestinationString(Car.m_swDI[n], 1));
    }

    public int getMainHeight()
    {
        // Takes three lines of the big font off the canvas height.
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
        // m_iTakeTrainNum becomes the total number of people across all travelers on the train's
        // boarding list.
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
        // Moves both the view centre (m_sdwa[15..16]) and the cursor (m_sdwa[13..14]) to the first
        // car of the train.
        m_sdwa[15] = Train.getRCY(m_iTrainIdx, 0);
        m_sdwa[16] = Train.getRCX(m_iTrainIdx, 0);
        m_sdwa[13] = m_sdwa[15];
        m_sdwa[14] = m_sdwa[16];
        m_lMCZ = Train.getRZ(m_iTrainIdx, 0) * 1000;
        m_la[13] = m_sdwa[15] * 1000;
        m_la[11] = m_la[13];
        m_la[14] = m_sdwa[16] * 1000;
        m_la[12] = m_la[14];
        // Turns the position into a mesh index. The value was multiplied by 1000, so dividing by
        // 10 and then 100 undoes that before dividing by m_swMeshSize.
        m_swa[4] = (short)(m_la[11] / 10 / 100 / m_swMeshSize);
        m_swa[5] = (short)(m_la[12] / 10 / 100 / m_swMeshSize);
    }

    public void setCursorTraveler()
    {
        // A null position leaves the cursor and view as they were. This method updates m_la[11]
        // and m_la[12] only, not m_la[13] and m_la[14].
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
                // Adds the building's level, from 1 to 12, to the house or office total, so type
                // 24 adds 1 and type 35 adds 12.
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
        int j;
        // Later loops overwrite earlier ones for the same cell. The order is valid buildings
        // first, then type 6 cells cleared to -1, then rail-side buildings over every mesh cell
        // their rail uses, then station buildings.
        for (i = 0; i < Building.size(); i = i + 1)
        {
            if (Building.isValid(i) != 0)
            {
                setMapIdx(Building.m_my[i], Building.m_mx[i], i);
                // Each building also adds its type to the per-block totals of the 8×8 block it
                // sits in.
                addBlockP(Building.m_my[i] / 8, Building.m_mx[i] / 8, Building.m_type[i]);
            }
        }
        for (i = 0; i < m_swa[0]; i = i + 1)
        {
            for (j = 0; j < m_swa[1]; j = j + 1)
            {
                if (getMapTyp(i, j) == 6)
                {
                    setMapIdx(i, j, -1);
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

    /// <summary>
    /// Reads bytes until a zero byte or 4096 bytes. It returns how many bytes came before the zero,
    /// and the zero is not part of s. If a read throws, s keeps its earlier value and the count
    /// read so far is returned.
    /// </summary>
    public int readDIS(DataInputStream dis, ref J_String s)
    {
        int n = 0;
        sbyte[] a = new sbyte[4096];
        try
        {
            for (; n < a.Length; n = n + 1)
            {
                a[n] = dis.readByte();
                if (a[n] == 0)
                {
                    break;
                }
            }
            s = new J_String(a, 0, n);
        }
        catch (Exception)
        {
        }
        return n;
    }
}
