/// <summary>
/// Holds traveler indices per instance, with -1 marking a slot that delTraveler freed and
/// addTraveler refills before appending. getNum sums Traveler.m_swNP over occupied slots instead of
/// counting them.
/// </summary>
class WaitingRide
{
	public short[] m_swT;		// 送迎対象

	public void addTraveler(int tr)
	{
		if (m_swT != null)
		{
			for (int i=0; i<m_swT.Length; i++)
			{
				if (m_swT[i] < 0)
				{
					m_swT[i] = (short)tr;
					return;
				}
			}
		}
		m_swT = TUJLib.arrayadd(m_swT, (short)tr);
	}

	public void clearTraveler()
	{
		m_swT = null;
	}

	public void delTraveler(int tr)
	{
		// Only the last matching entry is cleared.
		for (int i=size()-1; i>=0; i--)
		{
			if (m_swT[i] == tr)
			{
				m_swT[i] = -1;
				break;
			}
		}
	}

	// 送迎対象の人数を返す
	public int getNum()
	{
		if (m_swT == null)
		{
			return 0;
		}

		int num = 0;
		for (int i=m_swT.Length-1; i>=0; i--)
		{
			if (m_swT[i] >= 0)
			{
				num += Traveler.m_swNP[m_swT[i]];
			}
		}
		return num;
	}

	public int size()
	{
		if (m_swT == null)
		{
			return 0;
		}
		return m_swT.Length;
	}
}
