/// <summary>
/// Holds the terrain grid: a type code per cell, two parameter shorts per cell and height levels on
/// the grid points. Road code uses the parameter shorts as the crossing indices at either end of a
/// road. There is one more grid point than cells along each axis, and m_ms converts a cell index to
/// coordinate units. Road helpers classify type codes and choose directions with d4 from 0 to 3,
/// height helpers interpolate the point levels, and compress/decompress swap the type and height
/// arrays with packed copies.
/// </summary>
class Map
{
	public static int m_my, m_mx;	// データ数, Row/Col
	public static int m_gy, m_gx;	// グリッド数, Row/Col

	// 地図1ブロック間ピクセル数(自己交差しない数にすること)
	public static int m_ms;

	// 地図要素
	public static sbyte[] m_aTyp = null;		// 地図上地形のタイプ
	public static short[] m_aPrm = null;
	public static short[] m_aSLv = null;		// 格子点の高さレベル

	public static sbyte[] m_aTyC = null;		// 圧縮バッファ
	public static short[] m_aSLC = null;		// 圧縮バッファ

	public static void init(int my, int mx, int ms)
	{
		m_my = my;
		m_mx = mx;

		m_gy = m_my + 1;
		m_gx = m_mx + 1;

		m_ms = ms;

		// Only the height levels are reset here. Type and parameter contents are left as
		// TUJLib.arrayresize produces them.
		m_aTyp = TUJLib.arrayresize(m_aTyp, my*mx);
		m_aPrm = TUJLib.arrayresize(m_aPrm, my*mx*2);
		m_aSLv = TUJLib.arrayresize(m_aSLv, (my+1)*(mx+1));

		if (m_aTyC == null) m_aTyC = new sbyte[0];
		if (m_aSLC == null) m_aSLC = new short[0];

		for (int i=(my+1)*(mx+1)-1; i>=0; i--)
		{
			m_aSLv[i] = 0;
		}
	}

	public static void compress()
	{
		m_aTyC = TUJLib.compressSB(m_aTyp);
		m_aSLC = TUJLib.compressSW(m_aSLv);
	}

	public static void decompress()
	{
		// The old arrays are released and a collection is forced before decompressing, so they can
		// be reclaimed before the new ones are built. The packed buffers are then emptied, so a
		// call only makes sense after compress.
		m_aTyp = null;
		m_aSLv = null;
		System.GC.Collect();

		m_aTyp = TUJLib.decompressSB(m_aTyC);
		m_aSLv = TUJLib.decompressSW(m_aSLC);
		m_aTyC = new sbyte[0];
		m_aSLC = new short[0];
		System.GC.Collect();
	}

	// 道路マスの両端の交差点を返す
	public static int[] getRoadCrossings(int my, int mx)
	{
		int [] ends = new int[2];

		ends[0] = getPrm(my, mx, 0);
		ends[1] = getPrm(my, mx, 1);

		return ends;
	}

	// 道路マス単体の道路進行方向を0-179で返す
	public static int getRoadD(int my, int mx)
	{
		int r;

		int n = getTyp(my, mx);
		if (n == 12)
		{
			r = 0;
		}
		else if (n==13 || n==16)
		{
			r = 45;
		}
		else if (n==17)
		{
			r = 90;
		}
		else
		{
			// Any other type, including non-road codes, gives 135.
			r = 135;
		}
		return r;
	}

	// 道路マス単体の道路進行方向を表す上下左右のうち、該当するものを
	//  st から調べ、最初に見つかった値を返す。
	public static int getRoadD4(int my, int mx, int st)
	{
		int r = -1;

		// Type minus 7 is read as a bitmask over d4. For example, type 10 gives 3, which is bits 0
		// and 1, so st 0 returns 0, st 1 returns 1 and st 2 returns -1.
		int t = getTyp(my, mx) - 7;

		for (int i=st; i<4; i++)
		{
			if ((t & (1<<i)) != 0)
			{
				r = i;
				break;
			}
		}
		return r;
	}

