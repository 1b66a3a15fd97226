// Stand-in for the platform's default imports: the DoJa/J2ME/Win32 namespaces of the
// host that every source file of the game sees without naming them.
global using javax.microedition.lcdui;
global using com.nttdocomo.ui;
global using com.nttdocomo.io;
global using com.nttdocomo.util;
global using com.nttdocomo.opt.ui.j3d;
global using com.nttdocomo.opt.ui.j3d.graphics3d;
global using J2ME_DotNet;
global using Generated;
global using Canvas = com.nttdocomo.ui.Canvas;
