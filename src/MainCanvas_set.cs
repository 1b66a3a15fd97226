/*
 * Part of the main canvas: it writes and reads the binary save format, edits the mesh map, keeps
 * money and equity figures, and switches the view mode. Each array in the save is written with a
 * byte-length prefix and read back through matching readDISAry/writeDOSAry pairs. setSaveAry then
 * links the 117 save slots to the static tables of the other classes. The map edits share one
 * row-major type grid and index grid (rows in m_swa[0], columns in m_swa[1], cursor mesh in
 * m_swa[4]/m_swa[5]). They keep Block counters, rail/formation indexes and the fund in step, so
 * type changes should go through setMapTyp.
 */
using System;
using J2ME_DotNet;
using Generated;

partial class MainCanvas : Canvas
{
    public void readDIS(DataInputStream dis, long [] v)
    {
        // Reads one big-endian long per element into the caller's array. An exception ends the
        // loop quietly, so the array can be left partly filled, holding old values past the
        // failure point.
        try
        {
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = dis.readLong();
            }
        }
        catch(Exception)
        {
        }
    }

    public void readDIS(DataInputStream dis, int [] v)
    {
        try
        {
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = dis.readInt();
            }
        }
        catch(Exception)
        {
        }
    }

    /// <summary>
    /// Passes the whole array to dis.read in one call and ignores any exception, in the same way as
    /// the long and int overloads.
    /// </summary>
    public void readDIS(DataInputStream dis, short [] v)
    {
        try
        {
            dis.read(v);
        }
        catch(Exception)
        {
        }
    }

    public void readDIS(DataInputStream dis, sbyte [] v)
    {
        try
        {
            dis.read(v);
        }
        catch(Exception)
        {
        }
    }

    public long [] readDISAry(DataInputStream dis, long [] v)
    {
        // Reads a byte-count header and turns it into an element count by integer division by 8.
        // For example, a header of 40 gives 5 longs. The caller's array is reused when its length
        // already matches; otherwise a new one is allocated. The header read is outside any try,
        // so a failure there reaches the caller.
        int i;
        i = dis.readInt();
        if(i / 8 != v.Length)
        {
            v = new long [i / 8];
        }
        readDIS(dis, v);
        return v;
    }

    public int [] readDISAry(DataInputStream dis, int [] v)
    {
        int i;
        i = dis.readInt();
        // Divides by 4 to get the int count. A header of 12 gives 3 ints.
        if(i / 4 != v.Length)
        {
            v = new int [i / 4];
        }
        readDIS(dis, v);
        return v;
    }

    public short [] readDISAry(DataInputStream dis, short [] v)
    {
        int i;
        i = dis.readInt();
        // Divides by 2 to get the short count. This matches the dt.Length * 2 header that
        // writeDOSAry writes.
        if(i / 2 != v.Length)
        {
            v = new short [i / 2];
        }
        readDIS(dis, v);
        return v;
    }

    public sbyte [] readDISAry(DataInputStream dis, sbyte [] v)
    {
        int i;
        i = dis.readInt();
        // For sbyte the header is already the element count.
        if(i != v.Length)
        {
            v = new sbyte [i];
        }
        readDIS(dis, v);
        return v;
    }

    public void changeRail()
    {
        int rt, i;
        // m_iaRailList holds five slots per entry, and the rail index is the first of them. Only
        // rails whose type differs from m_iRailTyp are retyped and charged, so running this twice
        // charges nothing the second time.
        for(i = 0; i < m_iaRailList.Length; i += 5)
        {
            rt = m_iaRailList[i];
            if(Rail.getTyp(rt) != m_iRailTyp)
            {
                Rail.setTyp(rt, m_iRailTyp);
                addFund(-getRailCost(Rail.length_cm(rt), m_iRailTyp));
            }
        }
    }

    public void removeRail(byte be, int my, int mx)
    {
        int i, rt, fy, fx, ty, tx;
        int [] myx = null;
        // Dependent formations and branch points at the mesh are cleared before the rails go,
        // while the rails still exist for removeFoBuild(my, mx) to find.
        removeFoBuild(my, mx);
        Bunki.removeM(my, mx, be);
        int rm, bm;
        if(be != 0)
        {
            bm = 1;
            rm = 32767;
        }
        else
        {
            bm = 0;
            rm = 0;
        }
        // Trains are told about the rail list before any rail in it is erased.
        Train.setNonPlacement_Rail(m_iaRailList);
        for(i = 0; i < m_iaRailList.Length; i += 5)
        {
            rt = m_iaRailList[i];
            if(Rail.isValid(rt) == 0)
            {
                continue;
            }
            // The endpoints are copied out before Rail.erase so the meshes the rail covered can
            // still be worked out afterwards.
            fy = Rail.m_iFY[rt];
            fx = Rail.m_iFX[rt];
            ty = Rail.m_iTY[rt];
            tx = Rail.m_iTX[rt];
            Rail.erase(rt);
            myx = Sub.getUseMeshRail(fy, fx, ty, tx);
            for(int j = 0; j < myx.Length; j += 2)
            {
                removeFoBuild_setIdx_main(myx[j], myx[j + 1]);
                // A mesh that no longer has any rail at any height (the full -32768..32767 range)
                // is set back to map type 2.
                if(Rail.getAllM_main(myx[j], myx[j + 1], -32768, 32767).Length == 0)
                {
                    setMapTyp(myx[j], myx[j + 1], 2);
                }
            }
        }
        // A flat charge of 20 per call, on top of any charges from removeFoBuild.
        addFund(-20);
    }

    public void removeRail(byte be, byte re)
    {
        if(re != 0)
        {
            int j, i;
            // With re set, this walks every mesh of the rectangle between (m_iFY, m_iFX) and the
            // cursor (m_swa[4], m_swa[5]), both corners included. It steps by getSign toward the
            // cursor and breaks only after handling the end row or column. For example, m_iFY=3
            // and m_swa[4]=5 visits rows 3, 4 and 5. Only meshes of type 6 are removed.
            for (i = m_iFY; ; i += getSign(m_swa[4] - m_iFY))
            {
                for (j = m_iFX; ; j += getSign(m_swa[5] - m_iFX))
                {
                    if (getMapTyp(i, j) == 6)
                    {
                        removeRail(be, i, j);
                    }
                    if (j == m_swa[5])
                    {
                        break;
                    }
                }
                if (i == m_swa[4])
                {
                    break;
                }
            }
        }
        else
        {
            removeRail(be, m_swa[4], m_swa[5]);
        }
    }

    public void removeFoBuild()
    {
        // The station index is looked up before the removal, so it can be checked for validity
        // once the buildings are gone.
        int si = Station.searchStIndex_myx(m_iFY / 100, m_iFX / 100);
        int len = Heisoku.removeFoBuild(m_iFZ, m_iFY, m_iFX, m_iNZ, m_iNY, m_iNX);
        // The returned length is turned into a mesh radius: 250 gives 250/100+1 = 3. Both ends are
        // refreshed, and each removeFoBuild_setIdx call charges 1000, so this costs 2000 in total.
        len = len / 100 + 1;
        removeFoBuild_setIdx(m_iFY / 100, m_iFX / 100, len);
        removeFoBuild_setIdx(m_iNY / 100, m_iNX / 100, len);
        if(Station.isValid(si) == 0)
        {
            Traveler.remove_Station(si);
        }
    }

    public void removeFoBuild(int my, int mx)
    {
        int i, len, md, si;
        int [] ra = null;
        si = Station.searchStIndex_myx(my, mx);
        // Gathers the rails at this mesh at heights 0..32767. md ORs together whether any removal
        // happened, and len keeps the longest rail as a mesh radius. A rail of 480 cm gives 5.
        ra = Rail.getAllM(my, mx, 0, 32767);
        md = 0;
        len = 0;
        for(i = 0; i < ra.Length; i += 1)
        {
            md |= Heisoku.removeFoBuild_rail(ra[i]);
            len = len > Rail.length_cm(ra[i]) / 100 + 1 ? len : Rail.length_cm(ra[i]) / 100 + 1;
        }
        // If nothing was removed, this returns before the traveler cleanup, the index refresh and
        // the 1000 charge.
        if(md == 0)
        {
            return;
        }
        if(Station.isValid(si) == 0)
        {
            Traveler.remove_Station(si);
        }
        removeFoBuild_setIdx(my, mx, len);
    }

    public void removeFoBuild_setIdx(int my, int mx, int s)
    {
        int i, j;
        // Scans rows max(0, my-s) up to, but not including, min(my+s, rows), and the same for
        // columns. For my=2 and s=3 that is rows 0 to 4. The upper side reaches one mesh less than
        // the lower side. The 1000 charge applies on every call, even when no cell changes.
        for(i = 0 > my - s ? 0 : my - s; i < (my + s < m_swa[0] ? my + s : m_swa[0]); i += 1)
        {
            for(j = 0 > mx - s ? 0 : mx - s; j < (mx + s < m_swa[1] ? mx + s : m_swa[1]); j += 1)
            {
                removeFoBuild_setIdx_main(i, j);
            }
        }
        addFund(-1000);
    }

    public void removeFoBuild_setIdx_main(int my, int mx)
    {
        int [] f = null;
        // Only type-6 meshes carry a formation-building index. The index becomes the first FoBuild
        // still covering the mesh, or -1 when none remains.
        if(getMapTyp(my, mx) != 6)
        {
            return;
        }
        f = FoBuild.getAllM_main(my, mx, 0, 32767);
        if(f.Length == 0)
        {
            setMapIdx(my, mx, -1);
        }
        else
        {
            setMapIdx(my, mx, f[0]);
        }
    }

    public void removeStBuild()
    {
        // Works on the cursor mesh. The station index is taken first so that travelers can be
        // cleared if the station becomes invalid after the building is removed.
        int si = Station.searchStIndex_myx(m_swa[4], m_swa[5]);
        // Whatever Station.removeStBuild returns is passed straight to Road.removeStBuild.
        Road.removeStBuild(Station.removeStBuild(m_swa[4], m_swa[5]));
        setMapTyp(m_swa[4], m_swa[5], 2);
        addFund(-1000);
        if(Station.isValid(si) == 0)
        {
            Traveler.remove_Station(si);
        }
    }

    public void renewPassenger(int nt)
    {
        int my, mx;
        int by, bx, hin, oin;
        // Block.restore runs on every call. The random tile update below only happens when nt is
        // 0.
        Block.restore();
        if(nt != 0)
        {
            return;
        }
        my = RND_get(m_swa[0]);
        mx = RND_get(m_swa[1]);
        by = my / 8;
        bx = mx / 8;
        hin = Block.getHIn(by, bx);
        oin = Block.getOIn(by, bx);
        // A negative count for a block lets a random tile of the matching range revert. The range
        // is 24..35 for the first count and 36..47 for the second. A tile reverts when this count
        // is negative and either the other count is not negative or this one is lower. When both
        // counts are negative, both tests pass. Only one can change the tile, though, because
        // after the first the tile is type 3. The revert goes through setMapTyp, which removes the
        // tile's Block contribution, and it lowers the block's land value by 2.
        if(hin < 0)
        {
            if(oin < 0 || hin < oin)
            {
                int tp = getMapTyp(my, mx);
                if(tp >= 24 && tp <= 35)
                {
                    setMapTyp(my, mx, 3);
                    addMapVal_myx(my, mx, -2);
                }
            }
        }
        if(oin < 0)
        {
            if(hin < 0 || oin < hin)
            {
                int tp = getMapTyp(my, mx);
                if(tp >= 36 && tp <= 47)
                {
                    setMapTyp(my, mx, 3);
                    addMapVal_myx(my, mx, -2);
                }
            }
        }
    }

    public byte saveGameNet_read_close(HttpConnection hc)
    {
        InputStream iStream;
        sbyte [] rb = null;
        iStream = null;
        int i = 0;
        // There is no catch, so a connection or read failure still propagates. The finally block
        // closes the stream and the connection in every case.
        try
        {
            hc.connect();
            rb = new sbyte [1024];
            iStream = hc.openInputStream();
            // A single read of at most 1024 bytes. If the stream is at its end, read returns -1,
            // which gives a result of 0 below.
            i = iStream.read(rb);
        }
        finally
        {
            if(iStream != null)
            {
                iStream.close();
            }
            hc.close();
        }
        // サーバーの答えが OK ならセーブできた
        return (byte)(i >= 2 && rb[0] == 'O' && rb[1] == 'K' ? 1 : 0);
    }

    public int SPRead(DataInputStream dis, MTP mtp)
    {
        int sz;
        J_String name = null;
        // The name part yields 0 to mark the end of the slots, and then nothing else is read.
        // Otherwise the typed arrays follow.
        sz = readDIS(dis, ref name) + 1;
        if(sz == 1)
        {
            return 0;
        }
        // Only the arrays the slot already has (non-null) are read, so the MTP passed in sets
        // which typed arrays this slot contains. It must match what SPWrite wrote.
        if(mtp.sb != null)
        {
            mtp.sb = readDISAry(dis, mtp.sb);
        }
        if(mtp.sw != null)
        {
            mtp.sw = readDISAry(dis, mtp.sw);
        }
        if(mtp.sdw != null)
        {
            mtp.sdw = readDISAry(dis, mtp.sdw);
        }
        if(mtp.sqw != null)
        {
            mtp.sqw = readDISAry(dis, mtp.sqw);
        }
        // Returns the name count plus one, plus mtp.size(), plus 4. The size is taken after the
        // arrays may have been reallocated to the stored lengths.
        return sz + mtp.size() + 4;
    }

    public int SPWrite(DataOutputStream dos, MTP mtp, int idx)
    {
        int sz, res;
        int next = 0;
        res = 0;
        try
        {
            // The name goes out only on the first chunk (idx 0) or in whole-slot mode (idx
            // negative). Continuation chunks start straight with the array data.
            if(idx <= 0)
            {
                res = writeDOS(dos, mtp.m_sName) + 1;
            }
            if(mtp.sb != null)
            {
                writeDOSAry(dos, mtp.sb);
            }
            if(mtp.sw != null)
            {
                // Only the short array is chunked through idx. The byte, int and long arrays are
                // written in full on every call.
                next = writeDOSAry(dos, mtp.sw, idx);
            }
            if(mtp.sdw != null)
            {
                writeDOSAry(dos, mtp.sdw);
            }
            if(mtp.sqw != null)
            {
                writeDOSAry(dos, mtp.sqw);
            }
        }
        catch(Exception)
        {
        }
        // With idx 0 or more, the result is the next start index (0 when the short array is
        // finished). With idx negative, it is the byte count from the name plus mtp.size(). Any
        // exception while writing is swallowed, and the value is still returned.
        if(idx >= 0)
        {
            sz = next;
        }
        else
        {
            sz = res + mtp.size();
        }
        return sz;
    }

    public void setSaveAry(MTP [] mtpa)
    {
        // Each slot gives exactly one typed member, and its position defines which table it feeds.
        // Arrays are reference types, so after this the static fields and mtpa share the same
        // arrays. Later edits to the game tables show up in the slots and are saved without
        // copying.
        m_sba = mtpa[ 0].sb;
        m_swa = mtpa[ 1].sw;
        m_sdwa = mtpa[ 2].sdw;
        m_la = mtpa[ 3].sqw;
        Map.m_aTyC = mtpa[ 4].sb;
        Map.m_aSLC = mtpa[ 5].sw;
        Block.m_sb = mtpa[ 6].sb;
        Block.m_sw = mtpa[ 7].sw;
        Block.m_swLV = mtpa[ 8].sw;
        BuyTrainClr = mtpa[ 9].sdw;
        Bunki.m_sbaDia = mtpa[ 10].sb;
        Bunki.m_z = mtpa[ 11].sw;
        Bunki.m_y = mtpa[ 12].sdw;
        Bunki.m_x = mtpa[ 13].sdw;
        Bunki.m_my = mtpa[ 14].sw;
        Bunki.m_mx = mtpa[ 15].sw;
        Station.m_y = mtpa[ 16].sw;
        Station.m_x = mtpa[ 17].sw;
        Station.m_PDH = mtpa[ 18].sdw;
        Station.m_PDO = mtpa[ 19].sdw;
        Station.m_PLM = mtpa[ 20].sdw;
        Station.m_PTM = mtpa[ 21].sdw;
        Station.m_sName = mtpa[ 22].sb;
        Train.m_n = mtpa[ 23].sw;
        Train.m_rc = mtpa[ 24].sb;
        Train.m_rs = mtpa[ 25].sw;
        Train.m_re = mtpa[ 26].sw;
        Train.m_NF = mtpa[ 27].sw;
        Train.m_NP = mtpa[ 28].sqw;
        Train.m_SP = mtpa[ 29].sdw;
        Train.m_lLastMS = mtpa[ 30].sqw;
        Train.m_Typ = mtpa[ 31].sb;
        Train.m_Clr = mtpa[ 32].sdw;
        Train.m_IncomeD = mtpa[ 33].sqw;
        Train.m_IncomeM = mtpa[ 34].sqw;
        Train.m_IncomeY = mtpa[ 35].sqw;
        Train.m_DiaIdx = mtpa[ 36].sw;
        Train.m_aDiaFo = mtpa[ 37].sw;
        Train.m_aDiaAr = mtpa[ 38].sdw;
        Train.m_aDiaLe = mtpa[ 39].sdw;
        Train_rs.m_ac = mtpa[ 40].sw;
        Train_rs.m_ari = mtpa[ 41].sw;
        Train_rs.m_arp = mtpa[ 42].sqw;
        Train_rs.m_gym = mtpa[ 43].sw;
        Train_rs.m_az = mtpa[ 44].sdw;
        Train_rs.m_ay = mtpa[ 45].sdw;
        Train_rs.m_ax = mtpa[ 46].sdw;
        Rail.m_typ = mtpa[ 47].sb;
        Rail.m_iFZ = mtpa[ 48].sw;
        Rail.m_iFY = mtpa[ 49].sdw;
        Rail.m_iFX = mtpa[ 50].sdw;
        Rail.m_iTZ = mtpa[ 51].sw;
        Rail.m_iTY = mtpa[ 52].sdw;
        Rail.m_iTX = mtpa[ 53].sdw;
        Rail.m_iHS = mtpa[ 54].sw;
        Rail.m_iSS = mtpa[ 55].sw;
        Rail.m_iSE = mtpa[ 56].sw;
        Form.m_st = mtpa[ 57].sw;
        Form.m_ari = mtpa[ 58].sw;
        Form.m_arp = mtpa[ 59].sqw;
        Form.m_DD = mtpa[ 60].sb;
        FoBuild.m_typ = mtpa[ 61].sb;
        FoBuild.m_fo = mtpa[ 62].sw;
        FoBuild.m_ri = mtpa[ 63].sw;
        FoBuild.m_fz = mtpa[ 64].sw;
        FoBuild.m_fy = mtpa[ 65].sdw;
        FoBuild.m_fx = mtpa[ 66].sdw;
        FoBuild.m_tz = mtpa[ 67].sw;
        FoBuild.m_ty = mtpa[ 68].sdw;
        FoBuild.m_tx = mtpa[ 69].sdw;
        FoBuild.m_gym = mtpa[ 70].sw;
        StBuild.m_st = mtpa[ 71].sw;
        StBuild.m_my = mtpa[ 72].sw;
        StBuild.m_mx = mtpa[ 73].sw;
        StBuild.m_gym = mtpa[ 74].sw;
        Building.m_type = mtpa[ 75].sb;
        Building.m_my = mtpa[ 76].sw;
        Building.m_mx = mtpa[ 77].sw;
        Building.m_id = mtpa[ 78].sdw;
        Heisoku.m_ti = mtpa[ 79].sw;
        Heisoku.m_si0 = mtpa[ 80].sw;
        Heisoku.m_si1 = mtpa[ 81].sw;
        Antenna.m_t = mtpa[ 82].sb;
        Antenna.m_z = mtpa[ 83].sw;
        Antenna.m_y = mtpa[ 84].sdw;
        Antenna.m_x = mtpa[ 85].sdw;
        Signal.m_st = mtpa[ 86].sb;
        Road.m_sb = mtpa[ 87].sw;
        Road.m_my = mtpa[ 88].sw;
        Road.m_mx = mtpa[ 89].sw;
        Road.m_vy = mtpa[ 90].sb;
        Road.m_vx = mtpa[ 91].sb;
        Traveler.m_swDI = mtpa[ 92].sw;
        Traveler.m_sbDTI = mtpa[ 93].sb;
        Traveler.m_sbTRI = mtpa[ 94].sb;
        Traveler.m_sdwMS = mtpa[ 95].sdw;
        Traveler.m_swNP = mtpa[ 96].sw;
        Destination.m_swaP = mtpa[ 97].sw;
        Destination.m_swaT = mtpa[ 98].sw;
        Transfer.m_typ = mtpa[ 99].sb;
        Transfer.m_swaP = mtpa[ 100].sw;
        Transfer.m_swaR = mtpa[ 101].sw;
        Route.m_sw = mtpa[ 102].sw;
        Crossing.m_my = mtpa[ 103].sw;
        Crossing.m_mx = mtpa[ 104].sw;
        Crossing.m_aNI = mtpa[ 105].sw;
        Crossing.m_aNT = mtpa[ 106].sw;
        Car.m_swDI = mtpa[ 107].sw;
        Car.m_sbDTI = mtpa[ 108].sb;
        Car.m_sbTRI = mtpa[ 109].sb;
        Car.m_swNP = mtpa[ 110].sw;
        Car.m_fy = mtpa[ 111].sdw;
        Car.m_fx = mtpa[ 112].sdw;
        Car.m_ty = mtpa[ 113].sdw;
        Car.m_tx = mtpa[ 114].sdw;
        Car.m_SP = mtpa[ 115].sdw;
        Car.m_RP = mtpa[ 116].sqw;
    }

    public void takeTrain(int n)
    {
        int si;
        int [] ia = null;
        // Test runs carry no passengers and leave station counts alone.
        if(Train.isTestRun(n) != 0)
        {
            return;
        }
        ia = Traveler.takeTrain(n);
        // The station is the one of the train's current formation, found through Train.m_NF and
        // then Form.m_st. The three counts from Traveler.takeTrain are added to that station's
        // m_PTM, m_PDH and m_PDO.
        si = Form.m_st[Train.m_NF[n]];
        Station.m_PTM[si] = Station.m_PTM[si] + ia[0];
        Station.m_PDH[si] = Station.m_PDH[si] + ia[1];
        Station.m_PDO[si] = Station.m_PDO[si] + ia[2];
        // A take rate above 128 overwrites both counts with 128 minus the rate, which is negative.
        // A rate of 160 sets both to -32. Otherwise both are clamped to at least 0.
        if(Train.getTakeRate(n) > 128)
        {
            Station.m_PDO[si] = 128 - Train.getTakeRate(n);
            Station.m_PDH[si] = Station.m_PDO[si];
        }
        else
        {
            Station.m_PDH[si] = Station.m_PDH[si] > 0 ? Station.m_PDH[si] : 0;
            Station.m_PDO[si] = Station.m_PDO[si] > 0 ? Station.m_PDO[si] : 0;
        }
        setTakeTrainInf();
        // The cached passenger list is dropped after setTakeTrainInf runs.
        m_iaTrainPassenger = null;
    }

    public int writeDOS(DataOutputStream dos, J_String s)
    {
        sbyte [] sa = null;
        // Writes the raw bytes and then a 0 terminator. The return value is the byte length plus
        // 4: "abc" returns 7.
        sa = s.getBytes();
        writeDOS(dos, sa);
        dos.writeByte(0);
        return sa.Length + 4;
    }

    public void writeDOS(DataOutputStream dos, long [] dt)
    {
        for(int i = 0; i < dt.Length; i += 1)
        {
            dos.writeLong(dt[i]);
        }
    }

    public void writeDOS(DataOutputStream dos, int [] dt)
    {
        for(int i = 0; i < dt.Length; i += 1)
        {
            dos.writeInt(dt[i]);
        }
    }

    public int writeDOS(DataOutputStream dos, short [] dt, int idx)
    {
        int i, c;
        // A negative idx writes the whole array in one call and returns 0. From idx 0 or more, at
        // most 36*1024 = 36864 shorts are written. The index where it stopped is returned, or 0
        // once the end is reached. A 100000-element array takes three calls, returning 36864, then
        // 73728, then 0.
        if(idx < 0)
        {
            dos.write(dt, 0, dt.Length);
            return 0;
        }
        for(i = idx, c = 0; i < dt.Length; i += 1, c += 1)
        {
            if((c) == 36 * 1024)
            {
                return i;
            }
            dos.writeShort(dt[i]);
        }
        return 0;
    }

    public void writeDOS(DataOutputStream dos, sbyte [] dt)
    {
        dos.write(dt, 0, dt.Length);
    }

    public void writeDOSAry(DataOutputStream dos, long [] dt)
    {
        // The header is a byte count (elements times 8), the form readDISAry divides back down.
        dos.writeInt(dt.Length * 8);
        writeDOS(dos, dt);
    }

    public void writeDOSAry(DataOutputStream dos, int [] dt)
    {
        dos.writeInt(dt.Length * 4);
        writeDOS(dos, dt);
    }

    public int writeDOSAry(DataOutputStream dos, short [] dt, int idx)
    {
        // The byte-count header is written only for the first chunk or in whole-array mode, so
        // later chunks add raw data after it.
        if(idx <= 0)
        {
            dos.writeInt(dt.Length * 2);
        }
        return writeDOS(dos, dt, idx);
    }

    public void writeDOSAry(DataOutputStream dos, sbyte [] dt)
    {
        dos.writeInt(dt.Length);
        writeDOS(dos, dt);
    }

    public int [] searchFormIndex(int y, int x)
    {
        return (Form.searchIndex(y, x));
    }

    public int searchFormIndex(int [] myx)
    {
        int i;
        // myx holds (y, x) pairs. The first type-6 mesh with a non-negative index gives its
        // FoBuild's formation. -1 means no pair matched.
        for(i = 0; i < myx.Length; i += 2)
        {
            int tp = getMapTyp(myx[i], myx[i + 1]);
            int fo;
            if(tp != 6)
            {
                continue;
            }
            fo = getMapIdx(myx[i], myx[i + 1]);
            if(fo >= 0)
            {
                return(FoBuild.m_fo[fo]);
            }
        }
        return -1;
    }

    public int searchFormIndex()
    {
        // Converts the cursor's position in m_sdwa[13]/m_sdwa[14] into meshes with Sub.RtoM before
        // searching.
        return searchFormIndex(Sub.RtoM(m_sdwa[13], m_sdwa[14]));
    }

    public int searchStBuildIndex(int [] myx) {
        int i;
        // Returns the stored index of the first type-23 mesh in the pair list, whatever its value.
        // -1 means no pair has type 23.
        for (i = 0; i < myx.Length; i += 2)
        {
            int tp = getMapTyp(myx[i], myx[i + 1]);
            if (tp == 23)
            {
                return(getMapIdx(myx[i], myx[i + 1]));
            }
        }
        return -1;
    }

    public int searchStationIndex(int [] myx)
    {
        int i;
        // A station building takes priority. Only when no type-23 mesh gives a non-negative index
        // does the search fall back to formations.
        i = searchStBuildIndex(myx);
        if(i >= 0)
        {
            return(StBuild.m_st[i]);
        }
        i = searchFormIndex(myx);
        if(i >= 0)
        {
            return(Form.m_st[i]);
        }
        return -1;
    }

    public int searchStationIndex(int y, int x)
    {
        return searchStationIndex(Sub.RtoM(y, x));
    }

    public int searchStationIndex()
    {
        return searchStationIndex(m_sdwa[13], m_sdwa[14]);
    }

    public void addFund(long l)
    {
        // Spending and income are recorded in separate triplets: amounts below 0 add their size to
        // m_sdwa[6..8], other amounts add to m_sdwa[0..2]. Each result is narrowed to int. For
        // example, -1000 raises m_sdwa[6], m_sdwa[7] and m_sdwa[8] by 1000 and lowers m_la[1] by
        // 1000.
        if(l < 0)
        {
            m_sdwa[6] = (int)(m_sdwa[6] - l);
            m_sdwa[7] = (int)(m_sdwa[7] - l);
            m_sdwa[8] = (int)(m_sdwa[8] - l);
        }
        else
        {
            m_sdwa[0] = (int)(m_sdwa[0] + l);
            m_sdwa[1] = (int)(m_sdwa[1] + l);
            m_sdwa[2] = (int)(m_sdwa[2] + l);
        }
        setFund(m_la[1] + l);
    }

    public void setFund(long l)
    {
        // Stores the new fund, then hands over to the parameterless setFund.
        m_la[1] = l;
        setFund();
    }

    public int getEquityRatio()
    {
        long a;
        // A fund that is not negative counts as 100 percent. Otherwise the result is (assets +
        // fund) * 100 / assets. With assets 5000 and fund -2000 that gives 60. Zero assets give 0,
        // avoiding a division by zero.
        if(m_la[1] >= 0)
        {
            return 100;
        }
        a = getAssets();
        if(a == 0)
        {
            return 0;
        }
        return (int)((a + m_la[1]) * 100 / a);
    }

    public int getCapitalState()
    {
        int s;
        // The state is 3 minus the ratio's tens digit, floored at 0. A ratio of 25 gives 1 and 5
        // gives 3. Anything from 30 upward gives 0. Debt larger than assets overrides the result
        // with 4.
        s = 3 - getEquityRatio() / 10;
        if(s < 0)
        {
            s = 0;
        }
        if(getAssets() < -m_la[1])
        {
            s = 4;
        }
        return s;
    }

    public void setMapTyp(int y, int x, int t, int p)
    {
        int tp;
        // Coordinates outside the map are ignored. The grids are row-major, so cell (y, x) is at y
        // * m_swa[1] + x.
        if(y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1])
        {
            return;
        }
        tp = Map.m_aTyp[y * m_swa[1] + x];
        // Removes the old tile's share from the Block counters, the exact reverse of addBlockP.
        // Type 30 adds -7 here, and addBlockP adds +7 for it. Type 23 is -5/+5. Every type change
        // is therefore balanced when made through this method.
        if(tp >= 24 && tp <= 35)
        {
            Block.addHP(y / 8, x / 8, (24 - tp) - 1);
        }
        if(tp >= 36 && tp <= 47)
        {
            Block.addOP(y / 8, x / 8, (36 - tp) - 1);
        }
        if(tp == 23)
        {
            Block.addOP(y / 8, x / 8, -5);
        }
        Map.m_aTyp[y * m_swa[1] + x] = (sbyte)t;
        // The index grid is overwritten together with the type. The three-argument overload sets
        // it to 0.
        m_sdwaMapIdx[y * m_swa[1] + x] = p;
        addBlockP(y / 8, x / 8, t);
    }

    public void setMapTyp(int [] yx, int t)
    {
        int i;
        for(i = 0; i < yx.Length; i += 2)
        {
            setMapTyp(yx[i], yx[i + 1], t);
        }
    }

    public void setMapTyp(int y, int x, int t)
    {
        setMapTyp(y, x, t, 0);
    }

    public void addBlockP(int by, int bx, int t)
    {
        // The share grows with the tile type. Types 24..35 add 1..12 to HP, types 36..47 add 1..12
        // to OP, and type 23 adds 5 to OP.
        if(t >= 24 && t <= 35)
        {
            Block.addHP(by, bx, (t - 24) + 1);
        }
        if(t >= 36 && t <= 47)
        {
            Block.addOP(by, bx, (t - 36) + 1);
        }
        if(t == 23)
        {
            Block.addOP(by, bx, 5);
        }
    }

    public void setMapIdx(int [] yx, int p)
    {
        int i;
        for(i = 0; i < yx.Length; i += 2)
        {
            setMapIdx(yx[i], yx[i + 1], p);
        }
    }

    public void setMapIdx(int y, int x, int p)
    {
        if(y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1])
        {
            return;
        }
        m_sdwaMapIdx[y * m_swa[1] + x] = p;
    }

    public void addMapVal_myx(int my, int mx, int a)
    {
        // Reads the block value through the mesh-to-block mapping and writes back the sum. The
        // write is skipped when the sum is negative.
        setMapVal_myx(my, mx, getMapVal_myx(my, mx) + a);
    }

    public void addMapVal_byx(int by, int bx, int a)
    {
        setMapVal_byx(by, bx, getMapVal_byx(by, bx) + a);
    }

    public void setMapVal_myx(int my, int mx, int v)
    {
        setMapVal_byx(my / 8, mx / 8, v);
    }

    public void setMapVal_byx(int by, int bx, int v)
    {
        int i, j, tp;
        // Blocks outside Sub.m_iBY by Sub.m_iBX are ignored. A negative v changes nothing at all.
        if(by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX)
        {
            return;
        }
        if(v >= 0)
        {
            for(i = by * 8; i < by * 8 + 8; i += 1)
            {
                for(j = bx * 8; j < bx * 8 + 8; j += 1)
                {
                    tp = getMapTyp(i, j);
                    // Only meshes of type 2, 23 or 6 count. Each adds the difference between
                    // getLandValue(v) and getLandValue_byx to m_la[5]. Block.setLandValue runs
                    // only after the loop, so every counted mesh gets the same adjustment. With 10
                    // counted meshes the total moves by 10 times that difference.
                    switch(tp)
                    {
                        case 2:
                        case 23:
                            break;
                        default:
                            if(tp != 6)
                            {
                                continue;
                            }
                            break;
                    }
                    m_la[5] = m_la[5] - getLandValue_byx(by, bx);
                    m_la[5] = m_la[5] + getLandValue(v);
                }
            }
            Block.setLandValue(by * Sub.m_iBX + bx, v);
        }
    }

    public void setMapValBit_byx(int by, int bx, int v)
    {
        if(by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX)
        {
            return;
        }
        // Unlike setMapVal_byx, this ORs bits into the stored value and leaves m_la[5] unchanged.
        Block.orLandValue(by * Sub.m_iBX + bx, v);
    }

    public void setPrimitiveTrainClr(int c)
    {
        int [] a = null;
        // Writes c into entries 0 to 4 of the array returned by getColorArray.
        a = m_prTrain1.getColorArray();
        a[4] = c;
        a[3] = c;
        a[2] = c;
        a[1] = c;
        a[0] = c;
    }

    public void setRYXfromAYX()
    {
        m_sdwa[13] = getRYfromMY(m_swa[4]);
        m_sdwa[14] = getRXfromMX(m_swa[5]);
    }

    public void eraseRoad()
    {
        int i, y, x;
        // The tile becomes type 3 and the road record is erased before the neighbours are rebuilt.
        // That way createRoad_main sees the road gone on each of the four sides where isRoad still
        // reports a road.
        setMapTyp(m_swa[4], m_swa[5], 3);
        Road.erase(m_swa[4], m_swa[5]);
        addFund(-m_sqwCost);
        for(i = 0; i < 4; i += 1)
        {
            y = m_swa[4] + getVY4(i);
            x = m_swa[5] + getVX4(i);
            if(isRoad(y, x) != 0)
            {
                createRoad_main(y, x);
            }
        }
    }

    public void eraseSignal(int z, int y, int x)
    {
        Heisoku.eraseSignalAntennaHeisoku(z, y, x);
    }

    public void setSignal(int z, int y, int x)
    {
        // Charges 1000 only when Heisoku reports the signal as added.
        if(Heisoku.addSignalAntennaHeisoku(z, y, x, 3) != 0)
        {
            addFund(-1000);
        }
    }

    public void setTrainStateC(int ti, int fo)
    {
        J_String name = null;
        // Only acts for the selected train, and only when its formation has changed, so repeat
        // calls for the same formation do nothing.
        if(ti != m_iTrainIdx || m_iPutTrainStC == fo)
        {
            return;
        }
        m_bPutTrainStC = 1;
        m_iPutTrainStC = fo;
        name = Station.getName(Form.m_st[fo]);
        TUWnd.setStringFit(m_iWndTrainStateC, 0, name);
        // Right-aligns the label 2 pixels from the edge, counting half a font size per byte. The
        // height is fontSize*((m_sba[4]&3)*13+6)/6: with bits 1 and a font of 12, that is 12*19/6
        // = 38 pixels above the bottom.
        TUWnd.m_iaX[m_iWndTrainStateC] = getWidth() - 2 - getFontSize() * name.getBytes().Length / 2;
        TUWnd.m_iaY[m_iWndTrainStateC] = getHeight() - getFontSize() * ((m_sba[4] & 3) * 13 + 6) / 6;
    }

    public void renewCostForm(byte yard)
    {
        int i, j;
        int [] ra = null;
        int [] fa = null;
        // Rails at the cursor are looked up at the start height m_iFZ. Missing rails give a cost
        // of -1, which here signals that nothing is buildable.
        ra = Rail.getAll_RZYX(m_iFZ, m_sdwa[13], m_sdwa[14]);
        if(ra == null)
        {
            m_sqwCost = -1;
            return;
        }
        fa = Rail.getAll_RZYX(m_iFZ, m_iFY, m_iFX);
        for(i = 0; i < ra.Length; i += 1)
        {
            for(j = 0; j < fa.Length; j += 1)
            {
                // The first rail shared by the cursor and the start point is chosen. The height on
                // that rail replaces m_iFZ, and the end height goes to m_sdwa[12]. The cost is the
                // 3D length times 100, so a length of 35 gives 3500. For a yard the cost is the
                // length itself, 35.
                if(ra[i] == fa[j])
                {
                    m_iCmdPrm = ra[i];
                    m_iFZ = Rail.getZ(ra[i], m_iFY, m_iFX);
                    m_sdwa[12] = Rail.getZ(ra[i], m_sdwa[13], m_sdwa[14]);
                    m_sqwCost = TUJLib.getLength(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14]) * 100;
                    if(yard != 0)
                    {
                        m_sqwCost = m_sqwCost / 100;
                    }
                    return;
                }
            }
        }
        m_sqwCost = -1;
    }

    public void renewCostRForm()
    {
        int i, j;
        int [] ra = null;
        int [] fa = null;
        // A zero-length span is rejected with -1 before any lookup.
        if(m_sdwa[13] == m_iFY && m_sdwa[14] == m_iFX)
        {
            m_sqwCost = -1;
            return;
        }
        ra = FoBuild.getAll_RYX(m_sdwa[13], m_sdwa[14]);
        if(ra == null)
        {
            m_sqwCost = -1;
            return;
        }
        fa = FoBuild.getAll_RYX(m_iFY, m_iFX);
        for(i = 0; i < ra.Length; i += 1)
        {
            for(j = 0; j < fa.Length; j += 1)
            {
                if(ra[i] == fa[j])
                {
                    // Any formation building shared by both points gives a flat cost of 1000. The
                    // cursor-side height of that building is stored in m_iNZ.
                    m_iCmdPrm = ra[i];
                    m_sqwCost = 1000;
                    m_iNZ = FoBuild.getZ(ra[i], m_sdwa[13], m_sdwa[14]);
                    return;
                }
            }
        }
        m_sqwCost = -1;
    }

    public void startWndYesNo()
    {
        m_bYesNo = 1;
        // Opens with the first option selected, both in the window position and in m_iYesNoY.
        TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
        m_iYesNoY = 0;
        TUWnd.swapTextColor(m_iWndYesNo, 0);
    }

    public void to2DH()
    {
        // The 2D modes store the cursor mesh scaled by 100 in m_sdwa[15]/m_sdwa[16].
        m_sba[5] = 0;
        m_sdwa[15] = m_swa[4] * 100;
        m_sdwa[16] = m_swa[5] * 100;
    }

    public void to2D()
    {
        m_sba[5] = 1;
        m_sdwa[15] = m_swa[4] * 100;
        m_sdwa[16] = m_swa[5] * 100;
    }

    public unsafe void toTV()
    {
        m_sba[5] = 2;
        clearGroundID();
        Globals.wglMakeCurrent(m_gl.m_hDC, Globals.g_hRC);
    }

    public unsafe void toQV()
    {
        m_sba[5] = 3;
        clearGroundID();
        // The 100L literal makes the product long, so large maps do not overflow int. A cursor row
        // of 50 with a mesh size of 8 gives 50*100*8*10 = 400000, and the value is copied to both
        // pairs of m_la slots.
        m_la[13] = m_swa[4] * 100L * m_swMeshSize * 10L;
        m_la[11] = m_la[13];
        m_la[14] = m_swa[5] * 100L * m_swMeshSize * 10L;
        m_la[12] = m_la[14];
        Globals.wglMakeCurrent(m_gl.m_hDC, Globals.g_hRC);
    }

    public unsafe void to3D()
    {
        m_sba[5] = 4;
        Globals.wglMakeCurrent(m_gl.m_hDC, Globals.g_hRC);
    }

    public void startTrainView()
    {
        // The lock and view flags are set before the switch to 3D, followed by a view angle of
        // 30/0. The traveler view below does the same with 15/0.
        m_bTrainLock = 1;
        m_bTrainView = 1;
        m_sba[5] = (sbyte)(m_sba[5] | 8);
        to3D();
        m_iVV = 30;
        m_iVH = 0;
    }

    public void startTravelerView()
    {
        m_bTravelerLock = 1;
        m_bTravelerView = 1;
        m_sba[5] = (sbyte)(m_sba[5] | 8);
        to3D();
        m_iVV = 15;
        m_iVH = 0;
    }
}
