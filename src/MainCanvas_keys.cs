internal partial class MainCanvas : Canvas
{
	/// <summary>
	/// Runs one input pass for the train-purchase settings window, where m_iBuyTrainP highlights
	/// rows 0–5. It returns 1 when key slot 4 is set or row 4 is clicked, -1 for key slot 5, a
	/// right click or a click on row 5, and 0 otherwise.
	/// </summary>
	public int checkBuyTrainPrmKey()
	{
		if((m_sbaKey[0]&1)==1)
		{
			if(m_iBuyTrainP>0)
			{
				// The highlight moves by swapping colors off the old row and onto the new one, so
				// both swaps must surround the index change; otherwise two rows stay highlighted.
				TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
				m_iBuyTrainP--;
				TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
				repaint();
			}
		}

		if((m_sbaKey[1]&1)==1)
		{
			if(m_iBuyTrainP<5)
			{
				TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
				m_iBuyTrainP++;
				TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
				repaint();
			}
		}
		int iY,iP,comp,typ,iShift,iX;
		iY = TUWnd.m_iaY[m_iWndBuyTrainPrm];
		iX = TUWnd.m_iaX[m_iWndBuyTrainPrm];
		// The row under the mouse is the offset from the window top, minus a sixth of the font
		// size, divided by a row height of 13/12 font size. Example with font 12: the row height
		// is 13, so a mouse 40 pixels below the top gives (40-2)/13 = 2.
		iP = (m_iMouseY-iY-getFontSize()/6) / (getFontSize()*13/12);

		if(m_bMouseMove!=0)
		{
			// Only a mouse x inside the window's left 50/6 font widths counts. Rows 0–3 come from
			// the arithmetic above, while rows 4 and 5 are found with searchTextIndex.
			if(iX< m_iMouseX && m_iMouseX<iX+getFontSize()*50/6)
			{
				if(iP>=0 && iP<4)
				{
					TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
					m_iBuyTrainP = iP;
					TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
					repaint();
				}else{
					iP = TUWnd2.searchTextIndex(m_iWndBuyTrainPrm,m_iMouseY,m_iMouseX);
					if(iP==4 || iP==5)
					{
						TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
						m_iBuyTrainP = iP;
						TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm,m_iBuyTrainP));
						repaint();
					}
				}
			}
		}
		// A left button that is newly pressed (1) or held past 200 on column 4 or 7 of rows 0–3 is
		// turned into a left or right key, so the mouse reuses the key handling below.
		if(iP>=0 && iP<4){
			if(m_iMouseL==1 || m_iMouseL>200)
			{
				// The column is (mouseX - windowX - font/6) / font. Column 4 sets key slot 2 and
				// column 7 sets key slot 3.
				iX = (m_iMouseX-iX-getFontSize()/6) / getFontSize();
				if(iX==4)
					m_sbaKey[2]=1;

				if(iX==7)
					m_sbaKey[3]=1;
			}
		}

		// typ is the absolute list entry (page start plus cursor). m_BuyColor packs one byte per
		// row with shift (3-P)*8, so row 1 uses bits 16–23, row 2 bits 8–15 and row 3 bits 0–7.
		typ = m_iBuyTrainS+m_iBuyTrainC;
		comp = Train.m_BuyColor[typ];
		iShift = (3-m_iBuyTrainP)*8;
		comp = ((comp>>iShift))&0xff;

		if((m_sbaKey[2]&1)==1)
		{
			if(m_iBuyTrainP==0)
			{
				// Row 0 edits the composition count instead, kept within 0 to getMaxCompose()-1.
				if(m_iBuyTrainCom>0)
					m_iBuyTrainCom--;
			}else if(m_iBuyTrainP<4 && comp>0){
				// Subtracting 1<<iShift changes only the selected byte, because the comp>0 and
				// comp<255 guards stop a borrow or carry into the neighboring byte.
				Train.m_BuyColor[typ]=Train.m_BuyColor[typ]- (1<<iShift);
			}
			// putBuyTrainPrm rebuilds the window text from the changed values before the repaint.
			putBuyTrainPrm();
			repaint();
		}
		if((m_sbaKey[3]&1)==1)
		{
			if(m_iBuyTrainP==0)
			{
				if(m_iBuyTrainCom<getMaxCompose()-1)
					m_iBuyTrainCom++;
			}else if((m_iBuyTrainP)<4 && comp<255){
				Train.m_BuyColor[typ]=Train.m_BuyColor[typ]+ (1<<iShift);
			}
			putBuyTrainPrm();
			repaint();
		}
		if(m_sbaKey[4]==1 || (isMouseClickL()!=0 && m_iBuyTrainP ==4))
		{
			return 1;
		}else if(m_sbaKey[5]==1 || m_iMouseR==1 || (isMouseClickL()!=0 && m_iBuyTrainP ==5))
		{
			return -1;
		}
		return 0;
	}
	/// <summary>
	/// Moves cursor m_iBuyTrainC inside a page that starts at m_iBuyTrainS, over
	/// Train.m_swSpecSpeed.Length entries, and scrolls the page when the cursor hits an edge. It
	/// returns 1 on key slot 4 or a left click, -1 on key slot 5 or a right click, and 0 otherwise.
	/// </summary>
	public int checkBuyTrainListKey()
	{
		int	iTy,iTIdx,row,iX;
		int iBcNum = Train.m_swSpecSpeed.Length;
		if((m_sbaKey[0]&1)==1)
		{
			TUW_Text.swapColor(TUWnd.getText( m_iWndBuyTrainList,m_iBuyTrainC));
			iTIdx = m_iBuyTrainC;
			m_iBuyTrainC--;
			// At the top row the cursor stays at 0 and the page scrolls up one entry if it can.
			// putBuyTrainList refills the text, and swapTextColor then re-highlights the cursor
			// row.
			if(iTIdx==0)
			{
				m_iBuyTrainC=0;
				if(m_iBuyTrainS>0)
				{
					m_iBuyTrainS--;
					putBuyTrainList();
				}
			}
			TUWnd.swapTextColor(m_iWndBuyTrainList,m_iBuyTrainC);
			repaint();
		}

		if((m_sbaKey[1]&1)==1)
		{
			TUW_Text.swapColor(TUWnd.getText( m_iWndBuyTrainList,m_iBuyTrainC));
			m_iBuyTrainC++;
			// getText returns -1 past the window's last row, which marks the bottom edge. The
			// cursor steps back, and the page scrolls while the absolute index is below the last
			// entry.
			if(TUWnd.getText( m_iWndBuyTrainList,m_iBuyTrainC)==-1)
			{
				m_iBuyTrainC--;
				if((m_iBuyTrainS+m_iBuyTrainC)<iBcNum-1)
				{
					m_iBuyTrainS++;
					putBuyTrainList();
				}
			}
			TUWnd.swapTextColor(m_iWndBuyTrainList,m_iBuyTrainC);
			repaint();
		}


		// Left and right have no effect here except a repaint.
		if((m_sbaKey[2]&1)==1)
		{
			repaint();
		}

		if((m_sbaKey[3]&1)==1)
		{
			repaint();
		}
		// Confirm and cancel are tested before hover and wheel, so a click returns before hover
		// can move the cursor in the same pass.
		if(m_sbaKey[4]==1 || isMouseClickL()!=0)
		{
			return 1;
		}else if(m_sbaKey[5]==1 || m_iMouseR==1)
		{
			return -1;
		}
		if(m_bMouseMove!=0)
		{
				iTy = TUWnd.m_iaY[m_iWndBuyTrainList];
				iX = TUWnd.m_iaX[m_iWndBuyTrainList];
				if(iX< m_iMouseX && m_iMouseX<iX+getFontSize()*58/6)
				{
					// Uses the same row formula as the settings window, with a hit width of 58/6
					// font widths.
					row = (m_iMouseY-iTy-getFontSize()/6) / (getFontSize()*13/12);
					if(TUWnd.getText(m_iWndBuyTrainList,row)!=-1)
					{
						TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainList,m_iBuyTrainC));
						m_iBuyTrainC = row;
						TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainList,m_iBuyTrainC));
						repaint();
					}
				}
		}
		// Wheel notches are used up one at a time. Positive values scroll up, and negative values
		// scroll down while the start is below iBcNum-6; with 10 entries the start can reach 4.
		while(m_iMouseWheel>0)
		{
			m_iMouseWheel--;
			if(m_iBuyTrainS>0)
			{
				m_iBuyTrainS--;
				putBuyTrainList();
			}
			repaint();
		}
		while(m_iMouseWheel<0)
		{
			m_iMouseWheel++;
			if(m_iBuyTrainS<iBcNum-6)
			{
				m_iBuyTrainS++;
				putBuyTrainList();
			}
			repaint();
		}
		return 0;
	}

	/// <summary>
	/// Moves m_iDiaPos over 144 slots in steps of m_iDiaPS with left, right and hover. It then
	/// passes the rest of the input to checkWndKey with dia=1, so hover there does not pick window
	/// items.
	/// </summary>
	public int checkDiaKey(int iWnd)
	{
// Left
		if((m_sbaKey[2]&1)==1)
		{
			// With step 1, moving left from 0 wraps to 143. With a larger step, a move below
			// m_iDiaPF is undone.
			m_iDiaPos -= m_iDiaPS;
			if(m_iDiaPS>1)
				if(m_iDiaPos<m_iDiaPF)
					m_iDiaPos+=m_iDiaPS;
			if(m_iDiaPS==1)
				if(m_iDiaPos<0)
					m_iDiaPos = 143;
			repaint();
		}
// Right
		if((m_sbaKey[3]&1)==1)
		{
			// When m_iDiaPF is -1, reaching exactly 144 wraps to 0. When m_iDiaPF is 0 or more,
			// the position may reach m_iDiaPF+143 and a step past that is undone; for example, PF
			// 10 and step 1 keep the position at 153.
			m_iDiaPos += m_iDiaPS;
			if(m_iDiaPF == -1)
				if(m_iDiaPos == 144)
					m_iDiaPos = 0;
			if(m_iDiaPS > 1)
			{
				if(m_iDiaPF != -1)
				{
					if(m_iDiaPF <= (m_iDiaPos-144))
						m_iDiaPos -= m_iDiaPS;
				}
			}
			if(m_iDiaPF >= 0)
			{
				if(m_iDiaPF+143 < m_iDiaPos)
					m_iDiaPos -= m_iDiaPS;
			}
			repaint();
		}
		int iDia,iOff;
		if(m_bMouseMove!=0)
		{
			iDia = getDiaPos_Mouse();
			if(iDia>=0)
			{
				// Hover moves toward the mouse slot by a whole number of steps. Division truncates
				// toward zero, so the move falls short in either direction: position 10, step 6
				// and mouse slot 25 give an offset of 15, rounded to 12, so the new position is
				// 22.
				iOff = iDia-m_iDiaPos;
				iOff = (iOff/m_iDiaPS)*m_iDiaPS;
				m_iDiaPos += iOff;
				repaint();
			}
		}
		return checkWndKey(iWnd,1);
	}

	/// <summary>
	/// Maps the mouse to a slot 0–143, or -1. The 72-column grid starts one font height plus one
	/// cell below the window top and three cells right of its left edge. Rows 0–2 give slots 0–71,
	/// rows 10–12 give 72 plus the column, and rows 3–9 are rejected; row 11, column 5 gives 77.
	/// </summary>
	public int getDiaPos_Mouse()
	{
		int iMy,iMx;
		// Zero cell sizes return -1 before they would be used as divisors below.
		if(m_iDiaSizeY==0 || m_iDiaSizeX==0)
			return -1;

		int iY = TUWnd.m_iaY[m_iWndDiaM]+ m_fontM.getHeight()+m_iDiaSizeY;
		int iX = TUWnd.m_iaX[m_iWndDiaM]+m_iDiaSizeX*3;
		iMy = (m_iMouseY-iY) / m_iDiaSizeY;
		iMx = (m_iMouseX-iX) / m_iDiaSizeX;
		if(iMx<0 || iMx>=72)
			return -1;
		if(iMy<0 || iMy>12)
			return -1;
		if(iMy>2 && iMy<10)
			return -1;
		return (iMy/10)*72+iMx;
	}

   /// <summary>
   /// A left click counts only when the button state is -1, m_bMouseClick is clear and the mouse is
   /// still where the press was recorded, so a drag is not a click. Once checkWndKey sets
   /// m_bMouseClick, this returns 0.
   /// </summary>
   public byte isMouseClickL()
	{
		if(m_iMouseL==-1)
		{
			if(m_bMouseClick==0)
			{
				if(m_iMouseLY == m_iMouseY && m_iMouseLX == m_iMouseX)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Handles a list window through TUWnd2. Confirm returns position+1 and cancel returns
	/// -(position+1), so index 0 still gives a nonzero result, while 0 means nothing happened. A
	/// nonzero dia skips hover selection.
	/// </summary>
	public int checkWndKey(int iWnd,byte dia)
	{
// Down
		if((m_sbaKey[1]==1))
		{
			TUWnd2.cmdDown(iWnd);
			repaint();
		}
// Up
		if((m_sbaKey[0]==1))
		{
			TUWnd2.cmdUp(iWnd);
			repaint();
		}
		if(m_bMouseMove!=0 && dia==0)
		{
			// m_bMouseMove is cleared so the same movement is not handled again.
			m_bMouseMove = 0;
			if( TUWnd2.cmdSet(iWnd,m_iMouseY,m_iMouseX)!=0)
				repaint();
		}

		while(m_iMouseWheel>0)
		{
			m_iMouseWheel--;
			TUWnd2.cmdUp(iWnd);
			repaint();
		}
		while(m_iMouseWheel<0)
		{
			m_iMouseWheel++;
			TUWnd2.cmdDown(iWnd);
			repaint();
		}

		if(m_sbaKey[4]==1 || isMouseClickL()!=0)
		{
			// On a click, cmdSet first moves the cursor to the clicked item. If it returns
			// nonzero, the pass ends with 0, so only a click that cmdSet reports as zero confirms
			// the item.
			if(isMouseClickL()!=0)
			{
				m_bMouseClick = 1;
				if(TUWnd2.cmdSet(iWnd,m_iMouseY,m_iMouseX)!=0)
				{
					repaint();
					return 0;
				}
			}
			return TUWnd2.m_ia2Pos[iWnd]+1;
		}else if(m_sbaKey[5]==1 || m_iMouseR==1)
		{
			return -TUWnd2.m_ia2Pos[iWnd]-1;
		}
		return 0;
	}

	/// <summary>
	/// Combines the yes/no pair in m_iWndYesNo (position 0 or 1) with extra rows of iWnd chosen by
	/// m_iYesNoY. A value of 0 gives the pair focus, and -1 or -2 focus iWnd text 5 or 4
	/// (m_iYesNoY+6).
	/// </summary>
	public int checkYesNoKey(int iWnd,int bSub)
	{
		int iTIdx;
// Up / Down
		if(iWnd != 0 && (m_sbaKey[0]&1)==1 || (m_sbaKey[1]&1)==1)
		{
			if(m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
				// While focus is off the pair, the unselected answer is drawn in grey (0x666666).
				// When focus returns to 0, it is set back to white before the highlight swap.
				TUWnd.setTextFC(m_iWndYesNo,1-TUWnd2.m_ia2Pos[m_iWndYesNo],0x666666);
			}
			else
			{
				TUWnd.swapTextColor(iWnd,m_iYesNoY+6);
			}

			if((m_sbaKey[0]&1)==1)
			{
				if(m_iYesNoY>-2)
					m_iYesNoY--;
			}
			else
			{
				if(m_iYesNoY<0)
					m_iYesNoY++;
			}

			if(m_iYesNoY == 0)
			{
				TUWnd.setTextFC(m_iWndYesNo,1-TUWnd2.m_ia2Pos[m_iWndYesNo],0xffffff);
				TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			else
			{
				TUWnd.swapTextColor(iWnd,m_iYesNoY+6);
			}
			repaint();
		}
// Left / Right
		if((m_sbaKey[2]&1)==1 || (m_sbaKey[3]&1)==1)
		{
			// Left and right toggle the answer with 1-pos, but only while the pair has focus.
			if(m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
				TUWnd2.m_ia2Pos[m_iWndYesNo] = 1- TUWnd2.m_ia2Pos[m_iWndYesNo];
				TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			repaint();
		}

		if(m_bMouseMove!=0)
		{
			m_bMouseMove = 0;
			if(iWnd!=0)
			{
				if(m_iYesNoY<0)
				{
					TUWnd.swapTextColor(iWnd,m_iYesNoY+6);
				}
				else
				{
					TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
				}
				// iWnd text index 4 or above sets m_iYesNoY to index-6, so index 5 gives -1. Any
				// other index gives the pair focus and selects the answer under the mouse.
				iTIdx = TUWnd2.searchTextIndex(iWnd,m_iMouseY,m_iMouseX);
				if(iTIdx>=4)
				{
					m_iYesNoY = iTIdx - 6;
				}
				else
				{
					m_iYesNoY = 0;
					iTIdx = TUWnd2.searchTextIndex(m_iWndYesNo,m_iMouseY,m_iMouseX);
					if(iTIdx==0)
						TUWnd2.m_ia2Pos[m_iWndYesNo]=0;
					if(iTIdx==1)
						TUWnd2.m_ia2Pos[m_iWndYesNo]=1;
				}
				if(m_iYesNoY<0)
				{
					TUWnd.swapTextColor(iWnd,m_iYesNoY+6);
				}
				else
				{
					TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
				}
				repaint();
			}
			else if(TUWnd2.cmdSet(m_iWndYesNo,m_iMouseY,m_iMouseX)!=0)
					repaint();
		}
		// With the pair focused, confirm returns position+1. With a row focused and bSub 0 it
		// returns at once; otherwise it returns 0 if the answer is 1, and if the answer is 0 it
		// moves focus back to the pair and returns 1.
		if(m_sbaKey[4]==1 || isMouseClickL()!=0)
		{
			if(m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			else
			{
				if(bSub==0)
				{
					return TUWnd2.m_ia2Pos[m_iWndYesNo]+1;
				}
				TUWnd.swapTextColor(iWnd,m_iYesNoY+2);
				if(TUWnd2.m_ia2Pos[m_iWndYesNo]!=0)
				{
					return 0;
				}else{
					TUWnd.setTextFC(m_iWndYesNo,1-TUWnd2.m_ia2Pos[m_iWndYesNo],0xffffff);
					m_iYesNoY = 0;
				}
			}
			// m_bYesNo is cleared whenever a result is returned.
			m_bYesNo=0;
			return TUWnd2.m_ia2Pos[m_iWndYesNo]+1;
		}else if(m_sbaKey[5]==1 || m_iMouseR==1)
		{
			if(m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo,TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			else
			{
				TUWnd.swapTextColor(iWnd,m_iYesNoY+6);
				TUWnd.setTextFC(m_iWndYesNo,1-TUWnd2.m_ia2Pos[m_iWndYesNo],0xffffff);
				if(bSub!=0)
					m_iYesNoY = 0;
			}
			m_bYesNo=0;
			return -TUWnd2.m_ia2Pos[m_iWndYesNo]-1;
		}
		return 0;
	}

	public void constructRail(int typ,int fz,int fy, int fx,int tz,int ty, int tx)
	{
		addRail(typ,fz,fy,fx,tz,ty,tx);
		// m_iFY is reset to -1 after the rail is added.
		m_iFY=-1;
	}

	public void constructRail()
	{
		extendRail(1);
		// Extends the rail by one, records m_sqwCost in m_la[6] and takes the same amount from the
		// fund.
		m_la[6] += m_sqwCost;
		addFund(-m_sqwCost);
	}

	/// <summary>
	/// Returns -1 with nothing changed for negative coordinates or a failed addStBuild. Otherwise
	/// it buys the land unless the map type is 2, marks the cell type 23 with index sb, records the
	/// cost in m_la[4], charges the fund and clears the ground ID.
	/// </summary>
	public int constructStation(byte yard,int my,int mx,int si)
	{
		int sb;
		if(my<0 || mx<0)
			return -1;
		sb = Station.addStBuild(yard,my,mx,si,getYM());
		if(sb==-1)
			return sb;

		if(getMapTyp(my,mx)!=2)
			buyAssetsL(getLandValue_myx(my,mx));

		setMapTyp(my,mx,23,sb);
		m_la[4] += StBuild.getCost();
		addFund(-StBuild.getCost());
		clearGroundID(my,mx);

		// If a neighbor has type 6, the road anchor moves one cell to the opposite side, taking
		// the first match in the order below, above, right, left. Road links in all four
		// directions are then added from that cell.
		if(getMapTyp(my+1,mx)==6)
			my--;
		else if(getMapTyp(my-1,mx)==6)
			my++;
		else if(getMapTyp(my,mx+1)==6)
			mx--;
		else if(getMapTyp(my,mx-1)==6)
			mx++;

		Road.add(sb,my,mx,-1,0);
		Road.add(sb,my,mx,0,-1);
		Road.add(sb,my,mx,1,0);
		Road.add(sb,my,mx,0,1);
		return sb;
	}

	public int constructStation(byte yard,int my,int mx)
	{
		return constructStation(yard,my,mx,searchStIndexNeighbor(my,mx));
	}

	public int constructStation()
	{
		// The cell comes from m_swa[4] and m_swa[5], and the station index from the neighbor
		// search, which may be -1.
		return constructStation((byte)0,m_swa[4],m_swa[5]);
	}

	/// <summary>
	/// Checks the cell itself, then its eight neighbors row by row from the top-left, and returns
	/// the first station index that is zero or more.
	/// </summary>
	public int searchStIndexNeighbor(int my,int mx)
	{
		int si;
		si = getStIndex(my,mx);
		if(si>=0)
			return si;

		si  = getStIndex(my-1,mx-1);
		if(si>=0)
			return si;
		si  = getStIndex(my-1,mx  );
		if(si>=0)
			return si;
		si  = getStIndex(my-1,mx+1);
		if(si>=0)
			return si;
		si  = getStIndex(my  ,mx-1);
		if(si>=0)
			return si;
		si  = getStIndex(my  ,mx+1);
		if(si>=0)
			return si;
		si  = getStIndex(my+1,mx-1);
		if(si>=0)
			return si;
		si  = getStIndex(my+1,mx  );
		if(si>=0)
			return si;
		si  = getStIndex(my+1,mx+1);
		if(si>=0)
			return si;

		return -1;
	}

	/// <summary>
	/// Type 23 reads StBuild.m_st directly; type 6 goes through FoBuild.m_fo into Form.m_st. Every
	/// other cell gives -1.
	/// </summary>
	public int getStIndex(int my,int mx)
	{
		int typ,idx;
		typ = getMapTyp(my ,mx);
		idx = getMapIdx(my,mx);
		if(typ == 23)
		{
			return StBuild.m_st[idx];
		}
		if(typ != 6 || idx<0)
			return -1;
		return Form.m_st[FoBuild.m_fo[idx]];
	}


	/// <summary>
	/// A negative ri means the rail is looked up by its endpoints, and -1 is returned if none
	/// matches. iS is 3 when m_sba[17] is 6 or more, else 2. Mesh cells under the rail get index
	/// fob but take type 6 only when both heights are 0.
	/// </summary>
	public int constructFoBuild(byte yard,int ri,int fz,int fy, int fx,int tz,int ty, int tx, int si)
	{
		int fob;
		int[] iM=null;
		if(ri<0)
		{
			ri = Rail.searchIndex(fz,fy,fx,tz,ty,tx);
			if(ri<0)
			{
				return -1;
			}
		}
		long	cost;
		int		iS = (m_sba[17]>=6)?3:2;
		fob = Heisoku.addFoBuild(yard,ri,fz,fy,fx,tz,ty,tx,si,getYM(),iS);

		if(fob<0)
			return fob;
		iM = Sub.getUseMeshRail(fy,fx,ty,tx);
		if(fz==0 && tz ==0)
		{
			setMapTyp(iM,6);
		}
		setMapIdx(iM,fob);

		cost = FoBuild.getCost(fob);
		m_la[4] += cost;
		addFund(-cost);

		return fob;
	}

	public int constructFoBuild(byte yard,int ri,int fz,int fy, int fx,int tz,int ty, int tx)
	{
		return constructFoBuild(yard,ri,fz,fy,fx,tz,ty,tx,-1);
	}

	public int constructFoBuild(byte yard,int fz,int fy, int fx,int tz,int ty, int tx)
	{
		return constructFoBuild(yard,-1,fz,fy,fx,tz,ty,tx);
	}
	public int constructFoBuild(byte yard)
	{
		// The endpoints come from m_iFZ, m_iFY, m_iFX and m_sdwa[12] to m_sdwa[14].
		return constructFoBuild(yard,m_iFZ,m_iFY,m_iFX,m_sdwa[12+0],m_sdwa[12+1],m_sdwa[12+2]);
	}

	/// <summary>
	/// Scans the eight slots of block bf's table for a destination whose getBI(di,1) equals bt, and
	/// returns -1 if none does.
	/// </summary>
	public int searchDestinationH(int bf,int bt)
	{
		int i,di;
		for(i=0;i<8;i++)
		{
			di = Block.m_swaDH[bf*8+i];
			if(bt == Destination.getBI(di,1))
				return di;
		}
		return -1;
	}
	public int searchDestinationO(int bf,int bt)
	{
		int i,di;
		for(i=0;i<8;i++)
		{
			di = Block.m_swaDO[bf*8+i];
			if(bt == Destination.getBI(di,1))
				return di;
		}
		return -1;
	}

	/// <summary>
	/// Tries a walk first, then a train between nearby stations, then a car over road crossings. It
	/// returns the destination index or -1, removing legs already built when a later one fails.
	/// </summary>
	public int createDestination(int fmy,int fmx,int tmy,int tmx,byte car,byte walk,byte force)
	{
		int di;
		int[] iTrans	= null;
		int irt			= 0;
		int[] via		= null;
		int ir1,ir2,ir3,ir4,ir5,ir6,ir7,ir8,ir9,ir10;
		int[] iRi;
		int[] itrt		= null;
		int mx1,my1,mx2,my2;
		int cy1,cx1,cy2,cx2,cy3,cx3;
		int[] ia1;
		int d4,cf,ct;
		int iSTf,iSTt;
		int d4f,d4t;

		// Coordinates are scaled by 100. A walk route is used only when walk is nonzero; otherwise
		// the method returns -1 without trying trains or cars.
		iTrans = createTransferW(0,fmy*100,fmx*100,tmy*100,tmx*100,walk);
		if(iTrans!=null)
		{
			if(walk!=0)
				return Destination.add(fmy,fmx,tmy,tmx,iTrans);
			return -1;
		}
		// The station search radius is (9-m_sba[17])*5, so m_sba[17] of 5 gives 20.
		int iRpro = (9-m_sba[17])*5;
		int[] iStlf = Station.getStList(fmy,fmx,iRpro);
		int[] iStlt = Station.getStList(tmy,tmx,iRpro);

		// The first station pair with a train route is used. It builds a walk to the station, a
		// type 3 train leg and a walk from the station.
		for(int i=0;i<iStlf.Length;i++)
		{
			for(int j=0;j<iStlt.Length;j++)
			{
				iSTf = iStlf[i];
				iSTt = iStlt[j];
				iRi = Train.searchRoute(iSTf,iSTt);
				if(iRi==null)
					continue;
				iTrans = new int[3];
				{
					ia1 = createTransferW(1,fmy*100,fmx*100,Station.m_y[iSTf]*100,Station.m_x[iSTf]*100,1);
					if(ia1==null)
						return -1;
					iTrans[0] = ia1[0];
				}
				{
					ia1 = createTransferW(1,Station.m_y[iSTt]*100,Station.m_x[iSTt]*100,tmy*100,tmx*100,1);
					if(ia1==null){
						Transfer.remove(iTrans[0]);
						return -1;
					}
					iTrans[2] = ia1[0];
				}
				{
					iTrans[1] = Transfer.add(3,Station.m_y[iSTf],Station.m_x[iSTf],Station.m_y[iSTt],Station.m_x[iSTt],iRi);
					if(iTrans[1]<0)
					{
						Transfer.remove(iTrans[0]);
						Transfer.remove(iTrans[2]);
						return -1;
					}
				}
				di = Destination.add(fmy,fmx,tmy,tmx,iTrans);
				// A result of -2 with force set calls renewDestination(1) and retries once.
				if(di== -2 && force!=0)
				{
					renewDestination(1);
					di = Destination.add(fmy,fmx,tmy,tmx,iTrans);
				}
				return di;
			}
		}
		if(car==0)
			return -1;
		// Each end uses its neighboring road cell. In the via list, via[1] is the first crossing,
		// the next-to-last entry is the last crossing and the final entry is a direction from it.
		d4f = Map.searchRoadNei4(fmy,fmx,0);
		d4t = Map.searchRoadNei4(tmy,tmx,0);
		if(d4f<0)
			return -1;
		if(d4t<0)
			return -1;
		my1 = fmy + Sub.getVY4(d4f);
		mx1 = fmx + Sub.getVX4(d4f);
		my2 = tmy + Sub.getVY4(d4t);
		mx2 = tmx + Sub.getVX4(d4t);
		via = Crossing.getViaList(my1,mx1,my2,mx2);
		if(via == null)
			return -1;
		d4 = via[via.Length-1];
		cf = via[1];
		ct = via[via.Length-2];
		cy1 = Crossing.m_my[cf];
		cx1 = Crossing.m_mx[cf];
		cy2 = Crossing.m_my[ct];
		cx2 = Crossing.m_mx[ct];
		cy3 = cy2+Sub.getVY4(d4);
		cx3 = cx2+Sub.getVX4(d4);

		// Legs are built in travel order with types 2, 3, 5, 4 and 2: start to road, road to first
		// crossing, the chain of crossings, last crossing to road end, and road to goal.
		ir1 = Route.add(fmy,fmx,my1,mx1);
		if(ir1<0)
			return -1;
		ir2 = Transfer.add(2,fmy,fmx,my1,mx1,ir1,-2);
		if(ir2<0){
			Route.remove(ir1);
			return -1;
		}
		ir3 = Route.add(my1,mx1,cy1,cx1);
		if(ir3<0){
			Destination.removeTransfer(ir2);
			return -1;
		}
		ir4 = Transfer.add(3,my1,mx1,cy1,cx1,ir3,-2);
		if(ir4<0)
		{
			Route.remove(ir3);
			Destination.removeTransfer(ir2);
			return -1;
		}
		itrt=new int[0];
		for(int i=1;i<via.Length-2;i++)
		{
			irt = Route.add(Crossing.m_my[via[i]],Crossing.m_mx[via[i]],Crossing.m_my[via[i+1]],Crossing.m_mx[via[i+1]]);
			if(irt<0){
				Transfer.removeRoute(itrt);
				Destination.removeTransfer(ir2);
				Destination.removeTransfer(ir4);
				return -1;
			}
			// Each crossing-to-crossing route is appended to itrt so a failure can remove all of
			// them.
			itrt = TUJLib.arrayadd(itrt,irt);
		}
		ir5 = Transfer.add(5,cy1,cx1,cy2,cx2,itrt);
		if(ir5<0)
		{
			Transfer.removeRoute(itrt);
			Destination.removeTransfer(ir2);
			Destination.removeTransfer(ir4);
			return -1;
		}
		ir6 = Route.add(cy2,cx2,cy3,cx3);
		ir7 = Route.add(cy3,cx3,my2,mx2);
		if(ir6<0 || ir7<0)
		{
			Route.remove(ir6);
			Route.remove(ir7);
			Destination.removeTransfer(ir2);
			Destination.removeTransfer(ir4);
			Destination.removeTransfer(ir5);
			return -1;
		}

		ir8 = Transfer.add(4,cy2,cx2,my2,mx2,ir6,ir7);
		if(ir8<0)
		{
			Route.remove(ir6);
			Route.remove(ir7);
			Destination.removeTransfer(ir2);
			Destination.removeTransfer(ir4);
			Destination.removeTransfer(ir5);
			return -1;
		}
		ir9 = Route.add(my2,mx2,tmy,tmx);
		if(ir9<0)
		{
			Destination.removeTransfer(ir2);
			Destination.removeTransfer(ir4);
			Destination.removeTransfer(ir5);
			Destination.removeTransfer(ir8);
			return -1;
		}
		ir10 = Transfer.add(2,my2,mx2,tmy,tmx,ir9,-2);
		if(ir10<0)
		{
			Route.remove(ir9);
			Destination.removeTransfer(ir2);
			Destination.removeTransfer(ir4);
			Destination.removeTransfer(ir5);
			Destination.removeTransfer(ir8);
			return -1;
		}
		// The five transfers are stored in travel order.
		itrt= new int[5];
		itrt[0] = ir2;
		itrt[1] = ir4;
		itrt[2] = ir5;
		itrt[3] = ir8;
		itrt[4] = ir10;
		return Destination.add(fmy,fmx,tmy,tmx,itrt);
	}

	public int createDestination(int f,int t,byte car,byte walk,byte force)
	{
		// The same building at both ends, or a negative index, gives -1.
		if(f==t || f<0 || t< 0)
			return -1;
		return createDestination(Building.m_my[f],Building.m_mx[f],Building.m_my[t],Building.m_mx[t],car,walk,force);
	}


}
