/*
 * Generates a random city map, finds straight-segment routes across the grid for transfers, and
 * packs polygon data into 3D primitives. Map positions are fixed-point, with cell index times 100
 * and +50 marking a cell's centre or edge midpoint. createMap fills every cell with ground (type
 * 4) and grows forest patches. It then lays a road network outward from a random centre cell,
 * scatters buildings next to roads and can add a rail line with a train. Road cells store 7 plus a
 * bitmask of their road neighbours. createRoad rewrites that mask on the new cell and on each
 * neighbouring road cell.
 */
using System;
using javax.microedition.lcdui;
using com.nttdocomo.ui;
using com.nttdocomo.io;
using com.nttdocomo.util;
using com.nttdocomo.opt.ui.j3d;
using com.nttdocomo.opt.ui.j3d.graphics3d;

internal partial class MainCanvas
: com.nttdocomo.ui.Canvas
{
	public int[] createTransferW(int typ, int fy, int fx, int ty, int tx, byte make)
	{
		int[] path, routes;
		int maxLen, fromX, fromY, pathLen, curX, curY, transferId, i, top, left, bottom, right, routeId, toX, toY, up, down, west, east, best;
		int[] distMap=null, result=null;
		int cell, step, row, col;

		// Fixed-point positions divided by 100 give cell indices.
		fromY=fy/100;
		fromX=fx/100;
		toY=ty/100;
		toX=tx/100;
		// Example: m_sba[17]=3 gives a limit of 64 steps; a Manhattan distance above that fails at
		// once.
		maxLen=(7-m_sba[17])*16;

		if((abs(fromY-toY)+abs(fromX-toX))>maxLen){
			return null;
		}
		// With make==0 only the reachability check runs; the non-null empty array tells the caller
		// a route is possible without building one.
		if(make==0){
			return new int[0];
		}
		top=fromY;
		left=fromX;
		bottom=fromY;
		right=fromX;
		// distMap uses 0 for unvisited and 1 for the start; every other value is the step count
		// plus one. No cell is treated as blocked here.
		System.GC.Collect();
		distMap=new int[m_swa[0]*m_swa[1]];
		distMap[fromY*m_swa[1]+fromX]=1;
		// Breadth-first flood: each pass labels the unvisited 4-neighbours of cells holding the
		// current step. The scanned box grows by one cell per pass, because no labelled cell can
		// lie outside it.
		for(step=1;step < maxLen;step++){
			for(row=top;row <= bottom;row++){
				for(col=left;col <= right;col++){
					if(distMap[row*m_swa[1]+col] !=step){
						continue;
					}
					// The index may be out of range at row 0, but the && evaluates the bound test
					// first, so it is never read.
					cell=(row-1)*m_swa[1]+col;
					if((row > 0) && (distMap[cell] == 0)) {
						distMap[cell]=step+1;
					}
					cell=(row+1)*m_swa[1]+col;
					if((row < m_swa[0]-1) && (distMap[cell] == 0)) {
						distMap[cell]=step+1;
					}
					cell=row*m_swa[1]+col-1;
					if((col > 0) && (distMap[cell] == 0)) {
						distMap[cell]=step+1;
					}
					cell=row*m_swa[1]+col+1;
					if((col < m_swa[1]-1) && (distMap[cell] == 0)) {
						distMap[cell]=step+1;
					}
				}
			}
			if(distMap[toY*m_swa[1]+toX] > 0){
				break;
			}
			if(top > 0){
				top--;
			}
			if(left > 0){
				left--;
			}
			if(bottom < m_swa[0]-1){
				bottom++;
			}
			if(right < m_swa[1]-1){
				right++;
			}
		}
		// The loop ran out without labelling the target.
		if(step == maxLen){
			return null;
		}
		path=new int[maxLen+2];
		pathLen=0;
		path[pathLen++]=toY;
		path[pathLen++]=toX;
		curY=toY;
		curX=toX;
		// Walks back from the target. At each point it takes the longest straight run of strictly
		// decreasing distances, so only corner points are stored. On ties the order is up, down,
		// west, east. Example: start (5,2), target (5,8) gives a west run of 6 and one jump.
		while((curY != fromY) || (curX != fromX)){
			up=createRoute_len(distMap, curY, curX, -1, 0);
			down=createRoute_len(distMap, curY, curX, 1, 0);
			west=createRoute_len(distMap, curY, curX, 0, -1);
			east=createRoute_len(distMap, curY, curX, 0, 1);
			if(up > down){
				best=up;
			}else {
				best=down;
			}
			if(best < west){
				best=west;
			}
			if(best < east){
				best=east;
			}
			if(best == up){
				curY -= up;
			}else if(best == down){
				curY += down;
			}else if(best == west){
				curX -= west;
			}else {
				curX += east;
			}
			path[pathLen++]=curY;
			path[pathLen++]=curX;
			// The path buffer is full, so the route is dropped instead of overflowing.
			if(pathLen == maxLen+2){
				return null;
			}
		}
		routes=new int[0];
		// Pairs are read from the start end toward the target, so route segments are added in
		// travel order. If any add fails, the segments already added are removed.
		for(i=pathLen-2;i > 0;i -= 2){
			routeId=Route.add(path[i], path[i+1], path[i-2], path[i-1]);
			if(routeId < 0){
				Transfer.removeRoute(routes);
				return null;
			}
			routes=TUJLib.arrayadd(routes, routeId);
		}
		// -1 terminates the route list handed to Transfer.add.
		routes=TUJLib.arrayadd(routes, -1);
		transferId=Transfer.add(typ, fy, fx, ty, tx, routes);
		if(transferId < 0){
			Transfer.removeRoute(routes);
			return null;
		}
		// Slot 0 holds the transfer id; the other seven slots start at -1.
		result=new int[8];
		result[0]=transferId;
		for(i=1;i < 8;i++){
			result[i]=-1;
		}
		return result;
	}
	/// <summary>
	/// Counts how many cells a run can continue in direction (vy,vx) while each next cell is
	/// visited and holds a strictly smaller distance.
	/// </summary>
	public int createRoute_len(int[] ma, int y, int x, int vy, int vx){
		int count;
		count=0;
		while(createRoute_min(ma, y, x, vy, vx) !=0){
			count++;
			y=y+vy;
			x=x+vx;
		}
		return count;
	}
	/// <summary>
	/// Returns 1 only if the neighbour is inside the map, visited, and closer to the start than
	/// (y,x).
	/// </summary>
	public byte createRoute_min(int[] ma, int y, int x, int vy, int vx){
		int ny;
		int nx;
		int dist;
		ny=y+vy;
		nx=x+vx;
		if((ny < 0) || (ny >= m_swa[0]) || (nx < 0) || (nx >= m_swa[1])){
			return 0;
		}
		dist=ma[ny*m_swa[1]+nx];
		if(dist == 0){
			return 0;
		}
		if(dist < ma[y*m_swa[1]+x]){
			return 1;
		}else {
			return 0;
		}
	}
	public void setMapTypAll(int t)
	{
		int x, y;

		for(y=0;y < m_swa[0];y++){
			for(x=0;x < m_swa[1];x++){
				setMapTyp(y, x, t);
			}
		}
		return;
	}
	public void createMap(int by, int bx)
	{
		int[] ends=null, railIds;
		int i, j;
		int[] ia2;
		int stationY, railY, my, mx, centerY, centerX, railX, railEnd, x, y, dirX, type, dirY, idx, foId;

		// Starting fund: 10,000,000.
		setFund(10000*1000);
		Block.init(by*bx);

		for(i=0;i < Sub.m_iBY;i++){
			for(j=0;j < Sub.m_iBX;j++){
				setMapVal_byx(i, j, 0);
			}
		}
		setMapTypAll(4);

		// Grows forest per 128x128 tile. m_iIdx counts tiles here for the repaint progress, then
		// is reset before it is reused as the building index.
		for(y=0;y < m_swa[0];y += 128){
			for(x=0;x < m_swa[1];x += 128){
				createMap_hayashi(y, x);
				m_iIdx++;
				repaint();
			}
		}
		// The centre cell is a random offset added to one third of each map dimension, which keeps
		// it away from the edges.
		m_swa[4]=(short)(RND_get(m_swa[0]/3)+m_swa[0]/3);
		y=m_swa[4];
		m_swa[5]=(short)(RND_get(m_swa[1]/3)+m_swa[1]/3);
		x=m_swa[5];
		m_sdwa[13]=m_swa[4]*m_swMeshSize;
		m_sdwa[14]=m_swa[5]*m_swMeshSize;
		centerY=y*100+50;
		centerX=x*100+50;
		createRoad(y, x);
		// Four trunk roads start at the east, south, west and north edge midpoints of the centre
		// cell. Each returns its end as y,x,dy,dx, so ia2 holds 16 ints.
		ia2=createMap_extendRoadN(centerY, centerX+50, 0, 1);
		ia2=TUJLib.arrayadd(ia2, createMap_extendRoadN(centerY+50, centerX, 1, 0));
		ia2=TUJLib.arrayadd(ia2, createMap_extendRoadN(centerY, centerX-50, 0, -1));
		ia2=TUJLib.arrayadd(ia2, createMap_extendRoadN(centerY-50, centerX, -1, 0));
		// Offsets 0, 4, 8 and 12 join each trunk with the next one, wrapping. With the four
		// quadrant hubs, ends holds 8 points (16 ints) for the building loop.
		ends=createMap_extendRoadP(ia2, 0);
		ends=TUJLib.arrayadd(ends, createMap_extendRoadP(ia2, 4));
		ends=TUJLib.arrayadd(ends, createMap_extendRoadP(ia2, 8));
		ends=TUJLib.arrayadd(ends, createMap_extendRoadP(ia2, 12));
		ends=TUJLib.arrayadd(ends, createMap_extendRoadC(m_swa[0]/4, m_swa[0]/8, m_swa[1]/4, m_swa[1]/8));
		ends=TUJLib.arrayadd(ends, createMap_extendRoadC(m_swa[0]/4, 5*m_swa[0]/8, m_swa[1]/4, m_swa[1]/8));
		ends=TUJLib.arrayadd(ends, createMap_extendRoadC(m_swa[0]/4, m_swa[0]/8, m_swa[1]/4, 5*m_swa[1]/8));
		ends=TUJLib.arrayadd(ends, createMap_extendRoadC(m_swa[0]/4, 5*m_swa[0]/8, m_swa[1]/4, 5*m_swa[1]/8));
		m_iIdx=0;
		// 288 building slots. Clusters go at the centre (twice) and at each of the 8 points.
		// Random single buildings then fill the remaining slots on ground cells beside a road,
		// with type 36 chosen one time in three and 24 otherwise.
		Building.resize(288);
		createMap_building(y, x);
		createMap_building(y, x);
		for(j=0;j < 8;j++){
			createMap_building(ends[j*2], ends[j*2+1]);
		}
		while(m_iIdx < 288){
			my=RND_get(m_swa[0]);
			mx=RND_get(m_swa[1]);
			if((getMapTyp(my, mx) == 4) && (searchNeiRoad4(my, mx, 0) >= 0)){
				type=24;
				if(RND_get(3) == 0){
					type=36;
				}
				constructBuilding_main(my, mx, type, m_iIdx++);
			}
		}
		// The rail line is built only when m_sba[6] is set.
		if(m_sba[6] == 0){
			return;
		}
		// Moves the start several cells off the centre and picks directions that point into the
		// larger half of the map.
		if(y < Map.m_my/2){
			y=y+7;
			dirY=-1;
		}else {
			y=y-6;
			dirY=1;
		}
		if(x < Map.m_mx/2){
			x=x+4;
			dirX=1;
		}else {
			x=x-4;
			dirX=-1;
		}
		m_swa[4]=(short)y;
		m_swa[5]=(short)x;
		m_sdwa[13]=m_swa[4]*100;
		m_sdwa[14]=m_swa[5]*100;
		railY=(y)*100;
		// Example: dirY=-1 gives (-4)/2=-2, so the station row is y-2; dirY=1 gives 2/2=1, so it
		// is y+1.
		stationY=(y+(dirY*3-1)/2);
		railX=(x)*100;
		// The rail runs 106 cells along x, with one extra cell added at each end by addRail.
		railEnd=railX+dirX*100*(105+1);
		addRail(11, 0, railY, railX-dirX*100, 0, railY, railEnd+dirX*100);
		// Places five structures 25 cells apart along the rail and sets all 144 form entries of
		// each to 3. Only the first two also get a station.
		for(i=0;i < 5;i++){
			foId=constructFoBuild((byte)0, -1, 0, railY, railX+dirY*100+i*(100*25)*dirX, 0, railY, railX-dirY*100+i*(100*25)*dirX);
			idx=FoBuild.m_fo[foId];
			for(j=0;j < 144;j++){
				Form.m_DD[idx*144+j]=3;
			}
			if(i > 1){
				continue;
			}
			constructStation((byte)0, stationY, x+i*25*dirX);
		}
		constructFoBuild((byte)1, -1, 0, railY, railX+dirY*100+dirX*(100*(105+1)), 0, railY, railX-dirY*100+dirX*(100*(105+1)));
		putDT();
		buyTrain_main(0, 1, 0);
		// The train is placed at the rail start. Its direction comes from the first rail found at
		// the cell behind it.
		railIds=Rail.getAll_RZYX(0, railY, railX-dirX*100);
		Train.setRail(0, 0, railY, railX, Rail.getVectorY(railIds[0]), Rail.getVectorX(railIds[0]));
		return;
	}
	public int[] createMap_extendRoadN(int ry, int rx, int vy, int vx){
		int dy, dx;
		int y, x, ny, nx;
		int i;
		int r, s, t, my, mx;
		byte go;
		int[] ia=null;
		y=ry;
		x=rx;
		dy=vy;
		dx=vx;
		go=1;
		// Each leg is RND_get(4s)+2s cells long, with s=9-m_sba[17]. From the third leg on, the
		// sideways component can start randomly. It returns to straight only at a cell boundary,
		// on a coin flip.
		for(i=0;go != 0;i++){
			s=9-m_sba[17];
			r=RND_get(s*4)+s*2;
			if(i > 1){
				if(vy == 0){
					if(dy == 0){
						dy=dy+(RND_get(3)-1);
					}else {
						if((x%100 == 0) && (RND_get(2) == 0)){
							dy=0;
						}
					}
				}else {
					if(dx == 0){
						dx=dx+(RND_get(3)-1);
					}else {
						if((y%100 == 0) && (RND_get(2) == 0)){
							dx=0;
						}
					}
				}
			}
			for(t=r;t > 0;t--){
				ny=y;
				nx=x;
				// Diagonal moves go half a cell in both axes; straight moves go a full cell. The
				// painted cell is the midpoint of the old and new positions.
				if((dy !=0) && (dx !=0)){
					ny += dy*50;
					nx += dx*50;
				}else {
					ny += dy*100;
					nx += dx*100;
				}
				my=(y+ny)/2/100;
				mx=(x+nx)/2/100;
				y=ny;x=nx;
				createRoad(my, mx);
				// The road stops on reaching the line five cells in from any edge.
				if((my == 5) || (my == m_swa[0]-6) || (mx == 5) || (mx == m_swa[1]-6)){
					go=0;
					break;
				}
			}
		}
		ia=new int[0];
		ia=TUJLib.arrayadd(ia, y);
		ia=TUJLib.arrayadd(ia, x);
		ia=TUJLib.arrayadd(ia, dy);
		ia=TUJLib.arrayadd(ia, dx);
		return ia;
	}
	public int[] createMap_extendRoadP(int[] p, int idx){
		int x, y, next;
		int[] ia=null;
		// next wraps, so the last trunk pairs with the first.
		next=(idx+4)%p.Length;
		// The target is the midpoint of two trunk ends, pushed randomly away from the map centre
		// and clamped to stay three cells inside the border.
		y=(p[idx]+p[next])/2/100;
		x=(p[idx+1]+p[next+1])/2/100;
		if(y < m_swa[0]/2){
			y=y-RND_get(m_swa[0]/4);
			if(y < 3){
				y=3;
			}
		}else {
			y=y+RND_get(m_swa[0]/4);
			if(y > m_swa[0]-3-1){
				y=m_swa[0]-3-1;
			}
		}
		if(x < m_swa[1]/2){
			x=x-RND_get(m_swa[1]/4);
			if(x < 3){
				x=3;
			}
		}else {
			x=x+RND_get(m_swa[1]/4);
			if(x > m_swa[1]-3-1){
				x=m_swa[1]-3-1;
			}
		}
		// Two curved roads, turned +90 and -90 from the paired trunk ends, both run to the same
		// target cell.
		createMap_extendRoadP_main(curve(p, idx, 90), y, x);
		createMap_extendRoadP_main(curve(p, next, -90), y, x);
		ia=new int[2];
		ia[0]=y;
		ia[1]=x;
		return ia;
	}
	public void createMap_extendRoadP_main(int[] p, int ty, int tx){
		int y, x, i;
		int ny, nx, my, mx;
		int dy;
		int dx;
		y=p[0];
		x=p[1];
		dy=p[2];
		dx=p[3];
		// Keeps its first direction for three steps, and for up to ten while inside the border. It
		// then steers each step by the sign of the remaining offset, moving diagonally until one
		// axis matches. It ends only when the painted cell equals the target.
		for(i=0;;i++){
			ny=y;
			nx=x;
			if(dy == 0){
				nx += dx*100;
			}else if(dx == 0){
				ny += dy*100;
			}else {
				ny=ny+dy*50;
				nx=nx+dx*50;
			}
			my=(y+ny)/2/100;
			mx=(x+nx)/2/100;
			createRoad(my, mx);
			if((my == ty) && (mx == tx)){
				break;
			}
			y=ny;
			x=nx;
			if(i < 2){
				continue;
			}
			if((i < 10) && (my > 0) && (my < m_swa[0]-1) && (mx > 0) && (mx < m_swa[1]-1)){
				continue;
			}
			dy=getSign(ty-my);
			dx=getSign(tx-mx);
		}
	}
	public int[] createMap_extendRoadC(int rmy, int smy, int rmx, int smx){
		int y, x;
		int[] ia=null;
		// Retries until the random cell in the box has no road neighbour; four roads then leave
		// from its edge midpoints.
		do {
			y=smy+RND_get(rmy);
			x=smx+RND_get(rmx);
		}while(searchNeiRoad4(y, x, 0) >= 0);
		createRoad(y, x);
		createMap_extendRoadC_main((y)*100+50, (x)*100+100, 0, 1);
		createMap_extendRoadC_main((y)*100+100, (x)*100+50, 1, 0);
		createMap_extendRoadC_main((y)*100+50, (x)*100, 0, -1);
		createMap_extendRoadC_main((y)*100, (x)*100+50, -1, 0);
		ia=new int[2];
		ia[0]=y;
		ia[1]=x;
		return ia;
	}
	public void createMap_extendRoadC_main(int ry, int rx, int vy, int vx){
		int dy, dx, my, mx;
		int ny, nx, t, i;
		dy=vy;
		dx=vx;
		for(i=0;;i++){
			ny=ry;
			nx=rx;
			if(dy == 0){
				nx += dx*100;
			}else if(dx == 0){
				ny += dy*100;
			}else {
				ny=ny+dy*50;
				nx=nx+dx*50;
			}
			my=(ry+ny)/2/100;
			mx=(rx+nx)/2/100;
			t=createRoad(my, mx);
			// Stops on joining an existing road so that the joined cell has three or four road
			// neighbours. Example: 14 = 7+7 (east, south, west); 22 = 7+15 (all four).
			if(i > 0){
				switch(t){
					case 14:
					case 18:
					case 20:
					case 21:
					case 22:
						return;
				}
			}
			ry=ny;
			rx=nx;
			if((i > 5) && (i%4 == 0)){
				if(vy == 0){
					if(dy == 0){
						dy=dy+(RND_get(3)-1);
					}else {
						if((rx%100 == 0) && (RND_get(2) == 0)){
							dy=0;
						}
					}
				}else {
					if(dx == 0){
						dx=dx+(RND_get(3)-1);
					}else {
						if((ry%100 == 0) && (RND_get(2) == 0)){
							dx=0;
						}
					}
				}
			}
			// Stops within two cells of any edge.
			if((my < 2) || (my > m_swa[0]-3) || (mx < 2) || (mx > m_swa[1]-3)){
				break;
			}
		}
	}
	/// <summary>
	/// Steps half a cell back from the road end, rotates its direction by 'an' degrees, reduces it
	/// to unit signs, and steps half a cell forward. Returns y,x,dy,dx.
	/// </summary>
	public int[] curve(int[] p, int idx, int an){
		int[] ia=new int[4];
		ia[0]=p[idx]-p[idx+2]*50;
		ia[1]=p[idx+1]-p[idx+3]*50;
		int t=TUJLib.getAngleYX360(p[idx+2], p[idx+3]);
		int h=(t+360+an)%360;
		ia[2]=TUJLib.getSign(FastMath.sin(h));
		ia[3]=TUJLib.getSign(FastMath.cos(h));
		ia[0]=ia[0]+ia[2]*50;
		ia[1]=ia[1]+ia[3]*50;
		return ia;
	}
	/// <summary>
	/// Returns -2 outside the map and -1 on type 23, which is left unchanged. Otherwise it sets the
	/// cell and re-masks adjacent roads so they include the new link.
	/// </summary>
	public int createRoad(int my, int mx){
		int d4, ny;
		int t, nx;

		if((my < 0) || (my >= Map.m_my) || (mx < 0) || (mx >= Map.m_mx)){
			return -2;
		}
		if(getMapTyp(my, mx) == 23){
			return -1;
		}
		t=createRoad_main(my, mx);
		for(d4=0;d4 < 4;d4++){
			ny=my+getVY4(d4);
			nx=mx+getVX4(d4);
			if(isRoad(ny, nx) !=0){
				createRoad_main(ny, nx);
			}
		}
		return t;
	}
	public void createRoad(){
		// A negative cost means nothing is built and nothing is charged.
		if(m_sqwCost < 0){
			return;
		}
		createRoad(m_swa[4], m_swa[5]);
		addFund(-(m_sqwCost));
		return;
	}
	public int createRoad_main(int my, int mx)
	{
		int i;
		int n;

		n=0;
		// searchNeiRoad4 jumps i straight to the next road direction, and the loop increment moves
		// past it. Bits are east 1, south 2, west 4, north 8. Example: east plus north gives 9, so
		// type 16.
		for(i=0;i < 4;i++){
			i=searchNeiRoad4(my, mx, i);
			if(i<0){
				break;
			}
			n += pow_2(i);
		}
		setMapTyp(my, mx, n+7);
		Map.setPrmAll(my, mx, -1, -1);
		if(Map.isRoadCross(my, mx) !=0){
			Crossing.add(my, mx);
		}
		clearGroundID(my, mx);
		return n+7;
	}
	public void createMap_hayashi(int sy, int sx)
	{
		int i, j;
		int a, b, my, mx;
		int cnt;
		{
			// The 5x5 seed stays inside the tile, because the offset is at most 123.
			a=sy+RND_get(124);
			b=sx+RND_get(124);
			for(i=0;i < 5;i++){
				for(j=0;j < 5;j++){
					setMapTyp(a+i, b+j, 5);
				}
			}
			cnt=0;
			// Growth sweeps: each ground cell turns to forest with a 1/8 chance per forest
			// neighbour. Cells turned earlier in a sweep can spread in the same sweep. The cap is
			// checked only at the start of each sweep.
			for(j=8;j > 0;j--){
				if(cnt >= 128){
					break;
				}
				for(my=sy;my < sy+128;my++){
					for(mx=sx;mx < sx+128;mx++){
						if(getMapTyp(my, mx) != 4){
							continue;
						}
						if(((getMapTyp(my-1, mx) == 5) && (RND_get(8) == 0)) || (((getMapTyp(my+1, mx) == 5) && (RND_get(8) == 0)) || (((getMapTyp(my, mx-1) == 5) && (RND_get(8) == 0)) || ((getMapTyp(my, mx+1) == 5) && (RND_get(8) == 0))))){
							setMapTyp(my, mx, 5);
							cnt++;
						}
					}
				}
			}
		}
		{
			// Scatters single forest seeds with up to eight random tries.
			cnt=0;
			for(i=8;i > 0;i--){
				if(cnt >= 32){
					break;
				}
				a=sy+RND_get(128);
				b=sx+RND_get(128);
				if(getMapTyp(a, b) == 4){
					setMapTyp(a, b, 5);
					cnt++;
				}
			}
		}
		{
			cnt=0;
			for(j=8;j > 0;j--){
				if(cnt >= 1024){
					break;
				}
				for(my=sy;my < sy+128;my++){
					for(mx=sx;mx < sx+128;mx++){
						if(getMapTyp(my, mx) != 4){
							continue;
						}
						if(((getMapTyp(my-1, mx) == 5) && (RND_get(8) == 0)) || (((getMapTyp(my+1, mx) == 5) && (RND_get(8) == 0)) || (((getMapTyp(my, mx-1) == 5) && (RND_get(8) == 0)) || ((getMapTyp(my, mx+1) == 5) && (RND_get(8) == 0))))){
							setMapTyp(my, mx, 5);
							cnt++;
						}
					}
				}
			}
		}
		return;
	}
	/// <summary>
	/// RND_get(5)/3 is 0 or 1 here, so inner tries within ±3 place types 36/37 and outer tries
	/// within ±5 place 24/25. m_iIdx advances only on success.
	/// </summary>
	public void createMap_building(int my, int mx){
		int y, x;
		int i;
		for(i=0;i < 8;i++){
			y=my+RND_get(7)-3;
			x=mx+RND_get(7)-3;
			if(getMapTyp(y, x) == 4){
				constructBuilding_main(y, x, RND_get(5)/3+36, (m_iIdx++));
			}
		}
		for(i=0;i < 16;i++){
			y=my+RND_get(11)-5;
			x=mx+RND_get(11)-5;
			if(getMapTyp(y, x) == 4){
				constructBuilding_main(y, x, RND_get(5)/3+24, (m_iIdx++));
			}
		}
		return;
	}
	public byte isRoad(int my, int mx){
		return isRoad(getMapTyp(my, mx));
	}
	public byte isRoad(int t){
		// Types 7..22 are exactly the 16 neighbour masks set by createRoad_main.
		if((t >= 7) && (t <= 22)){
			return 1;
		}else {
			return 0;
		}
	}
	public int searchNeiRoad4(int my, int mx, int d4){
		int i;
		for(i=d4;i < 4;i++){
			if(isRoad(getMapTyp(my+getVY4(i), mx+getVX4(i))) !=0){
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Direction table: 0 east, 1 south (+y), 2 west, 3 north.
	/// </summary>
	public int getVY4(int d4){
		if(d4 == 1){
			return 1;
		}else if(d4 == 3){
			return -1;
		}
		return 0;
	}
	public int getVX4(int d4){
		if(d4 == 0){
			return 1;
		}else if(d4 == 2){
			return -1;
		}
		return 0;
	}
	/// <summary>
	/// Signs of sin/cos at 45° steps give the eight unit vectors.
	/// </summary>
	public int getVY8(int d8){
		return TUJLib.getSign(FastMath.sin(d8*45));
	}
	public int getVX8(int d8){
		return TUJLib.getSign(FastMath.cos(d8*45));
	}
	public void createModel_main(Model m, int[] po, int[] co, int[] li)
	{
		int d, b, c;
		int i, j, k, l, cnt;
		int[] tn=null, qp=null, qn=null, tp=null;
		int ci;

		if(m.m_prTN !=null){
			tn=m.m_prTN.getTextureCoordArray();
		}
		if(m.m_prTP !=null){
			tp=m.m_prTP.getTextureCoordArray();
		}
		if(m.m_prQN !=null){
			qn=m.m_prQN.getTextureCoordArray();
		}
		if(m.m_prQP !=null){
			qp=m.m_prQP.getTextureCoordArray();
		}
		ci=0;
		c=0;
		k=0;
		j=0;
		i=0;
		cnt=0;
		// po records are a vertex count followed by xyz coordinates: 10 ints for a triangle, 13
		// for a quad. co supplies 6 or 8 u,v values per polygon in the same order, with each v
		// flipped as texH-v-1. A polygon goes to the P arrays when li[cnt] is negative and
		// m_sba[21] is set.
		for(l=0;l < po.Length;){
			if(po[l] == 3){
				l += 10;
				for(b=0;b < 6;b++){
					if((li[cnt] < 0) && (m_sba[21] !=0)){
						tp[k]=co[ci++];
						if(b%2 !=0){
							tp[k]=m.m_prTP.m_iTexH-tp[k]-1;
						}
						k++;
					}else {
						tn[i]=co[ci++];
						if(b%2 !=0){
							tn[i]=m.m_prTN.m_iTexH-tn[i]-1;
						}
						i++;
					}
				}
			}else {
				l += 13;
				for(d=0;d < 8;d++){
					if((li[cnt] < 0) && (m_sba[21] !=0)){
						qp[c]=co[ci++];
						if(d%2 !=0){
							qp[c]=m.m_prQP.m_iTexH-qp[c]-1;
						}
						c++;
					}else {
						qn[j]=co[ci++];
						if(d%2 !=0){
							qn[j]=m.m_prQN.m_iTexH-qn[j]-1;
						}
						j++;
					}
				}
			}
			cnt++;
		}
		return;
	}
	public Primitive createPrimitive(int[] ia, int type){
		int i;
		Primitive re=null;
		int l;
		int[] v=null;
		int cnt, j, cw;

		cnt=0;
		if(type == 3){
			cw=3;
		}else {
			cw=4;
		}
		// Records are 1+n*3 ints long. This pass counts the records whose vertex count matches the
		// primitive type; the second pass copies their coordinates.
		for(i=0;i < ia.Length;i++){
			if(ia[i] == cw){
				cnt++;
			}
			i += ia[i]*3;
		}
		if(cnt == 0){
			return null;
		}
		l=0;
		// m_sba[21] adds the 1<<9 flag alongside 0x800.
		if(m_sba[21] !=0){
			l=(1<<9);
		}
		re=new Primitive(type, l | 0x800, cnt);
		v=re.getVertexArray();
		j=0;
		for(i=0;i < ia.Length;i++){
			if(ia[i] != cw){
				i += ia[i]*3;
				continue;
			}
			for(l=j*cw*3;l < (j+1)*cw*3;l++){
				v[l]=ia[++i];
			}
			j++;
		}
		createNormalArray(re);
		return re;
	}
}
