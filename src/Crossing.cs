/// <summary>
/// Registers road crossings by map cell in parallel static arrays and gives each crossing four link
/// slots, one per direction, at n*4+d4 in m_aNI (neighbour index) and m_aNT (time). add stores a
/// cell and calls scanNeighbor, which walks Map road cells and writes each link on both ends.
/// getTimeNeed searches those links for the cheapest chain of crossings, and getViaList applies it
/// to the two end crossings Map keeps for a road cell.
/// </summary>
class Crossing
{
	public static short[] m_my;		// マスのY
	public static short[] m_mx;		// マスのX
	public static short[] m_aNI;		// 交差点の接続先インデックス
	public static short[] m_aNT;		// 交差点の接続先までの時間

	// 交差点登録
	// ※登録した交差点番号を返す
	// ※すでに登録されている場合は空き箇所には追加しない。
	public static int add(int my, int mx)
	{
		// 登録済みならその値を返す。
		for (int i=0; i<size(); i++)
		{
			if (isValid(i)!=0 && m_my[i]==my && m_mx[i]==mx)
			{
				// Re-adding an existing crossing rescans its links, so the call also refreshes
				// them.
				scanNeighbor(i);
				return i;
			}
		}

		// 直近のマイナスになっている箇所を探し add する。
		//   交差点が削除されるタイミングがあるので、その再度追加に対応
		//   できるように。
		int n;
		for (n=0; n<size(); n++)
		{
			if (isValid(n) == 0)
			{
				break;
			}
		}

		// 空きが無いので新規に配列追加
		if (n == size())
		{
			resize(n+1);
		}

		// 交差点配列に登録する
		m_my[n] = (short)my;
		m_mx[n] = (short)mx;

		// This runs after the coordinates are stored, because setNI and setNT write nothing while
		// isValid still fails for n.
		scanNeighbor(n);

		return n;
	}

	// 可変交差点数を返す
	public static int count()
	{
		int r=0;

		for (int i=size()-1; i>=0; i--)
		{
			if (isValid(i) != 0)
			{
				r ++;
			}
		}

		return r;
	}

	// n 番地に対応する交差点の d番地への接続交差点index
	//  nがマイナスの場合は論外
	public static int getNI(int n, int d4)
	{
		return m_aNI[n*4+d4];
	}

	// n 番地に対応する交差点の d番地への接続交差点までの時間
	//  nがマイナスの場合は論外
	public static int getNT(int n, int d4)
	{
		return m_aNT[n*4+d4];
	}

	// my/mx に対応する交差点への
	//  接続方向 を返す。
	public static int getRoadConnectD4(int my, int mx, int ci)
	{
		int r;

		if (Map.isRoadCross(my, mx)!=0)
		{
			int i = searchIndex(my, mx);

			if (getNI(i, 0) == ci)
			{
				r = 0;
			}
			else if (getNI(i, 1) == ci)
			{
				r = 1;
			}
			else if (getNI(i, 2) == ci)
			{
				r = 2;
			}
			else
			{
				r = 3;
			}
		}
		else
		{
			r = Map.getRoadConnectD4(my, mx, ci);
		}

		return r;
	}

	// my/mxから ci交差点への次の RYX を返す
	public static int[] getRoadNextMRYX(int my, int mx, int ci)
	{
		return Map.getRoadNext(getRoadConnectD4(my, mx, ci));
	}

	// my/mx(起点) から cy/cx(終点) ※論理交差点座標 への次の RYX を返す
	public static int []getRoadNextRYX(int my, int mx, int cy, int cx)
	{
		int[] r = null;

		if (my == cy && mx == cx)
		{
			r = null;
		}
		else
		{
			int dy = cy - my;
			int dx = cx - mx;
			// Cells one step apart use the direct step offset, and farther targets route toward
			// the crossing registered at cy/cx. The offset pair is then shifted by the start cell
			// scaled by 100.
			if (TUJLib.abs(dy)+TUJLib.abs(dx) == 1)
			{
				r = Map.getRoadNext(dy, dx);
			}
			else
			{
				r = getRoadNextMRYX(my, mx, searchIndex(cy, cx));
			}
			r[0] += my * 100;
			r[1] += mx * 100;
		}
		return r;
	}

