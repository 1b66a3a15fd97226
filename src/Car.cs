/// <summary>
/// Simulates moving cars as parallel static arrays indexed by a car slot, where a slot is live
/// while its m_swDI entry is non-negative. Positions are integer map coordinates, 100 units per map
/// cell, and each car travels a straight segment from (m_fy,m_fx) toward (m_ty,m_tx) with m_RP
/// holding the distance still left to the target. add places a car across its first route cell, and
/// advance moves every live car and chains segments through Map, Crossing and Route. Freed slots
/// are only marked invalid and are reused by add, and all arrays must keep the same length, which
/// resize maintains.
/// </summary>
class Car
{
    public static int m_timesc;
    public static short[] m_swDI;
    public static sbyte[] m_sbDTI;
    public static sbyte[] m_sbTRI;
    public static short[] m_swNP;
    public static int[] m_fy;
    public static int[] m_fx;
    public static int[] m_ty;
    public static int[] m_tx;
    public static int[] m_SP;
    public static long[] m_RP;

    public static int add(int di, int ms, int np)
    {
        int n = 0;
        // Reuse the first freed slot; grow by exactly one slot only when none is free.
        while (n < size())
        {
            if (isValid(n) == 0) break;
            n++;
        }
        if (n == size()) resize(n + 1);
        m_swDI[n] = (short)di;
        m_swNP[n] = (short)np;
        m_sbDTI[n] = 0;
        m_sbTRI[n] = 0;
        int ri = getRouteIndex(n);
        int fy, fx;
        fy = Route.getFY(ri) * 100; fx = Route.getFX(ri) * 100;
        // A cell centred at fy+50 is crossed from one edge to the other along the route direction.
        // For example, with VYS=1 and VXS=0 the segment runs from y=fy to y=fy+100 at x=fx+50.
        m_fy[n] = fy + 50 - Route.getVYS(ri) * 50;
        m_fx[n] = fx + 50 - Route.getVXS(ri) * 50;
        m_ty[n] = fy + 50 + Route.getVYS(ri) * 50;
        m_tx[n] = fx + 50 + Route.getVXS(ri) * 50;
        m_SP[n] = -ms;
        // Starting with half the segment remaining puts the car at the cell centre.
        m_RP[n] = getLength_um(n) / 2;
        return n;
    }

    public static int[] advance(int ms)
    {
        int n;
        int[] ia = new int[0], ru = null;
        for (n = 0; n < size(); n++)
        {
            if (isValid(n) == 0) continue;
            // Distance covered this step is m_timesc*400*ms; a negative remainder is overshoot
            // carried onto the following segments.
            m_RP[n] -= m_timesc * 400L * ms;
            // Each pass picks the next target point and adds the new segment's length, until the
            // remainder is non-negative or the car is removed or stopped.
            while (m_RP[n] < 0)
            {
                int my, mx;
                int[] ir = null;
                my = getMY(n); mx = getMX(n);
                if (my < 0 || my >= Map.m_my || mx < 0 || mx >= Map.m_mx) { delDestination(n); break; }
                if (Map.isRoad(my, mx) == 0 && getGoalLen(n) != 0) delDestination(n);
                // Legs whose transfer type marks a crossing take their next point from Crossing,
                // and fall back to the next route leg when no road continues.
                if (isToCrossing(n) != 0)
                {
                    int li;
                    li = getRouteTYXAddress(n);
                    if (li < 0 || li >= Route.m_sw.Length) { delDestination(n); break; }
                    ir = Crossing.getRoadNextRYX(my, mx,
                        Route.m_sw[li], Route.m_sw[li + 1]);
                    if (ir == null)
                    {
                        nextRoute(n);
                        ru = getRouteTYX(n);
                        if (ru == null) { delDestination(n); break; }
                        ir = Crossing.getRoadNextRYX(my, mx, ru[0], ru[1]);
                        if (ir == null)
                        {
                            int di, ii, ti, li2;
                            di = m_swDI[n];
                            for (ii = 0; ii < 8; ii++)
                            {
                                ti = Destination.getTI(di, n);
                                if (ti < 0) break;
                                for (li2 = 0; li2 < 16; li2++)
                                {
                                    int ri = Transfer.getRI(ti, li2);
                                    if (ri < 0) break;
                                }
                            }
                            delDestination(n);
                            break;
                        }
                    }
                    else
                        Map.isRoadCross(my, mx);
                }
                else
                {
                    int gl;
                    gl = getGoalLen(n);
                    if (gl == 0)
                    {
                        // Continuing with the same negative remainder re-runs the loop on the new
                        // leg.
                        if (nextRoute(n) != 0) continue;
                        else
                        {
                            // The car has no legs left, so it is reported to the caller and held
                            // at its target.
                            ia = TUJLib.arrayadd(ia, n);
                            m_RP[n] = 0;
                            break;
                        }
                    }
                    else if (gl == 1)
                    {
                        int li = getRouteTYXAddress(n);
                        ir = Map.getRoadRTYX(my, mx, Route.m_sw[li], Route.m_sw[li + 1]);
                        if (m_ty[n] == ir[0] && m_tx[n] == ir[1])
                        {
                            m_fy[n] = my * 100 + 50; m_fx[n] = mx * 100 + 50;
                            continue;
                        }
                    }
                    else
                    {
                        if (Map.isRoadCross(my, mx) != 0) { delDestination(n); break; }
                        ir = Map.getRoadNextRYX(my, mx, getD4(n));
                    }
                }
                // A next point equal to the current target means there is nowhere to move, so the
                // car is dropped.
                if (m_ty[n] == ir[0] && m_tx[n] == ir[1]) { delDestination(n); break; }
                // The old target becomes the new start, so movement stays continuous across
                // segments.
                m_fy[n] = m_ty[n]; m_fx[n] = m_tx[n]; m_ty[n] = ir[0]; m_tx[n] = ir[1];
                m_RP[n] = m_RP[n] + getLength_um(n);
                continue;
            }
        }
        return ia;
    }

