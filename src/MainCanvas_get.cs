/*
 * Helper methods for the main canvas, sharing state through the arrays m_sdwa, m_la, m_swa and
 * m_sba. They convert Y/X values between the mesh, RY/RX, SY/SX, PY and bitmap forms, using
 * m_swMeshSize, m_iBlockSize and the view centre held in m_sdwa[15]/m_sdwa[16]. They read map
 * type, land value and road data, and answering -1 for cells off the map is what lets callers stay
 * inside the map. extendRail walks from the rail start m_iFZ/m_iFY/m_iFX toward the arrow target
 * m_sdwa[12..14], then either previews the result with putRail or commits it through addRail,
 * which updates junctions, Heisoku and land. startGame_main1 resets the world and startGame_main2
 * then sizes the tables, optionally loads terrain, and advances time to the start point.
 */
using System;

internal partial class MainCanvas : Canvas {
    public int[] getBuildingList (int t) {
        var i = 0;
        int[] wl = null;
        var th = 0;
        var te = 0;
        // Types from 36 up fill th with t-35; lower types fill te with t-23, so t=25 gives te=2,
        // th=0 and t=37 gives th=2, te=0. The other value stays 0, and an entry matches only when
        // both its m_iMPHL and m_iMPOL values match.
        if (t >= 36) {
            th = t - 36 + 1;
        }
        else {
            te = t - 24 + 1;
        }
        wl = new int[1];
        // 配列初期化用の要素追加
        wl[0] = 0;
        for (i = 0; i < this.m_iMPCnt; ++i) {
            if (te == this.m_iMPHL[i] && th == this.m_iMPOL[i]) {
                // Vector と同じように可変個数で追加
                wl = TUJLib.arrayadd(wl, i + 65536);
            }
        }
        return wl;
    }
    public int diffVector(int a, int b) {
        // Difference of two 8-way directions taken the short way round. For example, a=1 and b=7
        // give ed=6, so the result is 8-6=2; ed=4 stays 4.
        var ed = Math.Abs(a - b);
        int diff = 0;

        if (ed < 4) {
            diff = ed;
        }
        else {
            diff = 8 - ed;
        }
        return diff;
    }
    public float distance(int p, int q) {
        var dy = Station.m_y[p] - Station.m_y[q];
        var dx = Station.m_x[p] - Station.m_x[q];
        return TUJLib.sqrt_f(dy * dy + dx * dx);
    }
    public int getScheduledSpeed(float l, long ms) {
        // Scales l by pow_2(m_sba[17]-1) and 360000, then divides by the elapsed ms. The length is
        // first widened to double so the product does not lose precision.
        return (int)((double)l * (double)(float)pow_2(this.m_sba[17] - 1) * 360000d / (float)ms);
    }
    public void drawArrow () {
        // Nothing is drawn when m_sba[5] is above 1.
        if (this.m_sba[5] > 1) { return; }

        var half = this.m_iBlockSize + 1 >> 1;
        var vyx = this.getArrowVYX();
        // The arrow vector comes back with length 100, so multiplying by half/50 rescales it to
        // about one block size.
        var vy = vyx[0] * half / 50;
        var vx = vyx[1] * half / 50;
        // PY grows downward, which is why the tip below subtracts vy while it adds vx.
        var py = this.getPYfromRY(this.m_sdwa[13]);
        var px = this.getSXfromRX(this.m_sdwa[14]);
        var sx = new int[3];
        var sy = new int[3];

        // The tip sits two scaled vectors ahead of the target point. The base centre is pulled
        // back a quarter vector, and the two base corners lie half a vector to either side along
        // the perpendicular (vy, vx swapped).
        sy[0] = py - vy * 2;
        sx[0] = px + vx * 2;
        py += vy / 4;
        px -= vx / 4;
        sx[1] = px + vy / 2;
        sy[1] = py + vx / 2;
        sx[2] = px - vy / 2;
        sy[2] = py - vx / 2;

        // 255<<16 puts 255 in the byte that getClrR reads, so the triangle is filled pure red.
        this.m_tug.setColor(255 << 16);
        this.m_tug.m_g.fillPolygon(sx, sy, 3);
    }
    public int eviction (int y, int x) {
        var t = this.getMapTyp(y, x);
        int n = 0;

        // Off-map cells (-1) and types 6, 2, 23 or any road type return int.MaxValue. Types 3 and
        // 4 return 0 and type 5 returns 2. Types up to 35 return t-22, so t=24 gives 2, and higher
        // types return t-34, so t=36 also gives 2.
        if (t == -1) {
            n = int.MaxValue;
        }
        else if (t == 6 || isRoad(t) != 0 || t == 23 || t == 2) {
            n = int.MaxValue;
        }
        else if (t == 4 || t == 3) {
            n = 0;
        }
        else if (t == 5) {
            n = 2;
        }
        else if (t <= 35) {
            n = t - 24 + 2;
        }
        else {
            n = t - 36 + 2;
        }

        return n;
    }
    public int getDiffAngle(int z, int y, int x, int pvectorY, int pvectorX) {
        int[] allRZYX = Rail.getAll_RZYX(z, y, x);
        int ret;

        // Returns -1 when no rail is found at the point and -2 when there is more than one. Only a
        // single rail yields an angle difference to the given vector.
        if (allRZYX == null) {
            ret = -1;
        }
        else if (allRZYX.Length == 1) {
            ret = Rail.diffAngleYX360(pvectorY, pvectorX, allRZYX[0]);
        }
        else {
            ret = -2;
        }
        return ret;
    }