	public static int[] getViaList(int fmy, int fmx, int tmy, int tmx)
	{
		int[] fc, tc;
		int[] best;
		int i, j;

		fc = Map.getRoadCrossings(fmy, fmx);
		tc = Map.getRoadCrossings(tmy, tmx);

		best = null;
		for (i=0; i<2; i++)
		{
			// Each road cell has two end crossings. All four start/end pairs are tried, negative
			// ends are skipped and the lowest total wins. The direction from the chosen end toward
			// the cell's other end is then appended.
			if (fc[i]<0) continue;
			for (j=0; j<2; j++)
			{
				if (tc[j]<0) continue;
				int[] via = getTimeNeed(fc[i], tc[j]);
				if (via != null)
				{
					if (best == null || via[0] < best[0])
					{
						best = TUJLib.arrayadd(via, searchNI(tc[j], tc[1-j]));
					}
				}
			}
		}

		return best;
	}

	public static int[] getTimeNeed(int si, int di)
	{
		int[] r;
		int[] tN, nI;
		int i, j, k, m;

		if (size() == 0) return null;	// ガード

		tN = new int[size()];
		// tN holds times plus one, so 0 can mean unreached. nI records each crossing's
		// predecessor.
		nI = new int[size()];

		// 最終的な結果の値
		tN[si] = 1;		// これは Dijkstra のルールです。

		for (i=1; tN[di] == 0;)		// ゴール地量Nを算出したら切り上げる
		{
			int min = int.MaxValue;

			// 交差点全部みていく
			for (j=0; j<size(); j++)
			{
				// Each pass expands only crossings whose value equals i, then i jumps to the
				// smallest value above it. A crossing keeps the first value it gets. When nothing
				// above i remains, min stays int.MaxValue and the next pass breaks.
				if (min > tN[j] && tN[j] > i) min = tN[j];
				if (tN[j] != i) continue;		// 注目してなきゃ意味無いのよ。

				// １交差点の接続交差点を全方向みていく
				for (k=0; k<4; k++)
				{
					m = getNI(j, k);
					if (m>=0 && tN[m]==0)
					{
						tN[m] = tN[j] + getNT(j, k);
						nI[m] = j;
						if (min > tN[m]) min = tN[m];
					}
				}
			}

			if (i == min)			// 展開できない・・・
			{
				break;
			}

			i = min;
		}

		// ゴールに到達できなかった
		if (tN[di] == 0)
		{
			return null;
		}

		int[] t = new int[size()];

		j = 0;
		// Example: links si to A costing 4 and A to di costing 6 give tN values 1, 5 and 11. The
		// result is 11, si, A, di. A direct link, or si equal to di, leaves j below 2 and returns
		// null.
		for (m=di; m!=si; )
		{
			t[j] = nI[m];
			m = t[j];
			j++;
		}

		// 経由する交差点が少なすぎる
		if (j < 2) return null;

		r = new int[j+2];
		r[0] = tN[di];
		for (i=1; i<=j; i++)
		{
			r[i] = t[j-i];
		}
		r[j+1] = di;

		return r;
	}

	// 交差点の指定 n番地 から4方向周辺にの交差点を探し、
	//  NI の値とそこに至る所要時間(NT)を設定していく
	public static void scanNeighbor(int n)
	{
		int r;

		for (int i=0; i<4; i++)
		{
			r = scanNeighbor_main(n, i);
			if (r >= 0)
			{
				// The found crossing comes back packed as index times four plus the reverse
				// direction, for example 22 for crossing 5 and direction 2. That crossing is then
				// rescanned along the same road.
				scanNeighbor_main(r>>2, r&0x03);
			}
		}
	}

