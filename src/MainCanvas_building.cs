/*
 * Builds 3D primitives for several building types from inline polygon tables, derives per-type
 * colour palettes, and runs one growth step of the town map. A polygon table is turned into a
 * Primitive in two passes over it. The first pass counts the polygons that match the requested
 * shape and lit or unlit set, and the second copies their vertices. When m_sba[21] is nonzero,
 * faces are split into lit and unlit sets, and only the unlit set gets fixed-point normals.
 * develop scatters residential buildings (types 24–35) and office buildings (types 36–47) around
 * each station according to its demand, adjusts map values, and extends or drops roads. The
 * ground-ID helpers clear entries in the 2401-slot m_iaGroundID table.
 */
using System;

partial class MainCanvas:Canvas
{
    /// <summary>
    /// Types 12, 19, 14 and 22 share one flat 100×100 square; types 24, 26, 37 and 38 have
    /// multi-polygon models. p selects triangles (3) or quads, and no selects the lit (0) or unlit
    /// (512) set. Any other type either yields null or goes to the two-argument overload.
    /// </summary>
    public Primitive createPrimitive(int t, int p, int no)
    {
        int[] ia = null;
        int[] light = null;

        Primitive ret;
        if(t == 12)
        {
            // Each polygon is written as a vertex count followed by that many x,y,z triples, and
            // light has one entry per polygon in the same order. Here the data is 4 plus four
            // corners, giving 13 ints and one light entry.
            ia = new int[]{4, -50,-50,0, 50,-50,0, 50,50,0, -50,50,0};
            light = new int[]{-1};
            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 19)
        {
            ia = new int[]{4, -50,-50,0, 50,-50,0, 50,50,0, -50,50,0};
            light = new int[]{-1};
            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 14)
        {
            ia = new int[]{4, -50,-50,0, 50,-50,0, 50,50,0, -50,50,0};
            light = new int[]{-1};
            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 22)
        {
            ia = new int[]{4, -50,-50,0, 50,-50,0, 50,50,0, -50,50,0};
            light = new int[]{-1};
            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 24)
        {
            // Holds 16 polygons in groups of four quads and four triangles, matching the 16 light
            // entries. With p = 3 only the eight triangles are kept.
            ia = new int[]{4,25,-8,19,-25,-8,19,-25,-8,0,25,-8,0,		4,25,-8,0,25,26,0,25,26,19,25,-8,19,		4,-25,26,0,-25,26,19,25,26,19,25,26,0,			4,-25,26,0,-25,-8,0,-25,-8,19,-25,26,19,
						    3,0,10, 36,32,33,17,-32,33,17,3,-32,-15,17, 0,10, 36,-32,33,17,3,32,-15,17, 0,10, 36,-32,-15,17,3,32,-15,17,32,33,17, 0,10, 36,
					    4,19,-5,41,-19,-5,41,-19,-5,25,19,-5,25,		4,19,23,25,19,23,41,19,-5,41,19,-5,25,
					    4,-19,23,25,-19,23,41,19,23,41,19,23,25,		4,-19,-5,25,-19,-5,41,-19,23,41,-19,23,25,
					    3,0,10, 54,25,29,40,-25,29,40,3,-25,-11,40, 0,10, 54,-25,29,40,3,25,-11,40, 0,10, 54,-25,-11,40,3,25,29,40,0,10, 54,25,-11,40};
            light = new int[]{-1,-1,-1,-1, -1,-1,-1,-1, -1,-1,-1,-1, -1,-1,-1,-1};

            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 26)
        {
            ia = new int[]{4,48,-35,60, -48,-35,60, -48,-35,0, 48,-35,0,		4,-48,-35,60, -48,40,60, -48,40,0, -48,-35,0,		4,-48,40,60, 48,40,60, 48,40,0, -48,40,0,		4,48,40,60, 48,-35,60, 48,-35,0, 48,40,0,		4,-48,40,60, -48,-35,60, 48,-35,60, 48,40,60,
						    4,47,-34,59, -47,-34,59, -47,-34,0, 47,-34,0,		4,-47,-34,59, -47,39,59, -47,39,0, -47,-34,0,		4,-47,39,59, 47,39,59, 47,39,0, -47,39,0,			4,47,39,59, 47,-34,59, 47,-34,0, 47,39,0};
            // The five outer faces (x ±48) get -1, and the four faces of the box one unit inside
            // (x ±47) get 0, so the two sets come from separate calls.
            light = new int[]{-1,-1,-1,-1,-1, 0,0,0,0};

            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 37)
        {
            ia = new int[]{4,38,-10,28, -48,-10,28, -48,-10,0, 38,-10,0,		4,38,-10,28, 38,-10,0, 38,48,0, 38,48,28,
						    4,-48,-10,0, -48,-10,28, -48,48,28, -48,48,0,		4,-48,48,0, -48,48,28, 38,48,28, 38,48,0,		4,38,48,28, -48,48,28, -48,-10,28, 38,-10,28,
						    4,39,-11,29, -39,-11,29, -39,-11,23, 39,-11,23,		4,39,39,23, 39,39,29, 39,-11,29, 39,-11,23,
						    4,37,-9,27, -47,-9,27, -47,-9,0, 37,-9,0,			4,-47,-9,27, -47,47,27, -47,47,0, -47,-9,0,
						    4,-47,47,27, 37,47,27, 37,47,0, -47,47,0,			4,37,47,27, 37,-9,27, 37,-9,0, 37,47,0};
            // The first five of the 11 polygons are marked -1, and the remaining six are marked 0.
            light = new int[]{-1,-1,-1,-1,-1, 0,0,0,0,0,0};

            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(t == 38)
        {
            ia = new int[]{4,48,-45,60, -48,-45,60, -48,-45,0, 48,-45,0,		4,-48,-45,60, -48,47,60, -48,47,0, -48,-45,0,		4,-48,47,60, 48,47,60, 48,47,0, -48,47,0,		4,48,47,60, 48,-45,60, 48,-45,0, 48,47,0,		4,-48,47,60, -48,-45,60, 48,-45,60, 48,47,60,
						    4,47,-44,59, -47,-44,59, -47,-44,0, 47,-44,0,		4,-47,-44,59, -47,46,59, -47,46,0, -47,-44,0,		4,-47,46,59, 47,46,59, 47,46,0, -47,46,0,			4,47,46,59, 47,-44,59, 47,-44,0, 47,46,0};
            light = new int[]{-1,-1,-1,-1,-1, 0,0,0,0};

            ret = createPrimitive_Po(ia,p,light,no);
        }
        else if(no == 0 && m_sba[21] != 0)
        {
            // With lighting on, a lit-set request for a type with no table here produces no
            // primitive.
            ret = null;
        }
        else
        {
            ret = createPrimitive(t, p);
        }
        return ret;
    }

    /// <summary>
    /// Returns null when no polygon qualifies. This includes the case where lighting is on and nor
    /// is neither 0 nor 512, because the counting pass then counts nothing.
    /// </summary>
    public Primitive createPrimitive_Po(int[] ia, int type, int[] light, int nor)
    {
        int num = 0;
        //type=4は四角形，3は三角形
        int type2;
        
        int c2,c3,c4;
        Primitive pr;
        int[] va=null;

        if(type == 3)
        {
            // Any type other than 3 selects quads, but the Primitive constructor still receives
            // the original type value.
            type2 = 3;
        }
        else
        {
            type2 = 4;
        }

        if(m_sba[21] == 0)
        {
            // With lighting off, every polygon of the chosen shape goes into one set, and nor 0
            // means no normals are built.
            nor = 0;
        }
        //noが0のときは照らされた面を生成
        //noが512の時は照らされてない面を生成

        //まず必要な四角形または三角形の数を算出する
        c2 = 0;
        c4 = 0;
        // c2 marks the start of the current polygon (its count), and c4 is the polygon's ordinal,
        // used to index light.
        while(c2 < ia.Length)
        {
            if(ia[c2] == type2)
            {
                if(m_sba[21] == 0)
                {
                    num++;
                }
                else if((nor == 0 && light[c4] >= 0))
                {
                    num++;
                }
                else if(nor == 512 && light[c4] < 0)
                {
                    num++;
                }
            }
            // Skips the count and its 3*count coordinates. For example, a quad starting at 0 puts
            // the next polygon at 13.
            c2 = c2 + 3 * ia[c2] + 1;
            c4 = c4 + 1;
        }

        if(num == 0)
        {
            return null;
        }

        pr = new Primitive(type,nor | 12304,num);

        va = pr.getVertexArray();
        c2 = 0;
        c3 = 0;
        c4 = 0;
        // This pass applies the same selection as the counting pass, so the c3-th kept polygon
        // lands at va offset c3*type2*3 and num slots are filled exactly.
        while(c2 < ia.Length)
        {
            if(ia[c2] != type2)
            {
                c2 += 3 * ia[c2] + 1;
                c4 = c4 + 1;
                continue;
            }

            if(m_sba[21] != 0)
            {
                if(nor == 0)
                {
                    if(light[c4] < 0)
                    {
                        c2 = c2 + 3 * ia[c2] + 1;
                        c4 = c4 + 1;
                        continue;
                    }
                }
                else if(nor == 512)
                {
                    if(light[c4] >= 0)
                    {
                        c2 = c2 + 3 * ia[c2] + 1;
                        c4 = c4 + 1;
                        continue;
                    }
                }
            }
            //必要な場合のみここに来てる

            num = c3 * type2 * 3;
            while(num < (c3+1) * type2 * 3)
            {
                c2 = c2 + 1;
                va[num] = ia[c2];
                num = num + 1;
            }
            c3 = c3 + 1;
            c2 = c2 + 1;
            c4 = c4 + 1;
        }
        // Normals are filled only for the 512 (unlit) set.
        if(nor == 0)
        {
            return pr;
        }
		createNormalArray(pr);
        return pr;
    }

    /// <summary>
    /// Returns pairs of colour and -1. Types 25 and 36 have fixed 20-entry tables, and the other
    /// types shade a five-colour base palette by their distance from 24 or 36.
    /// </summary>
    public int[] readBuildingColor(int t)
    {
        int[] ia,ia_1;

        int c1,c2;

        if(t == 25)
        {
            return new int[]{
				14540219,-1,14540219,-1,14540219,-1,6693393,-1,8930355,-1,
				14540260,-1,14540260,-1,14540260,-1,2236979,-1,4473941,-1,
				
				14540219,-1,14540219,-1,14540219,-1,6693393,-1,8930355,-1,
				14540260,-1,14540260,-1,14540260,-1,2236979,-1,4473941,-1
            };
        }
        if(t == 36)
        {
            return new int[]{
                    13421772,-1,13421772,-1,13421772,-1,10066329,-1,3355545,-1,	
                    12298905,-1,12298905,-1,16777215,-1,16777215,-1,6706500,-1
            };
        }

        // Covers types below 36 except 25, with t - 24 as the step. Type 24 keeps the base
        // palette, while type 30 subtracts 6*264204 = 1585224 from the first four colours. Index 8
        // is never shifted because the loop stops at c1 < 8.
        if(t < 36)
        {
            t = t - 24;
            ia = new int[]{
                    16772829,-1,13421772,-1,16772829,-1,13421772,-1,11184810,-1};
            c1 = 0;
            while(c1 < 8)
            {
                ia[c1] = ia[c1] - t*264204;
                c1=c1+2;
            }
            return ia;
        }

        // For types above 36, each of the five colours is lowered by (t - 36)*526344; type 37
        // lowers each by 526344 once. The -1 entries are left untouched.
        t = t - 36;
        ia_1 = new int[]{
                12303291,-1,11184810,-1,12303291,-1,11184810,-1,13421772,-1};
        c2 = 0;
        while(c2 < 10)
        {
            ia_1[c2] = ia_1[c2] - t*526344;
            c2=c2+2;
        }
        return ia_1;
    }

/*
	==================
	Primitiveに対応する法線ベクトルを求める
	==================
*/

    public Vector3D createNormalArray(int[] ia, int idx)
    {
        // Both edges start at the first vertex and run to the second and third, so a quad's fourth
        // vertex has no effect on its normal.
        Vector3D vec1 = new Vector3D(ia[idx+3]-ia[idx],ia[idx+4]-ia[idx+1],ia[idx+5]-ia[idx+2]);
        Vector3D vec2 = new Vector3D(ia[idx+6]-ia[idx],ia[idx+7]-ia[idx+1],ia[idx+8]-ia[idx+2]);

        vec1.cross(vec2);
        return vec1;
    }

    /// <summary>
    /// Polygons are read at a stride of drct ints. Each normal is scaled by 4096 into fixed point,
    /// truncated toward zero, and then normalized in place within na.
    /// </summary>
    public void createNormalArray(Primitive pr)
    {
        int c1;
        int[] na = null;
        Vector3D vec = null;

        if(m_sba[21] == 0)
        {
            return;
        }
/*
		法線ベクトルを計算します
*/

        int drct = 12;
        if(pr.getPrimitiveType() == 3)
        {
            drct = 9;
        }

        na = pr.getNormalArray();
        c1 = 0;
        while(c1 < pr.size())
        {
            vec = createNormalArray(pr.getVertexArray(), c1*drct);
            na[c1*3] = (int)(vec.getX() * 4096);
            na[c1*3+1] = (int)(vec.getY() * 4096);
            na[c1*3+2] = (int)(vec.getZ() * 4096);
            Primitive.normalize(na, c1*3);
            c1=c1+1;
        }

    }

	//地図(ピクセル)上の任意地点の建築予定値を調べ
	//建築予定値が現在地形値よりも高い場合、地形値を上げる
	public void checkMapVal_myx(int my, int mx)
    {
		// Converts pixel coordinates to 8-pixel block coordinates; for example, (20, 35) becomes
		// block (2, 4).
		checkMapVal_byx(my/8,mx/8);
	}

	public void checkMapVal(int i)
    {
		// Uses Sub.m_iBX as the row width, so i = 2*m_iBX + 5 becomes (2, 5).
		checkMapVal_byx(i/Sub.m_iBX,i%Sub.m_iBX);
	}

	public void checkMapVal_byx(int by, int bx)
    {
		int v = getMapVal_byx(by,bx);

        if((v & 1) == 0)
        {
			return;
        }

		// The value is raised by 1 only when the highest neighbour exceeds it by more than
		// m_sba[17], and lowered otherwise. For example, with m_sba[17] = 2 and v = 5, a neighbour
		// maximum of 8 raises it and a maximum of 7 lowers it.
		if(getNeiMapValMax_byx(by,bx) > (v+m_sba[17]))
        {
			addMapVal_byx(by,bx,1);
        }
        else
        {
			addMapVal_byx(by,bx,-1);
        }
		// Runs after either branch, passing coordinates one block away without any bounds check
		// here.
		setMapValBit_byx(by-1,bx,1);
		setMapValBit_byx(by+1,bx,1);
		setMapValBit_byx(by,bx-1,1);
		setMapValBit_byx(by,bx+1,1);
		return;
	}

	public void develop()
    {
		int j, i;
		int my, mx, ty, tx, vy, vx;
		int dy, dx, t;
		int range, reach, demand;
		int ev, roads, weight;
		int size, bonus;
		int bi, d;
		i = 0;
		while(i < Station.size())
        {
            //駅ごとの区画整理判定
            if(Station.isValid(i) == 0 )
            {
                i=i+1;
                continue;
            }
            if(Station.isYard(i) != 0 )
            {
                i=i+1;
                continue;
            }
            my = Station.m_y[i];
            mx = Station.m_x[i];
            // About once in 32 calls (when RND_get returns 0), the station cell's value moves
            // toward TUJLib.sqrt_sqw(m_PLM >> 5), rising by 3 when below and falling by 1
            // otherwise.
            if(RND_get(32) == 0)
            {
                if(getMapVal_myx(my, mx) < TUJLib.sqrt_sqw(Station.m_PLM[i] >> 5))
                {
                    addMapVal_myx(my, mx, 3);
                }
                else
                {
                    addMapVal_myx(my, mx, -1);
                }
            }
            // With m_sba[17] = 0 this gives range 900 and reach 7; with m_sba[17] = 2 it gives 676
            // and 5. A larger m_sba[17] narrows both the scatter and the reach.
            range = 30 - m_sba[17] * 2;
            range = range * range;
            reach = 7-m_sba[17];
            demand = Station.m_PDH[i];

            if(demand >= 16)
            {
                 // The offset's magnitude is the product of two draws divided by 4096. With range
                 // 900, two draws of 899 give 808201/4096 = 197 pixels, and RND_get(2)*2-1
                 // supplies the sign.
                 dy = (RND_get(range) * RND_get(range)) / 4096 * (RND_get(2) * 2 - 1);
                 dx = (RND_get(range) * RND_get(range)) / 4096 * (RND_get(2) * 2 - 1);
                 ty = dy + Station.m_y[i];
                 tx = dx + Station.m_x[i];
                 checkMapVal_myx(ty, tx);
                 ev = eviction(ty, tx);
                 roads = getRoadNeighbor(ty, tx);
                 // Fewer adjacent roads make distance count for more: 0 roads gives 5, 1 gives 2,
                 // and 2 to 4 give 1.
                 weight = 5/(roads+1);
                 // The cap keeps demand*400 plus a draw of up to demand*500 within int, since
                 // 2386092*900 = 2147482800.
                 if(demand > 2386092)
                 {
                     demand = 2386092;
                 }
                 // The divisor grows with Manhattan distance scaled by weight/reach and is at
                 // least 5. The eviction cost ev is then subtracted.
                 size = TUJLib.sqrt_sqw(TUJLib.sqrt_sqw(RND_get(demand * 500) + (demand * 400))) / ((abs(dy) + abs(dx))*weight/reach+5) - ev;
                 // A target of map type 5 is built on even when size does not cover ev.
                 if(size >= 1 && ((size >= ev) || (getMapTyp(ty, tx) == 5)))
                 {
                     if(size >= 12)
                     {
                         size = 12;
                     }
                     // Demand drops with the square of size: size 12 costs 18432 and size 1 costs
                     // 128. It is floored at 0.
                     Station.m_PDH[i] = Station.m_PDH[i] - (size*size*128);
                     if(Station.m_PDH[i] < 0)
                     {
                          Station.m_PDH[i] = 0;
                     }
                     // Sizes 1–12 map to types 24–35, the band that readBuildingColor shades by t
                     // - 24.
                     constructBuilding(ty, tx, size-1 + 24);
                     addMapVal_myx(ty, tx, 2);
                 }
            }
            // In the office pass the squared range is halved (900 becomes 450), and size takes a
            // -1 penalty unless an adjacent cell has type 36 or above.
            bonus = -1;
            demand = Station.m_PDO[i];
            range /= 2;
            if(demand >= 16)
            {
                 dy = (RND_get(range) * RND_get(range)) / 4096 * (RND_get(2) * 2 - 1);
                 dx = (RND_get(range) * RND_get(range)) / 4096 * (RND_get(2) * 2 - 1);
                 ty = dy + Station.m_y[i];
                 tx = dx + Station.m_x[i];
                 checkMapVal_myx(ty, tx);
                 ev = eviction(ty, tx);
                 if(getMapTyp(ty-1, tx) >= 36)
                 {
                     bonus = 0;
                 }
                 if(getMapTyp(ty+1, tx) >= 36)
                 {
                     bonus = 0;
                 }
                 if(getMapTyp(ty, tx-1) >= 36)
                 {
                     bonus = 0;
                 }
                 if(getMapTyp(ty, tx+1) >= 36)
                 {
                     bonus = 0;
                 }
                 // Each adjacent cell of type 37 or above doubles demand before the cap, up to 16×
                 // with all four neighbours.
                 if(getMapTyp(ty-1, tx) >= 37)
                 {
                     demand *= 2;
                 }
                 if(getMapTyp(ty+1, tx) >= 37)
                 {
                     demand *= 2;
                 }
                 if(getMapTyp(ty, tx-1) >= 37)
                 {
                     demand *= 2;
                 }
                 if(getMapTyp(ty, tx+1) >= 37)
                 {
                     demand *= 2;
                 }
                 roads = getRoadNeighbor(ty, tx);
                 weight = 5/(roads+1);
                 if(demand > 2386092)
                 {
                     demand = 2386092;
                 }
                  size = TUJLib.sqrt_sqw(TUJLib.sqrt_sqw(RND_get(demand * 500) + (demand * 400))) / ((abs(dy) + abs(dx))*weight/reach+5) - ev + bonus;
                 if(size >= 1 && ((size >= ev) || (getMapTyp(ty, tx) == 5)))
                 {
                     if(size >= 12)
                     {
                         size = 12;
                     }
                     Station.m_PDO[i] = Station.m_PDO[i] - (size*size*128);
                     if(Station.m_PDO[i] < 0)
                     {
                          Station.m_PDO[i] = 0;
                     }
                     // Sizes 1–12 map to office types 36–47.
                     constructBuilding(ty, tx, size-1 + 36);
                     addMapVal_myx(ty, tx, 2);
                 }
            }
            i=i+1;
        }
		j = 0;
		while(j < Road.size())
        {
            if(Road.isValid(j) == 0)
            {
                j=j+1;
                continue;
            }
			my = Road.m_my[j];
			mx = Road.m_mx[j];
            vy = Road.m_vy[j];
            vx = Road.m_vx[j];
            t = getMapTyp(my+vy,mx+vx);
			// Road types 23 and 6 block the step; otherwise only calls where RND_get(32) returns 0
			// go on.
			if(t == 23 || t == 6 || RND_get(32) > 0)
            {
				j=j+1;
				continue;
			}
            bi = Road.m_sb[j];
			// A road grows only while its head's map value is at least its Manhattan distance from
			// StBuild entry bi. For example, a head 10 across and 3 down from that entry needs a
			// value of 13.
			if(getMapVal_myx(my,mx) < abs(StBuild.m_my[bi] - my) + abs(StBuild.m_mx[bi] - mx))
            {
				j=j+1;
				continue;
			}
			if(extendRoad(my,mx,Road.m_vy[j],Road.m_vx[j]) != 0)
            {
				Road.advance(j);
                // my and mx still hold the head from before advance. A gap above m_sba[17] is
                // closed down to exactly m_sba[17]: with a neighbour maximum of 10, own value 4
                // and m_sba[17] = 2, d is 6, so 4 is added and the value becomes 8.
                d = getNeiMapValMax_myx(my,mx) - getMapVal_myx(my,mx);
                if(d > m_sba[17])
                {
                        addMapVal_myx(my,mx, d-m_sba[17]);
                }
            }
            else
            {
				Road.erase(j);
            }
			j=j+1;
        }
		return;
	}

    //方向ベクトルに従い道路の延伸可能性を判定し、延伸処理を行う
    public byte extendRoad(int my, int mx, int vy, int vx)
    {
        // The first call's result is ignored; only the call at the next cell decides the return
        // value.
        createRoad(my, mx);

        if(createRoad(my+vy, mx+vx) >= 0)
            return 1;

        return 0;
    }

    public void constructBuilding(int my, int mx, int t)
    {
        constructBuilding2(my, mx, t, rndID(t));
    }

    /// <summary>
    /// The index returned by Building.add becomes the cell's map index, and the block's ground-ID
    /// entry is cleared.
    /// </summary>
    public void constructBuilding2(int my, int mx, int t, int id)
    {
        setMapTyp(my, mx, t);
        setMapIdx(my, mx, Building.add(my, mx, t, id));
        clearGroundID(my, mx);
    }

    /// <summary>
    /// Unlike constructBuilding2, the caller supplies the index a and no ground-ID entry is
    /// cleared.
    /// </summary>
    public void constructBuilding_main(int my, int mx, int t, int id, int a)
    {
        setMapTyp(my, mx, t);
        setMapIdx(my, mx, a);
        Building.add_main(my, mx, t, id, a);
    }

    public void constructBuilding_main(int my, int mx, int t, int a)
    {
        constructBuilding_main(my, mx, t, rndID(t), a);
    }

    /// <summary>
    /// am holds (my, mx) pairs, so its length must be even.
    /// </summary>
    public void clearGroundID(int[] am)
    {
        int i = 0;
        while(i < am.Length)
        {
            clearGroundID(am[i], am[i+1]);
            i = i + 2;
        }
        return;
    }

    public void clearGroundID(int my, int mx)
    {
        // The block index uses Map.m_my/8 as its row width and lands in slot c % 2401; for
        // example, c = 2500 goes to slot 99. The slot is cleared only if it holds c, so another
        // block sharing the slot keeps its entry.
        int c = my/8 * (Map.m_my/8) + mx/8;
        int i = c % 2401;

        if(m_iaGroundID[i] == c)
        {
    		m_iaGroundID[i] = -1;
        }
        return;
    }

    public void clearGroundID()
    {
        int i = 0;
        // Writes -1 to every slot, the same value the per-block clear uses.
        while(i < 2401)
        {
    		m_iaGroundID[i] = -1;
            i = i + 1;
        }
        return;
    }

	public int rndID(int t)
	{
        int[] ia = getBuildingList(t);
		// Picks one entry of getBuildingList(t) at an index drawn from RND_get over the list's
		// length.
		return ia[RND_get(ia.Length)];
	}
}