    /**
     * 線路延長.四角をなめていくが、のびるだけのびて、で、
     * 伸ばす方向の方がだめになるか、伸ばす方向以外で２分岐以上で
     * ストップする。
     *
     * @param s int型 : 0:計算のみ 1:計算して敷く
     */
    public void extendRail(int s)
    {
        int z, y, x, angle, i, my, mx, vy, vx;
        var ax = 0; var ay = 0; int[] ends = null; int j = 0; int wz, wy, wx;
        int[] rails = null;
        int fromY, fromX;
        int distY, distX;
        int gcd, diff, k;
        int[] am = null;
        int param = 0;
        int toX, toY;
        int dz;
        byte sgType;

        // A command parameter of 32767 means no explicit slope was given, so the slope is taken
        // from the height of the target instead.
        param = this.m_iCmdPrm;
        this.m_sqwCost = 0;

        // 線路を引く元のブロックの座標だけ算出しておく
        fromY = this.m_iFY / 100;
        fromX = this.m_iFX / 100;
        // toY,toXが目的地のブロック
        toY = this.m_sdwa[13] / 100;
        toX = this.m_sdwa[14] / 100;
        distY = toY - fromY;
        distX = toX - fromX;

        // 1ブロックごとの進み方
        gcd = TUJLib.getGCD(distY, distX);
        vy = distY / gcd;
        vx = distX / gcd;
        angle = TUJLib.getAngleYX360(vy, vx);

        // 始点のレールと向きが合わなければ引かない.
        diff = getDiffAngle(this.m_iFZ, this.m_iFY, this.m_iFX, vy, vx);
        // A starting rail that meets the new heading at more than 27° and less than 153° blocks
        // the extension. Results of -1 or -2 from getDiffAngle pass, so no rail or several rails
        // at the start do not stop it.
        if ((27 < diff) && (diff < 153)) {
            return;
        }

        dz = 0;  // 1ブロックごとの高さの変化

        if (param != 32767) {
            // With an explicit slope, the height change per step is the parameter times the step
            // length in blocks.
            dz = (int)((double)(float)param * (double)FastMath.sqrt(vy * vy + vx * vx));
        }
        else {
            // Here the height gap to m_sdwa[12] is spread in proportion to step length over total
            // length. For example, a 50 rise over 500 real units with a 100-unit step gives dz =
            // 50*100/500 = 10 per step.
            distY = this.m_sdwa[13] - this.m_iFY;
            distX = this.m_sdwa[14] - this.m_iFX;
            dz = (int)((double)(float)(m_sdwa[12] - m_iFZ) *
                (double)TUJLib.sqrt_f(vy * 100 * vy * 100 + vx * 100 * vx * 100) /
                TUJLib.sqrt_f(distY * distY + distX * distX));
        }

        z = this.m_iFZ;
        y = this.m_iFY;
        x = this.m_iFX;
        this.m_sqwCost = 0;

        if (z + dz < 0) {
            return;
        }

        my = fromY + vy;
        mx = fromX + vx;
        // The first step must land inside the map, or nothing is laid.
        if ((my < 0) || (my >= Map.m_my) || (mx < 0) || (mx >= Map.m_mx)) {
            // マップ配列参照エラー防止
            return;
        }
        i = 0;
        ay = 0;
        ax = 0;
        while (true) {
            // Each pass tests the block corner fromY*100, fromX*100. ay/ax sum the steps so the
            // walk can be capped at 128 blocks per axis.
            y = fromY * 100;
            x = fromX * 100;
            ay += vy;
            ax += vx;

            ends = Rail.searchRailEnd(z, y, x);
            if (ends != null) {
                // On every stop, fromY/fromX step back by one step unless it is the first pass.
                // This leaves the end on the last point that was accepted.
                if (ends.Length > 2) {
                    // 目的位置に分岐が複数あるのでやめる
                    if (i > 0) {
                        fromY -= vy;
                        fromX -= vx;
                    }
                    break;
                }

                for (j = 0; j < ends.Length; ++j) {
                    // 向いている方向の確認
                    if (TUJLib.diffAngle90(angle, Rail.getAngleYX360(ends[j])) <= 30) { continue; }

                    // 向いているのと反対方向に分岐がつながっている
                    if (i != 0) {
                        fromY -= vy;
                        fromX -= vx;
                    }
                    break;
                }
                // Past the first pass, meeting any existing rail end stops the walk. If all ends
                // were aligned, the walk stops on that point and joins it; otherwise it has
                // already stepped back.
                if (i != 0) {
                    break;
                }
            }

            // 始点または目的地で既存のレールとつながるかチェック
            if (((i == 0) && (ends == null)) || ((fromY == toY) && (fromX == toX))) {
                // At the start (when no rail end is there) and at the target, the walk also stops
                // wherever Bunki.isSet returns 0 against the first rail found at the point.
                rails = Rail.getAll_RZYX(z, y, x);
                if ((rails != null) && (Bunki.isSet(z, y, x, angle, Rail.getVectorY(rails[0]), Rail.getVectorX(rails[0])) == 0)) {
                    if (i != 0) {
                        fromY -= vy;
                        fromX -= vx;
                    }
                    break;
                }
            }

            if (i != 0) {
                // 通る土地にタイプ23があればそこで止める
                am = getUseMeshRail_Buy(this.m_iFY, this.m_iFX, y, x);
                k = am.Length;
                while ((k > 0) && (getMapTyp(am[k - 2], am[k - 1]) != 23)) {
                    k -= 2;
                }
                if (k != 0) {
                    fromY -= vy;
                    fromX -= vx;
                    break;
                }

                // 目的地に着いた
                if ((fromY == toY) && (fromX == toX)) {
                    break;
                }
                // The walk stops once the summed steps reach 128 on either axis.
                if ((Math.Abs(ay) >= 128) || (Math.Abs(ax) >= 128)) {
                    break;
                }
                // The walk stops before a step would take the height below 0, or the next block
                // would leave the map.
                if (z + dz < 0) {
                    break;
                }
                my = fromY + vy;
                mx = fromX + vx;
                if ((my < 0) || (my >= Map.m_my) || (mx < 0) || (mx >= Map.m_mx)) {
                    break;
                }
            }

            // Height and position advance together, so z always matches the height at fromY/fromX.
            i++;
            z += dz;
            fromY += vy;
            fromX += vx;
        }

        // The reached height is written back as the target height, so later calls see where the
        // walk ended.
        this.m_sdwa[12] = z;
        y = fromY * 100;
        x = fromX * 100;
        wz = z - this.m_iFZ;
        wy = y - this.m_iFY;
        wx = x - this.m_iFX;
        // The cost is the 3D length of the segment priced by rail type.
        this.m_sqwCost += this.getRailCost(wz, wy, wx, this.m_iRailTyp);

        // 計算だけの時はそこで帰る。
        if (s == 0) {
            // In the preview (s=0), a segment with an explicit slope parameter is drawn with
            // sgType 1 and one taken from the target height with sgType 0.
            if (param != 32767) {
                sgType = 1;
            }
            else {
                sgType = 0;
            }

            // 0xffff00 sets the bytes read by getClrR and getClrG to 255 and the one read by
            // getClrB to 0.
            this.putRail(this.m_iFZ, this.m_iFY, this.m_iFX, z, y, x, 0xffff00, sgType);
            return;
        }

        this.addRail(this.m_iRailTyp, this.m_iFZ, this.m_iFY, this.m_iFX, z, y, x);

        // After laying, the end becomes the new start. The target moves by the same offset, so the
        // next call extends the same distance in the same direction again.
        this.m_iFZ = z;
        this.m_iFY = y;
        this.m_iFX = x;

        this.m_sdwa[12] = z + wz;
        this.m_sdwa[13] = y + wy;
        this.m_sdwa[14] = x + wx;

        // The view centre moves with the rail. The clamps that follow keep the target and the
        // centre between 100 and the map size times 100, applying the upper bound first and then
        // the lower.
        this.m_sdwa[15] += wy;
        this.m_sdwa[16] += wx;
        this.m_sdwa[13] = (((this.m_sdwa[13]) < ((Map.m_my * 100))) ? (this.m_sdwa[13]) : (Map.m_my * 100));
        this.m_sdwa[14] = (((this.m_sdwa[14]) < ((Map.m_mx * 100))) ? (this.m_sdwa[14]) : (Map.m_mx * 100));
        this.m_sdwa[13] = ((this.m_sdwa[13] > 100) ? this.m_sdwa[13] : 100);
        this.m_sdwa[14] = ((this.m_sdwa[14] > 100) ? this.m_sdwa[14] : 100);
        this.m_sdwa[15] = (((this.m_sdwa[15]) < ((Map.m_my * 100))) ? (this.m_sdwa[15]) : (Map.m_my * 100));
        this.m_sdwa[16] = (((this.m_sdwa[16]) < ((Map.m_mx * 100))) ? (this.m_sdwa[16]) : (Map.m_mx * 100));
        this.m_sdwa[15] = ((this.m_sdwa[15] > 100) ? this.m_sdwa[15] : 100);
        this.m_sdwa[16] = ((this.m_sdwa[16] > 100) ? this.m_sdwa[16] : 100);

        this.m_iPutRailFZ = this.m_iFZ;
        this.m_iPutRailFY = this.m_iFY;
        this.m_iPutRailFX = this.m_iFX;
        this.m_iPutRailTZ = this.m_sdwa[12];
        this.m_iPutRailTY = this.m_sdwa[13];
        this.m_iPutRailTX = this.m_sdwa[14];

        // The old scroll values are kept in m_lSCY/m_lSCX. m_la[11]/m_la[12] carry the view centre
        // times 1000, as in renewBlockSize, so a move of wy adds wy*1000.
        this.m_lSCY = this.m_la[11];
        this.m_lSCX = this.m_la[12];
        this.m_la[11] += wy * 100 * 10;
        this.m_la[12] += wx * 100 * 10;
    }
    public int getRailCost(int len, int typ) {
        // Integer cost: a length of 250 with a type cost of 40 gives 250*40/100 = 100.
        return (len * Rail.getCost(typ)) / 100;
    }
    public int getRailCost(int z, int y, int x, int typ) {
        // Takes the segment's straight-line length from the sum of squared offsets and prices it
        // by type.
        return this.getRailCost(TUJLib.sqrt_sqw(z * z + y * y + x * x), typ);
    }

