internal partial class MainCanvas : Canvas
{
	/// <summary>
	/// Static, so all MainCanvas instances share these 20-slot buffers.
	/// </summary>
	public static int[] m_iaKA = new int[20];
	public static sbyte[] m_sbaKey = new sbyte[20];
	public static short[] m_swaKey = new short[20];
	public static readonly J_String m_sIME = new J_String();

	/// <summary>
	/// The view values are assigned after to3D returns, so they hold whatever to3D set; the OR
	/// keeps the existing bits of m_sba[5] and adds 8.
	/// </summary>
	public void startCarView()
	{
		m_bCarLock = 1;
		m_bCarView = 1;
		m_sba[5] |= 8;
		to3D();
		m_iVV = 10;
		m_iVH = 0;
	}

	/// <summary>
	/// A follow view that is active is only cleared, and the render mode then comes from m_sba[5].
	/// With no follow view active and m_sba[5] equal to 4, the first locked view wins, in the order
	/// train, traveler, car. Example: after startCarView, m_sba[5] is 4|8 = 12, so the next call
	/// clears m_bCarView and falls through to to2DH.
	/// </summary>
	public void change3D()
	{
		if ( m_bTrainView != 0 ) {
			m_bTrainView = 0;
		}
		else if ( m_bTravelerView != 0 ) {
			m_bTravelerView = 0;
		}
		else if ( m_bCarView != 0 ) {
			m_bCarView = 0;
		}
		else {
			if ( m_bTrainLock != 0 && m_sba[5] == 4 ) {
				startTrainView();
				repaint();
				return;
			}
			if ( m_bTravelerLock != 0 && m_sba[5] == 4 ) {
				startTravelerView();
				repaint();
				return;
			}
			if ( m_bCarLock != 0 && m_sba[5] == 4 ) {
				startCarView();
				repaint();
				return;
			}
		}

		if ( m_sba[5] == 0 ) {
			to2D();
		}
		else if ( m_sba[5] == 1 ) {
			toTV();
		}
		else if ( m_sba[5] == 2 ) {
			toQV();
		}
		else if ( m_sba[5] == 3 ) {
			to3D();
		}
		else {
			to2DH();
		}
		repaint();
	}

	/// <summary>
	/// Returns the rails found at both points, with a nested scan of the two lists. It returns an
	/// empty array, not null, when either lookup is null, and a rail repeated in iaFrom is added
	/// again.
	/// </summary>
	public int[] getAllRail_FR()
	{
		int[] iaFrom = Rail.getAll_StartEnd( m_iFY, m_iFX );
		int[] iaTo = Rail.getAll_StartEnd( m_sdwa[13], m_sdwa[14] );
		int[] iaResult = new int[0];
		if ( iaFrom != null && iaTo != null ) {
			for ( int i = 0; i < iaFrom.Length; ++i ) {
				int rail = iaFrom[i];
				for ( int j = 0; j < iaTo.Length; ++j ) {
					if ( rail == iaTo[j] ) {
						iaResult = TUJLib.arrayadd( iaResult, rail );
					}
				}
			}
		}
		return iaResult;
	}

	/// <summary>
	/// The result holds pairs: each rail, then its getCrossM value at (y, x), so n rails give 2n
	/// entries.
	/// </summary>
	public int[] getRailListM( int y , int x , int lo , int hi )
	{
		int[] iaRail = Rail.getAllM( y, x, lo, hi );
		int n = 0;
		if ( iaRail != null ) {
			n = iaRail.Length;
		}
		int[] iaResult = new int[0];
		for ( int i = 0; i < n; ++i ) {
			iaResult = TUJLib.arrayadd( iaResult, iaRail[i] );
			iaResult = TUJLib.arrayadd( iaResult, Rail.getCrossM( iaRail[i], y, x ) );
		}
		return iaResult;
	}

	public int[] getRailListM( int lo , int hi )
	{
		return getRailListM( m_swa[4], m_swa[5], lo, hi );
	}

	public int[] getRailListM( int lo , int hi , byte region )
	{
		if ( region == 0 ) {
			return getRailListM( lo, hi );
		}

		int[] iaResult = null;
		// Both steps use the fixed start (m_iFY, m_iFX), not the current cell, and each loop ends
		// right after the cell equal to the target, so the target row and column are included.
		for ( int y = m_iFY; ; y += getSign( m_swa[4] - m_iFY ) ) {
			for ( int x = m_iFX; ; x += getSign( m_swa[5] - m_iFX ) ) {
				iaResult = TUJLib.arrayadd( iaResult, getRailListM( y, x, lo, hi ) );
				if ( x == m_swa[5] ) {
					break;
				}
			}
			if ( y == m_swa[4] ) {
				break;
			}
		}
		return TUJLib.eraseRepeatN( iaResult, 5 );
	}

