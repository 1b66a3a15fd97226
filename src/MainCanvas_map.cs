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

		path=null;
		routes=null;
		fromY=fy/100;
		fromX=fx/100;
		toY=ty/100;
		toX=tx/100;
		maxLen=(7-m_sba[17])*16;

		if((abs(fromY-toY)+abs(fromX-toX))>maxLen){
			return null;
		}
		if(make==0){
			return new int[0];
		}
		top=fromY;
		left=fromX;
		bottom=fromY;
		right=fromX;
		System.GC.Collect();
		distMap=new int[m_swa[0]*m_swa[1]];
		distMap[fromY*m_swa[1]+fromX]=1;
		for(step=1;step < maxLen;step++){
			for(row=top;row <= bottom;row++){
				for(col=left;col <= right;col++){
					if(distMap[row*m_swa[1]+col] !=step){
						continue;
					}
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
		if(step == maxLen){
			return null;
		}
		path=new int[maxLen+2];
		pathLen=0;
		path[pathLen++]=toY;
		path[pathLen++]=toX;
		curY=toY;
		curX=toX;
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
			if(pathLen == maxLen+2){
				return null;
			}
		}
		routes=new int[0];
		for(i=pathLen-2;i > 0;i -= 2){
			routeId=Route.add(path[i], path[i+1], path[i-2], path[i-1]);
			if(routeId < 0){
				Transfer.removeRoute(routes);
				return null;
			}
			routes=TUJLib.arrayadd(routes, routeId);
		}
		routes=TUJLib.arrayadd(routes, -1);
		transferId=Transfer.add(typ, fy, fx, ty, tx, routes);
		if(transferId < 0){
			Transfer.removeRoute(routes);
			return null;
		}
		result=new int[8];
		result[0]=transferId;
		for(i=1;i < 8;i++){
			result[i]=-1;
		}
		return result;
	}
	public int createRoute_len(int[] ma, int y, int x, int w, int v){
		int count;
		count=0;
		while(createRoute_min(ma, y, x, w, v) !=0){
			count++;
			y=y+w;
			x=x+v;
		}
		return count;
	}
	public byte createRoute_min(int[] ma, int y, int x, int w, int v){
		int ny;
		int nx;
		int dist;
		ny=y+w;
		nx=x+v;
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
		int[] s1A=null, railIds;
		int i, j;
		int[] ia2;
		int stationY, railY, ry, rx, centerY, centerX, railX, railEnd, x, y, dirX, safu, dirY, idx, foId;

		setFund(10000*1000);
		Block.init(by*bx);

		for(i=0;i < Sub.m_iBY;i++){
			for(j=0;j < Sub.m_iBX;j++){
				setMapVal_byx(i, j, 0);
			}
		}
		setMapTypAll(4);

		for(y=0;y < m_swa[0];y += 128){
			for(x=0;x < m_swa[1];x += 128){
				createMap_hayashi(y, x);
				m_iIdx++;
				repaint();
			}
		}
		m_swa[4]=(short)(RND_get(m_swa[0]/3)+m_swa[0]/3);
		y=m_swa[4];
		m_swa[5]=(short)(RND_get(m_swa[1]/3)+m_swa[1]/3);
		x=m_swa[5];
		m_sdwa[13]=m_swa[4]*m_swMeshSize;
		m_sdwa[14]=m_swa[5]*m_swMeshSize;
		centerY=y*100+50;
		centerX=x*100+50;
		createRoad(y, x);
		ia2=createMap_extendRoadN(centerY, centerX+50, 0, 1);
		ia2=TUJLib.arrayadd(ia2, createMap_extendRoadN(centerY+50, centerX, 1, 0));
		ia2=TUJLib.arrayadd(ia2, createMap_extendRoadN(centerY, centerX-50, 0, -1));
		ia2=TUJLib.arrayadd(ia2, createMap_extendRoadN(centerY-50, centerX, -1, 0));
		s1A=createMap_extendRoadP(ia2, 0);
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadP(ia2, 4));
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadP(ia2, 8));
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadP(ia2, 12));
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadC(m_swa[0]/4, m_swa[0]/8, m_swa[1]/4, m_swa[1]/8));
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadC(m_swa[0]/4, 5*m_swa[0]/8, m_swa[1]/4, m_swa[1]/8));
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadC(m_swa[0]/4, m_swa[0]/8, m_swa[1]/4, 5*m_swa[1]/8));
		s1A=TUJLib.arrayadd(s1A, createMap_extendRoadC(m_swa[0]/4, 5*m_swa[0]/8, m_swa[1]/4, 5*m_swa[1]/8));
		m_iIdx=0;
		Building.resize(288);
		createMap_building(y, x);
		createMap_building(y, x);
		for(j=0;j < 8;j++){
			createMap_building(s1A[j*2], s1A[j*2+1]);
		}
		while(m_iIdx < 288){
			ry=RND_get(m_swa[0]);
			rx=RND_get(m_swa[1]);
			if((getMapTyp(ry, rx) == 4) && (searchNeiRoad4(ry, rx, 0) >= 0)){
				safu=24;
				if(RND_get(3) == 0){
					safu=36;
				}
				idx=m_iIdx;
				m_iIdx++;
				constructBuilding_main(ry, rx, safu, idx);
			}
		}
		if(m_sba[6] == 0){
			return;
		}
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
		stationY=(y+(dirY*3-1)/2);
		railX=(x)*100;
		railEnd=railX+dirX*100*(105+1);
		addRail(11, 0, railY, railX-dirX*100, 0, railY, railEnd+dirX*100);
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
		railIds=Rail.getAll_RZYX(0, railY, railX-dirX*100);
		Train.setRail(0, 0, railY, railX, Rail.getVectorY(railIds[0]), Rail.getVectorX(railIds[0]));
		return;
	}
	public int[] createMap_extendRoadN(int ry, int rx, int vy, int vx){
		int u, v;
		int y, x, h, w;
		int i;
		int r, s, t, my, mx;
		byte go;
		int[] n=null;
		h=ry;
		x=rx;
		v=vy;
		u=vx;
		go=1;
		for(i=0;go != 0;i++){
			s=9-m_sba[17];
			r=RND_get(s*4)+s*2;
			if(i > 1){
				if(vy == 0){
					if(v == 0){
						v=v+(RND_get(3)-1);
					}else {
						if((x%100 == 0) && (RND_get(2) == 0)){
							v=0;
						}
					}
				}else {
					if(u == 0){
						u=u+(RND_get(3)-1);
					}else {
						if((h%100 == 0) && (RND_get(2) == 0)){
							u=0;
						}
					}
				}
			}
			for(t=r;t > 0;t--){
				y=h;
				w=x;
				if((v !=0) && (u !=0)){
					y += v*50;
					w += u*50;
				}else {
					y += v*100;
					w += u*100;
				}
				my=(h+y)/2/100;
				mx=(x+w)/2/100;
				h=y;x=w;
				createRoad(my, mx);
				if((my == 5) || (my == m_swa[0]-6) || (mx == 5) || (mx == m_swa[1]-6)){
					go=0;
					break;
				}
			}
		}
		n=new int[0];
		n=TUJLib.arrayadd(n, h);
		n=TUJLib.arrayadd(n, x);
		n=TUJLib.arrayadd(n, v);
		n=TUJLib.arrayadd(n, u);
		return n;
	}
	public int[] createMap_extendRoadP(int[] p, int idx){
		int x, y, h;
		int[] n=null;
		h=(idx+4)%p.Length;
		y=(p[idx]+p[h])/2/100;
		x=(p[idx+1]+p[h+1])/2/100;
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
		createMap_extendRoadP_main(curve(p, idx, 90), y, x);
		createMap_extendRoadP_main(curve(p, h, -90), y, x);
		n=new int[2];
		n[0]=y;
		n[1]=x;
		return n;
	}
	public void createMap_extendRoadP_main(int[] p, int my, int mx){
		int n, t, h;
		int y, x, b, g=0;
		int v;
		int u;
		n=p[g++];
		u=p[g++];
		v=p[g++];
		t=p[g++];
		for(h=0;;h++){
			y=n;
			x=u;
			if(v == 0){
				x += t*100;
			}else if(t == 0){
				y += v*100;
			}else {
				y=y+v*50;
				x=x+t*50;
			}
			b=(n+y)/2/100;
			g=(u+x)/2/100;
			createRoad(b, g);
			if((b == my) && (g == mx)){
				break;
			}
			n=y;
			u=x;
			if(h < 2){
				continue;
			}
			if((h < 10) && (b > 0) && (b < m_swa[0]-1) && (g > 0) && (g < m_swa[1]-1)){
				continue;
			}
			v=getSign(my-b);
			t=getSign(mx-g);
		}
	}
	public int[] createMap_extendRoadC(int rmy, int smy, int rmx, int smx){
		int y, x;
		int[] n=null;
		do {
			y=smy+RND_get(rmy);
			x=smx+RND_get(rmx);
		}while(searchNeiRoad4(y, x, 0) >= 0);
		createRoad(y, x);
		createMap_extendRoadC_main((y)*100+50, (x)*100+100, 0, 1);
		createMap_extendRoadC_main((y)*100+100, (x)*100+50, 1, 0);
		createMap_extendRoadC_main((y)*100+50, (x)*100, 0, -1);
		createMap_extendRoadC_main((y)*100, (x)*100+50, -1, 0);
		n=new int[2];
		n[0]=y;
		n[1]=x;
		return n;
	}
	public void createMap_extendRoadC_main(int ry, int rx, int vy, int vx){
		int u, v, t, h;
		int y, x, g, z;
		u=vy;
		v=vx;
		for(z=0;;z++){
			y=ry;
			x=rx;
			if(u == 0){
				x += v*100;
			}else if(v == 0){
				y += u*100;
			}else {
				y=y+u*50;
				x=x+v*50;
			}
			h=(ry+y)/2/100;
			t=(rx+x)/2/100;
			g=createRoad(h, t);
			if(z > 0){
				switch(g){
					case 14:
					case 18:
					case 20:
					case 21:
					case 22:
						return;
				}
			}
			ry=y;
			rx=x;
			if((z > 5) && (z%4 == 0)){
				if(vy == 0){
					if(u == 0){
						u=u+(RND_get(3)-1);
					}else {
						if((rx%100 == 0) && (RND_get(2) == 0)){
							u=0;
						}
					}
				}else {
					if(v == 0){
						v=v+(RND_get(3)-1);
					}else {
						if((ry%100 == 0) && (RND_get(2) == 0)){
							v=0;
						}
					}
				}
			}
			if((h < 2) || (h > m_swa[0]-3) || (t < 2) || (t > m_swa[1]-3)){
				break;
			}
		}
	}
	public int[] curve(int[] p, int idx, int an){
		int[] n=null;
		n=new int[4];
		n[0]=p[idx]-p[idx+2]*50;
		n[1]=p[idx+1]-p[idx+3]*50;
		int t=TUJLib.getAngleYX360(p[idx+2], p[idx+3]);
		int h=(t+360+an)%360;
		n[2]=TUJLib.getSign(FastMath.sin(h));
		n[3]=TUJLib.getSign(FastMath.cos(h));
		n[0]=n[0]+n[2]*50;
		n[1]=n[1]+n[3]*50;
		return n;
	}
	public int createRoad(int my, int mx){
		int u, v;
		int x, y;

		if((my < 0) || (my >= Map.m_my) || (mx < 0) || (mx >= Map.m_mx)){
			return -2;
		}
		if(getMapTyp(my, mx) == 23){
			return -1;
		}
		x=createRoad_main(my, mx);
		for(u=0;u < 4;u++){
			v=my+getVY4(u);
			y=mx+getVX4(u);
			if(isRoad(v, y) !=0){
				createRoad_main(v, y);
			}
		}
		return x;
	}
	public void createRoad(){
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
		int a, b, c, d;
		int cnt;
		int sga=0;
		{
			a=sy+RND_get(124);
			b=sx+RND_get(124);
			for(i=0;i < 5;i++){
				for(j=0;j < 5;j++){
					setMapTyp(a+i, b+j, 5);
				}
			}
			cnt=0;
			for(j=8;j > 0;j--){
				if(cnt >= 128){
					break;
				}
				for(d=sy;d < sy+128;d++){
					for(c=sx;c < sx+128;c++){
						if(getMapTyp(d, c) != 4){
							continue;
						}
						if(((getMapTyp(d-1, c) == 5) && (RND_get(8) == 0)) || (((getMapTyp(d+1, c) == 5) && (RND_get(8) == 0)) || (((getMapTyp(d, c-1) == 5) && (RND_get(8) == 0)) || ((getMapTyp(d, c+1) == 5) && (RND_get(8) == 0))))){
							setMapTyp(d, c, 5);
							cnt++;
						}
					}
				}
			}
		}
		{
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
			sga=0;
			for(j=8;j > 0;j--){
				if(sga >= 1024){
					break;
				}
				for(d=sy;d < sy+128;d++){
					for(c=sx;c < sx+128;c++){
						if(getMapTyp(d, c) != 4){
							continue;
						}
						if(((getMapTyp(d-1, c) == 5) && (RND_get(8) == 0)) || (((getMapTyp(d+1, c) == 5) && (RND_get(8) == 0)) || (((getMapTyp(d, c-1) == 5) && (RND_get(8) == 0)) || ((getMapTyp(d, c+1) == 5) && (RND_get(8) == 0))))){
							setMapTyp(d, c, 5);
							sga++;
						}
					}
				}
			}
		}
		return;
	}
	public void createMap_building(int my, int mx){
		int x4, y4;
		int sy, sx;
		int i;
		for(i=0;i < 8;i++){
			sy=my+RND_get(7)-3;
			sx=mx+RND_get(7)-3;
			if(getMapTyp(sy, sx) == 4){
				constructBuilding_main(sy, sx, RND_get(5)/3+36, (m_iIdx++));
			}
		}
		for(i=0;i < 16;i++){
			y4=my+RND_get(11)-5;
			x4=mx+RND_get(11)-5;
			if(getMapTyp(y4, x4) == 4){
				constructBuilding_main(y4, x4, RND_get(5)/3+24, (m_iIdx++));
			}
		}
		return;
	}
	public byte isRoad(int my, int mx){
		return isRoad(getMapTyp(my, mx));
	}
	public byte isRoad(int t){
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
		int[] s1A=null, s7A=null, s3A=null, s9A=null;
		int ci;

		if(m.m_prTN !=null){
			s1A=m.m_prTN.getTextureCoordArray();
		}
		if(m.m_prTP !=null){
			s9A=m.m_prTP.getTextureCoordArray();
		}
		if(m.m_prQN !=null){
			s3A=m.m_prQN.getTextureCoordArray();
		}
		if(m.m_prQP !=null){
			s7A=m.m_prQP.getTextureCoordArray();
		}
		ci=0;
		c=0;
		k=0;
		j=0;
		i=0;
		cnt=0;
		for(l=0;l < po.Length;){
			if(po[l] == 3){
				l += 10;
				for(b=0;b < 6;b++){
					if((li[cnt] < 0) && (m_sba[21] !=0)){
						s9A[k]=co[ci++];
						if(b%2 !=0){
							s9A[k]=m.m_prTP.m_iTexH-s9A[k]-1;
						}
						k++;
					}else {
						s1A[i]=co[ci++];
						if(b%2 !=0){
							s1A[i]=m.m_prTN.m_iTexH-s1A[i]-1;
						}
						i++;
					}
				}
			}else {
				l += 13;
				for(d=0;d < 8;d++){
					if((li[cnt] < 0) && (m_sba[21] !=0)){
						s7A[c]=co[ci++];
						if(d%2 !=0){
							s7A[c]=m.m_prQP.m_iTexH-s7A[c]-1;
						}
						c++;
					}else {
						s3A[j]=co[ci++];
						if(d%2 !=0){
							s3A[j]=m.m_prQN.m_iTexH-s3A[j]-1;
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
		Primitive p;
		int[] v=null;
		int cnt, j, cw;

		cnt=0;
		if(type == 3){
			cw=3;
		}else {
			cw=4;
		}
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
		if(m_sba[21] !=0){
			l=(1<<9);
		}
		re=new Primitive(type, l | 0x800, cnt);
		v=re.getVertexArray();
		j=0;
		for(cnt=0;cnt < ia.Length;cnt++){
			if(ia[cnt] != cw){
				cnt += ia[cnt]*3;
				continue;
			}
			for(l=j*cw*3;l < (j+1)*cw*3;l++){
				v[l]=ia[++cnt];
			}
			j++;
		}
		createNormalArray(re);
		p=re;
		return p;
	}
}