	// 道路マス単体の次の d4 を得る
	public static int [] getRoadNext(int d4)
	{
		int[] r = new int[2];

		if (d4 == 0)
		{
			r[0] =  64;
			r[1] = 100;
		}
		else if (d4 == 1)
		{
			r[0] = 100;
			r[1] =  36;
		}
		else if (d4 == 2)
		{
			r[0] =  36;
			r[1] =   0;
		}
		else
		{
			// Every value other than 0, 1 or 2, including -1, takes this branch.
			r[0] =   0;
			r[1] =  64;
		}
		return r;
	}

	// 道路マス単体の次の RY/RX を得る
	public static int [] getRoadNext(int vy, int vx)
	{
		int []r = null;

		if (vy == 0 && vx == 1)
		{
			r = getRoadNext(0);
		}
		else if (vy == 1 && vx == 0)
		{
			r = getRoadNext(1);
		}
		else if (vy == 0 && vx == -1)
		{
			r = getRoadNext(2);
		}
		else if (vy == -1 && vx == 0)
		{
			r = getRoadNext(3);
		}
		else
		{
			// Only unit steps map to a direction: (0,1) gives 0, (1,0) gives 1, (0,-1) gives 2 and
			// (-1,0) gives 3. Any other vector gives the pair 50, 50.
			r = new int[2];
			r[0] = 50;
			r[1] = 50;
		}
		return r;
	}

	// my/mx のマスの現在地 d からの次の進行方向を返す
	//  交差点での方向は考えず、道路の方向 or 逆順の方向を返す。
	public static int getRoadNextD360(int my, int mx, int d)
	{
		int rd = getRoadD(my, mx);

		// The integer division keeps rd for a difference below 91 and yields rd+180 for a
		// difference from 91 to 181.
		return rd + TUJLib.diffAngle360(d, rd) / 91 * 180;
	}

	// my/mx のマスの現在地 d4 からの次の進行方向(d4)を返す
	public static int getRoadNextD4(int my, int mx, int d4)
	{
		int nd4 = searchRoadNei4(my, mx, 0);		// 道路'から'探す

		// (d4+2)&3 is the reverse of d4, so the neighbour just arrived from is skipped. For
		// example, when d4 is 0, direction 2 is skipped.
		if (nd4 == ((d4 + 2) & 3))
		{
			nd4 = searchRoadNei4(my, mx, nd4+1);
		}
		return nd4;
	}

	// indexに対応する交差点に接続する方向(Crossing.NIの値)が
	//  my/mx の道路マス(交差点マスでもok)がindexから見える時
	//  ①マスのD4論理接続方向を返す。
	//  indexが見えない時は、
	//  ②interruptIndexに向かう時の論理接続方向を返す。
	public static int getRoadConnectD4(int my, int mx, int ci)
	{
		int r;

		int t = getTyp(my, mx);
		if (getPrm(my, mx, 0) == ci)
		{
			//①my/mxは交差点を見ている
			if (t == 12 || t == 16)
			{
				r = 0;
			}
			else
			if (t == 19)
			{
				r = 2;
			}
			else
			{
				r = 1;
			}
		}
		else
		{
			//②見えていない交差点
			if (t == 10)
			{
				r = 0;
			}
			else if (t==13 || t==12)
			{
				r = 2;
			}
			else
			{
				r = 3;
			}
		}
		return r;
	}

	// 道路マス my/mx から ty/tx への次の進行方向を得る
	public static int[] getRoadRTYX(int my, int mx, int ty, int tx)
	{
		int []r = getRoadNext(ty-my, tx-mx);
		// Unlike Crossing.getRoadNextRYX, which scales by 100, this shifts the offsets by the cell
		// scaled by m_ms.
		r[0] += my * m_ms;
		r[1] += mx * m_ms;
		return r;
	}