	public void setArrowPoint()
	{
		// k becomes 1 or 2 if that end has a connection on 1, and otherwise stays 0.
		int[] iaEnd = Rail.searchRailEnd( Bunki.m_z[m_iIdx], m_sdwa[13], m_sdwa[14] );
		int k = 0;
		if ( Rail.getConnect( iaEnd[1], 1 ) >= 0 ) {
			k = 1;
		}
		else if ( Rail.getConnect( iaEnd[2], 1 ) >= 0 ) {
			k = 2;
		}
		int v = Rail.getConnect( iaEnd[k], TUWnd2.m_ia2Pos[m_iWndPointCmd] );
		m_iArrowY = Rail.getVectorY( v );
		m_iArrowX = Rail.getVectorX( v );
		m_iArrowR = -1;
	}

	public void execChoiceWnd( int n )
	{
		// m_iaChoiceWnd stores (kind, index) pairs at 2n and 2n+1. Kinds other than 1 to 6 do
		// nothing.
		int idx = m_iaChoiceWnd[n * 2 + 1];
		switch ( m_iaChoiceWnd[n * 2] ) {
		case 1:
			m_iTrainIdx = idx;
			m_bTrainCmd = 1;
			m_bCursorR = 0;
			putTrainPrm();
			m_sba[2] |= 2;
			break;
		case 2:
			// m_iIdx is set before renewDiaPos and setArrowPoint run, because setArrowPoint reads
			// Bunki.m_z[m_iIdx].
			m_iIdx = idx;
			renewDiaPos();
			m_bFormDia = 1;
			m_bFormCmd = 1;
			m_iDiaPF = -1;
			m_iDiaPS = 1;
			m_bDiaC = 0;
			m_sba[2] |= 2;
			break;
		case 3:
			m_iIdx = idx;
			m_bStation = 1;
			m_iWndStation_p = m_iWndStationWait;
			TUWnd2.startCmd( m_iWndStationCmd );
			m_sba[2] |= 2;
			break;
		case 4:
			m_iIdx = idx;
			renewDiaPos();
			m_bPointDia = 1;
			m_bPointCmd = 1;
			m_iDiaPF = -1;
			m_iDiaPS = 1;
			setArrowPoint();
			m_sba[2] |= 2;
			break;
		case 5:
			m_iIdx = idx;
			m_bTravelerCmd = 1;
			m_bCursorR = 0;
			putTravelerPrm();
			m_sba[2] |= 2;
			break;
		case 6:
			m_iIdx = idx;
			m_bCarCmd = 1;
			m_bCursorR = 0;
			putCarPrm();
			m_sba[2] |= 2;
			break;
		}
	}

	public void wm_size()
	{
		TUWnd2._wm_size( getHeight(), getWidth(), getFontSize() );
		TUWnd2._wm_size_main( m_iWndDiaM, m_fontM.getHeight() );
		TUWnd2._wm_size_main( m_iWndDiaTime, m_fontM.getHeight() );
		TUWnd2.setTextFont( m_iWndDiaM, m_fontM.getHeight() );
		TUWnd2.setTextFont( m_iWndDiaTime, m_fontM.getHeight() );
	}

	/// <summary>
	/// Returns the next set bit of d after v, wrapping from 7 to 0. Example: d = 0b00100101, v = 5
	/// checks 6 and 7, then returns 0. d must have a bit from 0 to 7 set.
	/// </summary>
	public int nextVector( int d , int v )
	{
		do {
			v = v + 1;
			if ( v == 8 ) {
				v = 0;
			}
		} while ( ( ( 1 << v ) & d ) == 0 );
		return v;
	}

	public void startScenario( int scenario )
	{
		// The scenario number is truncated to sbyte.
		m_sba[6] = (sbyte)scenario;
		m_iState = 13;
		TUWnd2.endCmd( m_iWndTitleHajime );
		setMapSize( 256, 256 );
		repaint();
	}

	public unsafe void setStartFile( sbyte* sCSV , sbyte* sDXF , sbyte* sXML )
	{
		m_sCSV.op_Assign( sCSV );
		m_sDXF.op_Assign( sDXF );
		m_sXML.op_Assign( sXML );
	}

	public unsafe uint getFileSize( sbyte* fn )
	{
		// GENERIC_READ, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL
		void* h = Module1.CreateFileA( fn, 0x80000000u, 0u, null, 3u, 0x80u, null );
		// Passing null as the high-order pointer returns only the low 32 bits of the size.
		uint size = Module1.GetFileSize( h, null );
		Module1.CloseHandle( h );
		return size;
	}

	/// <summary>
	/// Returns null for an empty string. "12,5,7" gives [12,5,7]. "3," stops at the terminator and
	/// gives [3]. An empty field such as ",4" reads as 0 through atoi, giving [0,4].
	/// </summary>
	public unsafe int[] CSVtoArray( sbyte* s )
	{
		if ( *s == 0 ) {
			return null;
		}
		int[] iaResult = new int[0];
		while ( *s != 0 ) {
			iaResult = TUJLib.arrayadd( iaResult, Module1.atoi( s ) );
			sbyte* p = Module1.strchr( s, ',' );
			if ( p == null ) {
				break;
			}
			s = p + 1;
		}
		return iaResult;
	}
}
