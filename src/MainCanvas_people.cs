// 乗客の降車
partial class MainCanvas : Canvas
{
    // 列車 t が駅 si に着いた: 次の駅が si の乗客は降りて運賃を払い、先へ進む
    // (乗った駅へ戻って来た乗客も降りて待ち直す)
    // 運賃: 1 人 120 円 + 駅の間 1 メッシュにつき 0.2 円 (資金の 1 は 1000 円)。
    // m_la[9] に走行費の m_la[2] と同じ 1/300000 の単位でためて資金へ入れ、列車の収入にも入れる
    public void trainGetOff(int t, int si)
    {
        int i, n, s0, p;
        long yen = 0;
        int[] ia = Traveler.getTakeTrainList(t);
        for (i = 0; i < ia.Length; i++)
        {
            n = ia[i];
            // s0 is the station where the traveller's current leg, index m_sbTRI, starts.
            s0 = Traveler.getStation(n, Traveler.m_sbTRI[n]);
            if (Traveler.getStation(n, Traveler.m_sbTRI[n] + 1) == si)
            {
                p = Traveler.m_swNP[n];
                // The distance term is truncated: 2 people, stations 10 meshes apart in y and 15
                // in x, give 2 * (120 + 25/5) = 250 yen.
                yen += p * (120 + (abs(Station.m_y[s0] - Station.m_y[si]) + abs(Station.m_x[s0] - Station.m_x[si])) / 5L);
                Train.m_iPassenger[t] -= p;
                Traveler.getOff(n, (int)(m_la[0] % Sub.MILLSECPERDAY));
            }
            else if (s0 == si)
            {
                Train.m_iPassenger[t] -= Traveler.m_swNP[n];
                // A returning traveller leaves the train without paying; the start of their wait
                // is reset to the current time of day.
                Traveler.m_sdwMS[n] = (int)(m_la[0] % Sub.MILLSECPERDAY);
            }
        }
        if (yen == 0) return;
        // yen * 300 puts the fare in the 1/300000 unit, since 1000 yen is one fund unit.
        Train.m_IncomeD[t] = Train.m_IncomeD[t] + yen * 300;
        Train.m_IncomeM[t] = Train.m_IncomeM[t] + yen * 300;
        Train.m_IncomeY[t] = Train.m_IncomeY[t] + yen * 300;
        m_la[9] = m_la[9] + yen * 300;
        // Only whole fund units are added; the remainder stays in m_la[9] for the next arrival.
        addFund(m_la[9] / 300000L);
        m_la[9] = m_la[9] % 300000L;
    }
}