    /**
     * レールの接続も含めて、ヘイソクへ送る。
     *
     * @param typ int : タイプ
     * @param fz int : 始点Z
     * @param fy int : 始点Y
     * @param fx int : 始点X
     * @param tz int : 終点Z
     * @param ty int : 終点Y
     * @param tx int : 終点X
     */
    public void addRail(int typ, int fz, int fy, int fx, int tz, int ty, int tx)
    {
        int va, gcd, vy, tYH, vx, tXH;
        vy = ty - fy;
        vx = tx - fx;
        // The direction is reduced by its GCD and scaled by 4, which gives a probe point just
        // along the rail from the start. The same offset, taken backward, gives a probe point from
        // the end.
        gcd = TUJLib.getGCD(vy, vx);
        vy = vy / gcd;
        vx = vx / gcd;
        tYH = vy * 4;
        tXH = vx * 4;
        va = TUJLib.getAngleYX360(ty - fy, tx - fx);

        // 接続
        if (Bunki.isSet(fz, fy, fx, va, fy + tYH, fx + tXH) != 0) {
            this.addPoint(fz, fy, fx, va, 1);
        }

        // The end point faces the opposite way, so 270 becomes 90 and 90 becomes 270.
        va = va + 180;
        va %= 360;

        // 終点側からの接続
        if (Bunki.isSet(tz, ty, tx, va, ty - tYH, tx - tXH) != 0) {
            this.addPoint(tz, ty, tx, va, 1);
        }

        // ヘイソクに突っ込んでくる。
        Heisoku.addRail(typ, fz, fy, fx, tz, ty, tx);
        // この延長されたレールによってSGの向きが変わるかもしれないので、再チェック。
        Heisoku.checkSignalAntennaHeisoku(fz, fy, fx);
        // Signal/antenna checks run at both ends before trains refresh their Heisoku data.
        Heisoku.checkSignalAntennaHeisoku(tz, ty, tx);
        Train.renewHeisoku();

        // レールを敷いた時は更地に.
        this.clearGroundID(this.buyTochi(this.getUseMeshRail_Buy(fy, fx, ty, tx)));
    }
    public int getCostConstructRail (int fz, int fy, int fx, int tz, int ty, int tx) {
        var len = TUJLib.getLength(fy, fx, ty, tx);

        // 上り坂のほうが費用が高くつくようにしてみた
        if (fz > 0 || tz > 0) {
            len = len * 2;
        }
        else {
            len = len / 2;
        }
        return len;
    }

