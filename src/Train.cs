    /// <summary>
    /// Keeps every train in parallel static arrays indexed by slot: m_n holds the train number, and
    /// -1 marks a free slot that add reuses. Each train's cars sit in a linked chain in Train_rs
    /// reached through m_rs, and most position and angle queries are passed on to Train_rs. A
    /// schedule is learned per train: while in test run, arrive and leave record form, arrival and
    /// departure times into 512-entry blocks. leave folds the recording into a cycle once a form
    /// pair repeats at the same time of day, and arrive then checks each stop against that cycle
    /// and clears it on a mismatch. researchNextCount picks the next simulation step, advance and
    /// searchForm track the distance to the next form, and the route and arrival searches read the
    /// learned schedules.
    /// </summary>
    class Train
    {
        /// <summary>
        /// Upper bound on slot indices: add returns -1 for any free slot at or past this value.
        /// </summary>
        public static int m_max = 0;
        /// <summary>
        /// Time scale that multiplies the maximum speed in getMaxSP_um and, squared and divided by
        /// 1,000,000, gives the acceleration.
        /// </summary>
        public static int m_timesc = 0;
        /// <summary>
        /// Train number per slot; resize fills new slots with -1, and isValid, isNonPurchase and
        /// toIndex treat -1 as an empty slot.
        /// </summary>
        public static short[] m_n = null;

        public static sbyte[] m_rc = null;		//num of cars
        /// <summary>
        /// Head and tail car indices into the Train_rs chain, whose next link for car rs is
        /// Train_rs.m_ac[rs * 2 + 1]; reverse swaps the two.
        /// </summary>
        public static short[] m_rs = null;
        public static short[] m_re = null;
        /// <summary>
        /// Next form per train: -3 means not placed (see setNonPlacement and isArrange), and -1
        /// means Rail.searchForm found none.
        /// </summary>
        public static short[] m_NF = null;
        /// <summary>
        /// Remaining distance to the next form's stopping point, reduced by advance and set by
        /// searchForm.
        /// </summary>
        public static long[] m_NP = null;

        /// <summary>
        /// Speed per train; a negative value marks a stopped train, and researchNextCount uses its
        /// magnitude as the milliseconds left to wait, so moveRail's -1000 means one second.
        /// </summary>
        public static int[] m_SP = null;
        /// <summary>
        /// Base time that getArriveDT adds schedule offsets to.
        /// </summary>
        public static long[] m_lLastMS = null;

        public static sbyte[] m_Typ = null;
        public static int[] m_Clr = null;
        public static long[] m_IncomeD = null;
        public static long[] m_IncomeM = null;
        public static long[] m_IncomeY = null;
        /// <summary>
        /// Current schedule position per train; -1 after clearDia. Each train owns entries n * 512
        /// to n * 512 + 511 in the three arrays below.
        /// </summary>
        public static short[] m_DiaIdx = null;
        /// <summary>
        /// Form visited at each schedule entry; clearDia leaves these values as they are.
        /// </summary>
        public static short[] m_aDiaFo = null;
        /// <summary>
        /// Arrival and departure times in milliseconds per schedule entry. -2 means never written,
        /// and a negative departure marks the end of a finished cycle.
        /// </summary>
        public static int[] m_aDiaAr = null;
        public static int[] m_aDiaLe = null;

        /// <summary>
        /// Colour for each speed class, packed as 0xRRGGBB by init and copied into m_Clr by add.
        /// </summary>
        public static int[] m_BuyColor = null;
        public static int[] m_iPassenger = null;

        /// <summary>
        /// Display names and top speeds share an index with m_Typ; getMaxSP_km multiplies the speed
        /// by 10.
        /// </summary>
        public static string[] m_sSpecName = new string[] { "車両40", "車両60", "車両80", "車両100", "車両130", "車両160", "車両200", "車両250", "車両300", "車両360", "車両430", "車両500" };
        public static short[] m_swSpecSpeed = new short[] { 40, 60, 80, 100, 130, 160, 200, 250, 300, 360, 430, 500 };

        public static int add(int tn, int tp, int rc, int gym)
        {
            int ti;

            // Takes the first free slot; when every slot is used, the arrays grow by one entry.
            for(ti = 0; ti < size(); ti++)
            {
                if(isValid(ti) == 0)
                    break;
            }
            if(ti == size())
                resize(ti + 1);

            // The arrays have already grown at this point, so a -1 result still leaves the extra
            // slot in place.
            if(ti >= m_max)
                return -1;

            m_n[ti] = (short)tn;
            m_rc[ti] = (sbyte)rc;
            m_Typ[ti] = (sbyte)tp;
            m_Clr[ti] = m_BuyColor[tp];
            m_IncomeD[ti] = 0;
            m_IncomeM[ti] = 0;
            m_IncomeY[ti] = 0;
            clearDia(ti);

            // Builds the car chain, then walks its links so m_re ends on the last car.
            m_rs[ti] = Train_rs.add(rc, -1, gym);
            for(int rs = m_rs[ti]; rs != -1; rs = Train_rs.m_ac[rs * 2 + 1])
                m_re[ti] = (short)rs;

            // A new train starts unplaced, with no form and no passengers, until setRail puts it
            // on a rail.
            setNonPlacement(ti);

            return ti;
        }

        public static int addPassenger(int n, int p)
        {
            // The load limit is 255 percent of capacity. For example, 4 cars give 400 seats and a
            // limit of 1020; with 900 aboard and p = 200, only 120 board, and 120 is returned.
            int MaxP = getCapacity(n) * 255 / 100 - m_iPassenger[n];
            int add = (MaxP < p ? MaxP : p);

            m_iPassenger[n] += add;
            return add;
        }

        public static byte advance(int ti, long l)
        {
            // The move is clamped so m_NP never goes below zero.
            if(l > m_NP[ti])
                l = m_NP[ti];

            m_NP[ti] -= l;

            // Returns 0 only when Train_rs reports no stop and distance to the form remains;
            // otherwise it returns 1, so the caller treats that as having reached the form or been
            // halted.
            return(Train_rs.advance(m_re[ti], l, ti) == 0 && m_NP[ti] != 0 ? (byte)0 : (byte)1);
        }

        public static byte arrive(int n, int ms, int fn)
        {
            // The flat index of the entry after the current one, taken before m_DiaIdx changes.
            int last = n * 512 + m_DiaIdx[n] + 1;

            // While recording, the stop goes into the next entry, and the result turns to 0 once
            // the index reaches 511, the last usable entry.
            if(isTestRun(n) != 0)
            {
                m_aDiaFo[last] = (short)fn;
                m_aDiaAr[last] = ms;
                m_DiaIdx[n]++;
                return(m_DiaIdx[n] < 511 ? (byte)1 : (byte)0);
            }

            // In service the index steps forward and wraps to 0 when the new entry has no
            // departure time, which marks the end of the cycle.
            m_DiaIdx[n]++;
            if(getDiaLe(n, getDiaIdx(n)) < 0)
                m_DiaIdx[n] = 0;


            // Compares the expected form and arrival time of day with what really happened; on a
            // mismatch the schedule is discarded, and the recursive call, now in test run because
            // m_DiaIdx is -1, records this stop as entry 0.
            if(m_aDiaFo[last] != fn || m_aDiaAr[last] % Sub.MILLSECPERDAY != ms % Sub.MILLSECPERDAY)
            {
                clearDia(n);
                arrive(n, ms, fn);
            }

            return 1;
        }

        public static void clearDia(int n)
        {
            // Sets -1 so isTestRun is true and the next arrive writes entry 0.
            m_DiaIdx[n] = -1;

            for(int i = 0; i < 512; i++)
            {
	            m_aDiaAr[n * 512 + i] = -2;
	            m_aDiaLe[n * 512 + i] = -2;
            }
        }

        public static void clearPassenger()
        {
            // A length mismatch is fixed by a fresh zeroed array, which also matches the current
            // slot count.
            if(m_iPassenger.Length != size())
            {
                m_iPassenger = new int[size()];
                return;
            }
            for(int i = m_iPassenger.Length - 1; i >= 0; i--)
                m_iPassenger[i] = 0;
        }

        public static int count()
        {
            int count = 0;

            for(int ti = size() - 1; ti >= 0; ti--)
            {
                if(isValid(ti) != 0)
                    count++;
            }

            return count;
        }

        public static int getCapacity(int ti)
        {
            return m_rc[ti] * 100;
        }

        public static int getGYM(int ti)
        {
            return Train_rs.m_gym[m_rs[ti]];
        }

        public static int getValue(int ti, int ym)
        {
            return Train_rs.getValueAll(ti, m_rs[ti], ym);
        }

        /// <summary>
        /// Returns the flat index of the entry before the current one; at index 0 or -1 it wraps to
        /// the last entry of the cycle from getDiaSize.
        /// </summary>
        public static int getStartDiaIdx(int n)
        {
            int di = m_DiaIdx[n] - 1;
            if(di < 0)
                di = getDiaSize(n) - 1;

            return n * 512 + di;
        }

        public static int getStartForm(int n)
        {
            return m_aDiaFo[getStartDiaIdx(n)];
        }

        public static int getStartStation(int n)
        {
            return Form.m_st[getStartForm(n)];
        }

        public static int getStartMS(int n)
        {
            return m_aDiaLe[getStartDiaIdx(n)];
        }

        public static byte isTestRun(int n)
        {
            // Test run means the schedule is being recorded: no position yet, the position is at
            // the 511 limit, or the next entry's departure is still -2 from clearDia.
            return (m_DiaIdx[n] < 0 || m_DiaIdx[n] >= 511 || m_aDiaLe[n * 512 + m_DiaIdx[n] + 1] == -2 ? (byte)1 : (byte)0);
        }

        public static void init()
        {
            // Resizing to zero empties all train arrays before the colour table is built.
            resize(0);

            m_BuyColor = new int[m_swSpecSpeed.Length];

            for(int i = 0; i < m_swSpecSpeed.Length; i++)
            {
                // Components follow from the index bits: i = 0 gives (0, 153, 170), and i = 5
                // gives r = 127, g = 153, b = 85 + 170 - 85 = 170.
                int r = ((i / 4) * 255) / 2;
                int g = ((i / 2) % 2) * 102 + 153;
                int b = (i % 2) * 85 + 170 - (i / 4) * 85;

                m_BuyColor[i] = r << 16 | g << 8 | b;
            }
        }

        /// <summary>
        /// Counts arrival and departure as separate steps, two per entry, and adds one once the
        /// train has left its station, so entry 3 gives 6 while stopped and 7 after departing.
        /// </summary>
        public static int getDiaIdx2(int n)
        {
            int ret = m_DiaIdx[n] * 2;

            if(isStopStation(n) == 0)
            {
                if(ret > 0)
                    ret++;
            }

            return ret;
        }

        public static int getDiaMin2(int n, int d2)
        {
            int d = n * 512;
            int ms;
            int ret;

            // Even step numbers read the arrival of entry d2 / 2, and odd ones read its departure.
            if(d2 % 2 == 0)
                ms = m_aDiaAr[d + (d2 / 2)];
            else
                ms = m_aDiaLe[d + (d2 / 2)];

            // Negative markers pass through unchanged; otherwise the value becomes the minute of
            // the day, for example 3,723,000 ms is minute 62.
            if(ms < 0)
                ret = ms;
            else
                ret = ms / 1000 / 60 % 1440;

            return ret;
        }


        public static byte isStopStation(int n)
        {
            // Stopped at a station means a waiting (negative) speed and no distance left to the
            // form.
            return((m_SP[n] < 0 && m_NP[n] == 0) ? (byte)1 : (byte)0);
        }

        public static int getPrice(int t)
        {
            long p = Sub.pow_2_8(m_swSpecSpeed[t] / 5);
            // Integer division runs before the final multiply, so the price is always a multiple
            // of 2500.
            return (int)(p * 10000 / 256000 * 2500);
        }

        public static byte isConnect(int st0, int st1)
        {
            // Is 1 when any in-service train's schedule visits both stations; the same station
            // never counts.
            if(st0 == st1)
                return 0;

            byte ret = 0;

            for(int ti = size() - 1; ti >= 0; ti--)
                ret |= isConnect(ti, st0, st1);

            return ret;
        }

        public static byte isConnect(int n, int st0, int st1)
        {
            if(isService(n) == 0)
                return 0;

            byte has0 = 0;
            byte has1 = 0;
            int d = n * 512;

            // Scans entries until the first negative arrival, which ends the recorded schedule.
            for(int i = 0; i < 512 && m_aDiaAr[d + i] >= 0; i++)
            {
                int st = Form.m_st[m_aDiaFo[d + i]];

                if(st == st0)
                    has0 = 1;
                if(st == st1)
                    has1 = 1;
            }

            return (byte)(has0 & has1);
        }

        public static int[] searchRoute(int f, int t)
        {
            int stSize = Station.size();
            // Breadth-first search over stations linked by isConnect; depth holds 1 for the start,
            // level + 1 for reached stations and 0 for unvisited ones.
            int[] depth = new int[stSize];
            depth[f] = 1;
            byte found = 1;

            // The search stops after level 7, so a route holds at most 8 stations, or when a level
            // adds nothing. f equal to t returns null because t is already marked.
            for(int dep = 1; dep < 8 && found != 0; dep++)
            {
                found = 0;

                for(int s = 0; s < stSize; s++)
                {
                    if(depth[s] != dep)
                        continue;

                    for(int c = 0; c < stSize; c++)
                    {
                        if(depth[c] > 0)
                            continue;

                        if(isConnect(s, c) == 0)
                            continue;

                        depth[c] = dep + 1;
                        found = 1;

                        if(c != t)
                            continue;

                        // Walks back one level at a time, taking the first station at that level
                        // linked to the current one. Each entry has bit 16384 set, and route[0] is
                        // always f, the only station at depth 1.
                        int[] route = new int[dep + 1];
                        route[dep] = t | 16384;
                        int cur = t;

                        for(int g = dep; g > 0; g--)
                        {
                            for(int b = 0; b < stSize; b++)
                            {
                                if(depth[b] != g)
                                    continue;

                                if(isConnect(cur, b) != 0)
                                {
                                    cur = b;
                                    route[g - 1] = b | 16384;
                                    break;
                                }
                            }
                        }

                        return route;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Outside test run the schedule is fixed, so a departure changes nothing.
        /// </summary>
        public static byte leave(int n, int ms)
        {
            if(isTestRun(n) == 0)
                return 1;

            int d = n * 512;

            // A time earlier than the first departure is moved one week forward (7 × 86,400,000
            // ms) so the elapsed time stays positive.
            if(ms < m_aDiaLe[d])
                ms += 604800000;

            int msOfDay = ms % Sub.MILLSECPERDAY;
            int cur = d + m_DiaIdx[n];

            // Looks for an earlier entry i where the same pair of forms was run and the departure
            // matches this time of day; that repeat closes the cycle.
            for(int i = 0; i < m_DiaIdx[n] - 1; i++)
            {
                if(m_aDiaFo[d + i] != m_aDiaFo[cur - 1] || m_aDiaFo[d + i + 1] != m_aDiaFo[cur] || m_aDiaLe[d + i + 1] % Sub.MILLSECPERDAY != msOfDay)
                    continue;

                // The cycle runs from entry i + 1 to the current one. For forms A B C A B at index
                // 4, i = 0 matches, and entries 1 to 4 move down to give B C A B.
                int len = m_DiaIdx[n] - i;

                for(int j = 0; j < len; j++)
                {
                    m_aDiaFo[d + j] = m_aDiaFo[d + j + i + 1];
                    m_aDiaAr[d + j] = m_aDiaAr[d + j + i + 1];
                    m_aDiaLe[d + j] = m_aDiaLe[d + j + i + 1];
                }

                // Setting the departures at len and len - 1 to -1 ends the schedule there; entry 0
                // takes the current arrival, and index 0 puts the train back in service.
                m_aDiaLe[d + len] = -1;
                m_aDiaLe[d + len - 1] = -1;
                m_aDiaAr[d] = m_aDiaAr[d + len + i];
                m_DiaIdx[n] = 0;

                return 1;
            }

            // With no repeat yet, the departure is stored, and recording continues only while less
            // than a week has passed since the first departure.
            m_aDiaLe[cur] = ms;

            return(ms - m_aDiaLe[d] < 604800000 ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Gives the number of entries before the first negative departure, or -1 when all 512 have
        /// one.
        /// </summary>
        public static int getDiaSize(int n)
        {
            for(int i = 0; i < 512; i++)
            {
                if(m_aDiaLe[(n * 512) + i] < 0)
                    return i;
            }

            return -1;
        }

        public static int length_cm(int ti)		//care lookAt
        {
            // Four cars give 80,000 divided by Map.m_ms.
            return m_rc[ti] * 20 * 1000 / ((Map.m_ms * 100) / 100);
        }

        public static long length_um(int ti)
        {
            // The long cast is on the first operand, so the whole product is computed in 64 bits;
            // one car gives 23,040,000,000.
            return(long)m_rc[ti] * 20 * 1000 * 1000 * 1152;
        }

        public static int getAcceleration(int n)			//care lookAt
        {
            // The result depends only on m_timesc; n is not used.
            return m_timesc * m_timesc / 1000000;
        }

        public static long getArriveDT(int n, int i)
        {
            // The gap from the current entry's arrival to entry i, with whole days added until it
            // is not negative; arrivals of 23:00 now and 01:00 ahead give 2 hours.
            int dt = getDiaAr(n, i) - getDiaAr(n);
            while(dt < 0)
                dt += Sub.MILLSECPERDAY;

            return m_lLastMS[n] + dt;
        }

        public static int getAngleYX360(int ti, int n)
        {
            return Train_rs.getAngleYX360(m_rs[ti], n);
        }

        public static float getAngleYX360f(int ti, int n)
        {
            return Train_rs.getAngleYX360f(m_rs[ti], n);
        }

        public static int getAngle16(int ti, int n)
        {
            return TUJLib.getAngle16from360(getAngleYX360(ti, n));
        }

        public static float getAngleZ(int ti, int n)
        {
            return Train_rs.getAngleZ(m_rs[ti], n);
        }

        public static int getDiaIdx(int n)
        {
            // Indices past the array return -1 rather than throwing.
            if(n >= m_DiaIdx.Length)
                return -1;

            return m_DiaIdx[n];
        }

        public static int getDiaFo(int n, int i)
        {
            return m_aDiaFo[n * 512 + i];
        }

        public static int getDiaSt(int n, int i)
        {
            return Form.m_st[getDiaFo(n, i)];
        }

        public static int getDiaAr(int n)
        {
            return getDiaAr(n, m_DiaIdx[n]);
        }

        public static int getDiaAr(int n, int i)
        {
            // A negative index returns -2, the same value clearDia writes.
            if(i < 0)
                return -2;

            return m_aDiaAr[n * 512 + i];
        }

        public static int getLastDiaAr(int n)
        {
            int i = m_DiaIdx[n];
            if(i < 0)
                i = getDiaSize(n) - 1;

            return getDiaAr(n, i);
        }

        public static int getDiaLe(int n, int i)
        {
            if(i < 0)
                return -2;

            return m_aDiaLe[n * 512 + i];
        }

        public static int getMaxSP_km(int n)
        {
            return m_swSpecSpeed[m_Typ[n]] * 10;
        }

        public static int getMaxSP_um(int n)
        {
            // Uses the lower of the train's class speed and the rail limit, then scales it by
            // m_timesc.
            return (getMaxSP_km(n) < Train_rs.getRailMaxSP_km(m_rs[n]) ? getMaxSP_km(n) : Train_rs.getRailMaxSP_km(m_rs[n])) * m_timesc;
        }

        public static int[] getMYX(int n, int p)
        {
            // Divides the coordinates by 100 in place in the returned array.
            int[] yx = getRYX(n, p);

            yx[0] = yx[0] / 100;
            yx[1] = yx[1] / 100;

            return yx;
        }

        public static int getRI(int ti, int p)
        {
            return Train_rs.getRI(m_rs[ti], p);
        }

        public static long getRP(int ti, int p)
        {
            return Train_rs.getRP(m_rs[ti], p);
        }

        public static int getRSIndex(int ti, int n)
        {
            return Train_rs.getRSIndex(m_rs[ti], n);
        }

        public static int[] getRYX(int ti, int p)
        {
            return Train_rs.getRYX(m_rs[ti], p);
        }

        public static float[] getRZYXf(int ti, int p)
        {
            return Train_rs.getRZYXf(m_rs[ti], p);
        }

        public static int[] getRCYX(int ti, int n)
        {
            return Train_rs.getRCYX(m_rs[ti], n);
        }

        public static int[] getRCYX(int n)
        {
            return TUJLib.getCenter(getRYX(n, 0), getRYX(n, 1));
        }

        public static int getRCZ(int ti, int n)
        {
            return Train_rs.getRCZ(m_rs[ti], n);
        }

        public static int getRCY(int ti, int n)
        {
            return Train_rs.getRCY(m_rs[ti], n);
        }

        public static int getRCX(int ti, int n)
        {
            return Train_rs.getRCX(m_rs[ti], n);
        }

        public static int getRZ(int ti, int n)
        {
            return Train_rs.getRZ(m_rs[ti], n);
        }

        public static int getRY(int ti, int n)
        {
            return Train_rs.getRY(m_rs[ti], n);
        }

        public static int getRX(int ti, int n)
        {
            return Train_rs.getRX(m_rs[ti], n);
        }

        public static int getTakeP(int n)
        {
            return m_iPassenger[n];
        }

        public static int getTakeRate(int n)
        {
            // Passengers per car; with 100 seats per car, this is the percentage of capacity, for
            // example 250 aboard on 2 cars gives 125.
            return getTakeP(n) / m_rc[n];
        }

        public static int[] getVectorYX(int ti, int n)
        {
            // Segment n runs from point n * 2 to point n * 2 + 1.
            return TUJLib.subVector(getRYX(ti, n * 2), getRYX(ti, n * 2 + 1));
        }

        public static int getVY(int ti, int n)
        {
            return (getVectorYX(ti, n))[0];
        }

        public static int getVX(int ti, int n)
        {
            return (getVectorYX(ti, n))[1];
        }

        public static byte isArrange(int n)
        {
            // Placed means the slot holds a train and m_NF is not the -3 unplaced marker.
            return(isValid(n) != 0 && m_NF[n] != -3 ? (byte)1 : (byte)0);
        }

        public static byte isService(int n)
        {
            return(isArrange(n) != 0 && isTestRun(n) == 0 ? (byte)1 : (byte)0);
        }

        public static byte isElevated(int n)
        {
            return Train_rs.isElevated_st(m_rs[n]);
        }

        public static byte isValid(int n)
        {
            return(n >= 0 && n < size() && m_n[n] != -1 ? (byte)1 : (byte)0);
        }

        public static byte moveRail(int ti, int rb)
        {
            // A failed move stops the train with a 1000 ms wait; otherwise the next form is
            // searched from the new position.
            if(Train_rs.moveRail(ti, m_rs[ti], rb) == 0)
            {
                m_SP[ti] = -1000;
                return 0;
            }

            searchForm(ti);
            return 1;
        }

        public static byte isNonPlacement(int n)
        {
            // Out-of-range indices count as placed, but isNonPurchase treats them as not
            // purchased.
            return((size() <= n) || (n < 0) ? (byte)0 : (m_NF[n] == -3 ? (byte)1 : (byte)0));
        }

        public static byte isNonPlacementFromNo(int n)
        {
            return isNonPlacement(toIndex(n));
        }

        public static byte isNonPurchase(int n)
        {
            return(size() <= n || n < 0 ? (byte)1 : (m_n[n] == -1 ? (byte)1 : (byte)0));
        }

        public static byte isNonPurchaseFromNo(int n)
        {
            return isNonPurchase(toIndex(n));
        }

        public static byte isOnTheWay(int ti)
        {
            return(isOnTheRail(ti) != 0 && m_NP[ti] > 0 ? (byte)1 : (byte)0);
        }

        public static byte isOnTheRail(int ti)
        {
            return(Train_rs.m_arp[m_rs[ti] * 2] > 0 ? (byte)1 : (byte)0);
        }

        public static void renewHeisoku()
        {
            // Every placed train is removed from Heisoku first, so no old entry is left when the
            // trains register again in the second pass.
            for(int ti = 0; ti < size(); ti++)
            {
                if(isArrange(ti) != 0)
                    Heisoku.delTrain(ti);
            }

            for(int ti = 0; ti < size(); ti++)
            {
                // A train that setHeisoku does not accept becomes unplaced.
                if(isArrange(ti) == 0 || Train_rs.setHeisoku(ti, m_rs[ti], 1) != 0)
                    continue;
                setNonPlacement(ti);
            }
        }

        public static byte renewRZYX(int n)
        {
            if(isArrange(n) == 0)
            	return 0;
            // If the position cannot be refreshed, the train is made unplaced and 0 is returned.
            if(Train_rs.renewRZYX(m_rs[n]) != 0)
            	return 1;
            setNonPlacement(n);
            return 0;
        }

        public static void renewRZYX()
        {
            for(int ti = 0; ti < size(); ti++)
            {
                if(isValid(ti) != 0)
                    renewRZYX(ti);
            }
        }

        public static void resize(int i)
        {
            // The train-number array is padded with -1 so new slots read as free, and the schedule
            // arrays grow by 512 entries per train.
            m_n = TUJLib.arrayresize(m_n, i, -1);
            m_rc = TUJLib.arrayresize(m_rc, i);
            m_rs = TUJLib.arrayresize(m_rs, i);
            m_re = TUJLib.arrayresize(m_re, i);
            m_NF = TUJLib.arrayresize(m_NF, i);
            m_NP = TUJLib.arrayresize(m_NP, i);

            m_SP = TUJLib.arrayresize(m_SP, i);
            m_lLastMS = TUJLib.arrayresize(m_lLastMS, i);

            m_Typ = TUJLib.arrayresize(m_Typ, i);
            m_Clr = TUJLib.arrayresize(m_Clr, i);
            m_IncomeD = TUJLib.arrayresize(m_IncomeD, i);
            m_IncomeM = TUJLib.arrayresize(m_IncomeM, i);
            m_IncomeY = TUJLib.arrayresize(m_IncomeY, i);
            m_DiaIdx = TUJLib.arrayresize(m_DiaIdx, i);
            m_aDiaFo = TUJLib.arrayresize(m_aDiaFo, i * 512);
            m_aDiaAr = TUJLib.arrayresize(m_aDiaAr, i * 512);
            m_aDiaLe = TUJLib.arrayresize(m_aDiaLe, i * 512);
            m_iPassenger = TUJLib.arrayresize(m_iPassenger, i);
        }

        public static void resizeDia()
        {
            // Grows the arrays when m_DiaIdx is missing or shorter than m_n; size() reads m_n, so
            // m_n must already exist.
            if(m_DiaIdx == null || m_DiaIdx.Length < size())
                resize(size());
        }

        public static void resizeAuto(int i)
        {
            if(m_n.Length < i)
                resize(i);
        }

        /// <summary>
        /// Shrinks ms to the largest step in which no placed train passes an event: the end of a
        /// wait, reaching top speed, or reaching its form or rail end.
        /// </summary>
        public static int researchNextCount(int ms)
        {
            for(int ti = 0; ti < size(); ti++)
            {
                if(isArrange(ti) == 0)
                    continue;

                int cSP = m_SP[ti];
                if(cSP < 0)
                {
                    // A waiting train limits the step to its remaining wait, the magnitude of its
                    // negative speed.
                    ms = (-cSP < ms ? -cSP : ms);
                    continue;
                }

                int ac = getAcceleration(ti);
                int spDif = getMaxSP_um(ti) - cSP;
                if(spDif < 0)
                {
                    spDif = 0;
                    cSP = m_SP[ti] = getMaxSP_um(ti);
                }

                long leftPos = Train_rs.m_arp[m_rs[ti] * 2] < m_NP[ti] ? Train_rs.m_arp[m_rs[ti] * 2] : m_NP[ti];

                // A placed train with no distance left ends the search at once with 0.
                if(leftPos <= 0)
                    return 0;

                if(spDif == 0)
                {
                    // At top speed the step is the time to cover leftPos, rounded up: 1000 at
                    // speed 300 gives 3, then 4.
                    long req = leftPos / cSP;

                    if(req * cSP != leftPos)
                        req++;

                    if(ms > req)
                        ms = (int)req;

                    continue;
                }

                // While accelerating, the step is limited to the time needed to reach top speed.
                ms = (spDif / ac < ms ? spDif / ac : ms);

                // From v² = v0² + 2as, lSpl is the squared speed at leftPos and lSpr the squared
                // speed after ms; when the second is larger, the train would overshoot.
                long lSpl = leftPos * 2 * ac + (long)cSP * cSP;
                long lSpr = ms * ac + cSP;
                lSpr = lSpr * lSpr;

                if(lSpr <= lSpl)
                    continue;

                // The time to reach leftPos is (√lSpl - v0) / a, with at least 1 ms.
                float lSpm = TUJLib.sqrt_f(lSpl) - cSP;

                ms = (1 > lSpm / ac ? 1 : (int)(lSpm / ac));
                continue;
            }

            // An odd step is rounded up to even, so 5 becomes 6.
            return ms + (ms & 1);
        }

        public static byte reverse(int ti, byte sf)
        {
            // Reverses the car chain, then swaps head and tail so m_rs again names the leading
            // car.
            int rs = Train_rs.reverse(m_rs[ti], ti);

            short re = m_re[ti];
            m_re[ti] = m_rs[ti];
            m_rs[ti] = re;

            if(Train_rs.getRailPos(rs, 0) < 0)
                return 0;

            // A waiting train keeps its negative speed and wait time.
            if(m_SP[ti] < 0)
                return 1;

            if(sf != 0)
                searchForm(ti);
                // The speed is reset to 0 whether or not sf asked for a form search.
                m_SP[ti] = 0;

            return 1;
        }

        public static void remove(int ti)
        {
            // Unlike sell, which only frees the slot, this also releases the car chain.
            Train_rs.remove(m_rs[ti]);
            m_n[ti] = -1;
        }

        public static int[] searchLeaveSt(int fo)
        {
            int[] ret = new int[0];

            for(int i = 0; i < size(); i++)
            {
                if(isService(i) == 0)
                    continue;

                if(fo != m_NF[i])
                    continue;

                // Collects in-service trains that have reached form fo and stand with zero speed,
                // ready to depart.
                if(m_NP[i] <= 0 && m_SP[i] == 0)
                    ret = TUJLib.arrayadd(ret, i);
            }

            return ret;
        }

        public static int searchTimeRequired(int n, int fs, int ts)
        {
            // The current entry must be at fs; the walk then goes forward to the first ts, and
            // int.MaxValue is returned if fs comes again first or the walk gets back to start.
            int start = m_DiaIdx[n];

            if(getDiaSt(n, start) != fs)
                return int.MaxValue;

            for(int i = start + 1; i != start; i = ((i + 1) % 512))
            {
                int st = getDiaSt(n, i);

                if(st == fs)
                    return int.MaxValue;

                if(st == ts)
                {
                    // The day is added before the modulo so runs past midnight stay positive:
                    // leaving 23:50 and arriving 00:20 gives 30 minutes.
                    int idt = getDiaAr(n, i) + Sub.MILLSECPERDAY - getDiaLe(n, start);

                    return(idt % Sub.MILLSECPERDAY);
                }
                // At the end of the cycle, i is set to -1 so the loop increment continues at entry
                // 0.
                if(getDiaLe(n, i) < 0)
                    i = -1;
            }

            return int.MaxValue;
        }

        public static long searchArrive(int n, int fs, int ts)
        {
            if(isService(n) == 0)
                return 0;
            int start = m_DiaIdx[n];

            // A moving train has left its current entry, so the search starts from the next one.
            if(m_SP[n] > 0)
                start++;

            while(getDiaSt(n, start) != fs)
            {
                start = ((start + 1) % 512);
                if(getDiaLe(n, start) < 0)
                    start = 0;
                if(start == m_DiaIdx[n])
                    return 0;
            }

            // Walks the cycle after fs and returns the absolute arrival time at ts, or 0 if fs
            // comes again or the walk gets back to start.
            for(int i = ((start + 1) % 512); ; i = ((i + 1) % 512))
            {
                if(getDiaLe(n, i) < 0)
                    i = 0;

                if(start == i)
                    return 0;

                int st = getDiaSt(n, i);
                if(st == ts)
                    return getArriveDT(n, i);
                if(st == fs)
                    return 0;
            }
        }

        public static int searchFirstArrive(int fs, int ts)
        {
            int ret = -1;
            long arrival = 0;

            for(int i = size() - 1; i >= 0; i--)
            {
                long l = searchArrive(i, fs, ts);
                // A result of 0 means no arrival, so only positive times compete; -1 means no
                // train can make the trip.
                if(arrival > l || arrival == 0)
                {
                    if(l > 0)
                    {
                        arrival = l;
                        ret = i;
                    }
                }
            }

            return ret;
        }

        public static void searchForm(int ti)
        {
            // Keeps an already known form while distance to it remains.
            if(m_NF[ti] != -1 && m_NP[ti] > 0)
                return;

            int rb = m_rs[ti] * 2;

            // The search runs from the head car's rail and position and uses the current form as
            // input.
            long[] fp = Rail.searchForm(Train_rs.m_ari[rb], Train_rs.m_arp[rb], m_NF[ti]);

            m_NF[ti] = (short)fp[0];
            m_NP[ti] = fp[1];

            if(fp[0] == -1)
                return;

            // Adds half the train length plus half the form length to the distance.
            m_NP[ti] += (length_um(ti) + FoBuild.getFormTotalLength_um(m_NF[ti])) / 2;
        }

        public static void setAS4R()
        {
            for(int i = size() - 1; i >= 0; i--)
            {
                if(isValid(i) == 0)
                    continue;

                if(isArrange(i) != 0)
                    Train_rs.setAS4R(m_rs[i]);
                else
                    Train_rs.eraseAS4R(m_rs[i]);
            }
        }

        public static void eraseAS4(int ti, int n)
        {
            Train_rs.eraseAS4(m_rs[ti], n);
        }

        public static void setAS4(int ti, int n, int[] syx)
        {
            Train_rs.setAS4(m_rs[ti], n, syx);
        }

        public static int fromTRS(int rs)
        {
            return searchIndex_rs(Train_rs.getSI(rs));
        }

        public static int[] searchIndex_syx(int sy, int sx)
        {
            int[] rsa = Train_rs.searchIndex_syx(sy, sx);

            // Converts each car index to its train index in place in the returned array.
            for(int i = 0; i < rsa.Length; i++)
                rsa[i] = fromTRS(rsa[i]);

            return rsa;
        }

        public static int searchIndex_rs(int rs)
        {
            if(rs < 0)
                return -1;

            for(int i = 0; i < size(); i++)
            {
                // Matches only the head car of valid trains.
                if(isValid(i) != 0 && m_rs[i] == rs)
                    return i;
            }

            return -1;
        }

        public static int searchStIndex(int n)
        {
            // Only the low 14 bits of the rail value are used, the same bits setRail takes with rb
            // & 16383.
            return Form.searchIndex_ri(getRI(n, 0) & 16383);
        }

        public static void sell(int ti)
        {
            m_n[ti] = -1;
        }

        public static void setNonPlacement(int ti)
        {
            Heisoku.delTrain(ti);
            m_NP[ti] = 0;
            m_NF[ti] = -3;
            // Clears the Heisoku entry, distance, form and passengers, then the car chain, so the
            // train counts as unplaced and out of service.
            m_iPassenger[ti] = 0;

            Train_rs.setNonPlacement(m_rs[ti]);
        }

        public static void setNonPlacement_Rail(int[] rn)
        {
            // rn holds groups of five values; only the first of each group is used as a rail
            // number.
            for(int i = 0; i < rn.Length; i += 5)
                setNonPlacement_Rail(rn[i]);
        }

        public static void setNonPlacement_Rail(int rn)
        {
            for(int ti = 0; ti < size(); ti++)
            {
                if(isValid(ti) == 0)
                    continue;

                for(int rs = m_rs[ti]; rs != -1; rs = Train_rs.m_ac[rs * 2 + 1])
                {
                    // Compares the low 12 bits of each car's rail value at both ends, so one car
                    // on that rail unplaces the whole train.
                    if((Train_rs.m_ari[rs * 2] & 4095) == rn || (Train_rs.m_ari[rs * 2 + 1] & 4095) == rn)
                        setNonPlacement(ti);
                }
            }
        }

        public static byte setRail(int n, int z, int y, int x, int w, int v)
        {
            // Returns 0 when the position does not resolve to a rail.
            int rb = Rail.getRB_rzyxwv(z, y, x, w, v);
            if(rb < 0)
                return 0;
            int ri = rb & 16383;

            Heisoku.setTI_Rail(ri, n);
            Train_rs.setTrain(m_rs[n], rb, y, x);
            // The form search comes after placement because it reads the head car's new rail
            // position.
            m_SP[n] = 0;
            m_iPassenger[n] = 0;
            searchForm(n);

            return 1;
        }

        public static void setArrow(int ti, int w, int v)
        {
        }

        public static int size()
        {
            // m_n sets the slot count for all the parallel arrays.
            return m_n.Length;
        }

        public static int toIndex(int tn)
        {
            // Linear search by train number; -1 matches the first free slot, and -1 is returned
            // when nothing matches.
            for(int i = 0; i < size(); i++)
            {
                if(m_n[i] == tn)
                    return i;
            }

            return -1;
        }
}
