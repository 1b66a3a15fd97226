internal partial class MainCanvas : Canvas {
    public DJFont m_fontM;
    public DJFont m_fontS;
    public DJFont m_fontT;
    public int RND_type;
    public int RND_count;
    public int m_iState;
    public int m_iWndBG;
    public int m_iWndTitleBG;
    public int m_iWndTitleMenu;
    public int m_iWndTitleHajime;
    public int m_iWndTitleChoMapSize;
    public int m_iWndTitleChoTimeScale;
    public int m_iWndTitleSonotaA;
    public int m_iWndTitleSonotaB;
    public int m_iWndTitleLogin;
    public int m_iWndCmd;
    public int m_iWndCRail;
    public int m_iWndCRSecchi;
    public int m_iWndCRKouka;
    public int m_iWndCRKFusetsu;
    public int m_iWndCTrain;
    public int m_iWndCStation;
    public int m_iWndCSignal;
    public int m_iWndCTochi;
    public int m_iWndCRoad;
    public int m_iWndCFunc;
    public int m_iWndCInfo;
    public int m_iWndCFCPut;
    public int m_iWndCFC3D;
    public int m_iWndCFCBalance;
    public int m_iWndCFCFont;
    public int m_iWndCFCEtc;
    public int m_iWndAssets;
    public int m_iWndIncome;
    public int m_iWndAccount;
    public int m_iWndSystem;
    public int m_iWndRailTyp;
    public int m_iWndDate;
    public int m_iWndFund;
    public int m_iWndTime;
    public int m_iWndMsg;
    public int m_iWndCoordinateM;
    public int m_iWndCoordinateR;
    public int m_iWndPointCmd;
    public int m_iWndFormCmd;
    public int m_iWndFormState;
    public int m_iWndStationName;
    public int m_iWndStationNameS;
    public int m_iWndStationCmd;
    public int m_iWndStationWait;
    public int m_iWndStationState;
    public int m_iWndStation_p;
    public int m_iWndTrainCmd;
    public int m_iWndTrainPrm;
    public int m_iWndTravelerCmd;
    public int m_iWndTravelerPrm;
    public int m_iWndCarCmd;
    public int m_iWndCarPrm;
    public int m_iWndTrainState;
    public int m_iWndTrainStateB;
    public int m_iWndTrainStateC;
    public int m_iWndTrainPassenger;
    public int m_iWndDriveStateA;
    public int m_iWndDiaM;
    public int m_iWndDiaTime;
    public int m_iWndCost;
    public int m_iWndTrainList;
    public int m_iWndRank;
    public int m_iWndYesNo;
    public int m_iWndBuyTrainList;
    public int m_iWndBuyTrainPrm;
    public int m_iWndBuyTrOld;
    public int m_iWndEntryMain;
    public int m_iWndEntryCmd;
    public int m_iWndRankResultMain;
    public int m_iWndChoice;
    public int m_iMsgWait;
    public int m_iAccountWait;
    public int m_bRepaint;
    public int m_bPaint;
    public int m_bNextFrame;
    public int m_bWaitNF;
    public int m_bSend;
    public int m_bLogin;
    public static int m_b2IME;
    public J_String m_sNickName;
    public int m_iFileSize;
    public int m_iWaitPassenger;
    public int m_iIdx;
    public int m_iRailTyp;
    public int m_iArrowY;
    public int m_iArrowX;
    public int m_iArrowR;
    public int m_bCmd;
    public int m_bCCost;
    public int m_bCRail;
    public int m_bCRSecchi;
    public int m_bCRKouka;
    public int m_bCRKFusetsu;
    public int m_bCStation;
    public int m_bCTrain;
    public int m_bCSignal;
    public int m_bCTochi;
    public int m_bCRoad;
    public int m_bCFunc;
    public int m_bCInfo;
    public int m_bCFCPut;
    public int m_bCFC3D;
    public int m_bCFCBalance;
    public int m_bCFCFont;
    public int m_bCFCEtc;
    public int m_bCStatus;
    public int m_bCSystem;
    public int m_bAccount;
    public int m_bRailTyp;
    public int m_iCmdNow;
    public int m_iCmdPrm;
    public int m_bCursorM;
    public int m_bCursorR;
    public int m_iYesNoY;
    public int m_iSubCmdPos;
    public long m_sqwCost;
    public int m_iFZ;
    public int m_iFY;
    public int m_iFX;
    public int m_iFCY;
    public int m_iFCX;
    public int m_iNZ;
    public int m_iNY;
    public int m_iNX;
    public int m_iVV;
    public int m_iVH;
    public int m_iFT;
    public int m_iDia;
    public int m_bPointDia;
    public int m_bPointCmd;
    public int m_bFormDia;
    public int m_bFormCmd;
    public int m_bStation;
    public int m_bTrainCmd;
    public int m_bTravelerCmd;
    public int m_bCarCmd;
    public int m_bBuyTrain;
    public int m_bBuyTrainList;
    public int m_bBuyTrainPrm;
    public int m_bYesNo;
    public int m_iDiaPos;
    public int m_iDiaPF;
    public int m_iDiaPS;
    public int m_bDiaC;
    public int m_iTrainIdx;
    public int m_bTrainLock;
    public int m_bTravelerLock;
    public int m_bCarLock;
    public int m_bTrainView;
    public int m_bTravelerView;
    public int m_bCarView;
    public int m_bDrive;
    public int m_b3DView;
    public int m_iDriveAN;
    public int m_iDriveHandle;
    public int m_iDriveSpeed;
    public int m_iDriveMaxSpeed;
    public int m_iTrainC;
    public int m_iTrainS;
    public int m_bTrain;
    public uint m_dwCount;
    public int m_iBeforeSecond;
    public int m_iBeforeMinute;
    public int m_iBeforeHour;
    public int m_iBeforeDay;
    public int m_iBeforeMonth;
    public int m_iBeforeYear;
    public int m_iBuyTrain;
    public int m_iBuyTrainCom;
    public int m_iBuyTrainClr;
    public int m_iBuyTrainC;
    public int m_iBuyTrainS;
    public int m_iBuyTrainP;
    public uint m_dwLastRefresh;
    public long m_lSaveDT;
    public int m_iNextCount;
    public int m_iScanKeyCount;
    public byte m_bPutMap;
    public byte m_bPutRail3D;
    public byte m_bPutDateTime;
    public int m_iPutRailFZ;
    public int m_iPutRailFY;
    public int m_iPutRailFX;
    public int m_iPutRailTZ;
    public int m_iPutRailTY;
    public int m_iPutRailTX;
    public int m_iPutRailCol;
    public int m_bPutSketch;
    public byte m_bPutTrainStC;
    public int m_iPutTrainStC;
    public int m_iSumHouseLv;
    public int m_iSumOfficeLv;
    public int m_iTakeTrainNum;
    public int[] m_iaTakeTrain;
    public long m_lSCY;
    public long m_lSCX;
    public long m_lMCZ;
    public byte m_bWM_TIMER;
    public uint m_dwPaintTime;
    public int m_iCapitalState;
    public byte m_bAnyKey;
    public sbyte[] m_sbaSelectRegion;
    public int[] m_iaRailList;
    public int[] m_iaTrainPassenger;
    public int[] m_iaUseMesh;
    public int[] m_iaChoiceWnd;
    public Transform m_trans;
    public Primitive m_prCursorRA;
    public Primitive m_prCursorRB;
    public Primitive m_prCursorRW;
    public Group m_grCursorR;
    public Primitive m_prCursorMA;
    public Primitive m_prCursorMB;
    public Primitive m_prCursorMW;
    public Group m_grCursorM;
    public Primitive m_prCursorMouse;
    public Primitive m_prArrow;
    public Primitive m_prSelectRegion;
    public Primitive m_prSea;
    public Primitive m_prPlatform;
    public Primitive m_prPfPillar;
    public Primitive m_prYard;
    public Primitive m_prStBuild;
    public Primitive m_prTrain1;
    public Primitive m_prTrain2;
    public Primitive m_prRail1;
    public Primitive m_prRail2;
    public Primitive m_prRailE;
    public Primitive m_prPier;
    public Primitive m_prSky;
    public Primitive[] m_praGroundN;
    public Primitive[] m_praGroundP;
    public int[] m_iaGroundID;
    public Primitive m_prPoleH;
    public Primitive m_prPoleL;
    public Primitive m_prPeople;
    public Primitive m_prCar;
    public Group m_grTrain;
    public Group m_grRailG;
    public Group m_grRailE;
    public Model[] m_modelBuilding;
    public Model m_moRoadH;
    public Model m_moRoadL;
    public Model m_moRoadT;
    public Model m_moRoadC;
    public Model[] m_modelPlugin;
    public int[] m_iMPHL;
    public int[] m_iMPOL;
    public int m_iMPCnt;
    public Object3D[] m_texture;
    public Object3D[] m_texPlugin;
    public int m_iMouseY;
    public int m_iMouseX;
    public int m_iMouseL;
    public int m_iMouseLY;
    public int m_iMouseLX;
    public int m_iMouseLRCY;
    public int m_iMouseLRCX;
    public long m_lMouseLMY;
    public long m_lMouseLMX;
    public long m_lMouseLMCY;
    public long m_lMouseLMCX;
    public int m_iMouseR;
    public int m_iMouseM;
    public int m_iMouseWheel;
    public byte m_bMouseMove;
    public int m_bMouseClick;
    public int m_bCursorMap;
    public int m_i3DView;
    public short[] m_swa3DView;
    public unsafe HBITMAP__* m_hBMP;
    public int m_iBMPWidth;
    public int m_iBMPHeight;
    public double m_dLowerY;
    public double m_dLowerX;
    public int m_iBlockSize;
    public int m_iDiaSizeY;
    public int m_iDiaSizeX;
    public sbyte[] m_sba;
    public short[] m_swa;
    public int[] m_sdwa;
    public long[] m_la;
    public int[] m_sdwaMapIdx;
    public int[] BuyTrainClr;
    public sbyte[] LoginID;
    public sbyte[] LoginPass;
    public sbyte[] Plugin;
    public sbyte m_sbVer;
    public short m_swMeshSize;

    public override unsafe void processIMEEvent(
        sbyte* s
    ) {
        // m_b2IME is static, so this flag is shared by every MainCanvas instance rather than being
        // per canvas.
        m_sIME.op_Assign(s); m_b2IME = 3;
    }

    /// <summary>
    /// Fills the 20 key slots that scanKey tests against getKeypadState; slot k counts as pressed
    /// when any bit of m_iaKA[k] is set. Slot 5 holds two bits, and those bits are also the masks
    /// of slots 8 and 10, so one physical bit can drive more than one slot.
    /// </summary>
    public void initKey() {
        m_iaKA[0] = 0x00020000;
        m_iaKA[1] = 0x00080000;
        m_iaKA[2] = 0x00010000;
        m_iaKA[3] = 0x00040000;
        m_iaKA[4] = 0x00100000;
        m_iaKA[5] = 0x00200001;
        m_iaKA[6] = 0x00000400;
        m_iaKA[7] = 0x00000800;
        m_iaKA[8] = 0x00200000;
        m_iaKA[9] = 0x00400000;
        m_iaKA[10] = 0x00000001;
        m_iaKA[11] = 0x00000002;
        m_iaKA[12] = 0x00000004;
        m_iaKA[13] = 0x00000008;
        m_iaKA[14] = 0x00000010;
        m_iaKA[15] = 0x00000020;
        m_iaKA[16] = 0x00000040;
        m_iaKA[17] = 0x00000080;
        m_iaKA[18] = 0x00000100;
        m_iaKA[19] = 0x00000200;
    }

    public byte initFont() {
        int size;
        // The font size follows the shorter side of the canvas, so a 240x320 canvas uses 240.
        if (getHeight() < getWidth()) { size = getHeight();
        } else { size = getWidth(); }

        byte result;
        // A zero-sized canvas returns 0 and leaves the fonts unset. An unchanged size returns 1
        // without reloading. Only a new size is stored in DJFont.m_iScr and reloads the three
        // fonts.
        if (size == 0) { result = 0; } else {
        if (DJFont.m_iScr == size) { result = 1; } else {
        DJFont.m_iScr = size;
        m_fontM = DJFont.getFont(3);
        m_fontS = DJFont.getFont(2);
        m_fontT = DJFont.getFont(1); result = 1; } } return result; }

    /// <summary>
    /// Updates the per-key timers in m_swaKey and the press states in m_sbaKey using the ms elapsed
    /// since the last scan, then returns the raw keypad bits.
    /// </summary>
    public int scanKey(int ms) {
        int k, step;
        int state = getKeypadState();
        for (k = 0; k < 20; k = k + 1) {
            if ((state & m_iaKA[k]) == 0) {
                // On release, a positive held timer resets to 0. Otherwise the timer counts down
                // by ms, so it holds minus the time since release.
                if (m_swaKey[k] > 0) {
                    m_swaKey[k] = 0; } else {
                    // step is the smaller of ms and the distance to -32768, so the short never
                    // wraps. For example, a timer of -32760 with ms 20 steps by 8 and stops at
                    // -32768.
                    if (ms < m_swaKey[k] + 32768) {
                        step = ms; } else {
                        step = m_swaKey[k] + 32768; }
                    m_swaKey[k] = (short)(m_swaKey[k] - step); }
                m_sbaKey[k] = 0; } else {
                // State 1 marks the first scan of a press, with the timer restarted at 0. Later
                // scans add ms and report state 2.
                if (m_sbaKey[k] == 0) {
                    m_sbaKey[k] = 1;
                    m_swaKey[k] = 0; } else {
                    m_swaKey[k] = (short)(m_swaKey[k] + ms);
                    m_sbaKey[k] = 2;
                    // After 144 held, the timer drops back to 128 and the state becomes 3. With ms
                    // 50 the states run 1, 2, 2, 3, and then 3 on every later scan, because each
                    // scan overshoots 144 again.
                    if (m_swaKey[k] >= 144) {
                        m_swaKey[k] = 128;
                        m_sbaKey[k] = 3; } } } }
        return state; }

    /// <summary>
    /// Returns the index of the first zero byte, or the array length when no zero byte is present.
    /// </summary>
    public int strlen(sbyte[] a) {
        int len = 0;
        while (len < a.Length) {
            if (a[len] == 0) { return len; }
            len = len + 1; }
        return len; }

    /// <summary>
    /// Pseudo-random value in 0..n-1 for positive n, driven by RND_count and RND_type, which every
    /// call changes.
    /// </summary>
    public int RND_get(int n) {
        // A count outside 1..2047 is wrapped by % 2047 and bumps the type. A type outside 0..4095
        // is wrapped by % 4095.
        if (RND_count < 1 || RND_count > 2047) {
            RND_count = RND_count % 2047;
            RND_type = RND_type + 1; }
        if (RND_type < 0 || RND_type > 4095) {
            RND_type = RND_type % 4095; }
        RND_count = RND_count + 1;
        // Example: type 0 and count 1 give count 2 and value 780825045. With n 10 the count
        // becomes 12 and the call returns 5.
        int value = (1561650090 - RND_type) / RND_count;
        RND_count = RND_count + n;
        return value % n; }

    public int abs(int n) {
        int result; if (n > 0) { result = n; } else { result = -n; }
        return result; }

    /// <summary>
    /// Counts decimal digits of the magnitude, capped at 12. For example, -12345 gives 5 and 0
    /// gives 1.
    /// </summary>
    public int getKeta(long n) {
        if (n < 0L) { n = -n; }
        int digits;
        if (n < 10L) { digits = 1; }
        else if (n < 100L) { digits = 2; }
        else if (n < 1000L) { digits = 3; }
        else if (n < 10000L) { digits = 4; }
        else if (n < 100000L) { digits = 5; }
        else if (n < 1000000L) { digits = 6; }
        else if (n < 10000000L) { digits = 7; }
        else if (n < 100000000L) { digits = 8; }
        else if (n < 1000000000L) { digits = 9; }
        else if (n < 10000000000L) { digits = 10; }
        else if (n < 100000000000L) { digits = 11; }
        else { digits = 12; }
        return digits; }

    public int getKeta(int n) { return getKeta((long)n); }

    public int getSign(int n) {
        int sign;
        if (n > 0) { sign = 1; }
        else if (n < 0) { sign = -1; }
        else { sign = 0; }
        return sign; }

    /// <summary>
    /// Counts only the low eight bits, so 0x1FF gives 8.
    /// </summary>
    public int countBitByte(int a) {
        int count = 0;
        if ((a & 1) == 1) { count = count + 1; }
        if ((a & 2) == 2) { count = count + 1; }
        if ((a & 4) == 4) { count = count + 1; }
        if ((a & 8) == 8) { count = count + 1; }
        if ((a & 16) == 16) { count = count + 1; }
        if ((a & 32) == 32) { count = count + 1; }
        if ((a & 64) == 64) { count = count + 1; }
        if ((a & 128) == 128) { count = count + 1; }
        return count; }

    /// <summary>
    /// Hex digit count of the magnitude, capped at 8. For example, 255 gives 2 and 256 gives 3.
    /// </summary>
    public int getKetaHex(long n) {
        if (n < 0L) { n = -n; }
        int digits;
        if (n < 16L) { digits = 1; }
        else if (n < 256L) { digits = 2; }
        else if (n < 4096L) { digits = 3; }
        else if (n < 65536L) { digits = 4; }
        else if (n < 1048576L) { digits = 5; }
        else if (n < 16777216L) { digits = 6; }
        else if (n < 268435456L) { digits = 7; }
        else { digits = 8; }
        return digits; }

    /// <summary>
    /// Doubles once per decrement until n goes negative. pow_2(3) gives 8, and any n of 0 or less
    /// gives 1.
    /// </summary>
    public int pow_2(int n) {
        int value = 1;
        while (true) { n = n - 1;
            if (n < 0) { break; }
            value = value * 2; }
        return value; }

    /// <summary>
    /// The result is 256 times pow_2(n / 8), scaled by a fixed ratio picked by n % 8, using integer
    /// arithmetic throughout.
    /// </summary>
    public int pow_2_8(int n) {
        int result;
        int baseValue = pow_2(n / 8) * 256;
        int rest = n % 8;
        // Example: n 9 gives baseValue 512 and rest 1, so 512 * 253 / 232 = 558.
        if (rest == 1) { result = baseValue * 253 / 232; }
        else if (rest == 2) { result = baseValue * 44 / 37; }
        else if (rest == 3) { result = baseValue * 83 / 64; }
        else if (rest == 4) { result = baseValue * 239 / 169; }
        else if (rest == 5) { result = baseValue * 128 / 83; }
        else if (rest == 6) { result = baseValue * 37 / 22; }
        else if (rest == 7) { result = baseValue * 255 / 139; }
        else { result = baseValue; }
        return result; }

    /// <summary>
    /// The work is done by pow_2_8(n / 2); odd n adds a further float factor. Example: n 3 gives
    /// pow_2_8(1) = 279, then 279 * 1.0442737 truncates to 291.
    /// </summary>
    public int pow_2_16(int n) {
        float factor = 1.0f;
        if ((n & 1) != 0) { factor = 1.0442737f; }
        return (int)((double)(float)pow_2_8(n / 2) * factor); }

    /// <summary>
    /// Writes d into bit ib of a packed bit array, where d is expected to be 0 or 1. Example: ib 10
    /// touches asb[1] with mask 4.
    /// </summary>
    public void setABit(sbyte[] asb, int ib, int d) {
        int idx = ib / 8;
        int mask = 1 << ib % 8;
        // Because - binds tighter than &, this clears the target bit before the OR sets it from d.
        asb[idx] = (sbyte)(asb[idx] & 255 - mask);
        asb[idx] = (sbyte)(asb[idx] | mask * d); }

    /// <summary>
    /// Copies the bytes of s into a from index off and zero-fills once s runs out. The loop stops
    /// when len reaches 0 or k reaches a.Length, whichever comes first.
    /// </summary>
    public void setSByteA(
        sbyte[] a, int off, int len, J_String s
    ) {
        int k;
        sbyte[] bytes = s.getBytes();
        for (k = 0; k < a.Length && len > 0; k = k + 1) {
            if (k < bytes.Length) { a[k + off] = bytes[k]; }
            else { a[k + off] = 0; }
            len = len - 1; }
    }

    /// <summary>
    /// The len of 65535 lets the loop run to the end of a, so the whole array ends up as the string
    /// bytes followed by zeros.
    /// </summary>
    public void setSByteA(sbyte[] a, J_String s) {
        setSByteA(a, 0, 65535, new J_String(s)); }

    /// <summary>
    /// Expands n bytes starting at asb[i] into an array of n * 8 entries, each 0 or 1, with the
    /// lowest bit of each byte first.
    /// </summary>
    public sbyte[] toASBFromABit(sbyte[] asb, int i, int n) {
        int k;
        sbyte[] bits = new sbyte[n * 8];
        for (k = 0; k < n; k = k + 1) {
            toASBFromBit(bits, k * 8, asb[k + i]); }
        return bits; }

    public void toASBFromBit(sbyte[] asb, int i, int bt) {
        for (int k = 0; k < 8; k = k + 1) {
            asb[i + k] = (sbyte)toBitFromByte(bt, k); } }

    /// <summary>
    /// Dividing the masked value by the mask yields 0 or 1. A negative sbyte passed in as int still
    /// has its low eight bits intact, so bit 7 reads as 1.
    /// </summary>
    public int toBitFromByte(int bt, int i) {
        int mask = 1 << i;
        return (bt & mask) / mask; }

    /// <summary>
    /// Builds the string only up to the first zero byte, so these buffers behave as zero-terminated
    /// strings.
    /// </summary>
    public J_String toString(sbyte[] a) {
        return new J_String(a, 0, strlen(a)); }

    public static unsafe int openFile(
        sbyte* fn, sbyte* filter
    ) {
        return openFile(fn, filter, 260, 0, 0); }

    public readonly J_String m_sCopyData = new J_String();
    public readonly J_String m_sCSV = new J_String();
    public readonly J_String m_sDXF = new J_String();
    public readonly J_String m_sXML = new J_String();
    public readonly TUGrph m_tug = new TUGrph();

    /// <summary>
    /// TUWnd2.init runs first and init() runs last. The shared collections are reset to empty and
    /// the arrays and limits are sized before init() runs.
    /// </summary>
    public MainCanvas() { TUWnd2.init();
        m_sba = new sbyte[22];
        m_swa = new short[8];
        m_sdwa = new int[20];
        m_la = new long[15];
        // The map starts as 0 by 0 with mesh size 100; setMapSize_ryx later replaces it with the
        // real size.
        Map.init(0, 0, 100);
        Crossing.resize(0);
        Station.resize(0); StBuild.resize(0);
        FoBuild.resize(0);
        Form.resize(0);
        Train_rs.resize(0); Train.init();
        Antenna.resize(0);
        Rail.resize(0);
        Building.resize(0);
        Heisoku.resize(0);
        Signal.resize(0);
        Road.resize(0);
        Bunki.init(256);
        Block.init(0);
        Route.resize(0);
        Transfer.resize(0);
        Destination.resize(0);
        Traveler.resize(0);
        Car.resize(0); BuyTrainClr = new int[47];
        LoginID = new sbyte[15]; LoginPass = new sbyte[15];
        Plugin = new sbyte[16];
        m_sdwaMapIdx = new int[0];
        m_sbaSelectRegion = new sbyte[0];
        // These caps and the m_sba flags at 5, 19 and 21 are defaults that every new canvas starts
        // with.
        Train.m_max = 30;
        Station.m_max = 50;
        m_sba[5] = 1;
        m_sba[19] = 1;
        m_sba[21] = 1;
        m_texture = new Object3D[48];
        m_texPlugin = new Object3D[1024];
        m_swMeshSize = 100;
        m_iaGroundID = new int[2401];
        init();
    }

    public unsafe void getPostHed(
        ref J_String a, sbyte* apl, sbyte* cmd, J_String prm
    ) {
        // The login ID and password are passed only up to their first zero byte.
        TUFile.getPostHed(ref a, toString(LoginID), toString(LoginPass),
            new J_String(apl), new J_String(cmd), prm);
    }

    /// <summary>
    /// Scales mesh counts to raw units so that setMapSize_ryx can divide them back down.
    /// </summary>
    public void setMapSize(int y, int x) {
        setMapSize_ryx(y*m_swMeshSize, x*m_swMeshSize); }

    public void setMapSize_ryx(int y, int x) {
        // Integer division drops any remainder. With mesh size 100, setMapSize_ryx(2550, 1000)
        // stores 25 rows and 10 columns.
        m_swa[0] = (short)(y / m_swMeshSize);
        m_swa[1] = (short)(x / m_swMeshSize);
        // Sub.init must run before Block.init, because the block count is read from Sub.m_iBY *
        // Sub.m_iBX.
        Sub.init(m_swa[0], m_swa[1], m_swMeshSize);
        Block.init(Sub.m_iBY * Sub.m_iBX);
        Map.init(m_swa[0], m_swa[1], m_swMeshSize);
        // Both per-cell arrays are reallocated with one entry per map cell, which discards their
        // old contents.
        m_sdwaMapIdx = new int[m_swa[0] * m_swa[1]];
        m_sbaSelectRegion = new sbyte[m_swa[0] * m_swa[1]];
        m_iIdx = 0; }

    /// <summary>
    /// Reserves a branch index with Bunki.addIndex, which returns -1 when nothing can be added.
    /// With s 0 only that index is returned. Otherwise rails and Heisoku are split at z, y, x
    /// before Bunki.add records the point.
    /// </summary>
    public int addPoint(int z, int y, int x, int d, int s) {
        int result; int idx = Bunki.addIndex();
        if (idx == -1) { result = -1;
        } else if (s == 0) { result = idx;
        } else {
        Rail.division(z, y, x);
        Heisoku.division(z, y, x);
        result = Bunki.add(z, y, x, d); }
        return result; }

    /// <summary>
    /// Runs the train simulation for up to ms in chunks and returns how much time was actually
    /// simulated. This can be less than ms when the 500-unit refresh limit cuts the loop short.
    /// </summary>
    public int advanceTrain(int ms) {
        int t, dd, diaTime, form, elapsed, railIdx, next0; int[] counts = null; elapsed = 0;
        int cost, next1;
        while (elapsed < ms) {
            // The first chunk always runs. Later chunks stop and request a repaint once
            // timeGetTime shows 500 since m_dwLastRefresh.
            if (elapsed > 0 && Module1.timeGetTime() - m_dwLastRefresh >= 500) {
                m_bRepaint = 1;
                break; }
            // Only element 0, the time advanced, is used here; every arranged train is then
            // examined below.
            counts = advanceTrain_nextCount(ms - elapsed);
            elapsed = elapsed + counts[0];
            walk(counts[0]);
            for (t = 0; t < Train.size(); t = t + 1) {
                if (Train.isArrange(t) == 0) { continue; }
                if (Train.m_SP[t] < 0) { continue; }
                if (Train.isOnTheWay(t) != 0) { continue; }
                // A train stopped at zero speed with a form and nothing left of NP is handled by
                // takeTrain. NP is then loaded with half the spare form length plus a fixed
                // constant, and NF becomes -2 as a marker for the next pass.
                if (Train.m_NP[t] <= 0L && Train.m_SP[t] == 0 && Train.m_NF[t] >= 0) {
                    takeTrain(t);
                    Train.m_NP[t] = (FoBuild.getFormTotalLength_um(Train.m_NF[t]
                        ) - Train.length_um(t)) / 2L + 12672000000L;
                    Train.m_NF[t] = -2; continue; }
                // When the -2 marker's NP is used up, the train is cleared to -1 and searchForm
                // looks for its next form.
                if (Train.m_NF[t] == -2 && Train.m_NP[t] <= 0L) {
                    Train.m_NF[t] = -1;
                    Train.searchForm(t); continue; }
                form = Train.m_NF[t];
                if (form >= 0 && Train.m_NP[t] <= 0L) {
                    diaTime = getDiaTime();
                    dd = Form.getDD(form, diaTime);
                    // Slot code 4, or a form shorter than the train, makes the train look for
                    // another form instead of stopping at this one.
                    if (dd == 4 || FoBuild.getFormTotalLength(form) < Train.length_cm(t)) {
                        Train.searchForm(t);
                        if (t == m_iTrainIdx) { m_bPutTrainStC = 0; }
                        continue; }
                    if (Train.arrive(t, getDiaRecordTime(), form) == 0) {
                        Train.m_DiaIdx[t] = 0; }
                    trainGetOff(t, Form.m_st[form]);
                    // Low three bits equal to 1, or a stop form, turn the train around before it
                    // waits.
                    if ((dd & 7) == 1 || Rail.isStopForm(form) != 0) {
                        Train.reverse(t, 0); }
                    // Codes 2 and 3 give fixed waits of 30000 and 300000. Negative SP is counted
                    // up toward zero by advanceTrain_nextCount.
                    if (dd == 2) {
                        Train.m_SP[t] = -30000;
                        continue; }
                    if (dd == 3) {
                        Train.m_SP[t] = -300000;
                        continue; }
                    // Scans forward through the 144 slots, wrapping, until it finds a slot code of
                    // 2 or more. diaTime is left one past the slot found.
                    do {
                        dd = Form.getDD(form, diaTime % 144);
                        diaTime = diaTime + 1;
                    } while (dd < 2);
                    if (dd == 4) { diaTime = diaTime - 1; }
                    // Each slot spans 600000 units of m_la[0], so 144 slots make one
                    // Sub.MILLSECPERDAY. Example: time of day 3900000 and code 2 found in slot 7
                    // leave diaTime 8. SP is then 3900000 - 4800000 + 570000 = -330000, so the
                    // train departs at 4230000.
                    Train.m_SP[t] = (int)(m_la[0] % Sub.MILLSECPERDAY - diaTime * 1000 * 60 * 10);
                    if (dd == 2) { Train.m_SP[t] = Train.m_SP[t] + 570000; }
                    if (dd == 3) { Train.m_SP[t] = Train.m_SP[t] + 300000; }
                    // The departure is always at least 30000 away, even when the computed time has
                    // already passed.
                    if (Train.m_SP[t] > -30000) {
                        Train.m_SP[t] = -30000; }
                    continue; }
                // The shift binds before ^, so this flips bit 14 of the rail index.
                railIdx = Train.getRI(t, 0) ^ 1 << 14;
                next0 = Rail.getConnect(railIdx, 0);
                next1 = Rail.getConnect(railIdx, 1);
                // With no forward connection, the train tries to reverse. If that fails, its
                // travelers are unplaced and the cached passenger list is dropped.
                if (next0 < 0) { if (Train.reverse(t, 1) == 0) {
                    Traveler.setNonPlacement(t);
                    m_iaTrainPassenger = null; }  continue; }
                if (next1 < 0) { moveRail(t, next0);  continue; }
                // At a fork, the branch state at the rail end for the current dia time chooses
                // connection 0 or 1.
                if (Bunki.isStraight(
                    Rail.getEndZYX(railIdx), getDiaTime()) != 0
                ) { moveRail(t, next0); } else {
                moveRail(t, next1); } } }
        // Repaints after as little as 16 since the last refresh, so short runs still update the
        // screen.
        if (Module1.timeGetTime() - m_dwLastRefresh >= 16) {
            m_bRepaint = 1; }
        // Accumulated running cost is charged in whole units of 300000 and the remainder is
        // carried over. For example, 750000 charges 2 and keeps 150000.
        cost = (int)(m_la[2] / 300000L);
        addFund(-cost);
        m_la[8] = m_la[8] + cost;
        m_la[2] = m_la[2] % 300000L;
        return elapsed; }

    public void moveRail(int ti, int rb) {
        // Flips bit 14 of the connection index before handing it to Train.moveRail.
        Train.moveRail(ti, rb ^ 1 << 14);
        // Only the selected train updates the station-state panel, and not while it carries the -2
        // marker.
        if (ti == m_iTrainIdx && Train.m_NF[ti] != -2) {
            int formIdx, x;
            // Rail coordinates are divided by 100 to get the map cell. A cell of type 6 with a
            // valid map index shows its FoBuild entry; any other cell clears the panel flag.
            int y = Train.getRY(ti, 0) / 100;
            x = Train.getRX(ti, 0) / 100;
            formIdx = getMapIdx(y, x);
            if (getMapTyp(y, x) != 6 || formIdx < 0) { m_bPutTrainStC = 0;
            } else { setTrainStateC(ti, FoBuild.m_fo[formIdx]); }
        }
    }

    /// <summary>
    /// Advances time in steps from Train.researchNextCount. It returns the total time in element 0,
    /// followed by the indices of trains that finished a wait or reported an event from
    /// Train.advance.
    /// </summary>
    public int[] advanceTrain_nextCount(int ms) {
        int t, step, count, cost;
        count = 0;
        int[] result = new int[Train.size() + 1];
        while (ms > 0) {
            step = Train.researchNextCount(ms);
            ms = ms - step;
            m_la[0] = m_la[0] + step;
            result[0] = result[0] + step;
            for (t = 0; t < Train.size(); t = t + 1) {
                if (Train.isArrange(t) == 0) { continue; }
                int speed, accel, newSpeed, diff, maxSpeed;
                speed = Train.m_SP[t];
                // A negative SP is a wait timer. Reaching zero clamps it to 0, records a departure
                // if the train has a form, and lists the train.
                if (speed < 0) {
                    Train.m_SP[t] = Train.m_SP[t] + step;
                    if (Train.m_SP[t] >= 0) {
                        Train.m_SP[t] = 0;
                        if (Train.m_NF[t] >= 0) {
                            Train.leave(t, getDiaRecordTime());
                            if (t == m_iTrainIdx) { m_bPutTrainStC = 0; } }
                        count = count + 1;
                        result[count] = t; } continue; }
                accel = 0;
                // A player-driven selected train targets m_iDriveSpeed scaled by Train.m_timesc /
                // 100; other trains target Train.getMaxSP_um.
                maxSpeed = t == m_iTrainIdx && m_bDrive != 0 ? (int)((long)m_iDriveSpeed * Train.m_timesc / 100) : Train.getMaxSP_um(t);
                diff = maxSpeed - speed;
                // Cost per time unit is getMaxSP_km * (m_rc + 2) / 512 and doubles while
                // accelerating. Example: 256 with m_rc 6 gives 4, or 8 while accelerating; over a
                // step of 100 that adds 800.
                cost = Train.getMaxSP_km(t) * (Train.m_rc[t] + 2) / 512;
                if (diff < 0) { Train.m_SP[t] = maxSpeed; }
                // A train above its target drops to it at once. One below the target accelerates,
                // but never past getMaxSP_um.
                if (diff > 0) {
                    accel = Train.getAcceleration(t);
                    cost = cost * 2;
                    if (Train.getMaxSP_um(t) < speed + accel * step) {
                        newSpeed = Train.getMaxSP_um(t);
                    } else { newSpeed = speed + accel * step; }
                    Train.m_SP[t] = newSpeed; }
                // Distance uses the speed from before this step plus half accel times step
                // squared.
                if (Train.advance(t, (long)speed * step + (long)accel * step * step / 2) != 0) {
                    count = count + 1;
                    result[count] = t; }
                m_la[2] = m_la[2] + cost * step;
                Train.m_IncomeD[t] = Train.m_IncomeD[t] - cost * step;
                Train.m_IncomeM[t] = Train.m_IncomeM[t] - cost * step;
                Train.m_IncomeY[t] = Train.m_IncomeY[t] - cost * step; }
            // A chunk ends as soon as any train is listed, or when m_la[0] reaches a multiple of
            // 10000.
            if (count > 0 || m_la[0] % 10000 == 0) { break; } }
        // Trims the result to the time slot plus the listed trains.
        return TUJLib.arrayresize(result, count + 1); }

    /// <summary>
    /// s must be nonzero. For example, s 1000 gives 814 for odd v and 576 for even v.
    /// </summary>
    public int advanceTrain_timeRequired(int v, int s) {
        int result; if ((v & 1) == 1) { result = 814587 / s;
        } else { result = 576000 / s; }
        return result; }

    /// <summary>
    /// Reads am as (y, x) pairs and returns the same array.
    /// </summary>
    public int[] buyTochi(int[] am) {
        int k;
        for (k = 0; k < am.Length; k = k + 2) {
            int x, y;
            long price, landValue;
            y = am[k];
            x = am[k + 1];
            // Road cells are skipped without being bought or retyped.
            if (Map.isRoad(y, x) != 0) { continue; }
            // The price is read before the cell is set to type 6.
            price = getPrice(y, x);
            setMapTyp(y, x, 6, -1);
            // A zero-price cell is still retyped to 6 but costs nothing.
            if (price == 0) { continue; }
            // Land value goes to m_la[5], the price above land value goes to m_la[8], and the full
            // price leaves the fund.
            landValue = getLandValue_myx(y, x);
            m_la[5] = m_la[5] + landValue;
            m_la[8] = m_la[8] + (price - landValue);
            addFund(-price); }
        return am; }

    public void buyTochi() {
        // m_sqwCost is charged as the price, so it must already match the region from m_iFY, m_iFX
        // to m_swa[4], m_swa[5].
        long value = selectRegion(m_iFY, m_iFX,
            m_swa[4], m_swa[5], 2);
        m_la[5] = m_la[5] + value;
        m_la[8] = m_la[8] + (m_sqwCost - value);
        addFund(-m_sqwCost);
    }

    public void sellTochi() {
        selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -3);
        m_la[5] = m_la[5] - m_sqwCost;
        // The sale returns 95 percent and records the other 5 percent in m_la[8]. Example: a cost
        // of 10000 returns 9500 and records 500.
        long proceeds = m_sqwCost * 95 / 100;
        m_la[8] = m_la[8] + (m_sqwCost - proceeds);
        addFund(proceeds);
    }

    public byte buyTrain() {
        byte ok;
        // A purchase is refused when m_la[1] plus getAssets() is negative.
        if (m_la[1] + getAssets() < 0) {
            ok = 0;
        } else {
            ok = buyTrain_main(m_iBuyTrainS + m_iBuyTrainC,
            m_iBuyTrainCom + 1,
            m_iTrainC + m_iTrainS);
        }
        return ok; }

    public byte buyTrain_main(int typ, int com, int num) {
        byte ok; int price = Train.getPrice(typ) * com;
        // The price is charged and added to m_la[3] only when Train.add returns an index of 0 or
        // more.
        if (Train.add(num, typ, com, getYM()) >= 0) {
            m_la[3] = m_la[3] + price;
            addFund(-price);
            ok = 1;
        } else {
            ok = 0; }
        return ok; }

    public void buyAssetsL(long l) {
        m_la[5] = m_la[5] + l;
        addFund(-l); }

    /// <summary>
    /// Months counted from year 0. For example, year 3 and month 4 give 39.
    /// </summary>
    public int getYM() {
        return m_iBeforeYear * 12 + m_iBeforeMonth - 1; }

    public void sellTrain(int n) {
        int value = Train.getValue(n, getYM());
        m_la[3] = m_la[3] - value;
        // 80 percent of the value is credited and the integer remainder goes to m_la[8]. Example:
        // 1005 credits 804 and records 201. The value is read before Train.sell removes the train.
        addFund(value * 8 / 10);
        m_la[8] = m_la[8] + (value - value * 8 / 10);
        Train.sell(n); }

    /// <summary>
    /// Adds v to all three counters in m_sdwa[6], m_sdwa[7] and m_sdwa[8].
    /// </summary>
    public void appropriateExpense(int v) {
        m_sdwa[6] = m_sdwa[6] + v;
        m_sdwa[7] = m_sdwa[7] + v;
        m_sdwa[8] = m_sdwa[8] + v; }

    public int checkArrowKey() {
        int[] dvyx = null;
        int pos;
        // The four direction keys only act on their first-press state, and all of them step the
        // same way through the list.
        if (m_sbaKey[0] == 1 || m_sbaKey[1] == 1 || m_sbaKey[2] == 1 ||
            m_sbaKey[3] == 1 || m_iMouseWheel != 0) {
            // The wheel moves one step toward zero per call, so a wheel value of 3 gives three
            // steps over three calls.
            m_iMouseWheel = m_iMouseWheel - getSign(m_iMouseWheel);
            // Lists (y, x) offset pairs for rail m_iArrowR, or for the point in m_sdwa[12..14]
            // when no rail is set.
            if (m_iArrowR >= 0) { dvyx = Rail.getAllDVYX(m_iArrowR);
            } else { dvyx = Rail.getAllDVYX(
             m_sdwa[12], m_sdwa[13], m_sdwa[14]); }
            // Moves to the pair after the current arrow position, wrapping to the first pair after
            // the last.
            pos = TUJLib.searchIndex2(dvyx, m_iArrowY, m_iArrowX) + 2;
            if (pos == dvyx.Length) { pos = 0; }
            m_iArrowY = dvyx[pos];
            m_iArrowX = dvyx[pos + 1];
            repaint(); }

        int result;
        // Confirm is checked before cancel, so key 4 or a left click wins when both happen in the
        // same call.
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0) {
            result = 1;
        } else if (m_sbaKey[5] == 1 || m_iMouseR == 1) {
            result = -1;
        } else { result = 0; }
        return result; }
}