    /**
     * メッシュ使用場所の土地を購入するのに必要な費用を返す.
     *
     * @param am int[] : メッシュ使用場所(y, x)を格納した配列
     * @return 購入費用
     */
    public long getCostBuyGround (int[] am) {
        var l = 0L; // 処理費用
        // am holds (y, x) pairs, so it is read two values at a time and is expected to have even
        // length.
        for (var i = 0; i < am.Length; i += 2) {
            l += this.getPrice(am[i], am[i + 1]);
        }
        return l;
    }

    /**
     * ２点間を結んで通るメッシュのうち、タイプ6以外の場所(y, x)の配列を返す。
     */
    public int[] getUseMeshRail_Buy (int fy, int fx, int ty, int tx)
    {
        var i = 0;

        // The path meshes come back as flat (y, x) pairs. Only pairs whose map type is not 6 are
        // copied, with order kept.
        var am = Sub.getUseMeshRail(fy, fx, ty, tx);
        var tary = new int[0];

        for (i = 0; i < am.Length; i += 2) {
            if (getMapTyp(am[i], am[i + 1]) != 6) {
                tary = TUJLib.arrayadd(tary, am[i]);
                tary = TUJLib.arrayadd(tary, am[i + 1]);
            }
        }
        return tary;
    }

    public int getAngle(int pa, int pb){
        int diff;
        var ap = this.getDirection(pa);
        var bp = this.getDirection(pb);
        // Folds two directions into 4 axes and takes the short way round. For example, axes 0 and
        // 3 give delta 3, so the result is 4-3=1; a delta of 2 stays 2.
        int vectorDelta = Math.Abs(ap - bp) ;

        if (vectorDelta < 2) {
            diff = vectorDelta ;
        }
        else {
            diff = 4 - vectorDelta;
        }
        return diff;
    }
    public int getClrR (int c) { return this.getByteFromInt(c, 2); }
    public int getClrG (int c) { return this.getByteFromInt(c, 1); }
    public int getClrB (int c) { return this.getByteFromInt(c, 0); }
    public int getByteFromInt(int v, int n) {
        int i;
        if (n == 0) {
            // n=0 reads bits 0-7 and n=1 reads bits 8-15. Any other n returns v>>16 without a
            // mask, so only values up to 0xFFFFFF give a 0-255 result there.
            i = v & 0xff;
        }
        else if (n == 1) {
            i = (v >> 8) & 0xff;
        }
        else {
            i = v >> 16;
        }
        return i;
    }

    /**
     * 1週間あたりのmsec
     *
     * @return int
     */
    public int getDiaRecordTime()
    {
        // 1週間分。
        return (int) (this.m_la[0] % (7L * Sub.MILLSECPERDAY));
    }

    public int getMfU (long a) {
        // Divides by the same factor that getUfM multiplies by, after adding its own offset.
        return (int)((a + 626065408L) / 18432000000L) ;
    }

    public int getRfU (long a) {
        // Adding half of 288000000 before dividing rounds a non-negative value to the nearest unit
        // of the factor used by getUfR.
        return (int) ((a + 144000000L) / 288000000L);
    }

    public long getUfM (int a) {
        // Multiplies out to a*18432000000 plus half of that factor.
        return (long) a * 1152 * 1000 * 1000 * 16 + 9216000000L;
    }

    public long getUfR (int a) {
        return (long) a * 1152 * 1000 * 250;
    }