	// 交差点の指定 n番地 から一方向について探し、
	//  NI の値と所要時間(NT)を設定していく
	public static int scanNeighbor_main(int n, int d4)
	{
		int my = m_my[n];
		int mx = m_mx[n];
		int ofs = d4;
		while (d4 >= 0)
		{
			int vy = Sub.getVY4(d4);
			int vx = Sub.getVX4(d4);
			my += vy;
			mx += vx;
			if (Map.isRoad(my, mx) == 0)
			{
				setNI(n, ofs, -1);
				return -1;
			}

			// 交差点を見つけた！
			if (Map.isRoadCross(my, mx) != 0)
			{
				int cc = searchIndex(my, mx);

				// 交差点の取得元に登録する
				setNI(n, ofs, cc);

				// 所要時間を設定する
				int nt = (TUJLib.abs(my-m_my[n])+TUJLib.abs(mx-m_mx[n]))*2;
				setNT(n, ofs, nt);

				// 交差点側に登録する
				d4 = (d4+2)%4;
				setNI(cc, d4, n);
				setNT(cc, d4, nt);

				return (cc<<2) | d4;
			}

			int nei = Map.searchRoadNei4(my, mx, d4);
			if (nei==d4)
			{
				// 道路が続いているのでそのまま続行
				continue;
			}

			// Off a straight run, the first road neighbour is taken unless it is the way back; in
			// that case the next one after it is taken. A result of -1 ends the loop as a dead
			// end.
			nei = Map.searchRoadNei4(my, mx, 0);
			if (nei == (d4 + 2) % 4)
			{
				d4 = Map.searchRoadNei4(my, mx, nei+1);
				continue;
			}
			d4 = nei;
		}
		// 行き止まり
		setNI(n, ofs, -1);
		return -1;
	}

	// 指定されたマスにある交差点 No を返す
	public static int searchIndex(int my, int mx)
	{
		for (int i=0; i<size(); i++)
		{
			if (isValid(i)!=0 && m_my[i]==my && m_mx[i]==mx)
			{
				return i;
			}
		}

		return -1;
	}

	// 交差点#n から 4方向周辺に、#t があるか探し、d4 を返す
	public static int searchNI(int n, int t)
	{
		for (int i=0; i<4; i++)
		{
			if (getNI(n, i) == t)
			{
				return i;
			}
		}

		return -1;
	}

	// 交差点#n の d4-方向接続交差点を v にセットする
	public static void setNI(int n, int d4, int v)
	{
		if (isValid(n)!=0)
			m_aNI[n*4+d4] = (short) v;
	}

	// 交差点#n の d4-方向接続交差点までの所要時間を v にセットする
	public static void setNT(int n, int d4, int v)
	{
		if (isValid(n)!=0)
			m_aNT[n*4+d4] = (short) v;
	}

	public static byte isValid(int n)
	{
		byte r;

		if (n<0 || n>=size())
		{
			r = 0;
		}
		else
		{
			r = (m_my[n]>=0) ? (byte)1 : (byte)0;
		}

		return r;
	}

	// マスの配列数の変更
	public static void resize(int n)
	{
		m_my = TUJLib.arrayresize(m_my, n);
		m_mx = TUJLib.arrayresize(m_mx, n);
		m_aNI = TUJLib.arrayresize(m_aNI, n*4);
		m_aNT = TUJLib.arrayresize(m_aNT, n*4);
	}

	public static void setRoadCrossing(int n, int d4)
	{
		if (isValid(n)!=0)
		{
			Map.setRoadCrossingFollow(m_my[n], m_mx[n], d4, getNI(n, d4));
		}
	}

	public static void setRoadCrossing(int n)
	{
		for (int i=0; i<4; i++)
		{
			setRoadCrossing(n, i);
		}
	}

	public static void setRoadCrossingAll()
	{
		for (int i=0; i<size(); i++)
		{
			setRoadCrossing(i);
		}
	}

	public static int size()
	{
		return m_my.Length;
	}
}
