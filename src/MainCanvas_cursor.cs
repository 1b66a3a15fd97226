internal partial class MainCanvas : Canvas
{
    /// <summary>
    /// Moves a grid cursor with keys, mouse and wheel, then reports the outcome. It returns 1 when
    /// m_sbaKey[4] equals 1 or isMouseClickL() is nonzero, and -1 when m_sbaKey[5] equals 1 or
    /// m_iMouseR equals 1. Otherwise it runs checkFunctionKey(ms) and returns 0. A rail-type click
    /// returns 0 early. When m_sba[5] is below 3 the cursor steps one cell per press; at 3 or more
    /// it glides by a distance scaled by ms.
    /// </summary>
    public int checkCursorKeyM(int ms)
    {
        int dx, dy, r, min, max, cx, cy, top, idx;
        // The stepping branch tests only bit 0 of each key state. The gliding branch below acts on
        // any positive key state.
        if (this.m_sba[5] < 3)
        {
            if ((m_sbaKey[0] & 1) == 1)
            {
                // The bound is exclusive, so m_swa[4] stays within 0..m_swa[0]-1. Once the
                // cursor's screen Y is within one font height plus one block of the bottom edge,
                // m_sdwa[15] is raised to scroll.
                if (this.m_swa[4] + 1 < this.m_swa[0])
                {
                    this.m_swa[4] = (short)(this.m_swa[4] + 1);
                    if (getCursorY(this.m_swa[4]) >= getHeight() - getFontSize() - this.m_iBlockSize)
                    {
                        // The drag code further down moves m_sdwa[15] by 100 for every
                        // m_iBlockSize pixels dragged, so 100 here scrolls by one block.
                        this.m_sdwa[15] = this.m_sdwa[15] + 100;
                    }
                }
                // This is reset on every press, even when the cursor is already at the edge and
                // did not move.
                this.m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[1] & 1) == 1)
            {
                if (this.m_swa[4] > 0)
                {
                    this.m_swa[4] = (short)(this.m_swa[4] - 1);
                    // The top margin is (m_sba[4] & 3) times two font heights. For example, low
                    // bits 2 and font size 12 give 48, so scrolling starts when the cursor Y drops
                    // below 60.
                    top = this.m_sba[4] & 3;
                    top = top * (getFontSize() * 2);
                    if (getCursorY(this.m_swa[4]) < top + getFontSize())
                    {
                        this.m_sdwa[15] = this.m_sdwa[15] - 100;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[2] & 1) == 1)
            {
                if (this.m_swa[5] > 0)
                {
                    this.m_swa[5] = (short)(this.m_swa[5] - 1);
                    // Scrolling starts when the cursor's screen X falls within one block of the
                    // left edge.
                    if (getCursorX(this.m_swa[5]) < this.m_iBlockSize)
                    {
                        this.m_sdwa[16] = this.m_sdwa[16] - 100;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[3] & 1) == 1)
            {
                if (this.m_swa[5] + 1 < this.m_swa[1])
                {
                    this.m_swa[5] = (short)(this.m_swa[5] + 1);
                    // On the right the margin is two blocks: scrolling happens once the cursor X
                    // passes getWidth() - 2 * m_iBlockSize.
                    if (getCursorX(this.m_swa[5]) > getWidth() - this.m_iBlockSize * 2)
                    {
                        this.m_sdwa[16] = this.m_sdwa[16] + 100;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            // When m_sba[5] is 2, the mouse-move flag is not cleared and only a repaint happens.
            // Only values below 2 move the cursor to the mouse.
            if (this.m_bMouseMove != 0) {
                if (this.m_sba[5] < 2)
                {
                    this.m_bMouseMove = 0;
                    // The mouse Y is flipped against the canvas height before conversion, so the
                    // pixel row m_iMouseY is counted from the bottom edge.
                    this.m_swa[4] = (short)getMYfromSY(getHeight() - this.m_iMouseY - 1);
                    this.m_swa[5] = (short)getMXfromSX(this.m_iMouseX);
                    if (this.m_swa[4] < 0)
                    {
                        this.m_swa[4] = 0;
                    }
                    if (this.m_swa[5] < 0)
                    {
                        this.m_swa[5] = 0;
                    }
                    // These mouse clamps use Map.m_my and Map.m_mx as inclusive limits. The arrow
                    // keys above use m_swa[0] and m_swa[1] as exclusive limits.
                    if (this.m_swa[4] > (short)Map.m_my)
                    {
                        this.m_swa[4] = (short)Map.m_my;
                    }
                    if (this.m_swa[5] > (short)Map.m_mx)
                    {
                        this.m_swa[5] = (short)Map.m_mx;
                    }
                }
                repaint();
            }
            if (this.m_sba[5] < 2)
            {
                // The fine position is cell index × mesh × 1000. For example, cell 7 with mesh 50
                // gives 350000. It is only resynced here while m_sba[5] is below 2.
                this.m_la[11] = (long)this.m_swa[4] * (long)this.m_swMeshSize * 1000L;
                this.m_la[12] = (long)this.m_swa[5] * (long)this.m_swMeshSize * 1000L;
            }
            // m_sdwa[13] and m_sdwa[14] hold cell × mesh without the ×1000 factor, for example 7 ×
            // 50 = 350.
            this.m_sdwa[13] = this.m_swa[4] * this.m_swMeshSize;
            this.m_sdwa[14] = this.m_swa[5] * this.m_swMeshSize;
        }
        else
        {
            // Each held key adds m_swa[2] × ms × component × 50 to the step. For example,
            // m_swa[2]=4, ms=20 and get3DVY()=0.5 give 2000. Keys 0 and 1 move against and along
            // (get3DVX, get3DVY). Keys 2 and 3 move along the perpendicular formed by swapping the
            // components and flipping one sign.
            dy = 0;
            dx = 0;
            if (m_sbaKey[0] > 0)
            {
                dy = dy - (int)((float)(this.m_swa[2] * ms) * (double)get3DVY() * 50d);
                dx = dx - (int)((float)(this.m_swa[2] * ms) * (double)get3DVX() * 50d);
                this.m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[1] > 0)
            {
                dy = dy + (int)((float)(this.m_swa[2] * ms) * (double)get3DVY() * 50d);
                dx = dx + (int)((float)(this.m_swa[2] * ms) * (double)get3DVX() * 50d);
                this.m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[2] > 0)
            {
                dy = dy - (int)((float)(this.m_swa[2] * ms) * (double)get3DVX() * 50d);
                dx = dx + (int)((float)(this.m_swa[2] * ms) * (double)get3DVY() * 50d);
                this.m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[3] > 0)
            {
                dy = dy + (int)((float)(this.m_swa[2] * ms) * (double)get3DVX() * 50d);
                dx = dx - (int)((float)(this.m_swa[2] * ms) * (double)get3DVY() * 50d);
                this.m_iMsgWait = 0;
                repaint();
            }
            // The fine position is clamped to 0..m_swa[0]×mesh×1000-1. That keeps the index
            // derived below at no more than m_swa[0]-1. For example, m_swa[0]=64 and mesh 50 give
            // a maximum of 3199999, which maps to index 63.
            if (dy != 0 || dx != 0)
            {
                this.m_la[11] = this.m_la[11] + dy;
                this.m_la[12] = this.m_la[12] + dx;
                this.m_iMsgWait = 0;
                if (0L > this.m_la[11])
                {
                    this.m_la[11] = 0L;
                }
                if (0L > this.m_la[12])
                {
                    this.m_la[12] = 0L;
                }
                if ((long)this.m_swa[0] * (long)this.m_swMeshSize * 1000L - 1L < this.m_la[11])
                {
                    this.m_la[11] = (long)this.m_swa[0] * (long)this.m_swMeshSize * 1000L - 1L;
                }
                if ((long)this.m_swa[1] * (long)this.m_swMeshSize * 1000L - 1L < this.m_la[12])
                {
                    this.m_la[12] = (long)this.m_swa[1] * (long)this.m_swMeshSize * 1000L - 1L;
                }
                // Every derived value follows from the clamped fine position. For example, 123456
                // with mesh 50 gives m_sdwa[15]=m_sdwa[13]=123 and cell index 123456/50/1000=2.
                this.m_la[13] = this.m_la[11];
                this.m_la[14] = this.m_la[12];
                this.m_sdwa[15] = (int)(this.m_la[11] / 1000L);
                this.m_sdwa[16] = (int)(this.m_la[12] / 1000L);
                this.m_sdwa[13] = this.m_sdwa[15];
                this.m_sdwa[14] = this.m_sdwa[16];
                this.m_swa[4] = (short)(this.m_la[11] / this.m_swMeshSize / 1000L);
                this.m_swa[5] = (short)(this.m_la[12] / this.m_swMeshSize / 1000L);
                repaint();
            }
            if (this.m_bMouseMove != 0)
            {
                repaint();
            }
        }
        // A left drag sets the scroll offset from the anchor m_iMouseLRCY/m_iMouseLRCX plus the
        // pixel distance from m_iMouseLY/m_iMouseLX, at 100 per block. When GetKeyState(16) is
        // negative, the rate is multiplied by 5. For example, with block 20, dragging 40 px gives
        // 200, or 1000 with the multiplier. X uses anchor minus current while Y uses current minus
        // anchor, so the two axes respond in opposite senses.
        if (this.m_iMouseL > 1 && this.m_bCursorMap != 0 && this.m_sba[5] < 2)
        {
            if (Module1.GetKeyState(16) < 0)
            {
                cy = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * 5 * 100 / this.m_iBlockSize;
                cx = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * 5 * 100 / this.m_iBlockSize;
            }
            else
            {
                cy = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * 100 / this.m_iBlockSize;
                cx = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * 100 / this.m_iBlockSize;
            }
            // The repaint is skipped when the drag has not changed either offset.
            if (this.m_sdwa[15] != cy || this.m_sdwa[16] != cx)
            {
                this.m_sdwa[15] = cy;
                this.m_sdwa[16] = cx;
                repaint();
            }
        }
        // Each unmodified wheel notch counts down m_iMouseWheel and calls renewBlockSize with
        // -(m_swa[2]/8+1), for example -6 at m_swa[2]=40. The call is retried, with the step
        // recomputed, while it returns 0, m_swa[2] stays above 1 and m_sba[5] is below 2. When
        // m_sba[5] is 2 or more, exactly one call is made per notch.
        while (this.m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
        {
            this.m_iMouseWheel--;
            while (this.m_swa[2] > 1 && renewBlockSize(-(this.m_swa[2] / 8 + 1)) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        // Negative notches enlarge the same way, by m_swa[2]/8+1 per call. This direction has no
        // upper-size guard.
        while (this.m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
        {
            this.m_iMouseWheel++;
            while (renewBlockSize(this.m_swa[2] / 8 + 1) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        // m_iRailTyp cycles through min..max inclusive and wraps at both ends. The range is 11..19
        // by default and widens to 3..100 when isPlugin(7) is nonzero. For example, decrementing
        // from 11 gives 19.
        if (this.m_bRailTyp != 0)
        {
            max = 19;
            min = 11;
            if (isPlugin(7) != 0)
            {
                max = 100;
                min = 3;
            }
            if ((m_sbaKey[6] & 1) == 1)
            {
                this.m_iRailTyp--;
                if (this.m_iRailTyp < min)
                {
                    this.m_iRailTyp = max;
                }
                repaint();
            }
            if ((m_sbaKey[7] & 1) == 1)
            {
                this.m_iRailTyp++;
                if (this.m_iRailTyp > max)
                {
                    this.m_iRailTyp = min;
                }
                repaint();
            }
            // The early return 0 after a hit on text 0 or 1 of m_iWndRailTyp keeps that click from
            // also counting as a confirm below.
            if (isMouseClickL() != 0)
            {
                idx = TUWnd2.searchTextIndex(this.m_iWndRailTyp, this.m_iMouseY, this.m_iMouseX);
                if (idx == 0)
                {
                    this.m_iRailTyp--;
                    if (this.m_iRailTyp < min)
                    {
                        this.m_iRailTyp = max;
                    }
                    repaint();
                    return 0;
                }
                if (idx == 1)
                {
                    this.m_iRailTyp++;
                    if (this.m_iRailTyp > max)
                    {
                        this.m_iRailTyp = min;
                    }
                    repaint();
                    return 0;
                }
            }
        }
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            this.m_iMsgWait = 0;
            r = 1;
        }
        else if (m_sbaKey[5] == 1 || this.m_iMouseR == 1)
        {
            this.m_iMsgWait = 0;
            r = -1;
        }
        else
        {
            // Function keys are processed only on frames where neither confirm nor cancel was
            // seen.
            checkFunctionKey(ms);
            r = 0;
        }
        return r;
    }
    /// <summary>
    /// Has the same contract and return values as checkCursorKeyM. In the stepping branch, though,
    /// the cursor lives in m_sdwa[13]/m_sdwa[14] as coordinates moved in steps of m_swMeshSize and
    /// bounded by Map.getRYMax() and Map.getRXMax(). The cell indexes m_swa[4]/m_swa[5] are derived
    /// from those coordinates afterwards, and scrolling steps by m_swMeshSize rather than 100.
    /// </summary>
    public int checkCursorKeyR(int ms)
    {
        int dx, dy, r, min, max, top, cx, cy, idx;
        if (this.m_sba[5] < 3)
        {
            dy = 0;
            dx = 0;
            if ((m_sbaKey[0] & 1) == 1)
            {
                // The upper bound is inclusive, so m_sdwa[13] may land exactly on getRYMax().
                if (this.m_sdwa[13] + this.m_swMeshSize <= Map.getRYMax())
                {
                    this.m_sdwa[13] = this.m_sdwa[13] + this.m_swMeshSize;
                    dy = this.m_swMeshSize;
                    if (getSYfromRY(this.m_sdwa[13]) >= getHeight() - getFontSize() - this.m_iBlockSize)
                    {
                        this.m_sdwa[15] = this.m_sdwa[15] + this.m_swMeshSize;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[1] & 1) == 1)
            {
                if (this.m_sdwa[13] > 0)
                {
                    this.m_sdwa[13] = this.m_sdwa[13] - this.m_swMeshSize;
                    dy = -this.m_swMeshSize;
                    top = this.m_sba[4] & 3;
                    // The top margin here is (m_sba[4] & 3) × two font heights × 13/12. For
                    // example, bits 2 and font 12 give 2×24×13/12 = 52.
                    top = top * (getFontSize() * 2 * 13);
                    top = top / 12;
                    if (getSYfromRY(this.m_sdwa[13]) < top + getFontSize())
                    {
                        this.m_sdwa[15] = this.m_sdwa[15] - this.m_swMeshSize;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[2] & 1) == 1)
            {
                if (this.m_sdwa[14] > 0)
                {
                    this.m_sdwa[14] = this.m_sdwa[14] - this.m_swMeshSize;
                    dx = -this.m_swMeshSize;
                    if (getSXfromRX(this.m_sdwa[14]) < this.m_iBlockSize)
                    {
                        this.m_sdwa[16] = this.m_sdwa[16] - this.m_swMeshSize;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[3] & 1) == 1)
            {
                // Rightward moves allow half a mesh of slack. With mesh 100 and getRXMax() 1000,
                // the cursor at 900 moves to 1000 and stops there. With a maximum of 1020, it
                // stops at 1000 because 1050 is not below 1020.
                if (this.m_sdwa[14] + this.m_swMeshSize / 2 < Map.getRXMax())
                {
                    this.m_sdwa[14] = this.m_sdwa[14] + this.m_swMeshSize;
                    dx = this.m_swMeshSize;
                    if (getSXfromRX(this.m_sdwa[14]) > getWidth() - this.m_iBlockSize * 2)
                    {
                        this.m_sdwa[16] = this.m_sdwa[16] + this.m_swMeshSize;
                    }
                }
                this.m_iMsgWait = 0;
                repaint();
            }
            if (this.m_bMouseMove != 0) {
                if (this.m_sba[5] < 2)
                {
                    this.m_bMouseMove = 0;
                    int ry = getRYfromSY(getHeight() - this.m_iMouseY - 1);
                    int rx = getRXfromSX(this.m_iMouseX);
                    // The mouse coordinates are rounded to the nearest mesh multiple. With mesh
                    // 100, 149 becomes 100 and 150 becomes 200. Small negatives truncate toward
                    // zero, and the clamps below catch anything still out of range.
                    this.m_sdwa[13] = (ry + this.m_swMeshSize / 2) / this.m_swMeshSize * this.m_swMeshSize;
                    this.m_sdwa[14] = (rx + this.m_swMeshSize / 2) / this.m_swMeshSize * this.m_swMeshSize;
                    if (this.m_sdwa[13] < 0)
                    {
                        this.m_sdwa[13] = 0;
                    }
                    if (this.m_sdwa[14] < 0)
                    {
                        this.m_sdwa[14] = 0;
                    }
                    if (this.m_sdwa[13] > Map.getRYMax())
                    {
                        this.m_sdwa[13] = Map.getRYMax();
                    }
                    if (this.m_sdwa[14] > Map.getRXMax())
                    {
                        this.m_sdwa[14] = Map.getRXMax();
                    }
                }
                repaint();
            }
            // The cell indexes are recomputed on every call in this branch. The fine position
            // m_la[11]/m_la[12] is resynced only when a key produced dy or dx, so a mouse move
            // alone leaves it unchanged.
            this.m_swa[4] = (short)(this.m_sdwa[13] / this.m_swMeshSize);
            this.m_swa[5] = (short)(this.m_sdwa[14] / this.m_swMeshSize);
            if (dy != 0 || dx != 0)
            {
                this.m_la[11] = (long)this.m_swa[4] * (long)this.m_swMeshSize * 1000L;
                this.m_la[12] = (long)this.m_swa[5] * (long)this.m_swMeshSize * 1000L;
            }
        }
        else
        {
            // Uses the same direction scheme as checkCursorKeyM, but with factor 100 and applied
            // to m_la[13]/m_la[14]. Unlike the other method, m_iMsgWait is reset only when the
            // position actually moves.
            dy = 0;
            dx = 0;
            if (m_sbaKey[0] > 0)
            {
                dy = (int)(dy + (float)(-this.m_swa[2] * ms) * (double)get3DVY() * 100d);
                dx = (int)(dx + (float)(-this.m_swa[2] * ms) * (double)get3DVX() * 100d);
            }
            if (m_sbaKey[1] > 0)
            {
                dy = (int)(dy + (float)(this.m_swa[2] * ms) * (double)get3DVY() * 100d);
                dx = (int)(dx + (float)(this.m_swa[2] * ms) * (double)get3DVX() * 100d);
            }
            if (m_sbaKey[2] > 0)
            {
                dy = (int)(dy + (float)(-this.m_swa[2] * ms) * (double)get3DVX() * 100d);
                dx = (int)(dx + (float)(this.m_swa[2] * ms) * (double)get3DVY() * 100d);
            }
            if (m_sbaKey[3] > 0)
            {
                dy = (int)(dy + (float)(this.m_swa[2] * ms) * (double)get3DVX() * 100d);
                dx = (int)(dx + (float)(-this.m_swa[2] * ms) * (double)get3DVY() * 100d);
            }
            if (dy != 0 || dx != 0)
            {
                this.m_la[13] = this.m_la[13] + dy;
                this.m_la[14] = this.m_la[14] + dx;
                // The upper clamp equals map size × mesh × 1000. For example, Map.m_my=64 and mesh
                // 50 give 3200000. The lower clamp is 0.
                if (this.m_la[13] > Map.m_my * 100 * this.m_swMeshSize * 10)
                {
                    this.m_la[13] = Map.m_my * 100 * this.m_swMeshSize * 10;
                }
                if (this.m_la[14] > Map.m_mx * 100 * this.m_swMeshSize * 10)
                {
                    this.m_la[14] = Map.m_mx * 100 * this.m_swMeshSize * 10;
                }
                if (this.m_la[13] < 0L)
                {
                    this.m_la[13] = 0L;
                }
                if (this.m_la[14] < 0L)
                {
                    this.m_la[14] = 0L;
                }
                this.m_la[11] = this.m_la[13];
                this.m_la[12] = this.m_la[14];
                this.m_sdwa[15] = (int)(this.m_la[11] / 1000L);
                this.m_sdwa[16] = (int)(this.m_la[12] / 1000L);
                this.m_swa[4] = (short)(this.m_la[11] / this.m_swMeshSize / 1000L);
                this.m_swa[5] = (short)(this.m_la[12] / this.m_swMeshSize / 1000L);
                // Each coordinate is the fine position / 10 / mesh, rounded to the nearest 100.
                // For example, 123456 with mesh 50 gives 12345, then 246, then (246+50)/100×100 =
                // 200.
                this.m_sdwa[13] = (int)((this.m_la[11] / 10L / this.m_swMeshSize + 50L) / 100L * 100L);
                this.m_sdwa[14] = (int)((this.m_la[12] / 10L / this.m_swMeshSize + 50L) / 100L * 100L);
                // m_lMCZ is the map height at the new cell scaled by mesh × 10. It is refreshed
                // only when the position moves.
                this.m_lMCZ = Map.getZ(this.m_swa[4], this.m_swa[5]) * this.m_swMeshSize * 10;
                this.m_iMsgWait = 0;
                repaint();
            }
            if (this.m_bMouseMove != 0)
            {
                repaint();
            }
            if (this.m_sba[5] < 2)
            {
                if (0L > this.m_la[11])
                {
                    this.m_la[11] = 0L;
                }
                if (0L > this.m_la[12])
                {
                    this.m_la[12] = 0L;
                }
                if ((long)this.m_swa[0] * (long)this.m_swMeshSize * 1000L - 1L < this.m_la[11])
                {
                    this.m_la[11] = (long)this.m_swa[0] * (long)this.m_swMeshSize * 1000L - 1L;
                }
                if ((long)this.m_swa[1] * (long)this.m_swMeshSize * 1000L - 1L < this.m_la[12])
                {
                    this.m_la[12] = (long)this.m_swa[1] * (long)this.m_swMeshSize * 1000L - 1L;
                }
                this.m_swa[4] = (short)(this.m_la[11] / this.m_swMeshSize / 1000L);
                this.m_swa[5] = (short)(this.m_la[12] / this.m_swMeshSize / 1000L);
                this.m_sdwa[13] = (int)((this.m_la[11] / 10L / this.m_swMeshSize + 50L) / 100L * 100L);
                this.m_sdwa[14] = (int)((this.m_la[12] / 10L / this.m_swMeshSize + 50L) / 100L * 100L);
            }
        }
        // Uses the same drag-to-scroll rule as checkCursorKeyM: 100 per block, times 5 when
        // GetKeyState(16) is negative.
        if (this.m_iMouseL > 1 && this.m_bCursorMap != 0 && this.m_sba[5] < 2)
        {
            if (Module1.GetKeyState(16) < 0)
            {
                cy = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * 5 * 100 / this.m_iBlockSize;
                cx = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * 5 * 100 / this.m_iBlockSize;
            }
            else
            {
                cy = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * 100 / this.m_iBlockSize;
                cx = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * 100 / this.m_iBlockSize;
            }
            if (this.m_sdwa[15] != cy || this.m_sdwa[16] != cx)
            {
                this.m_sdwa[15] = cy;
                this.m_sdwa[16] = cx;
                repaint();
            }
        }
        // Wheel zoom repeats checkCursorKeyM's rule: a step of m_swa[2]/8+1 per notch, retried
        // while renewBlockSize returns 0 and m_sba[5] is below 2.
        while (this.m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
        {
            this.m_iMouseWheel--;
            while (this.m_swa[2] > 1 && renewBlockSize(-(this.m_swa[2] / 8 + 1)) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        while (this.m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
        {
            this.m_iMouseWheel++;
            while (renewBlockSize(this.m_swa[2] / 8 + 1) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        // The height under the cursor is refreshed before the rail-type handling. The early
        // returns below therefore still leave m_sdwa[12] current.
        this.m_sdwa[12] = Map.getZ(this.m_swa[4], this.m_swa[5]);
        // Rail-type cycling matches checkCursorKeyM: 11..19 normally or 3..100 when isPlugin(7) is
        // nonzero, wrapping at both ends, with return 0 on a click hit.
        if (this.m_bRailTyp != 0)
        {
            max = 19;
            min = 11;
            if (isPlugin(7) != 0)
            {
                max = 100;
                min = 3;
            }
            if ((m_sbaKey[6] & 1) == 1)
            {
                this.m_iRailTyp--;
                if (this.m_iRailTyp < min)
                {
                    this.m_iRailTyp = max;
                }
                repaint();
            }
            if ((m_sbaKey[7] & 1) == 1)
            {
                this.m_iRailTyp++;
                if (this.m_iRailTyp > max)
                {
                    this.m_iRailTyp = min;
                }
                repaint();
            }
            if (isMouseClickL() != 0)
            {
                idx = TUWnd2.searchTextIndex(this.m_iWndRailTyp, this.m_iMouseY, this.m_iMouseX);
                if (idx == 0)
                {
                    this.m_iRailTyp--;
                    if (this.m_iRailTyp < min)
                    {
                        this.m_iRailTyp = max;
                    }
                    repaint();
                    return 0;
                }
                if (idx == 1)
                {
                    this.m_iRailTyp++;
                    if (this.m_iRailTyp > max)
                    {
                        this.m_iRailTyp = min;
                    }
                    repaint();
                    return 0;
                }
            }
        }
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            this.m_iMsgWait = 0;
            r = 1;
        }
        else if (m_sbaKey[5] == 1 || this.m_iMouseR == 1)
        {
            this.m_iMsgWait = 0;
            r = -1;
        }
        else
        {
            // As in checkCursorKeyM, function keys run only when there is no confirm or cancel.
            checkFunctionKey(ms);
            r = 0;
        }
        return r;
    }
    /// <summary>
    /// Handles keys and mouse input that do not move the cursor. The wheel is split by
    /// GetKeyState(16): negative means each notch changes speed, non-negative means it changes
    /// block size. m_iMouseM triggers changeStop when that state is negative. Only outside drive
    /// mode does it trigger change3D when the state is non-negative. The drive branch works on a
    /// local copy of ms, so the caller's value is untouched.
    /// </summary>
    public void checkFunctionKey(int ms)
    {
        if (m_sbaKey[11] == 1)
        {
            changeStop();
        }
        if (this.m_iMouseM > 0 && Module1.GetKeyState(16) < 0)
        {
            this.m_iMouseM = 0;
            changeStop();
        }
        if (m_sbaKey[12] == 1)
        {
            downSpeed();
        }
        if (m_sbaKey[13] == 1)
        {
            upSpeed();
        }
        // One downSpeed or upSpeed call is made per notch, and m_iMouseWheel is driven back toward
        // 0.
        while (Module1.GetKeyState(16) < 0 && this.m_iMouseWheel > 0)
        {
            this.m_iMouseWheel--;
            downSpeed();
        }
        while (Module1.GetKeyState(16) < 0 && this.m_iMouseWheel < 0)
        {
            this.m_iMouseWheel++;
            upSpeed();
        }
        // Keys 14 and 15 resize by single steps with the same retry rule as the wheel. Growth is
        // allowed only while m_swa[2] is below 115, and shrinking only while it is above 1.
        if ((m_sbaKey[14] & 1) == 1)
        {
            while (this.m_swa[2] > 1 && renewBlockSize(-1) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        if ((m_sbaKey[15] & 1) == 1)
        {
            if (this.m_swa[2] < 115)
            {
                while (renewBlockSize(1) == 0 && this.m_sba[5] < 2) ;
            }
            repaint();
        }
        // These unmodified wheel loops duplicate the cursor methods' zoom. They act on any notches
        // still left in m_iMouseWheel.
        while (this.m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
        {
            this.m_iMouseWheel--;
            while (this.m_swa[2] > 1 && renewBlockSize(-(this.m_swa[2] / 8 + 1)) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        while (this.m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
        {
            this.m_iMouseWheel++;
            while (renewBlockSize(this.m_swa[2] / 8 + 1) == 0 && this.m_sba[5] < 2) ;
            repaint();
        }
        // In train, traveler or car view, each press of keys 0–3 nudges m_iVV or m_iVH by 1. This
        // runs in addition to the drive handling below.
        if (this.m_bTrainView != 0 || this.m_bTravelerView != 0 || this.m_bCarView != 0)
        {
            if ((m_sbaKey[0] & 1) == 1)
            {
                this.m_iVV++;
                repaint();
            }
            if ((m_sbaKey[1] & 1) == 1)
            {
                this.m_iVV--;
                repaint();
            }
            if ((m_sbaKey[2] & 1) == 1)
            {
                this.m_iVH--;
                repaint();
            }
            if ((m_sbaKey[3] & 1) == 1)
            {
                this.m_iVH++;
                repaint();
            }
        }
        if (this.m_bDrive != 0)
        {
            // scale and the ms multiplier are powers of two taken from m_sba[17] and m_sba[3]. For
            // example, m_sba[3]=3 multiplies ms by pow_2(2) before every adjustment below.
            int scale = pow_2(this.m_sba[17] - 1);
            ms *= pow_2(this.m_sba[3] - 1);
            if ((m_sbaKey[0] & 1) == 1)
            {
                // A press of key 0 raises the maximum speed by 2×ms. Key 1 lowers it by the same
                // amount, floored at 0.
                this.m_iDriveMaxSpeed += ms * 2;
                repaint();
            }
            if ((m_sbaKey[1] & 1) == 1)
            {
                this.m_iDriveMaxSpeed -= ms * 2;
                if (this.m_iDriveMaxSpeed < 0)
                {
                    this.m_iDriveMaxSpeed = 0;
                }
                repaint();
            }
            // While key 2 or key 3 is held, the handle moves by 2×ms per call, clamped to
            // ±scale×2000. Key 2 takes priority when both are held.
            if (m_sbaKey[2] > 0)
            {
                this.m_iDriveHandle += ms * 2;
                if (this.m_iDriveHandle > scale * 2000)
                {
                    this.m_iDriveHandle = scale * 2000;
                }
            }
            else if (m_sbaKey[3] > 0)
            {
                this.m_iDriveHandle -= ms * 2;
                if (this.m_iDriveHandle < scale * -2000)
                {
                    this.m_iDriveHandle = scale * -2000;
                }
            }
            else
            {
                // With no steering key held, the handle moves back by at most ms per call. The
                // step is capped at the handle's magnitude, so when getSign gives the handle's
                // sign it lands on 0 instead of overshooting. For example, a handle of -30 with ms
                // 50 becomes 0.
                int step;
                if (ms < abs(this.m_iDriveHandle))
                {
                    step = ms;
                }
                else
                {
                    step = abs(this.m_iDriveHandle);
                }
                this.m_iDriveHandle -= step * getSign(this.m_iDriveHandle);
            }
            // At full lock, a speed above scale×100 drops by ms per call and stops at scale×100.
            // For example, with scale 2 that is lock ±4000 and a floor of 200.
            if (abs(this.m_iDriveHandle) == scale * 2000 && this.m_iDriveSpeed > scale * 100)
            {
                this.m_iDriveSpeed -= ms;
                if (this.m_iDriveSpeed < scale * 100)
                {
                    this.m_iDriveSpeed = scale * 100;
                }
            }
            // While key 4 is held, speed drops by 4×ms per call, floored at 0.
            if (m_sbaKey[4] > 0)
            {
                this.m_iDriveSpeed -= ms * 4;
                if (this.m_iDriveSpeed < 0)
                {
                    this.m_iDriveSpeed = 0;
                }
            }
        }
        else
        {
            // The angle m_swa[3] runs over 0..360. Stepping up from 360 gives 0, and stepping down
            // from 0 gives 359.
            if ((m_sbaKey[18] & 1) == 1)
            {
                short old = this.m_swa[3];
                this.m_swa[3] = (short)(this.m_swa[3] + 1);
                if (old >= 360)
                {
                    this.m_swa[3] = 0;
                }
                repaint();
            }
            if ((m_sbaKey[19] & 1) == 1)
            {
                short old = this.m_swa[3];
                this.m_swa[3] = (short)(this.m_swa[3] - 1);
                if (old == 0)
                {
                    this.m_swa[3] = (short)(this.m_swa[3] + 360);
                }
                repaint();
            }
            if (m_sbaKey[16] == 1)
            {
                change3D();
            }
            if (this.m_iMouseM > 0 && Module1.GetKeyState(16) >= 0)
            {
                this.m_iMouseM = 0;
                change3D();
            }
        }
    }
    /// <summary>
    /// Moves the highlighted row m_iTrainC inside the visible list window and scrolls the offset
    /// m_iTrainS over Train.m_max trains. Moving the highlight means swapping the colour of the old
    /// row's text back before moving, then swapping the new row's. Whenever the offset changes,
    /// putTrainList() rebuilds the list. It returns 1 for confirm, -1 for cancel and 0 otherwise,
    /// and unlike the cursor methods it never resets m_iMsgWait or runs checkFunctionKey.
    /// </summary>
    public int checkTrainListKey()
    {
        int r, row, sx;
        int n = Train.m_max;
        if ((m_sbaKey[0] & 1) == 1)
        {
            TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
            int old = this.m_iTrainC;
            this.m_iTrainC--;
            // From row 0 the highlight stays on row 0 and the window scrolls up by one instead, if
            // m_iTrainS is above 0.
            if (old == 0)
            {
                this.m_iTrainC = 0;
                if (this.m_iTrainS > 0)
                {
                    this.m_iTrainS--;
                    putTrainList();
                }
            }
            TUWnd.swapTextColor(this.m_iWndTrainList, this.m_iTrainC);
            repaint();
        }
        if ((m_sbaKey[1] & 1) == 1)
        {
            TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
            this.m_iTrainC++;
            // A getText result of -1 means there is no text at that row, so the highlight steps
            // back. The window scrolls down only while m_iTrainS + m_iTrainC is below n-1, which
            // keeps the last train as the final row.
            if (TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC) == -1)
            {
                this.m_iTrainC--;
                if (this.m_iTrainS + this.m_iTrainC < n - 1)
                {
                    this.m_iTrainS++;
                    putTrainList();
                }
            }
            TUWnd.swapTextColor(this.m_iWndTrainList, this.m_iTrainC);
            repaint();
        }
        // Keys 2 and 3 have no effect on the list. They only trigger a repaint.
        if ((m_sbaKey[2] & 1) == 1)
        {
            repaint();
        }
        if ((m_sbaKey[3] & 1) == 1)
        {
            repaint();
        }
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            r = 1;
        }
        else if (m_sbaKey[5] == 1 || this.m_iMouseR == 1)
        {
            r = -1;
        }
        else
        {
            if (this.m_bMouseMove != 0)
            {
                int sy = TUWnd.m_iaY[this.m_iWndTrainList];
                sx = TUWnd.m_iaX[this.m_iWndTrainList];
                // Hovering picks a row only within a strip fontSize×58/6 wide (116 px at font 12).
                // The row is (mouseY - sy - font/6) / (font×13/12). For example, font 12, sy 100
                // and mouse Y 130 give (130-100-2)/13 = 2. Rows with no text are ignored.
                if (sx < this.m_iMouseX && this.m_iMouseX < sx + getFontSize() * 58 / 6)
                {
                    row = (this.m_iMouseY - sy - getFontSize() / 6) / (getFontSize() * 13 / 12);
                    if (TUWnd.getText(this.m_iWndTrainList, row) != -1)
                    {
                        TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
                        this.m_iTrainC = row;
                        TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
                        repaint();
                    }
                }
            }
            // Each wheel notch scrolls by one regardless of GetKeyState(16). Scrolling up stops at
            // offset 0, and scrolling down stops once m_iTrainS reaches n-6.
            while (this.m_iMouseWheel > 0)
            {
                this.m_iMouseWheel--;
                if (this.m_iTrainS > 0)
                {
                    this.m_iTrainS--;
                    putTrainList();
                }
                repaint();
            }
            while (this.m_iMouseWheel < 0)
            {
                this.m_iMouseWheel++;
                if (this.m_iTrainS < n - 6)
                {
                    this.m_iTrainS++;
                    putTrainList();
                }
                repaint();
            }
            r = 0;
        }
        return r;
    }
}