    // SYをMYへ変えるだけだが、 SYとRYでは同じY座標だが、ブロック座標系と実座標系の違いでややこしいので、
    // 混乱防止のために別の名前にしておく。
    public int getMYfromSY (int y) { return this.getMYfromRY(this.getRYfromSY(y)) ; }
    public int getMYfromRY(int y) { return y / this.m_swMeshSize; }
    public int getRYfromSY(int y) {
        // The screen centre maps to the view centre m_sdwa[15]. For example, with height 400,
        // block size 20, mesh size 100 and centre 5000, SY 250 gives 50, then 250, then RY 5250.
        y -= this.getHeight() >> 1;
        y = y * this.m_swMeshSize / this.m_iBlockSize;
        y += this.m_sdwa[15];
        return y;
    }
    /// <summary>
    /// PY counts from the bottom edge, so it is flipped to SY before conversion.
    /// </summary>
    public int getRYfromPY(int y) { return this.getRYfromSY(this.getHeight() - y - 1); }
    public int getRYfromMY(int y) { return y * this.m_swMeshSize; }
    public int getRYfromMYC(int y) {
        y = this.getRYfromMY(y);
        y += this.m_swMeshSize >> 1; // 中心に見えるために半分にする
        return y;
    }
    public int getSYfromMY(int y) { return this.getSYfromRY(y * this.m_swMeshSize); }
    public int getPYfromMY(int y) { return this.getHeight() - this.getSYfromMY(y) - 1; }
    public int getPYfromMY_AY() { return this.getPYfromMY(this.m_swa[4]); }
    public int getSYfromRY(int y) {
        // Reverses getRYfromSY, though each term is truncated separately. RY 5250 in the example
        // above gives 1050-1000+200 = 250.
        y = y * this.m_iBlockSize / this.m_swMeshSize ;
        y -= this.m_sdwa[15] * this.m_iBlockSize / this.m_swMeshSize;
        y += this.getHeight() >> 1;
        return y;
    }
    public int getPYfromRY(int y) { return this.getHeight() - this.getSYfromRY(y) - 1; }

    public int getMXfromSX(int x) { return this.getMXfromRX(this.getRXfromSX(x)); }
    public int getMXfromRX(int x) { return x / this.m_swMeshSize; }
    public int getRXfromSX(int x) {
        x -= this.getWidth() >> 1;
        x = x * this.m_swMeshSize / this.m_iBlockSize;
        x += this.m_sdwa[16];
        return x;
    }
    public int getRXfromMX(int x) { return x * this.m_swMeshSize; }
    public int getRXfromMXC(int x) {
        x = this.getRXfromMX(x);
        x += this.m_swMeshSize >> 1; // 中心に見えるために半分にする
        return x;
    }
    public int getSXfromMX(int x) { return this.getSXfromRX(x * this.m_swMeshSize); }
    public int getSXfromMX_AX() { return this.getSXfromMX(this.m_swa[5]); }
    public int getSXfromRX(int x) {
        // Same mapping as getSXfromRX's Y counterpart getSYfromRY, using the width and m_sdwa[16],
        // without the pixel flip.
        x = x * this.m_iBlockSize / this.m_swMeshSize - this.m_sdwa[16] * this.m_iBlockSize / this.m_swMeshSize + (this.getWidth() >> 1);
        return x;
    }
    public int getBYfromPY(int y) {
        y = this.getRYfromPY(y);
        // RY is measured from the bottom of the map, so it is flipped against the full map height
        // in real units before being scaled to bitmap rows. The long cast keeps the product from
        // overflowing int.
        y = this.m_swMeshSize * this.m_swa[0] - y;
        y = (int)((long)this.m_iBMPHeight * y / (this.m_swMeshSize * this.m_swa[0]));
        return y;
    }
    public int getBXfromSX(int x) {
        x = this.getRXfromSX(x);
        // No flip is needed in X; RX is scaled straight from map width in real units to bitmap
        // columns.
        x = (int)((long)this.m_iBMPWidth * x / (this.m_swMeshSize * this.m_swa[1]));
        return x;
    }
    /// <summary>
    /// Converts on-screen sizes to bitmap pixels through block size and the map's row or column
    /// count.
    /// </summary>
    public int getBHfromSH(int h) { return this.m_iBMPHeight * h / this.m_iBlockSize / this.m_swa[0]; }
    public int getBWfromSW(int w) { return this.m_iBMPWidth * w / this.m_iBlockSize / this.m_swa[1]; }

    /**
     * ダイヤの表記の時間
     *
     * @return int
     */
    public int getDiaTime() { return (int) (this.m_la[0] / 1000 / 60 / 10 % 144); }

    public int getDirection(int p) {
        int i;
        // The masks pair bit k with bit k+4 (17, 34, 68 and 136), so opposite directions share an
        // axis. For example, bit 4 gives 0, and 0 with no bits also gives 0.
        if ((p & 17) != 0) {
            i = 0;
        }
        else if ((p & 34) != 0) {
            i = 1;
        }
        else if ((p & 68) != 0) {
            i = 2;
        }
        else if ((p & 136) != 0) {
            i = 3;
        }
        else {
            i = 0;
        }
        return i;
    }
    public DJFont getDJFont() {
        DJFont djf;
        // m_sba[16] picks the font size, but m_fontM is always used while m_iState is below 14,
        // which is before startGame_main2 sets it to 14.
        if (this.m_sba[16] == 0 || this.m_iState < 14) {
            djf = this.m_fontM;
        }
        else if (this.m_sba[16] == 1) {
            djf = this.m_fontS;
        }
        else {
            djf = this.m_fontT;
        }
        return djf;
    }
    public DJFont getDJFontBig() {
        DJFont djf;
        // Chooses by the same rule as getDJFont.
        if (this.m_sba[16] == 0 || this.m_iState < 14) {
            djf = this.m_fontM;
        }
        else if (this.m_sba[16] == 1) {
            djf = this.m_fontS;
        }
        else {
            djf = this.m_fontT;
        }
        return djf;
    }
    public DJFont getDJFontSmall() {
        DJFont djf;
        // The small font has no state check: it is m_fontS when m_sba[16] is 0 and m_fontT
        // otherwise.
        if (this.m_sba[16] == 0) {
            djf = this.m_fontS;
        }
        else {
            djf = this.m_fontT;
        }
        return djf;
    }
    public int getFontSize() { return this.getDJFont().getHeight(); }
    public int getFontSizeBig() { return this.getDJFontBig().getHeight(); }
    public void setFontSmall() { this.m_tug.setFont(this.getDJFontSmall()); }
    public void setFontStandard() { this.m_tug.setFont(this.getDJFont()); }

