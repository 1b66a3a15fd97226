// 3D 表示: TV (m_sba[5] 2)、QV (3)、3D (4) と列車・歩行者・車の視点、運転。
// paint が毎フレーム場面を組んで描画器 (m_gl) に渡す。模型の頂点は (x 東, y 北, z 上) の実座標 (メッシュ 100)。
// Primitive は一度だけ作って欄に持ち、置き方 (始点と向き) だけをフレームごとに渡す
partial class MainCanvas : Canvas
{
    // 地図の種類 t のほかの模型: 駅舎 23、家 25, 27..35、事業所 36, 39..47 (24, 26, 37, 38 と道路は createPrimitive(t, p, no))。
    // 箱を並べる。面の並びは readBuildingColor の色の並び
    public Primitive createPrimitive(int t, int p)
    {
        // Types not handled below leave ia null, and the method returns null.
        int[] ia = null;
        if (t == 25)
        {
            // 2 軒ずつ 2 列、屋根の色が交互
            ia = addBox(ia, -45, -45, 0, -5, -5, 25);
            ia = addBox(ia, 5, -45, 0, 45, -5, 30);
            ia = addBox(ia, -45, 5, 0, -5, 45, 25);
            ia = addBox(ia, 5, 5, 0, 45, 45, 30);
        }
        else if (t == 36)
        {
            // 本館と低い別館
            ia = addBox(ia, -45, -10, 0, 45, 45, 40);
            ia = addBox(ia, -30, -45, 0, 30, -10, 15);
        }
        else if (t >= 27 && t <= 35)
        {
            // Height grows with the type, from 80 for type 27 to 240 for type 35.
            ia = addBox(ia, -40, -40, 0, 40, 40, (t - 23) * 20);
        }
        else if (t >= 39 && t <= 47)
        {
            // Height grows with the type, from 120 for type 39 to 360 for type 47.
            ia = addBox(ia, -45, -45, 0, 45, 45, (t - 35) * 30);
        }
        if (ia == null)
        {
            return null;
        }
        return createPrimitive(ia, p);
    }

    // 箱 (南・東・北・西の壁と天井の 5 面、外向き) を面の列 ia に足す
    public int[] addBox(int[] ia, int x0, int y0, int z0, int x1, int y1, int z1)
    {
        // Each face is the count 4 followed by four x, y, z corners, so 13 ints per face and 65
        // per box. No bottom face is added.
        return TUJLib.arrayadd(ia, new int[] {
            4, x0, y0, z0, x1, y0, z0, x1, y0, z1, x0, y0, z1,
            4, x1, y0, z0, x1, y1, z0, x1, y1, z1, x1, y0, z1,
            4, x1, y1, z0, x0, y1, z0, x0, y1, z1, x1, y1, z1,
            4, x0, y1, z0, x0, y0, z0, x0, y0, z1, x0, y1, z1,
            4, x0, y0, z1, x1, y0, z1, x1, y1, z1, x0, y1, z1 });
    }

