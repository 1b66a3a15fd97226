// 8x8 メッシュのブロック: 地価、住宅・事業所の点数、出入りの人数、行き先
class Block
{
    public static sbyte[] m_sb = null;
    public static short[] m_sw = null;
    public static short[] m_swLV = null;
    public static short[] m_swaDH = null;
    public static short[] m_swaDO = null;

    public static void init(int n)
    {
        m_sb = new sbyte[n];
        m_sw = new short[n];
        m_swLV = new short[n];
        m_swaDH = new short[n * 8];
        m_swaDO = new short[n * 8];
    }

    public static int size() { return m_swLV.Length; }

    public static void restore() { throw new System.NotImplementedException(); }
    public static int getLandValue(int i) { return m_swLV[i]; }
    public static void setLandValue(int i, int v) { m_swLV[i] = (short)v; }
    public static void orLandValue(int i, int v) { m_swLV[i] = (short)(m_swLV[i] | v); }
    public static void addHP(int by, int bx, int v) { throw new System.NotImplementedException(); }
    public static void addOP(int by, int bx, int v) { throw new System.NotImplementedException(); }
    public static void addHIn(int by, int bx, int p) { throw new System.NotImplementedException(); }
    public static void addOIn(int by, int bx, int p) { throw new System.NotImplementedException(); }
    public static void addHOut(int by, int bx, int p) { throw new System.NotImplementedException(); }
    public static void addOOut(int by, int bx, int p) { throw new System.NotImplementedException(); }
    public static int getHIn(int by, int bx) { throw new System.NotImplementedException(); }
    public static int getOIn(int by, int bx) { throw new System.NotImplementedException(); }
    public static int resHInRest(int by, int bx) { throw new System.NotImplementedException(); }
    public static int resOInRest(int by, int bx) { throw new System.NotImplementedException(); }
    public static int getDestinationH(int i) { throw new System.NotImplementedException(); }
    public static int getDestinationO(int i) { throw new System.NotImplementedException(); }
    public static void setDestinationH(int i, int v) { throw new System.NotImplementedException(); }
    public static void setDestinationO(int i, int v) { throw new System.NotImplementedException(); }
    public static int getDestinationIdxH(int i) { throw new System.NotImplementedException(); }
    public static int getDestinationIdxO(int i) { throw new System.NotImplementedException(); }
    public static int getDestination(int i, int k) { throw new System.NotImplementedException(); }
    public static void eraseDestiantion(int di) { throw new System.NotImplementedException(); }
    public static byte isHouse(int i) { throw new System.NotImplementedException(); }
}