    /**
     * ms->h
     *
     * @return int
     */
    public int getHour(int ams) { return (int) ((this.m_la[0] + ams) / 1000 / 60 / 60); }
    public int getHour() { return this.getHour(0); }

    /// <summary>
    /// Land value for raw map value v: pow_2_16 of v/2, divided by 4.
    /// </summary>
    public long getLandValue(int v) { return (pow_2_16(v / 2) / 4); }
    public long getLandValue_myx(int my, int mx) {
        return this.getLandValue(this.getMapVal_byx(my / 8, mx / 8));
    }
    public long getLandValue_byx(int by, int bx) {
        return this.getLandValue(this.getMapVal_byx(by, bx));
    }
    /// <summary>
    /// Number of text columns for the canvas width at half the font height per column.
    /// </summary>
    public int getTextWidth() { return (this.getWidth() << 1) / this.getFontSize(); }

    /**
     * 立っているビットの位置を0-7に直す。
     *
     * @return int
     * @param d bit値
     */
    public int getVector(int d)
    {
        int vector;

        // Returns the position of the lowest set bit among bits 0-7, so 6 gives 1. A value with
        // none of those bits set gives -1.
        if ((d & 1) != 0) {
            vector = 0;
        }
        else if ((d & 2) != 0) {
            vector = 1;
        }
        else if ((d & 4) != 0) {
            vector = 2;
        }
        else if ((d & 8) != 0) {
            vector = 3;
        }
        else if ((d & 16) != 0) {
            vector = 4;
        }
        else if ((d & 32) != 0) {
            vector = 5;
        }
        else if ((d & 64) != 0) {
            vector = 6;
        }
        else if ((d & 128) != 0) {
            vector = 7;
        }
        else {
            vector = -1;
        }

        return (vector);
    }

    /**
     * 8方向のベクトルの差分(0-4)
     *
     * @return int
     */
    public int getVectorDiff(int v, int w) {
        int j;

        // Wraps around 8 directions, so 1 and 7 give 2 and the result never exceeds 4.
        j = Math.Abs(v - w);

        if (j > 4) {
            j = 8 - j;
        }
        return j;
    }
    public int getVectorDiffFromD(int a, int b) { return this.getVectorDiff(this.getVector(a), this.getVector(b)); }

    // マップチップの値
    public int getMapVal_myx(int my, int mx) { return this.getMapVal_byx(my / 8, mx / 8); }
    public int getMapVal_byx(int by, int bx)
    {
        int i;
        // Blocks are stored row-major with Sub.m_iBX columns, and any position off the block grid
        // returns -1.
        if (by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX) {
            i = -1;
        }
        else {
            i = Block.getLandValue(by * Sub.m_iBX + bx);
        }
        return i;
    }

    public float getNeiMapValAvg_myx(int my, int mx) { return this.getNeiMapValAvg_byx(my / 8, mx / 8); }
    public float getNeiMapValAvg_byx(int by, int bx) {
        // Averages only the four side neighbours that exist, so a corner block averages 2 values.
        // On a 1×1 grid n stays 0 and the float division yields NaN.
        var sum = 0;
        var n = 0;
        var l = this.getMapVal_byx(by - 1, bx);
        if (l >= 0) {
            sum += l;
            n++;
        }
        l = this.getMapVal_byx(by, bx - 1);
        if (l >= 0) {
            sum += l;
            n++;
        }
        l = this.getMapVal_byx(by, bx + 1);
        if (l >= 0) {
            sum += l;
            n++;
        }
        l = this.getMapVal_byx(by + 1, bx);
        if (l >= 0) {
            sum += l;
            n++;
        }
        return (float) ((double)(float)sum / (double)(float)n);
    }

    /**
     * 土地の最大値
     *
     */
    public int getNeiMapValMax_byx(int by, int bx) {
        // Starting at 0 drops off-grid neighbours (-1) and leaves the block's own value out.
        var max = 0;
        var l = this.getMapVal_byx(by - 1, bx);
        if (l > max) { max = l; }
        l = this.getMapVal_byx(by, bx - 1);
        if (l > max) { max = l; }
        l = this.getMapVal_byx(by, bx + 1);
        if (l > max) { max = l; }
        l = this.getMapVal_byx(by + 1, bx);
        if (l > max) { max = l; }
        return max;
    }
    public int getNeiMapValMax_myx(int my, int mx) { return this.getNeiMapValMax_byx(my / 8, mx / 8) ; }
    public int getMapTyp(int y, int x) {
        int i;
        // Cells are row-major with m_swa[1] columns and m_swa[0] rows; outside the grid the result
        // is -1.
        if (y < 0 || y >= this.m_swa[0] || x < 0 || x >= this.m_swa[1]) {
            i = -1;
        }
        else {
            i = Map.m_aTyp[y * this.m_swa[1] + x];
        }
        return i;
    }