	public static int[] getRoadRTYX(int my, int mx, int d4)
	{
		int []r = getRoadNext(d4);
		r[0] += my * m_ms;
		r[1] += mx * m_ms;
		return r;
	}

	// my/mx のマスの現在地 d4 からの次の方向(d4)と対応する RY/RXを返す
	public static int[] getRoadNextRYX(int my, int mx, int d4)
	{
		int nd4 = getRoadD4(my, mx, 0);

		if (nd4 == ((d4 + 2) & 3))
		{
			nd4 = getRoadD4(my, mx, nd4+1);
		}
		return getRoadRTYX(my, mx, nd4);
	}

	public static int getTyp(int my, int mx)
	{
		if (my>=m_my || mx>=m_mx)
		{
			return -1;
		}
		else
		{
			return m_aTyp[my*m_mx+mx];
		}
	}

	public static int getPrm(int my, int mx, int i)
	{
		return m_aPrm[(my*m_mx+mx)*2+i];
	}

	public static int getSLv(int gy, int gx)
	{
		return m_aSLv[gy*m_gx+gx];
	}

	public static int getRYMax()
	{
		return m_my * m_ms;
	}

	public static int getRXMax()
	{
		return m_mx * m_ms;
	}

	// gy/gx の高さレベルを返す
	public static int getZ(int gy, int gx)
	{
		return m_aSLv[gy*(m_mx+1)+gx];
	}

	// y-x の高さを返す
	public static float getZ_RY(int y, int gx)
	{
		float r;

		if (y % m_ms == 0)
		{
			r = getZ(y/m_ms, gx);
		}
		else
		{
			int gy = y/m_ms;

			int z0 = getZ(gy, gx);
			int z1 = getZ(gy+1, gx);
			int dy = y - gy*m_ms;
			r = (z1 - z0);
			// This interpolates linearly between two grid rows. With m_ms 10, y 23 and levels 4
			// and 8, dy is 3 and the result is 4 + 4*0.3 = 5.2.
			r = (float)(r * (float)dy/m_ms + z0);
		}
		return r;
	}

	// y-x の高さを返す
	public static float getZ_RX(int gy, int x)
	{
		float r;

		if (x % m_ms == 0)
		{
			r = getZ(gy, x/m_ms);
		}
		else
		{
			int gx = x/m_ms;

			int z0 = getZ(gy, gx);
			int z1 = getZ(gy, gx+1);
			int dx = x - gx*m_ms;
			r = (z1 - z0);
			r = (float)(r * (float)dx/m_ms + z0);
		}
		return r;
	}

	// y-x の高さを返す
	public static float getZ_RYX(int y, int x)
	{
		float r;

		int midY = y/m_ms;
		int midX = x/m_ms;
		r = getZ(midY, midX);

		float r1 = getZ_RY(y, midX);
		float r2 = getZ_RX(midY, x);

		// This equals r1 + r2 - r, adding both axis changes to the corner level. Corner 4, r1 5.2
		// and r2 6 give 7.2.
		r = (float)(r +((float)r1-r)+((float)r2-r));
		return r;
	}

	// my/mx の平均高さを返す
	public static int getAZ(int my, int mx)
	{
		int r = (   m_aSLv[ my   *(m_mx+1)+ mx  ]
				  + m_aSLv[ my   *(m_mx+1)+ mx+1]
				  + m_aSLv[(my+1)*(m_mx+1)+ mx  ]
				  + m_aSLv[(my+1)*(m_mx+1)+ mx+1] ) / 4;
		return r;
	}