    public static int count()
    {
        int n, c = 0;
        for (n = size() - 1; n >= 0; n--)
        {
            if (isValid(n) != 0) c++;
        }
        return c;
    }

    /// <summary>
    /// Clears the slot, then frees the destination only when no other live car still uses it.
    /// </summary>
    public static void delDestination(int n)
    {
        int di = m_swDI[n];
        remove(n);
        if (di < 0) return;
        for (n = 0; n < size(); n++)
        {
            if (isValid(n) == 0) continue;
            if (m_swDI[n] == di) return;
        }
        Destination.del(di);
    }

    public static float getAngle(int n)
    {
        return TUJLib.getAngle(getVY(n), getVX(n));
    }

    public static int getAngleZ(int n)
    {
        return 0;
    }

    /// <summary>
    /// Classifies the target's offset from the corner of the car's cell. For example, a target at
    /// x=mx*100 gives dx=0 and returns 0, and otherwise one at y=my*100 returns 1.
    /// </summary>
    public static int getD4(int n)
    {
        int r, dx;
        int dy;

        dy = m_ty[n] - getMY(n) * 100;
        dx = m_tx[n] - getMX(n) * 100;
        if (dx == 0) r = 0;
        else if (dy == 0) r = 1;
        else if (dx == 100) r = 2;
        else r = 3;

        return r;
    }

    public static int getMY(int n)
    {
        // Shifting by the direction sign assigns a boundary point to the cell being entered. For
        // example, ty=300 moving down gives 301/100=3, and moving up gives 299/100=2.
        return (m_ty[n] + getVYS(n)) / 100;
    }

    public static int getMX(int n)
    {
        return (m_tx[n] + getVXS(n)) / 100;
    }

    public static int getVY(int n)
    {
        return m_ty[n] - m_fy[n];
    }

    public static int getVX(int n)
    {
        return m_tx[n] - m_fx[n];
    }

    public static int getVYS(int n)
    {
        return TUJLib.getSign(getVY(n));
    }

    public static int getVXS(int n)
    {
        return TUJLib.getSign(getVX(n));
    }

    /// <summary>
    /// Steps to the next route of the current transfer; when none exists, it resets that route
    /// counter and moves to the next transfer. Returns 1 while a leg remains and 0 otherwise.
    /// </summary>
    public static byte nextRoute(int n)
    {
        m_sbTRI[n]++;
        byte c;
        if (getRouteIndex(n) >= 0) c = 1;
        else
        {
            m_sbTRI[n] = 0;
            m_sbDTI[n]++;
            if (getTransferIndex(n) >= 0) c = 1;
            else c = 0;
        }
        return c;
    }