    public int getMapIdx(int y, int x) {
        int i;
        if (y < 0 || y >= this.m_swa[0] || x < 0 || x >= this.m_swa[1]) {
            i = -1;
        }
        else {
            i = this.m_sdwaMapIdx[y * this.m_swa[1] + x];
        }
        return i;
    }
    public int getRoadNeighbor(int y, int x) {
        // Counts road cells among the four side neighbours, from 0 to 4. Off-map neighbours have
        // type -1 and are passed to isRoad like any other type.
        var num = 0;
        if (this.isRoad(this.getMapTyp(y - 1, x)) != 0) {
            num += 1;
        }
        if (this.isRoad(this.getMapTyp(y + 1, x)) != 0) {
            num += 1;
        }
        if (this.isRoad(this.getMapTyp(y, x - 1)) != 0) {
            num += 1;
        }
        if (this.isRoad(this.getMapTyp(y, x + 1)) != 0) {
            num += 1;
        }
        return num;
    }
    public int[] getArrowVYX() {
        return TUJLib.getVector_Len(this.m_iArrowY, this.m_iArrowX, 100);
    }
    public void startGame_main1() {
        // Every table is emptied before the map is created, so nothing from an earlier game
        // remains.
        Heisoku.resize(0);
        Rail.resize(0);
        Train.resize(0);
        Train_rs.resize(0);
        Antenna.resize(0);
        Signal.resize(0);
        FoBuild.resize(0);
        Form.resize(0);
        Station.resize(0);
        StBuild.resize(0);
        Road.resize(0);
        Traveler.resize(0);
        Car.resize(0);
        Destination.resize(0);
        Transfer.resize(0);
        Route.resize(0);

        int i, j;
        for (i = 0; i < Bunki.size(); i++) {
            Bunki.m_y[i] = -1;
        }
        for (j = 0; j < Station.size(); j++) {
            Station.m_y[j] = -1;
        }

        // Builds a colour table from white, 16777215. i%3, (i/3)%3 and i/9 each subtract their own
        // step, so i=4 gives 16777215-2236928-2228258.
        for (i = 0; i < 47; i++) {
            int w = (i % 3);
            var h = ((i / 3) % 3);
            var d = i / 9;
            this.BuyTrainClr[i] = 16777215 - w * 2236928 - h * 2228258 - d * 8738;
        }

        this.m_la[3] = 0L;
        this.m_la[4] = 0L;
        this.m_la[5] = 0L;
        this.m_la[6] = 0L;
        this.m_la[9] = 0L;

        // m_la[0] holds the clock in ms. When m_sba[6] is above 0 it starts earlier, and
        // startGame_main2 then runs the simulation forward to the normal start time.
        this.m_la[0] = 7808400000L;
        if (this.m_sba[6] > 0) {
            this.m_la[0] = this.m_la[0] - 2764800000L;
        }

        this.createMap(Sub.m_iBY, Sub.m_iBX);

        this.m_sba[3] = 8;

        this.m_la[6] = 0 ;
        this.m_swa[2] = 12;
        this.m_swa[3] = 315;

        // The view centre starts on mesh (m_swa[4], m_swa[5]). The m_la copies hold it times 1000,
        // and slots 11/12 start equal to slots 13/14.
        this.m_sdwa[15] = this.m_swMeshSize * this.m_swa[4];
        this.m_sdwa[16] = this.m_swMeshSize * this.m_swa[5];
        this.m_la[13] = this.m_sdwa[15] * 1000;
        this.m_la[11] = this.m_la[13];
        this.m_la[14] = this.m_sdwa[16] * 1000;
        this.m_la[12] = this.m_la[14];
        this.setFund(1000000L);
        this.m_sdwa[17] = 0;
        this.m_la[2] = 0;
    }
    public unsafe void startGame_main2() {
        // All four movers share one time scale, which halves each time m_sba[17] goes up by one.
        Route.m_timesc = 32000 / pow_2(this.m_sba[17] - 1);
        Traveler.m_timesc = Route.m_timesc;
        Car.m_timesc = Traveler.m_timesc;
        Train.m_timesc = Car.m_timesc;
        // Table limits depend on map height: 7000 when it is 256, 32768 otherwise. Tables already
        // larger than the limit are shrunk.
        if (Map.m_my == 256) {
            Route.m_max = 7000;
            Traveler.m_max = Route.m_max;
            Transfer.m_max = Traveler.m_max;
            Destination.m_max = Transfer.m_max;
        }
        else {
            Traveler.m_max = 32768;
            Route.m_max = Traveler.m_max;
            Transfer.m_max = Route.m_max;
            Destination.m_max = Transfer.m_max;
        }

        if (Destination.m_swaP.Length > Destination.m_max) {
            Destination.resize(Destination.m_max);
        }
        if (Transfer.m_swaP.Length > Transfer.m_max) {
            Transfer.resize(Transfer.m_max);
        }
        if (Route.m_sw.Length > Route.m_max) {
            Route.resize(Route.m_max);
        }

        Crossing.setRoadCrossingAll();
        this.renewBlockSize(0);
        this.putDT();
        this.putBalanceName();

        // Generation below runs only when an XML path is set.
        if (this.m_sXML.length() != 0) {
            // 建物
            var j = ( this.m_swa[0] *  this.m_swa[1]) / 200 ;
            while (--j >= 0) {
                this.constructBuilding(
                    this.RND_get(this.m_swa[0]),
                    this.RND_get(this.m_swa[1]),                    /* ビルの場所 */
                    this.RND_get(2) + 24 + this.RND_get(2) * 12 /* ビルの種類 */
                );
            }

            // One building per 5000 cells, of type 24 to 47, which gives 13 on a 256×256 map.
            var k = (this.m_swa[0] *
                                this.m_swa[1]) / 5000;
            while (--k >= 0) {
                this.constructBuilding(this.RND_get(this.m_swa[0]), this.RND_get(this.m_swa[1]), this.RND_get(24) + 24);
            }

            // 地形の読み込み
            this.loadTopogr(this.m_sXML._toCP(), 0);

            if (this.m_sDXF.length() != 0) {
                this.loadRail(this.m_sDXF._toCP());
            }

            if (this.m_sCSV.length() != 0) {
                this.loadStation(this.m_sCSV._toCP());
            }

            this.m_b3DView = 1;
            this.m_swa[2] = 10;

            this.m_bCursorR = 0;
            this.m_sba[9] = 0;

            this.m_bPutDateTime = 0;
            this.to3D();
        }

        if (7808400000L - this.m_la[0] > 0) {
            long h;
            // When the clock started early, frames are run in steps of at most one day until it
            // reaches the start time. m_iIdx gets the whole days still left, minus 32, before each
            // step.
            while ((h = 7808400000L - this.m_la[0]) > 0) {
                this.m_iIdx = (int) (h / 24 / 60 / 60 / 1000) - 32;
                long w = h < Sub.MILLSECPERDAY ? h : Sub.MILLSECPERDAY;
                this.nextFrame((int)w, 1);
            }
            // The fund is then reset: 400000 minus 300000 per m_sba[6], so 100000 when m_sba[6] is
            // 1.
            this.setFund(400000L - this.m_sba[6] * 300000);
            this.m_iAccountWait = 0;
            this.m_bAccount = 0;
            this.m_bCStatus = 0;
        }
        // State 14 is reached only after setup, which is when getDJFont begins to honour
        // m_sba[16].
        this.m_iState = 14;
        this.wm_size();
        this.m_iNextCount = 0;

        this.m_dwLastRefresh = Module1.timeGetTime();
        this.m_bRepaint = 0;
        this.repaint();
    }