    // 色 (面ごと) と光 (法線) のある Primitive を一色で
    public Primitive createPrimitive(int[] ia, int type, int c)
    {
        Primitive pr = createPrimitive(ia, type);
        int[] a = pr.getColorArray();
        // Every entry of the color array gets c, which gives one color for the whole primitive.
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = c;
        }
        return pr;
    }

    // 地図の種類 t の模型: 照らさない面 N と照らす面 P (m_sba[21] が 0 なら全部 N)
    public Model createModel(int t)
    {
        Model m = new Model();
        m.m_prTN = createPrimitive(t, 3, 0);
        m.m_prQN = createPrimitive(t, 4, 0);
        if (m_sba[21] != 0)
        {
            m.m_prTP = createPrimitive(t, 3, 512);
            m.m_prQP = createPrimitive(t, 4, 512);
        }
        return m;
    }

    // 3D の模型を作る (最初の 3D のフレームで一度)
    public void create3D()
    {
        int t;
        // The array is indexed directly by map type, so only entries 24..47 are filled.
        m_modelBuilding = new Model[48];
        for (t = 24; t < 48; t++)
        {
            m_modelBuilding[t] = createModel(t);
            m_modelBuilding[t].setColor(readBuildingColor(t));
            m_modelBuilding[t].useColor(0);
        }
        // The four road models come from map types 12, 19, 14 and 22, the straight, L, T and cross
        // shapes that putRoad3D rotates.
        m_moRoadH = createModel(12);
        m_moRoadL = createModel(19);
        m_moRoadT = createModel(14);
        m_moRoadC = createModel(22);
        m_moRoadH.useColor(0, 0x707070);
        m_moRoadL.useColor(0, 0x707070);
        m_moRoadT.useColor(0, 0x707070);
        m_moRoadC.useColor(0, 0x707070);
        m_prStBuild = createPrimitive(addBox(null, -45, -45, 0, 45, 45, 30), 4, 0xd06030);
        // 線路: 100 の長さで作り、始点から終点へ伸ばして置く。道床 (上と両脇の 3 面) は setRailColor の色
        m_prRail2 = createPrimitive(new int[] {
            4, 0, -12, 0, 100, -12, 0, 100, -12, 4, 0, -12, 4,
            4, 100, 12, 0, 0, 12, 0, 0, 12, 4, 100, 12, 4,
            4, 0, -12, 4, 100, -12, 4, 100, 12, 4, 0, 12, 4 }, 4, 0xffffff);
        m_prRail1 = createPrimitive(new int[] {
            4, 0, -7, 5, 100, -7, 5, 100, -5, 5, 0, -5, 5,
            4, 0, 5, 5, 100, 5, 5, 100, 7, 5, 0, 7, 5 }, 4, 0x404040);
        // 橋脚: 地面から線路の高さまで伸ばす柱
        m_prPier = createPrimitive(new int[] {
            4, 0, -6, -6, 100, -6, -6, 100, 6, -6, 0, 6, -6,
            4, 0, 6, -6, 100, 6, -6, 100, 6, 6, 0, 6, 6,
            4, 0, 6, 6, 100, 6, 6, 100, -6, 6, 0, -6, 6,
            4, 0, -6, 6, 100, -6, 6, 100, -6, -6, 0, -6, -6 }, 4, 0x999999);
        // 車両: 端から端へ伸ばす箱 (5 面は setPrimitiveTrainClr の色) と窓の帯
        m_prTrain1 = createPrimitive(addBox(null, 2, -15, 6, 98, 15, 40), 4, 0xffffff);
        m_prTrain2 = createPrimitive(addBox(null, 6, -16, 24, 94, 16, 32), 4, 0x333333);
        m_prPeople = createPrimitive(addBox(null, -3, -3, 0, 3, 3, 17), 4, 0x3333ff);
        m_prCar = createPrimitive(addBox(null, -15, -8, 0, 15, 8, 14), 4, 0xff9900);
        m_prCursorRW = createPrimitive(addBox(null, -2, -2, 0, 2, 2, 60), 4, 0xffffff);
        m_prCursorRA = createPrimitive(addBox(null, -2, -2, 0, 2, 2, 60), 4, 0xff0000);
        // Four strips 5 wide along the edges of a 100 by 100 mesh, at height 2.
        m_prCursorMW = createPrimitive(new int[] {
            4, -50, -50, 2, 50, -50, 2, 50, -45, 2, -50, -45, 2,
            4, 45, -50, 2, 50, -50, 2, 50, 50, 2, 45, 50, 2,
            4, -50, 45, 2, 50, 45, 2, 50, 50, 2, -50, 50, 2,
            4, -50, -50, 2, -45, -50, 2, -45, 50, 2, -50, 50, 2 }, 4, 0xffff00);
        // One square at height 1, just above the ground.
        m_prSelectRegion = createPrimitive(new int[] { 4, -50, -50, 1, 50, -50, 1, 50, 50, 1, -50, 50, 1 }, 4, 0x666666);
        // 2401 cache slots for ground blocks, checked against m_iaGroundID before reuse.
        m_praGroundN = new Primitive[2401];
        m_praGroundP = new Primitive[2401];
        clearGroundID();
    }

    // 地面のブロック (by, bx) を置き場 i に作る。メッシュごとの四角形を 2D の地図と同じ地の色で。
    // 平らな面は N、傾いた面は P (光を当てる)
    public void createGround(int by, int bx, int i)
    {
        int my, mx, t, x, y, n, p, k;
        int[] ia = null;
        int[] li = null;
        int[] ca = null;
        int[] a = null;
        // The loops stop at the map size m_swa[0], m_swa[1], so edge blocks may hold fewer than 64
        // meshes.
        for (my = by * 8; my < by * 8 + 8 && my < m_swa[0]; my++)
        {
            for (mx = bx * 8; mx < bx * 8 + 8 && mx < m_swa[1]; mx++)
            {
                // Coordinates are local to the block corner; putMap3D places the block at by*800,
                // bx*800.
                y = (my - by * 8) * 100;
                x = (mx - bx * 8) * 100;
                // The four corners take their heights from the grid points around the mesh.
                a = new int[] { 4, x, y, Map.getZ(my, mx), x + 100, y, Map.getZ(my, mx + 1),
                    x + 100, y + 100, Map.getZ(my + 1, mx + 1), x, y + 100, Map.getZ(my + 1, mx) };
                ia = TUJLib.arrayadd(ia, a);
                // li is 0 for a flat mesh, where all four heights are equal, and -1 for a sloped
                // one; this decides which primitive gets the face.
                li = TUJLib.arrayadd(li, a[3] == a[6] && a[3] == a[9] && a[3] == a[12] ? 0 : -1);
                t = getMapTyp(my, mx);
                // Ground colors: types 0..6 use their own color (negative types use 0), roads use
                // 3, the station uses 2, and everything else uses 4.
                if (t <= 6) { ca = TUJLib.arrayadd(ca, m_iaMapClr[t < 0 ? 0 : t]); }
                else if (isRoad(t) != 0) { ca = TUJLib.arrayadd(ca, m_iaMapClr[3]); }
                else if (t == 23) { ca = TUJLib.arrayadd(ca, m_iaMapClr[2]); }
                else { ca = TUJLib.arrayadd(ca, m_iaMapClr[4]); }
            }
        }
        m_praGroundN[i] = createPrimitive_Po(ia, 4, li, 0);
        m_praGroundP[i] = null;
        if (m_sba[21] != 0)
        {
            m_praGroundP[i] = createPrimitive_Po(ia, 4, li, 512);
        }
        n = 0;
        p = 0;
        // n and p advance separately, so each primitive's color array receives its own faces'
        // colors in list order.
        for (k = 0; k < li.Length; k++)
        {
            if (m_sba[21] == 0 || li[k] >= 0) { m_praGroundN[i].getColorArray()[n++] = ca[k]; }
            else { m_praGroundP[i].getColorArray()[p++] = ca[k]; }
        }
        // The same formula is used in putMap3D, so the cache test there matches the blocks built
        // here.
        m_iaGroundID[i] = by * (Map.m_my / 8) + bx;
    }

    // Primitive pr を (y, x, z) に、x 軸を a 度 (x 軸から y 軸へ) 回して置く
    public void putPrimitive3D(Primitive pr, int y, int x, int z, int a)
    {
        // The second point, 100 away in direction a, sets the orientation, e.g. a 90 gives (y +
        // 100, x).
        m_gl.render(pr, y, x, z, y + (int)(FastMath.sin(a) * 100), x + (int)(FastMath.cos(a) * 100), z);
    }

    public void putModel3D(Model m, int y, int x, int z, int a)
    {
        putPrimitive3D(m.m_prTN, y, x, z, a);
        putPrimitive3D(m.m_prTP, y, x, z, a);
        putPrimitive3D(m.m_prQN, y, x, z, a);
        putPrimitive3D(m.m_prQP, y, x, z, a);
    }

    // 道路 t (7..22: +1 東 +2 北 +4 西 +8 南) を、直線 H (12)、曲がり L (19)、T 字 T (14)、十字 C (22) を
    // 90 度ずつ回して合わせて置く。行き止まりと孤立は直線
    public void putRoad3D(int t, int y, int x, int z)
    {
        // n is the 4-bit connection mask.
        int n = t - 7;
        int k, a, b;
        Model[] ma = { m_moRoadH, m_moRoadL, m_moRoadT, m_moRoadC };
        int[] ba = { 5, 12, 7, 15 };
        // An isolated road, mask 0, is drawn as the east-west straight, 5.
        if (n == 0) { n = 5; }
        // A dead end gets the opposite bit added, e.g. 1 becomes 5, and 8 becomes 8 | 2 = 10.
        if (n == 1 || n == 2 || n == 4 || n == 8) { n = n | ((n << 2) | (n >> 2)) & 15; }
        // The base masks are 5, 12, 7 and 15. Each step rotates the mask left by 1 bit within 4
        // bits, one 90-degree turn, e.g. 12 becomes 9. So n 10 matches the straight at a = 1,
        // drawn turned 90 degrees.
        for (k = 0; k < 4; k++)
        {
            b = ba[k];
            for (a = 0; a < 4; a++)
            {
                if (b == n)
                {
                    putModel3D(ma[k], y, x, z, a * 90);
                    return;
                }
                b = ((b << 1) | (b >> 3)) & 15;
            }
        }
    }

    // 線路 F-T を色 c の道床とレールで。地面より高い所は 100 ごとに橋脚
    public void putRail3D(int fz, int fy, int fx, int tz, int ty, int tx, int c)
    {
        int k, y, x, z, gz;
        // n is the number of 100-long steps; piers stand at k = 0..n, evenly spaced and including
        // both ends. E.g. length 350 gives n 3 and four positions; length under 100 gives one pier
        // at F.
        int n = TUJLib.getLength(fy, fx, ty, tx) / 100;
        setRailColor(c);
        m_gl.render(m_prRail2, fy, fx, fz, ty, tx, tz);
        m_gl.render(m_prRail1, fy, fx, fz, ty, tx, tz);
        for (k = 0; k <= n; k++)
        {
            y = n == 0 ? fy : fy + (ty - fy) * k / n;
            x = n == 0 ? fx : fx + (tx - fx) * k / n;
            z = n == 0 ? fz : fz + (tz - fz) * k / n;
            gz = (int)Map.getZ_RYX(y, x);
            // A pier is drawn only where the rail is above the ground at that point.
            if (z > gz)
            {
                m_gl.render(m_prPier, y, x, gz, y, x, z);
            }
        }
    }

    // 場面を組んで描画器に渡す (paint から、m_sba[5] >= 2)。視点を決め、その周り m_swa[2] + 16 メッシュの
    // 地面 (ブロックごとに m_iaGroundID で覚えておく)、道路、建物、選んだ範囲、線路と橋脚、列車、歩行者、車、カーソル
    public void putMap3D()
    {
        int i, j, t, a, my, mx, by, bx, c, z, r, ey, ex, ez, ay, ax, az;
        int[] p = null;
        int[] q = null;
        // The models are built lazily, on the first 3D frame.
        if (m_modelBuilding == null)
        {
            create3D();
        }
        // 列車・歩行者・車の視点はそれを追う
        if (m_bTrainView != 0 && m_iTrainIdx >= 0 && Train.isArrange(m_iTrainIdx) != 0)
        {
            setCursorTrain();
        }
        if (m_bTravelerView != 0 && Traveler.isValid(m_iIdx) != 0)
        {
            setCursorTraveler();
        }
        if (m_bCarView != 0 && Car.isValid(m_iIdx) != 0)
        {
            setCursorCar();
        }
        // The look-at point is stored scaled by 1000 and is divided back to real coordinates.
        ay = (int)(m_la[11] / 1000);
        ax = (int)(m_la[12] / 1000);
        az = (int)(m_lMCZ / 1000);
        if (m_sba[5] == 2)
        {
            // TV: 2D の画面の中心を真上から
            ay = m_sdwa[15];
            ax = m_sdwa[16];
            az = 0;
            ey = ay;
            ex = ax;
            // The TV eye sits m_swa[2]*100 straight above the screen centre.
            ez = m_swa[2] * 100;
        }
        else if (m_bTrainView != 0 || m_bTravelerView != 0 || m_bCarView != 0)
        {
            // 乗り物の高さ m_iVV から進む向き (+ m_iVH 度) を見る。歩行者は画面の向き
            a = m_swa[3] + 180;
            if (m_bTrainView != 0 && m_iTrainIdx >= 0 && Train.isArrange(m_iTrainIdx) != 0)
            {
                a = Train.getAngleYX360(m_iTrainIdx, 0);
            }
            if (m_bCarView != 0 && Car.isValid(m_iIdx) != 0)
            {
                a = TUJLib.getAngleYX360(Car.getVY(m_iIdx), Car.getVX(m_iIdx));
            }
            a = a + m_iVH;
            ey = ay;
            ex = ax;
            ez = az + m_iVV;
            // The look-at point is 100 ahead at eye height, so the view stays level.
            ay = ey + (int)(FastMath.sin(a) * 100);
            ax = ex + (int)(FastMath.cos(a) * 100);
            az = ez;
        }
        else
        {
            // QV, 3D: 注視点から向き m_swa[3] の後ろ、30 度上。距離は m_swa[2] に比例
            ey = ay + (int)(get3DPosY() * m_swa[2] / 100);
            ex = ax + (int)(get3DPosX() * m_swa[2] / 100);
            // The eye height grows with m_swa[2], e.g. 50 puts it 4000 above the look-at point.
            ez = az + 8000 * m_swa[2] / 100;
        }
        m_gl.begin(m_sba[5], ey, ex, ez, ay, ax, az);
        r = m_swa[2] + 16;
        my = ay / 100;
        mx = ax / 100;
        // The blocks of 8 meshes covering the square of radius r; blocks outside the map are
        // skipped below.
        for (by = (my - r) / 8; by <= (my + r) / 8; by++)
        {
            for (bx = (mx - r) / 8; bx <= (mx + r) / 8; bx++)
            {
                if (by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX) { continue; }
                c = by * (Map.m_my / 8) + bx;
                // Blocks whose ids share a slot modulo 2401 evict each other, and a block is
                // rebuilt whenever the stored id differs.
                i = c % 2401;
                if (m_iaGroundID[i] != c)
                {
                    createGround(by, bx, i);
                }
                // The second point lies 100 along x, which gives angle 0 at the model's own scale.
                m_gl.render(m_praGroundN[i], by * 800, bx * 800, 0, by * 800, bx * 800 + 100, 0);
                m_gl.render(m_praGroundP[i], by * 800, bx * 800, 0, by * 800, bx * 800 + 100, 0);
            }
        }
        for (i = my - r; i <= my + r; i++)
        {
            for (j = mx - r; j <= mx + r; j++)
            {
                if (i < 0 || i >= m_swa[0] || j < 0 || j >= m_swa[1]) { continue; }
                t = getMapTyp(i, j);
                z = Map.getAZ(i, j);
                // Roads are drawn 1 above the ground so they are not hidden in it.
                if (isRoad(t) != 0) { putRoad3D(t, i * 100 + 50, j * 100 + 50, z + 1); }
                if (t == 23) { putPrimitive3D(m_prStBuild, i * 100 + 50, j * 100 + 50, z, 0); }
                if (t >= 24 && t < 48) { putModel3D(m_modelBuilding[t], i * 100 + 50, j * 100 + 50, z, 0); }
                // The selection shows only while a start point is set and tool m_iFT is 100 or
                // 101; the region array is row-major with width m_swa[1].
                if (m_iFY != -1 && (m_iFT == 100 || m_iFT == 101) && m_sbaSelectRegion[i * m_swa[1] + j] != 0)
                {
                    putPrimitive3D(m_prSelectRegion, i * 100 + 50, j * 100 + 50, z, 0);
                }
            }
        }
        // 線路 (色は 2D と同じ決め方) と敷く線路の見本
        for (i = 0; i < Rail.size(); i++)
        {
            if (Rail.isValid(i) == 0) { continue; }
            c = 0xffffff;
            // The color starts white, is replaced by getRailColor when m_sba[14] is set, and then
            // by the occupying train's color when m_sba[12] is set, with the later choice winning.
            if (m_sba[14] != 0) { c = getRailColor(i); }
            if (m_sba[12] != 0 && Heisoku.m_ti[Rail.m_iHS[i]] >= 0) { c = Train.m_Clr[Heisoku.m_ti[Rail.m_iHS[i]]]; }
            putRail3D(Rail.m_iFZ[i], Rail.m_iFY[i], Rail.m_iFX[i], Rail.m_iTZ[i], Rail.m_iTY[i], Rail.m_iTX[i], c);
        }
        if (m_bPutRail3D != 0)
        {
            // The preview flag is cleared each frame, so the preview is drawn only once per
            // request.
            m_bPutRail3D = 0;
            putRail3D(m_iPutRailFY, m_iPutRailFX, m_iPutRailTY, m_iPutRailTX, m_iPutRailCol);
        }
        // 列車: 車両 j は端 2j から 2j+1 まで
        for (t = 0; t < Train.size(); t++)
        {
            if (Train.isArrange(t) == 0) { continue; }
            setPrimitiveTrainClr(Train.m_Clr[t]);
            for (j = 0; j < Train.m_rc[t]; j++)
            {
                p = Train.getRYX(t, j * 2);
                q = Train.getRYX(t, j * 2 + 1);
                m_gl.render(m_prTrain1, p[0], p[1], Train.getRZ(t, j * 2), q[0], q[1], Train.getRZ(t, j * 2 + 1));
                m_gl.render(m_prTrain2, p[0], p[1], Train.getRZ(t, j * 2), q[0], q[1], Train.getRZ(t, j * 2 + 1));
            }
        }
        for (i = 0; i < Traveler.size(); i++)
        {
            if (Traveler.isValid(i) == 0) { continue; }
            p = Traveler.getRYX(i);
            // Travelers with no position, or outside the drawn square, are skipped.
            if (p == null || abs(p[0] / 100 - my) > r || abs(p[1] / 100 - mx) > r) { continue; }
            putPrimitive3D(m_prPeople, p[0], p[1], (int)Map.getZ_RYX(p[0], p[1]), 0);
        }
        for (i = 0; i < Car.size(); i++)
        {
            if (Car.isValid(i) == 0) { continue; }
            p = Car.getRYX(i);
            if (abs(p[0] / 100 - my) > r || abs(p[1] / 100 - mx) > r) { continue; }
            putPrimitive3D(m_prCar, p[0], p[1], (int)Map.getZ_RYX(p[0], p[1]), TUJLib.getAngleYX360(Car.getVY(i), Car.getVX(i)));
        }
        // カーソル: 点 (白) と線路の始点 (赤)、メッシュ (黄)
        if (m_bCursorR != 0)
        {
            putPrimitive3D(m_prCursorRW, m_sdwa[13], m_sdwa[14], m_sdwa[12], 0);
            if (m_iFY != -1)
            {
                putPrimitive3D(m_prCursorRA, m_iFY, m_iFX, m_iFZ, 0);
            }
        }
        if (m_bCursorM != 0)
        {
            putPrimitive3D(m_prCursorMW, m_swa[4] * 100 + 50, m_swa[5] * 100 + 50, Map.getAZ(m_swa[4], m_swa[5]), 0);
        }
    }

    // 運転 (m_bDrive): 見ている列車 m_iTrainIdx は運転手の速度 m_iDriveSpeed (km/h の 1000 倍) を最高速として走る
    // (advanceTrain_nextCount)。ここでは (nextFrame から、ms はゲームの時間) m_iDriveSpeed を上下キーの
    // m_iDriveMaxSpeed (列車の最高速まで) へ列車の加速度で近づける。ブレーキ (選択キー) とハンドルで落とすのは checkFunctionKey
    public void drive(int ms)
    {
        int t = m_iTrainIdx;
        int a;
        if (m_bDrive == 0 || t < 0 || Train.isArrange(t) == 0)
        {
            return;
        }
        // The target is capped at the train's top speed, km times 100.
        if (m_iDriveMaxSpeed > Train.getMaxSP_km(t) * 100)
        {
            m_iDriveMaxSpeed = Train.getMaxSP_km(t) * 100;
        }
        // The long cast keeps acceleration times ms times 100 from overflowing, e.g. acceleration
        // 3, ms 100 and m_timesc 10 give 3000 per frame.
        a = (int)((long)Train.getAcceleration(t) * ms * 100 / Train.m_timesc);
        if (m_iDriveSpeed < m_iDriveMaxSpeed)
        {
            // While key 4 is held, speeding up stops, but the slowing branch below still runs.
            if (m_sbaKey[4] > 0)
            {
                return;     // ブレーキの間は加速しない
            }
            // Speed steps toward the target and is clamped to it, so it never overshoots in either
            // direction.
            m_iDriveSpeed = m_iDriveSpeed + a < m_iDriveMaxSpeed ? m_iDriveSpeed + a : m_iDriveMaxSpeed;
        }
        else
        {
            m_iDriveSpeed = m_iDriveSpeed - a > m_iDriveMaxSpeed ? m_iDriveSpeed - a : m_iDriveMaxSpeed;
        }
    }
}