    /// <summary>
    /// Manhattan distance in cells from the car's cell to the current route target, or -1 when
    /// there is no target.
    /// </summary>
    public static int getGoalLen(int n)
    {
        int[] ia = getRouteTYX(n);
        int r;
        if (ia == null) r = -1;
        else r = TUJLib.abs(ia[0] - getMY(n)) + TUJLib.abs(ia[1] - getMX(n));
        return r;
    }

    public static int[] getRouteTYX(int n)
    {
        int a;
        a = getRouteTYXAddress(n);
        int[] r;
        // Two consecutive entries are read, so the address must also leave room for a+1.
        if (a < 0 || a >= Route.m_sw.Length) r = null;
        else
        {
            r = new int[2];
            r[0] = Route.m_sw[a];
            r[1] = Route.m_sw[a + 1];
        }
        return r;
    }

    public static int getRouteIndex(int n)
    {
        return Destination.getRouteIndex(m_swDI[n], m_sbDTI[n], m_sbTRI[n]);
    }

    public static int getRouteTYXAddress(int n)
    {
        return Destination.getRouteTYXAddress(m_swDI[n], m_sbDTI[n], m_sbTRI[n]);
    }

    public static int getTransferIndex(int n)
    {
        return Destination.getTI(m_swDI[n], m_sbDTI[n]);
    }

    public static int getTransferTyp(int n)
    {
        return Destination.getTransferTyp(m_swDI[n], m_sbDTI[n]);
    }

    public static long getLength_um(int n)
    {
        return Sub.getLength_um(m_fy[n], m_fx[n], m_ty[n], m_tx[n]);
    }

    /// <summary>
    /// Interpolates back from the target by the fraction of the segment still remaining. For
    /// example, from (50,0) to (50,100) with half the length left, a=0.5 and x=100-100*0.5=50.
    /// </summary>
    public static int[] getRYX(int n)
    {
        int[] ir = new int[2];
        ir[0] = m_ty[n]; ir[1] = m_tx[n];
        float a = (float)m_RP[n] / getLength_um(n);
        ir[0] = (int)(ir[0] - (m_ty[n] - m_fy[n]) * a);
        ir[1] = (int)(ir[1] - (m_tx[n] - m_fx[n]) * a);
        return ir;
    }

    public static byte isToCrossing(int n)
    {
        byte c;
        switch (getTransferTyp(n))
        {
            case 3:
            case 5:
                c = 1;
                break;
            default:
                c = 0;
                break;
        }
        return c;
    }

    public static byte isUseDestination(int di)
    {
        byte c = 0;
        for (int n = size() - 1; n >= 0; n--)
        {
            if (isValid(n) != 0 && m_swDI[n] == di) { c = 1; break; }
        }
        return c;
    }

    public static byte isValid(int n)
    {
        byte c;
        if (n >= size()) c = 0;
        else if (m_swDI[n] >= 0) c = 1;
        else c = 0;
        return c;
    }

    public static void remove(int n)
    {
        m_swDI[n] = -1;
    }

    public static void resize(int n)
    {
        m_swDI = TUJLib.arrayresize(m_swDI, n);
        m_sbDTI = TUJLib.arrayresize(m_sbDTI, n);
        m_sbTRI = TUJLib.arrayresize(m_sbTRI, n);
        m_swNP = TUJLib.arrayresize(m_swNP, n);
        m_fy = TUJLib.arrayresize(m_fy, n);
        m_fx = TUJLib.arrayresize(m_fx, n);
        m_ty = TUJLib.arrayresize(m_ty, n);
        m_tx = TUJLib.arrayresize(m_tx, n);
        m_SP = TUJLib.arrayresize(m_SP, n);
        m_RP = TUJLib.arrayresize(m_RP, n);
    }

    public static int[] searchIndex(int y, int x, int s)
    {
        int n;
        int[] ir = new int[0], ya = null;
        for (n = size() - 1; n >= 0; n--)
        {
            if (isValid(n) == 0) continue;
            ya = getRYX(n);
            if (ya == null) continue;
            // The match area is a square of half-width s around (y,x), not a circle.
            if (ya[0] >= y - s && ya[0] <= y + s && ya[1] >= x - s && ya[1] <= x + s)
            {
                ir = TUJLib.arrayadd(ir, n);
            }
        }
        return ir;
    }

    /// <summary>
    /// m_swDI's length stands for all the arrays, so they must be resized together.
    /// </summary>
    public static int size()
    {
        return m_swDI.Length;
    }
}
