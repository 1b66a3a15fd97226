/// <summary>
/// Keeps antennas in four parallel static arrays indexed by slot, where a type of -1 marks a free
/// slot. add, move and the remove overloads find slots through searchIndex, which skips free slots.
/// add refills freed slots before growing the arrays by one.
/// </summary>
class Antenna
{
	public static sbyte[] m_t=null;
	public static short[] m_z=null;
	public static int[] m_y=null;
	public static int[] m_x=null;

	public static int add(int t, int z, int y, int x)
	{
		int r;

		int n = searchIndex(z, y, x);
		if (n != -1)
		{
			// The position is taken, so the result encodes the occupant: type 2 gives -3 and type
			// 0 gives -1. Only a result of 0 or more is a new slot index.
			r = -1 - m_t[n];
		}
		else
		{
			int i;
			// 新規追加
			for (i=0; i<size(); i++)
			{
				// Reuses the lowest free slot, so removed antennas are overwritten before the
				// arrays grow.
				if (isValid(i) == 0)
				{
					break;
				}
			}

			// 空きが無いので新規に配列追加
			if (i == size())
			{
				resize(i+1);
			}

			// 配列に登録する
			m_t[i] = (sbyte)t;
			// With the type narrowed to sbyte just above, a t of -1 stores a slot that isValid
			// treats as free; z is likewise narrowed to short.
			m_z[i] = (short)z;
			m_y[i] = y;
			m_x[i] = x;

			r = i;
		}
		return r;
	}

	public static int getType(int z, int y, int x)
	{
		return getType(searchIndex(z, y, x));
	}

	public static int getType(int n)
	{
		int r;

		if (isValid(n) != 0)
		{
			r = m_t[n];
		}
		else
		{
			r = -1;
		}
		return r;
	}

	public static byte isElevated(int n)
	{
		byte r;

		if (m_z[n] != 0)
			r = 1;
		else
			r = 0;

		return r;
	}

	// アンテナが有効か返す
	public static byte isValid(int n)
	{
		byte r;
		if (n < 0 || n >= size())
		{
			r = 0;
		}
		else if (m_t[n] == -1)
		{
			r = 0;
		}
		else
		{
			r = 1;
		}
		return r;
	}

	// 既設のアンテナを動かす
	public static int move(
		int fz, int fy, int fx,		// 変更元基準地点
		int tz, int ty, int tx)		// 変更先基準地点
	{
		int src, dst;
		int r;

		src = searchIndex(fz, fy, fx);
		// Only type-0 antennas can move. The results are -1 when the source is missing, -2 for any
		// other type and -3 when the target is occupied.
		if (src < 0)
		{
			r = -1;
		}
		else if (m_t[src] != 0)
		{
			r = -2;
		}
		else
		{
			dst = searchIndex(tz, ty, tx);
			if (dst >= 0)
			{
				// 移動先が埋まっていれば移動元を削除し、移動先も種類0なら削除
				remove(src);
				if (m_t[dst] == 0) remove(dst);
				r =  -3;
			}
			else
			{
				m_z[src] = (short) tz;
				m_y[src] = ty;
				m_x[src] = tx;

				r = src;
			}
		}

		return r;
	}

	// Z-Y-Xからアンテナを削除する
	public static byte remove(int z, int y, int x)
	{
		return remove(searchIndex(z, y, x));
	}

	public static byte remove(int[] zyx)
	{
		return remove(searchIndex(zyx));
	}

	// n番地を場所(全地表)から取り除く
	public static byte remove(int n)
	{
		byte r;

		if (n<0 || n>=size())
		{
			r = 0;
		}
		else
		{
			// Only the type is cleared. The stale coordinates stay, but searchIndex ignores them
			// through isValid.
			m_t[n] = -1;

			r = 1;
		}

		return r;
	}

	public static void resize(int n)
	{
		// New type entries are filled with -1, so grown slots start free.
		m_t = TUJLib.arrayresize(m_t, n, (sbyte)-1);
		m_z = TUJLib.arrayresize(m_z, n);
		m_y = TUJLib.arrayresize(m_y, n);
		m_x = TUJLib.arrayresize(m_x, n);
	}

	// アンテナの検索
	//   見つからなかったら -1 を返す
	public static int searchIndex(int z, int y, int x)
	{
		for (int i=size()-1; i>=0; i--)
		{
			// データが無ければ素通りする
			//  また、探している x,y,zが引っかかるまで無視する
			if (isValid(i)!=0 && m_z[i]==z && m_y[i]==y && m_x[i]==x)
			{
				return i;
			}
		}
		return -1;
	}

	// Z-Y-X 配列指定での searchIndex
	public static int searchIndex(int[] zyx)
	{
		return searchIndex(zyx[0], zyx[1], zyx[2]);
	}

	// アンテナの種類を設定
	public static byte setType(int n, int t)
	{
		byte r;

		if (isValid(n)==0)
		{
			r = 0;
		}
		else
		{
			m_t[n] = (sbyte)t;
			r = 1;
		}

		return r;
	}

	public static int size()
	{
		int r;

		if (m_t == null)
		{
			r = 0;
		}
		else
		{
			r = m_t.Length;
		}

		return r;
	}
}