	// my/mx の姿勢を返す
	public static float getZAngle(int my, int mx, float vy, float vx)
	{
		float r;

		int z00 = getZ(my,   mx);
		int z01 = getZ(my,   mx+1);
		int z10 = getZ(my+1, mx);
		int z11 = getZ(my+1, mx+1);
		// z0 is the rise from the low-row edge to the high-row edge, and z1 is the rise from the
		// low-column edge to the high-column edge, each summed over two corners.
		int z0 = z10 + z11 - (z00 + z01);
		int z1 = z01 + z11 - (z00 + z10);

		// 2D向きで vy/vx と 内積を取る
		r = (float)(((float)z0) * vy + ((float)z1) * vx);

		return r;
	}

	public static byte isHouse(int my, int mx)
	{
		return isHouse(getTyp(my, mx));
	}

	public static byte  isHouse(int type)
	{
		byte r;

		if (type >= 24 && type <= 35)
		{
			r = 1;		// YES
		}
		else
		{
			r = 0;
		}

		return r;
	}

	public static byte  isOffice(int my, int mx)
	{
		return isOffice(getTyp(my, mx));
	}

	public static byte  isOffice(int type)
	{
		byte r;

		if (type >= 36 && type <= 47)
		{
			r = 1;		// YES
		}
		else
		{
			r = 0;
		}

		return r;
	}

	public static byte isRoad(int t)
	{
		byte r;

		if (t>=7 && t<=22)
			r = 1;		// YES
		else
			r = 0;

		return r;
	}

	public static byte isRoad(int my, int mx)
	{
		byte r;

		// Cells outside the grid count as non-road, so road walks stop at the edge. isRoadCross
		// has no such check.
		if (my<0 || my>=m_my || mx<0 || mx>=m_mx)
			r = 0;
		else
			r = isRoad(m_aTyp[my*m_mx+mx]);

		return r;
	}

	public static byte isRoadCross(int t)
	{
		byte r;
		switch (t)
		{
		case 14:
		case 18:
		case 20:
		case 21:
		case 22:
			r = 1;
			break;
		default:
			r = 0;
			break;
		}
		return r;
	}

	public static byte isRoadCross(int my, int mx)
	{
		return isRoadCross(m_aTyp[my*m_mx+mx]);
	}

	// my/mx から d4.. 方向に上下左右の道路があったら、その方向を返す。
	//  無かった場合は -1 を返す。
	public static int searchRoadNei4(int my, int mx, int d4)
	{
		int r = -1;

		for (int i=d4; i<4; i++)
		{
			if (isRoad(my+Sub.getVY4(i), mx+Sub.getVX4(i)) != 0)
			{
				r = i;
				break;
			}
		}
		return r;
	}

	public static void setPrm(int my, int mx, int i, int v)
	{
		setPrm(my*m_mx+mx, i, v);
	}

	public static void setPrm(int n, int i, int v)
	{
		m_aPrm[n*2+i] = (short) v;
	}

	public static void setPrmAll(int my, int mx, int v0, int v1)
	{
		setPrm(my*m_mx+mx, 0, v0);
		setPrm(my*m_mx+mx, 1, v1);
	}

	public static void setSLv(int my, int mx, short v)
	{
		if (my<=m_my && mx<=m_mx)
		{
			m_aSLv[my*(m_mx+1)+mx] = v;
		}
	}

	public static void setRoadCrossing(int my, int mx, int d, int ci)
	{
		// Directions below 180 write parameter slot 0, and directions from 180 to 359 write slot
		// 1.
		setPrm(my, mx, d/180, ci);
	}

	public static void setRoadCrossingFollow(int my, int mx, int d4, int ci)
	{
		if (ci < 0) return;

		int d360 = d4 * 90;
		// Steps one cell at a time from my/mx and writes ci into each cell, including the last
		// one. The walk stops at a crossing cell or when no next direction is found.
		do
		{
			my += Sub.getVY4(d4);
			mx += Sub.getVX4(d4);

			d360 = getRoadNextD360(my, mx, d360);
			d4 = getRoadNextD4(my, mx, d4);

			setRoadCrossing(my, mx, d360, ci);
		}
		while (d4 >= 0 && isRoadCross(my, mx)==0);
	}
}