    /**
     * ブロックサイズを変更
     *
     * @param a int 拡大率の増減
     * @return ブロックサイズが変わらなかった場合は0
     */
    public byte renewBlockSize(int a) {
        byte ret;

        // Returns 0 without changes when the map has no rows or the canvas has no size yet.
        if (0 == this.m_swa[0] /* Y lst */) {
            ret = 0;
        }
        else if (this.getWidth() == 0 || this.getHeight() == 0) {
            ret = 0;
        }
        else {
            // Math.min(getWidth(), getHeight()) の代わり
            var iwh = ((this.getHeight()) < (this.getWidth())) ? (this.getHeight()) : (this.getWidth());
            this.m_iDiaSizeY = iwh / 80;

            var iww = ((this.getHeight()) < (this.getWidth())) ? (this.getHeight()) : (this.getWidth());
            this.m_iDiaSizeX = iww / 80;

            var iod = this.m_iBlockSize;
            // Zoom is changed by a, then clamped: values below 1 reset to 2 and values above 115
            // cap at 115.
            this.m_swa[2] = (short)(this.m_swa[2] + a);

            if (this.m_swa[2] < 1) {
                this.m_swa[2] = 2;
            }
            if (this.m_swa[2] > 115) {
                this.m_swa[2] = 115;
            }

            var iwh2 = ((this.getHeight()) < (this.getWidth())) ? (this.getHeight()) : (this.getWidth());
            // ブロックサイズの下限
            var minSize = (1 > iwh2 / this.m_swa[0]) ? 1 : (iwh2 / this.m_swa[0]);
            // The arrow's screen position is read before the resize. The view centre is then
            // shifted by how far that position moved, converted back to real units, so the arrow
            // stays put on screen.
            var sy = this.getSYfromRY(this.m_sdwa[13]);
            var sx = this.getSXfromRX(this.m_sdwa[14]);
            // Block size is min(width, height)*8/zoom/10, but never below the size that fits all
            // rows, or 1. For example, 800 at zoom 12 gives 53.
            var size = iwh2 * 8 / this.m_swa[2] / 10;
            this.m_iBlockSize = (size > minSize) ? size : minSize;

            // 矢印の画面上の位置が変わらないように表示位置をずらす
            this.m_sdwa[15] = this.m_sdwa[15] + (this.getSYfromRY(this.m_sdwa[13]) - sy) * this.m_swMeshSize / this.m_iBlockSize;
            this.m_sdwa[16] = this.m_sdwa[16] + (this.getSXfromRX(this.m_sdwa[14]) - sx) * this.m_swMeshSize / this.m_iBlockSize;
            this.m_la[11] = this.m_sdwa[15] * 1000;
            this.m_la[12] = this.m_sdwa[16] * 1000;
            this.clearGroundID();

            // Reports 0 (no change) only when the block size is the same, it is not pinned at the
            // minimum while zooming in, and zoom is below the cap.
            if (iod == this.m_iBlockSize && (this.m_iBlockSize != minSize || a <= 0) && this.m_swa[2] != 115) {
                ret = 0 ;
            }
            else {
                ret = 1 ;
            }
        }
        return ret;
    }
    public void renewDiaPos() { this.m_iDiaPos = this.getDiaTime(); }

    public void renewDestination(byte force) {
        if (force == 0) {
            var m = Sub.m_iBY * Sub.m_iBX;
            // Unforced calls usually return at once: they go on only when RND_get(2686321/m)
            // returns 0 or less, and m is the number of blocks.
            if (this.RND_get(2686321 / m) > 0) { return; }
        }

        // Forced calls retry until a destination is removed; unforced calls try once.
        while (this.renewDestination_main() == 0) {
            if (force == 0) {
                break;
            }
        }
    }

    public byte renewDestination_main() {
        byte flag;
        int m;

        var n = Sub.m_iBY * Sub.m_iBX;

        m = this.RND_get(n);

        this.checkMapVal(m);

        // Picks a random block and one of two destination slots in it. The destination is removed
        // only if it exists and no traveler or car uses it; 1 reports removal.
        var di = Block.getDestination(m, this.RND_get(2));

        if (di < 0) {
            flag = 0;
        }
        else if (Traveler.isUseDestination(di) != 0 || Car.isUseDestination(di) != 0) {
            // 使用中
            flag = 0;
        }
        else {
            Destination.del(di);
            Block.eraseDestination(di);
            flag = 1;
        }
        return flag;
    }
    /// <summary>
    /// The building's mesh coordinates are divided by 8 to give its block, as a row-major index
    /// with Sub.m_iBX columns.
    /// </summary>
    public int toBl_Bu(int bu) { return Building.m_my[bu] / 8 * Sub.m_iBX + Building.m_mx[bu] / 8; }
}
