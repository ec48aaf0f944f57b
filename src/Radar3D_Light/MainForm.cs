/*
 * Runs the main window of the radar viewer. It holds one Data3D instance, loads scan files into
 * it, and turns the depth window, sensitivity, permittivity and cursor settings into bitmaps for
 * five picture boxes plus scale and colour-bar strips. Nearly every control change ends in
 * SetCurPos, which reformats the cursor labels, asks Data3D for fresh plan, section and slice
 * bitmaps, applies the chosen rotation and flip, and repaints the transparent cursor overlays.
 * SetWindowSize sizes the views from the free client area and the scan's aspect ratio, then calls
 * SetCurPos. The hasDongle flag gates 2D import, 3D saving, mode switching and permittivity edits;
 * it is refreshed at load, on device-change messages, on a timer and when the Er button is
 * pressed, while printing, JPEG saving and clipboard copy each compose one bitmap from the current
 * images and redraw grid, marks and scales onto it at offsets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Drawing.Printing;


namespace Radar3D_Light
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// These controls are created and wired in InitializeComponent. Each *Cursol picture box is
		/// reparented in MainForm_Load onto the view of the same name, where it acts as a
		/// transparent overlay that carries the cursor lines, grid and core mark.
		/// </summary>
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem MenuFile;
		private System.Windows.Forms.ToolStripMenuItem MenuFileRead2D;
		private System.Windows.Forms.ToolStripMenuItem MenuRead3D;
		private ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem MenuSave3D;
		private ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem MenuQuit;
		private System.Windows.Forms.ToolStripMenuItem MenuMode;
		private System.Windows.Forms.ToolStripMenuItem MenuModeNormal;
		private System.Windows.Forms.ToolStripMenuItem MenuModeSurface;
		private System.Windows.Forms.ToolStripMenuItem MenuView;
		private System.Windows.Forms.ToolStripMenuItem MenuView2DMig;
		private System.Windows.Forms.ToolStripMenuItem MenuViewGrid;
		private System.Windows.Forms.ToolStripMenuItem MenuViewCoreMark;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverse;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverseNone;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverseX;
		private System.Windows.Forms.ToolStripMenuItem MenuViewReverseY;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotate;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotateNone;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotateRight;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotateLeft;
		private System.Windows.Forms.ToolStripMenuItem MenuViewRotate180;
		private System.Windows.Forms.ToolStripMenuItem MenuImage;
		private System.Windows.Forms.ToolStripMenuItem MenuImageClip;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSave;
		private System.Windows.Forms.ToolStripMenuItem MenuImagePrint;
		private ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettings;
		private System.Windows.Forms.ToolStripMenuItem MenuHelp;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpManualS;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpInfo;
		/// <summary>
		/// MainForm_Load hides MenuDevelop, so its depth-table and STC handlers at the end of the
		/// class run only if that line is changed.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem MenuDevelop;
		private System.Windows.Forms.ToolStripMenuItem MenuDevelopMakeDepthTable;
		private System.Windows.Forms.ToolStripMenuItem MenuDevelopMakeDepthTable95;
		private System.Windows.Forms.Panel ControlPanel;
		private System.Windows.Forms.Button btnEr;
		private System.Windows.Forms.Label lbCursolZ;
		private System.Windows.Forms.Label lbCursolY;
		private System.Windows.Forms.Label tbCursolZ;
		private System.Windows.Forms.Label tbCursolY;
		private System.Windows.Forms.Label tbCursolX;
		private System.Windows.Forms.Label lbCursolX;
		private System.Windows.Forms.Label lbCursol;
		private System.Windows.Forms.TrackBar barEr;
		private System.Windows.Forms.TrackBar barCoreSize;
		private System.Windows.Forms.TrackBar barSens;
		private System.Windows.Forms.TrackBar barViewWidth;
		private System.Windows.Forms.Label tbEr;
		private System.Windows.Forms.Label tbCoreSize;
		private System.Windows.Forms.Label tbSens;
		private System.Windows.Forms.Label tbViewWidth;
		private System.Windows.Forms.Label lbEr;
		private System.Windows.Forms.Label lbCoreSize;
		private System.Windows.Forms.Label lbSens;
		private System.Windows.Forms.Label lbViewWidth;
		private System.Windows.Forms.TrackBar barViewTop;
		private System.Windows.Forms.Label tbViewTop;
		private System.Windows.Forms.Label lbViewTop;
		private System.Windows.Forms.Label lbViewA;
		private System.Windows.Forms.Label lbViewB;
		private System.Windows.Forms.PictureBox pbScaleZ;
		private System.Windows.Forms.PictureBox pbColorBar;
		private System.Windows.Forms.PictureBox pb3DViewBCursol;
		private System.Windows.Forms.PictureBox pb3DViewB;
		private System.Windows.Forms.PictureBox pbScaleY;
		private System.Windows.Forms.PictureBox pbScaleX;
		private System.Windows.Forms.PictureBox pbAModeCursol;
		private System.Windows.Forms.PictureBox pb2DViewYCursol;
		private System.Windows.Forms.PictureBox pb2DViewXCursol;
		private System.Windows.Forms.PictureBox pb3DViewACursol;
		private System.Windows.Forms.PictureBox pbAMode;
		private System.Windows.Forms.PictureBox pb2DViewY;
		private System.Windows.Forms.PictureBox pb2DViewX;
		private System.Windows.Forms.PictureBox pb3DViewA;
		private System.Windows.Forms.OpenFileDialog openFile1;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.SaveFileDialog saveDialog1;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettingsBMode;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettingsAMode;
		private System.Windows.Forms.ToolStripMenuItem readSTCToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem readSTC2ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpManual;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button10;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.ToolStripMenuItem MenuImageSettingsCursol;
		/// <summary>
		/// Started in MainForm_Load. Each tick rechecks the key but rewrites only hasDongle, so
		/// menu enabled states change the next time the File or Mode menu is opened or clicked.
		/// </summary>
		private System.Windows.Forms.Timer timerDongle;
		private System.Windows.Forms.ToolStripMenuItem MenuHelpOBSANIXHomepage;
		private System.ComponentModel.IContainer components;

		// *** user variables ***
		private double curPosX;
		/// <summary>
		/// curPosX, curPosY and curPosZ are cursor positions normalised to 0..1 across a view. The
		/// mouse handlers store X and Y mirrored (1 minus the fraction of width or height), so the
		/// paint code draws them at (1 - pos) × extent.
		/// </summary>
		private double curPosY;
		private double curPosZ;
		/// <summary>
		/// 0 while no button is held. It is 1, 2 or 3 while dragging in plan view A, the X section
		/// or the Y section, so a MouseMove moves the cursor only inside the view where the press
		/// began.
		/// </summary>
		private int MouseMode;
		/// <summary>
		/// Created in MainForm_Load and replaced by a new instance before every file read, after
		/// the old one is disposed when it implements IDisposable. MainForm_Resize skips layout
		/// while it is still null.
		/// </summary>
		private Data3D data3D;
		private int VCount;
		private int HCount;
		private int Pitch;
		private double Er;
		/// <summary>
		/// Path of the last 2D scan chosen in MenuFileRead2D_Click. It is shown in the title bar
		/// once the read yields data.
		/// </summary>
		private string FileName;
		/// <summary>
		/// Result of the most recent key check: true when CheckHaspKey returned zero or more.
		/// </summary>
		private bool hasDongle;

		//　ControlSize計算用　(96DPI基準)
		float mDpiX;
		/// <summary>
		/// mDpiX and mDpiY are first read from a scratch bitmap in MainForm_Load and later from
		/// each plan-view bitmap in SetCurPos. GetCtrlWidth, GetCtrlHeight and the unit-label
		/// positions in the scale drawers depend on them.
		/// </summary>
		float mDpiY;

		/// <summary>
		/// Only builds the controls; all data-dependent setup waits for MainForm_Load.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected  override void Dispose( bool disposing)
		{
			// disposing true means explicit disposal. The designer container, which also owns
			// timerDongle, is disposed first, and the base disposal sits in finally so it still
			// runs if that throws.
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// Finalizer path: only the base class cleans up, because other managed objects may
				// already have been finalized.
				base.Dispose(false);
			}
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuFileRead2D = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuRead3D = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuSave3D = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuQuit = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuModeNormal = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuModeSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuView = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuView2DMig = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewGrid = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewCoreMark = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverse = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverseNone = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverseX = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewReverseY = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotate = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotateNone = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotateRight = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotateLeft = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuViewRotate180 = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImage = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageClip = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSave = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImagePrint = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuImageSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSettingsBMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSettingsAMode = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuImageSettingsCursol = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpManual = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpManualS = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpInfo = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpOBSANIXHomepage = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuDevelop = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuDevelopMakeDepthTable = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuDevelopMakeDepthTable95 = new System.Windows.Forms.ToolStripMenuItem();
			this.readSTCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.readSTC2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ControlPanel = new System.Windows.Forms.Panel();
			this.button10 = new System.Windows.Forms.Button();
			this.button9 = new System.Windows.Forms.Button();
			this.button8 = new System.Windows.Forms.Button();
			this.button7 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.btnEr = new System.Windows.Forms.Button();
			this.lbCursolZ = new System.Windows.Forms.Label();
			this.lbCursolY = new System.Windows.Forms.Label();
			this.tbCursolZ = new System.Windows.Forms.Label();
			this.tbCursolY = new System.Windows.Forms.Label();
			this.tbCursolX = new System.Windows.Forms.Label();
			this.lbCursolX = new System.Windows.Forms.Label();
			this.lbCursol = new System.Windows.Forms.Label();
			this.tbEr = new System.Windows.Forms.Label();
			this.tbCoreSize = new System.Windows.Forms.Label();
			this.tbSens = new System.Windows.Forms.Label();
			this.tbViewWidth = new System.Windows.Forms.Label();
			this.lbEr = new System.Windows.Forms.Label();
			this.lbCoreSize = new System.Windows.Forms.Label();
			this.lbSens = new System.Windows.Forms.Label();
			this.lbViewWidth = new System.Windows.Forms.Label();
			this.tbViewTop = new System.Windows.Forms.Label();
			this.lbViewTop = new System.Windows.Forms.Label();
			this.barEr = new System.Windows.Forms.TrackBar();
			this.barCoreSize = new System.Windows.Forms.TrackBar();
			this.barSens = new System.Windows.Forms.TrackBar();
			this.barViewWidth = new System.Windows.Forms.TrackBar();
			this.barViewTop = new System.Windows.Forms.TrackBar();
			this.lbViewA = new System.Windows.Forms.Label();
			this.lbViewB = new System.Windows.Forms.Label();
			this.pbScaleZ = new System.Windows.Forms.PictureBox();
			this.pbColorBar = new System.Windows.Forms.PictureBox();
			this.pb3DViewBCursol = new System.Windows.Forms.PictureBox();
			this.pb3DViewB = new System.Windows.Forms.PictureBox();
			this.pbScaleY = new System.Windows.Forms.PictureBox();
			this.pbScaleX = new System.Windows.Forms.PictureBox();
			this.pbAModeCursol = new System.Windows.Forms.PictureBox();
			this.pb2DViewYCursol = new System.Windows.Forms.PictureBox();
			this.pb2DViewXCursol = new System.Windows.Forms.PictureBox();
			this.pb3DViewACursol = new System.Windows.Forms.PictureBox();
			this.pbAMode = new System.Windows.Forms.PictureBox();
			this.pb2DViewY = new System.Windows.Forms.PictureBox();
			this.pb2DViewX = new System.Windows.Forms.PictureBox();
			this.pb3DViewA = new System.Windows.Forms.PictureBox();
			this.openFile1 = new System.Windows.Forms.OpenFileDialog();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.saveDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.timerDongle = new System.Windows.Forms.Timer(this.components);
			this.menuStrip1.SuspendLayout();
			this.ControlPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barEr)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barCoreSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barSens)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewBCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAModeCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewYCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewXCursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewACursol)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAMode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewA)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile,
            this.MenuMode,
            this.MenuView,
            this.MenuImage,
            this.MenuHelp,
            this.MenuDevelop});
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			// 
			// MenuFile
			// 
			this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileRead2D,
            this.MenuRead3D,
            this.toolStripMenuItem1,
            this.MenuSave3D,
            this.toolStripMenuItem2,
            this.MenuQuit});
			this.MenuFile.Name = "MenuFile";
			resources.ApplyResources(this.MenuFile, "MenuFile");
			this.MenuFile.DropDownOpening += new System.EventHandler(this.MenuFile_DropDownOpening);
			this.MenuFile.Click += new System.EventHandler(this.MenuFile_Click);
			// 
			// MenuFileRead2D
			// 
			resources.ApplyResources(this.MenuFileRead2D, "MenuFileRead2D");
			this.MenuFileRead2D.Name = "MenuFileRead2D";
			this.MenuFileRead2D.Click += new System.EventHandler(this.MenuFileRead2D_Click);
			// 
			// MenuRead3D
			// 
			this.MenuRead3D.Name = "MenuRead3D";
			resources.ApplyResources(this.MenuRead3D, "MenuRead3D");
			this.MenuRead3D.Click += new System.EventHandler(this.MenuRead3D_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// MenuSave3D
			// 
			resources.ApplyResources(this.MenuSave3D, "MenuSave3D");
			this.MenuSave3D.Name = "MenuSave3D";
			this.MenuSave3D.Click += new System.EventHandler(this.MenuSave3D_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// MenuQuit
			// 
			this.MenuQuit.Name = "MenuQuit";
			resources.ApplyResources(this.MenuQuit, "MenuQuit");
			this.MenuQuit.Click += new System.EventHandler(this.MenuQuit_Click);
			// 
			// MenuMode
			// 
			this.MenuMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuModeNormal,
            this.MenuModeSurface});
			this.MenuMode.Name = "MenuMode";
			resources.ApplyResources(this.MenuMode, "MenuMode");
			this.MenuMode.DropDownOpening += new System.EventHandler(this.MenuMode_DropDownOpening);
			this.MenuMode.Click += new System.EventHandler(this.MenuMode_Click);
			// 
			// MenuModeNormal
			// 
			this.MenuModeNormal.Checked = true;
			this.MenuModeNormal.CheckOnClick = true;
			this.MenuModeNormal.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.MenuModeNormal, "MenuModeNormal");
			this.MenuModeNormal.Name = "MenuModeNormal";
			this.MenuModeNormal.Click += new System.EventHandler(this.MenuModeNormal_Click);
			// 
			// MenuModeSurface
			// 
			this.MenuModeSurface.CheckOnClick = true;
			resources.ApplyResources(this.MenuModeSurface, "MenuModeSurface");
			this.MenuModeSurface.Name = "MenuModeSurface";
			this.MenuModeSurface.Click += new System.EventHandler(this.MenuModeSurface_Click);
			// 
			// MenuView
			// 
			this.MenuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuView2DMig,
            this.MenuViewGrid,
            this.MenuViewCoreMark,
            this.MenuViewReverse,
            this.MenuViewRotate});
			this.MenuView.Name = "MenuView";
			resources.ApplyResources(this.MenuView, "MenuView");
			// 
			// MenuView2DMig
			// 
			this.MenuView2DMig.Checked = true;
			this.MenuView2DMig.CheckOnClick = true;
			this.MenuView2DMig.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuView2DMig.Name = "MenuView2DMig";
			resources.ApplyResources(this.MenuView2DMig, "MenuView2DMig");
			this.MenuView2DMig.Click += new System.EventHandler(this.MenuView2DMig_Click);
			// 
			// MenuViewGrid
			// 
			this.MenuViewGrid.CheckOnClick = true;
			this.MenuViewGrid.Name = "MenuViewGrid";
			resources.ApplyResources(this.MenuViewGrid, "MenuViewGrid");
			this.MenuViewGrid.Click += new System.EventHandler(this.MenuViewGrid_Click);
			// 
			// MenuViewCoreMark
			// 
			this.MenuViewCoreMark.CheckOnClick = true;
			this.MenuViewCoreMark.Name = "MenuViewCoreMark";
			resources.ApplyResources(this.MenuViewCoreMark, "MenuViewCoreMark");
			this.MenuViewCoreMark.Click += new System.EventHandler(this.MenuViewCoreMark_Click);
			// 
			// MenuViewReverse
			// 
			this.MenuViewReverse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuViewReverseNone,
            this.MenuViewReverseX,
            this.MenuViewReverseY});
			this.MenuViewReverse.Name = "MenuViewReverse";
			resources.ApplyResources(this.MenuViewReverse, "MenuViewReverse");
			// 
			// MenuViewReverseNone
			// 
			this.MenuViewReverseNone.Checked = true;
			this.MenuViewReverseNone.CheckOnClick = true;
			this.MenuViewReverseNone.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuViewReverseNone.Name = "MenuViewReverseNone";
			resources.ApplyResources(this.MenuViewReverseNone, "MenuViewReverseNone");
			this.MenuViewReverseNone.Click += new System.EventHandler(this.MenuViewReverseNone_Click);
			// 
			// MenuViewReverseX
			// 
			this.MenuViewReverseX.CheckOnClick = true;
			this.MenuViewReverseX.Name = "MenuViewReverseX";
			resources.ApplyResources(this.MenuViewReverseX, "MenuViewReverseX");
			this.MenuViewReverseX.Click += new System.EventHandler(this.MenuViewReverseX_Click);
			// 
			// MenuViewReverseY
			// 
			this.MenuViewReverseY.CheckOnClick = true;
			this.MenuViewReverseY.Name = "MenuViewReverseY";
			resources.ApplyResources(this.MenuViewReverseY, "MenuViewReverseY");
			this.MenuViewReverseY.Click += new System.EventHandler(this.MenuViewReverseY_Click);
			// 
			// MenuViewRotate
			// 
			this.MenuViewRotate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuViewRotateNone,
            this.MenuViewRotateRight,
            this.MenuViewRotateLeft,
            this.MenuViewRotate180});
			this.MenuViewRotate.Name = "MenuViewRotate";
			resources.ApplyResources(this.MenuViewRotate, "MenuViewRotate");
			// 
			// MenuViewRotateNone
			// 
			this.MenuViewRotateNone.Checked = true;
			this.MenuViewRotateNone.CheckOnClick = true;
			this.MenuViewRotateNone.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuViewRotateNone.Name = "MenuViewRotateNone";
			resources.ApplyResources(this.MenuViewRotateNone, "MenuViewRotateNone");
			this.MenuViewRotateNone.Click += new System.EventHandler(this.MenuViewRotateNone_Click);
			// 
			// MenuViewRotateRight
			// 
			this.MenuViewRotateRight.CheckOnClick = true;
			this.MenuViewRotateRight.Name = "MenuViewRotateRight";
			resources.ApplyResources(this.MenuViewRotateRight, "MenuViewRotateRight");
			this.MenuViewRotateRight.Click += new System.EventHandler(this.MenuViewRotateRight_Click);
			// 
			// MenuViewRotateLeft
			// 
			this.MenuViewRotateLeft.CheckOnClick = true;
			this.MenuViewRotateLeft.Name = "MenuViewRotateLeft";
			resources.ApplyResources(this.MenuViewRotateLeft, "MenuViewRotateLeft");
			this.MenuViewRotateLeft.Click += new System.EventHandler(this.MenuViewRotateLeft_Click);
			// 
			// MenuViewRotate180
			// 
			this.MenuViewRotate180.CheckOnClick = true;
			this.MenuViewRotate180.Name = "MenuViewRotate180";
			resources.ApplyResources(this.MenuViewRotate180, "MenuViewRotate180");
			this.MenuViewRotate180.Click += new System.EventHandler(this.MenuViewRotate180_Click);
			// 
			// MenuImage
			// 
			this.MenuImage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuImageClip,
            this.MenuImageSave,
            this.MenuImagePrint,
            this.toolStripMenuItem3,
            this.MenuImageSettings});
			this.MenuImage.Name = "MenuImage";
			resources.ApplyResources(this.MenuImage, "MenuImage");
			// 
			// MenuImageClip
			// 
			this.MenuImageClip.Name = "MenuImageClip";
			resources.ApplyResources(this.MenuImageClip, "MenuImageClip");
			this.MenuImageClip.Click += new System.EventHandler(this.MenuImageClip_Click);
			// 
			// MenuImageSave
			// 
			this.MenuImageSave.Name = "MenuImageSave";
			resources.ApplyResources(this.MenuImageSave, "MenuImageSave");
			this.MenuImageSave.Click += new System.EventHandler(this.MenuImageSave_Click);
			// 
			// MenuImagePrint
			// 
			this.MenuImagePrint.Name = "MenuImagePrint";
			resources.ApplyResources(this.MenuImagePrint, "MenuImagePrint");
			this.MenuImagePrint.Click += new System.EventHandler(this.MenuImagePrint_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			// 
			// MenuImageSettings
			// 
			this.MenuImageSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuImageSettingsBMode,
            this.MenuImageSettingsAMode,
            this.MenuImageSettingsCursol});
			this.MenuImageSettings.Name = "MenuImageSettings";
			resources.ApplyResources(this.MenuImageSettings, "MenuImageSettings");
			this.MenuImageSettings.MouseEnter += new System.EventHandler(this.MenuImageSettings_MouseEnter);
			this.MenuImageSettings.Click += new System.EventHandler(this.MenuImageSettings_Click);
			// 
			// MenuImageSettingsBMode
			// 
			this.MenuImageSettingsBMode.CheckOnClick = true;
			this.MenuImageSettingsBMode.Name = "MenuImageSettingsBMode";
			resources.ApplyResources(this.MenuImageSettingsBMode, "MenuImageSettingsBMode");
			this.MenuImageSettingsBMode.Click += new System.EventHandler(this.MenuImageSettingsBMode_Click);
			// 
			// MenuImageSettingsAMode
			// 
			this.MenuImageSettingsAMode.CheckOnClick = true;
			this.MenuImageSettingsAMode.Name = "MenuImageSettingsAMode";
			resources.ApplyResources(this.MenuImageSettingsAMode, "MenuImageSettingsAMode");
			// 
			// MenuImageSettingsCursol
			// 
			this.MenuImageSettingsCursol.CheckOnClick = true;
			this.MenuImageSettingsCursol.Name = "MenuImageSettingsCursol";
			resources.ApplyResources(this.MenuImageSettingsCursol, "MenuImageSettingsCursol");
			// 
			// MenuHelp
			// 
			this.MenuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuHelpManual,
            this.MenuHelpManualS,
            this.MenuHelpInfo,
            this.MenuHelpOBSANIXHomepage});
			this.MenuHelp.Name = "MenuHelp";
			resources.ApplyResources(this.MenuHelp, "MenuHelp");
			// 
			// MenuHelpManual
			// 
			this.MenuHelpManual.Name = "MenuHelpManual";
			resources.ApplyResources(this.MenuHelpManual, "MenuHelpManual");
			this.MenuHelpManual.Click += new System.EventHandler(this.MenuHelpManual_Click);
			// 
			// MenuHelpManualS
			// 
			this.MenuHelpManualS.Name = "MenuHelpManualS";
			resources.ApplyResources(this.MenuHelpManualS, "MenuHelpManualS");
			this.MenuHelpManualS.Click += new System.EventHandler(this.MenuHelpManualS_Click);
			// 
			// MenuHelpInfo
			// 
			this.MenuHelpInfo.Name = "MenuHelpInfo";
			resources.ApplyResources(this.MenuHelpInfo, "MenuHelpInfo");
			this.MenuHelpInfo.Click += new System.EventHandler(this.MenuHelpInfo_Click);
			// 
			// MenuHelpOBSANIXHomepage
			// 
			this.MenuHelpOBSANIXHomepage.Name = "MenuHelpOBSANIXHomepage";
			resources.ApplyResources(this.MenuHelpOBSANIXHomepage, "MenuHelpOBSANIXHomepage");
			this.MenuHelpOBSANIXHomepage.Click += new System.EventHandler(this.MenuHelpOBSANIXHomepage_Click);
			// 
			// MenuDevelop
			// 
			this.MenuDevelop.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuDevelopMakeDepthTable,
            this.MenuDevelopMakeDepthTable95,
            this.readSTCToolStripMenuItem,
            this.readSTC2ToolStripMenuItem});
			this.MenuDevelop.Name = "MenuDevelop";
			resources.ApplyResources(this.MenuDevelop, "MenuDevelop");
			// 
			// MenuDevelopMakeDepthTable
			// 
			this.MenuDevelopMakeDepthTable.Name = "MenuDevelopMakeDepthTable";
			resources.ApplyResources(this.MenuDevelopMakeDepthTable, "MenuDevelopMakeDepthTable");
			this.MenuDevelopMakeDepthTable.Click += new System.EventHandler(this.MenuDevelopMakeDepthTable_Click);
			// 
			// MenuDevelopMakeDepthTable95
			// 
			this.MenuDevelopMakeDepthTable95.Name = "MenuDevelopMakeDepthTable95";
			resources.ApplyResources(this.MenuDevelopMakeDepthTable95, "MenuDevelopMakeDepthTable95");
			this.MenuDevelopMakeDepthTable95.Click += new System.EventHandler(this.MenuDevelopMakeDepthTable95_Click);
			// 
			// readSTCToolStripMenuItem
			// 
			this.readSTCToolStripMenuItem.Name = "readSTCToolStripMenuItem";
			resources.ApplyResources(this.readSTCToolStripMenuItem, "readSTCToolStripMenuItem");
			this.readSTCToolStripMenuItem.Click += new System.EventHandler(this.readSTCToolStripMenuItem_Click);
			// 
			// readSTC2ToolStripMenuItem
			// 
			this.readSTC2ToolStripMenuItem.Name = "readSTC2ToolStripMenuItem";
			resources.ApplyResources(this.readSTC2ToolStripMenuItem, "readSTC2ToolStripMenuItem");
			this.readSTC2ToolStripMenuItem.Click += new System.EventHandler(this.readSTC2ToolStripMenuItem_Click);
			// 
			// ControlPanel
			// 
			this.ControlPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ControlPanel.Controls.Add(this.button10);
			this.ControlPanel.Controls.Add(this.button9);
			this.ControlPanel.Controls.Add(this.button8);
			this.ControlPanel.Controls.Add(this.button7);
			this.ControlPanel.Controls.Add(this.button6);
			this.ControlPanel.Controls.Add(this.button5);
			this.ControlPanel.Controls.Add(this.button4);
			this.ControlPanel.Controls.Add(this.button3);
			this.ControlPanel.Controls.Add(this.button2);
			this.ControlPanel.Controls.Add(this.button1);
			this.ControlPanel.Controls.Add(this.btnEr);
			this.ControlPanel.Controls.Add(this.lbCursolZ);
			this.ControlPanel.Controls.Add(this.lbCursolY);
			this.ControlPanel.Controls.Add(this.tbCursolZ);
			this.ControlPanel.Controls.Add(this.tbCursolY);
			this.ControlPanel.Controls.Add(this.tbCursolX);
			this.ControlPanel.Controls.Add(this.lbCursolX);
			this.ControlPanel.Controls.Add(this.lbCursol);
			this.ControlPanel.Controls.Add(this.tbEr);
			this.ControlPanel.Controls.Add(this.tbCoreSize);
			this.ControlPanel.Controls.Add(this.tbSens);
			this.ControlPanel.Controls.Add(this.tbViewWidth);
			this.ControlPanel.Controls.Add(this.lbEr);
			this.ControlPanel.Controls.Add(this.lbCoreSize);
			this.ControlPanel.Controls.Add(this.lbSens);
			this.ControlPanel.Controls.Add(this.lbViewWidth);
			this.ControlPanel.Controls.Add(this.tbViewTop);
			this.ControlPanel.Controls.Add(this.lbViewTop);
			this.ControlPanel.Controls.Add(this.barEr);
			this.ControlPanel.Controls.Add(this.barCoreSize);
			this.ControlPanel.Controls.Add(this.barSens);
			this.ControlPanel.Controls.Add(this.barViewWidth);
			this.ControlPanel.Controls.Add(this.barViewTop);
			resources.ApplyResources(this.ControlPanel, "ControlPanel");
			this.ControlPanel.Name = "ControlPanel";
			// 
			// button10
			// 
			resources.ApplyResources(this.button10, "button10");
			this.button10.Name = "button10";
			this.button10.UseVisualStyleBackColor = true;
			this.button10.Click += new System.EventHandler(this.button10_Click);
			// 
			// button9
			// 
			resources.ApplyResources(this.button9, "button9");
			this.button9.Name = "button9";
			this.button9.UseVisualStyleBackColor = true;
			this.button9.Click += new System.EventHandler(this.button9_Click);
			// 
			// button8
			// 
			resources.ApplyResources(this.button8, "button8");
			this.button8.Name = "button8";
			this.button8.UseVisualStyleBackColor = true;
			this.button8.Click += new System.EventHandler(this.button8_Click);
			// 
			// button7
			// 
			resources.ApplyResources(this.button7, "button7");
			this.button7.Name = "button7";
			this.button7.UseVisualStyleBackColor = true;
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// button6
			// 
			resources.ApplyResources(this.button6, "button6");
			this.button6.Name = "button6";
			this.button6.UseVisualStyleBackColor = true;
			this.button6.Click += new System.EventHandler(this.button6_Click);
			// 
			// button5
			// 
			resources.ApplyResources(this.button5, "button5");
			this.button5.Name = "button5";
			this.button5.UseVisualStyleBackColor = true;
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// button4
			// 
			resources.ApplyResources(this.button4, "button4");
			this.button4.Name = "button4";
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnEr
			// 
			resources.ApplyResources(this.btnEr, "btnEr");
			this.btnEr.Name = "btnEr";
			this.btnEr.UseVisualStyleBackColor = true;
			this.btnEr.Click += new System.EventHandler(this.btnEr_Click);
			// 
			// lbCursolZ
			// 
			resources.ApplyResources(this.lbCursolZ, "lbCursolZ");
			this.lbCursolZ.Name = "lbCursolZ";
			// 
			// lbCursolY
			// 
			resources.ApplyResources(this.lbCursolY, "lbCursolY");
			this.lbCursolY.Name = "lbCursolY";
			// 
			// tbCursolZ
			// 
			this.tbCursolZ.BackColor = System.Drawing.Color.White;
			this.tbCursolZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbCursolZ, "tbCursolZ");
			this.tbCursolZ.Name = "tbCursolZ";
			// 
			// tbCursolY
			// 
			this.tbCursolY.BackColor = System.Drawing.Color.White;
			this.tbCursolY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbCursolY, "tbCursolY");
			this.tbCursolY.Name = "tbCursolY";
			// 
			// tbCursolX
			// 
			this.tbCursolX.BackColor = System.Drawing.Color.White;
			this.tbCursolX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbCursolX, "tbCursolX");
			this.tbCursolX.Name = "tbCursolX";
			// 
			// lbCursolX
			// 
			resources.ApplyResources(this.lbCursolX, "lbCursolX");
			this.lbCursolX.Name = "lbCursolX";
			// 
			// lbCursol
			// 
			resources.ApplyResources(this.lbCursol, "lbCursol");
			this.lbCursol.Name = "lbCursol";
			// 
			// tbEr
			// 
			this.tbEr.BackColor = System.Drawing.Color.White;
			this.tbEr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbEr, "tbEr");
			this.tbEr.Name = "tbEr";
			// 
			// tbCoreSize
			// 
			this.tbCoreSize.BackColor = System.Drawing.Color.White;
			this.tbCoreSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbCoreSize, "tbCoreSize");
			this.tbCoreSize.Name = "tbCoreSize";
			// 
			// tbSens
			// 
			this.tbSens.BackColor = System.Drawing.Color.White;
			this.tbSens.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbSens, "tbSens");
			this.tbSens.Name = "tbSens";
			// 
			// tbViewWidth
			// 
			this.tbViewWidth.BackColor = System.Drawing.Color.White;
			this.tbViewWidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbViewWidth, "tbViewWidth");
			this.tbViewWidth.Name = "tbViewWidth";
			// 
			// lbEr
			// 
			resources.ApplyResources(this.lbEr, "lbEr");
			this.lbEr.Name = "lbEr";
			// 
			// lbCoreSize
			// 
			resources.ApplyResources(this.lbCoreSize, "lbCoreSize");
			this.lbCoreSize.Name = "lbCoreSize";
			// 
			// lbSens
			// 
			resources.ApplyResources(this.lbSens, "lbSens");
			this.lbSens.Name = "lbSens";
			// 
			// lbViewWidth
			// 
			resources.ApplyResources(this.lbViewWidth, "lbViewWidth");
			this.lbViewWidth.Name = "lbViewWidth";
			// 
			// tbViewTop
			// 
			this.tbViewTop.BackColor = System.Drawing.Color.White;
			this.tbViewTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbViewTop, "tbViewTop");
			this.tbViewTop.Name = "tbViewTop";
			// 
			// lbViewTop
			// 
			resources.ApplyResources(this.lbViewTop, "lbViewTop");
			this.lbViewTop.Name = "lbViewTop";
			// 
			// barEr
			// 
			resources.ApplyResources(this.barEr, "barEr");
			this.barEr.LargeChange = 1;
			this.barEr.Maximum = 200;
			this.barEr.Minimum = 20;
			this.barEr.Name = "barEr";
			this.barEr.Value = 20;
			this.barEr.Scroll += new System.EventHandler(this.barEr_Scroll);
			// 
			// barCoreSize
			// 
			resources.ApplyResources(this.barCoreSize, "barCoreSize");
			this.barCoreSize.LargeChange = 1;
			this.barCoreSize.Maximum = 25;
			this.barCoreSize.Minimum = 1;
			this.barCoreSize.Name = "barCoreSize";
			this.barCoreSize.Value = 10;
			this.barCoreSize.Scroll += new System.EventHandler(this.barCoreSize_Scroll);
			// 
			// barSens
			// 
			resources.ApplyResources(this.barSens, "barSens");
			this.barSens.LargeChange = 1;
			this.barSens.Maximum = 7;
			this.barSens.Name = "barSens";
			this.barSens.Value = 2;
			this.barSens.Scroll += new System.EventHandler(this.barSens_Scroll);
			// 
			// barViewWidth
			// 
			resources.ApplyResources(this.barViewWidth, "barViewWidth");
			this.barViewWidth.LargeChange = 1;
			this.barViewWidth.Maximum = 50;
			this.barViewWidth.Minimum = 1;
			this.barViewWidth.Name = "barViewWidth";
			this.barViewWidth.Value = 1;
			this.barViewWidth.Scroll += new System.EventHandler(this.barViewWidth_Scroll);
			// 
			// barViewTop
			// 
			resources.ApplyResources(this.barViewTop, "barViewTop");
			this.barViewTop.LargeChange = 1;
			this.barViewTop.Maximum = 50;
			this.barViewTop.Name = "barViewTop";
			this.barViewTop.Scroll += new System.EventHandler(this.barViewTop_Scroll);
			// 
			// lbViewA
			// 
			resources.ApplyResources(this.lbViewA, "lbViewA");
			this.lbViewA.Name = "lbViewA";
			// 
			// lbViewB
			// 
			resources.ApplyResources(this.lbViewB, "lbViewB");
			this.lbViewB.Name = "lbViewB";
			// 
			// pbScaleZ
			// 
			resources.ApplyResources(this.pbScaleZ, "pbScaleZ");
			this.pbScaleZ.Name = "pbScaleZ";
			this.pbScaleZ.TabStop = false;
			this.pbScaleZ.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScaleZ_Paint);
			// 
			// pbColorBar
			// 
			this.pbColorBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pbColorBar, "pbColorBar");
			this.pbColorBar.Name = "pbColorBar";
			this.pbColorBar.TabStop = false;
			this.pbColorBar.Paint += new System.Windows.Forms.PaintEventHandler(this.pbColorBar_Paint);
			// 
			// pb3DViewBCursol
			// 
			this.pb3DViewBCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(this.pb3DViewBCursol, "pb3DViewBCursol");
			this.pb3DViewBCursol.Name = "pb3DViewBCursol";
			this.pb3DViewBCursol.TabStop = false;
			this.pb3DViewBCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb3DViewBCursol_Paint);
			// 
			// pb3DViewB
			// 
			this.pb3DViewB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pb3DViewB, "pb3DViewB");
			this.pb3DViewB.Name = "pb3DViewB";
			this.pb3DViewB.TabStop = false;
			// 
			// pbScaleY
			// 
			resources.ApplyResources(this.pbScaleY, "pbScaleY");
			this.pbScaleY.Name = "pbScaleY";
			this.pbScaleY.TabStop = false;
			this.pbScaleY.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScaleY_Paint);
			// 
			// pbScaleX
			// 
			resources.ApplyResources(this.pbScaleX, "pbScaleX");
			this.pbScaleX.Name = "pbScaleX";
			this.pbScaleX.TabStop = false;
			this.pbScaleX.Paint += new System.Windows.Forms.PaintEventHandler(this.pbScaleX_Paint);
			// 
			// pbAModeCursol
			// 
			this.pbAModeCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(this.pbAModeCursol, "pbAModeCursol");
			this.pbAModeCursol.Name = "pbAModeCursol";
			this.pbAModeCursol.TabStop = false;
			this.pbAModeCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pbAModeCursol_Paint);
			// 
			// pb2DViewYCursol
			// 
			this.pb2DViewYCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(this.pb2DViewYCursol, "pb2DViewYCursol");
			this.pb2DViewYCursol.Name = "pb2DViewYCursol";
			this.pb2DViewYCursol.TabStop = false;
			this.pb2DViewYCursol.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb2DViewYCursol_MouseMove);
			this.pb2DViewYCursol.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb2DViewYCursol_MouseDown);
			this.pb2DViewYCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb2DViewYCursol_Paint);
			this.pb2DViewYCursol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb2DViewYCursol_MouseUp);
			// 
			// pb2DViewXCursol
			// 
			this.pb2DViewXCursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(this.pb2DViewXCursol, "pb2DViewXCursol");
			this.pb2DViewXCursol.Name = "pb2DViewXCursol";
			this.pb2DViewXCursol.TabStop = false;
			this.pb2DViewXCursol.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb2DViewXCursol_MouseMove);
			this.pb2DViewXCursol.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb2DViewXCursol_MouseDown);
			this.pb2DViewXCursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb2DViewXCursol_Paint);
			this.pb2DViewXCursol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb2DViewXCursol_MouseUp);
			// 
			// pb3DViewACursol
			// 
			this.pb3DViewACursol.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(this.pb3DViewACursol, "pb3DViewACursol");
			this.pb3DViewACursol.Name = "pb3DViewACursol";
			this.pb3DViewACursol.TabStop = false;
			this.pb3DViewACursol.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb3DViewACursol_MouseMove);
			this.pb3DViewACursol.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb3DViewACursol_MouseDown);
			this.pb3DViewACursol.Paint += new System.Windows.Forms.PaintEventHandler(this.pb3DViewACursol_Paint);
			this.pb3DViewACursol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pb3DViewACursol_MouseUp);
			// 
			// pbAMode
			// 
			this.pbAMode.BackColor = System.Drawing.SystemColors.Control;
			this.pbAMode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pbAMode, "pbAMode");
			this.pbAMode.Name = "pbAMode";
			this.pbAMode.TabStop = false;
			this.pbAMode.Paint += new System.Windows.Forms.PaintEventHandler(this.pbAMode_Paint);
			// 
			// pb2DViewY
			// 
			this.pb2DViewY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pb2DViewY, "pb2DViewY");
			this.pb2DViewY.Name = "pb2DViewY";
			this.pb2DViewY.TabStop = false;
			// 
			// pb2DViewX
			// 
			this.pb2DViewX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pb2DViewX, "pb2DViewX");
			this.pb2DViewX.Name = "pb2DViewX";
			this.pb2DViewX.TabStop = false;
			// 
			// pb3DViewA
			// 
			this.pb3DViewA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pb3DViewA, "pb3DViewA");
			this.pb3DViewA.Name = "pb3DViewA";
			this.pb3DViewA.TabStop = false;
			// 
			// openFile1
			// 
			this.openFile1.FileName = "openFileDialog1";
			resources.ApplyResources(this.openFile1, "openFile1");
			// 
			// printDialog1
			// 
			this.printDialog1.AllowPrintToFile = false;
			this.printDialog1.Document = this.printDocument1;
			this.printDialog1.UseEXDialog = true;
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// timerDongle
			// 
			this.timerDongle.Tick += new System.EventHandler(this.timerDongle_Tick);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbScaleZ);
			this.Controls.Add(this.pbColorBar);
			this.Controls.Add(this.pb3DViewBCursol);
			this.Controls.Add(this.pb3DViewB);
			this.Controls.Add(this.pbScaleY);
			this.Controls.Add(this.pbScaleX);
			this.Controls.Add(this.pbAModeCursol);
			this.Controls.Add(this.pb2DViewYCursol);
			this.Controls.Add(this.pb2DViewXCursol);
			this.Controls.Add(this.pb3DViewACursol);
			this.Controls.Add(this.pbAMode);
			this.Controls.Add(this.pb2DViewY);
			this.Controls.Add(this.pb2DViewX);
			this.Controls.Add(this.pb3DViewA);
			this.Controls.Add(this.lbViewB);
			this.Controls.Add(this.lbViewA);
			this.Controls.Add(this.ControlPanel);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ControlPanel.ResumeLayout(false);
			this.ControlPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.barEr)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barCoreSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barSens)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barViewTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbColorBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewBCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbScaleX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAModeCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewYCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewXCursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewACursol)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAMode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb2DViewX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb3DViewA)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// WndProc
		/// </summary>
		/// <param name="m"></param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
		// Watches device-change messages, so plugging in or pulling out the key updates the menus
		// at once instead of waiting for the timer.
		const int WM_DEVICECHANGE = 0x0219;
		if( m.Msg == WM_DEVICECHANGE )
		{
			IntPtr wparam = m.WParam;
			// wParam 7 is the notification that the set of attached devices has changed. Every
			// other device-change message goes straight to base.WndProc.
			if( wparam.ToInt32() == 7 )
			{
				// Each check uses a fresh HKey, which is disposed below when it implements
				// IDisposable.
				HKey hasp_key = new HKey();

				if( hasp_key.CheckHaspKey() < 0 )
				{
					// Without the key, 2D import, 3D save and both analysis modes are disabled,
					// while 3D read stays available.
					hasDongle = false;
					MenuFileRead2D.Enabled = false;
					MenuSave3D.Enabled = false;
					MenuModeNormal.Enabled = false;
					MenuModeSurface.Enabled = false;
				}
				else
				{
					hasDongle = true;
					MenuFileRead2D.Enabled = true;
					// This goes through SetMenuSave3DEnabled so Save stays disabled when no data
					// is loaded, even with the key present.
					SetMenuSave3DEnabled(true);
					MenuModeNormal.Enabled = true;
					MenuModeSurface.Enabled = true;
				}
				// The items are invalidated so their new enabled state is redrawn.
				MenuFileRead2D.Invalidate();
				MenuSave3D.Invalidate();
				MenuModeNormal.Invalidate();
				MenuModeSurface.Invalidate();

				IDisposable obj = hasp_key as IDisposable;
				if (obj != null)
				{
					obj.Dispose();
				}

				if( hasDongle == false)
				{
					// Once the key is gone, the Er bar snaps back to the permittivity Data3D is
					// using, which discards any unapplied edit.
					restoreErBar();
				}
			}
		}

		// Always forwarded, so default handling still runs for every message, device changes
		// included.
		base.WndProc(ref m);
		}

		/// <summary>
		/// MainForm_Load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MainForm_Load(Object sender, System.EventArgs e)
		{
			Point cp = new Point();

			// Key-gated items start disabled, and SetInitialMenuEnabled makes its own key check to
			// turn on 2D import.
			SetInitialMenuEnabled();
			MenuHelpOBSANIXHomepage.Enabled = true;
			MenuHelpOBSANIXHomepage.Visible = true;
			// The developer menu stays hidden, so its table and STC handlers cannot be reached
			// from the menu bar.
			MenuDevelop.Visible = false;

			curPosX = 0.0;
			curPosY = 0.0;
			curPosZ = 0.0;
			MouseMode = 0;
			FileName = "";

			// The DPI is read here through a scratch bitmap so the first SetWindowSize has a scale
			// before any scan bitmap exists. SetCurPos later overwrites both fields.
			Bitmap bmp = new Bitmap(100, 100);
			Graphics gr = System.Drawing.Graphics.FromImage(bmp);
			mDpiX = gr.DpiX;
			mDpiY = gr.DpiY;

			if( bmp != null ) bmp.Dispose();		
			
			// data3D must exist before the key check, because the warning text comes from
			// data3D.GetMessage.
			data3D = new Data3D();
			
			HKey hasp_key = new HKey();
			if( hasp_key.CheckHaspKey() < 0 )
			{
				hasDongle = false;
				// A missing key only warns. The form still opens, with reading 3D files and
				// viewing allowed.
				MessageBox.Show(data3D.GetMessage("HaspErr"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				hasDongle = true;
			}

			IDisposable obj = hasp_key as IDisposable;
			if (obj != null)
			{
				obj.Dispose();
			}	
			
			timerDongle.Interval = 600000;	// 10分
			timerDongle.Start();

			// Starts in mode 0, the same mode MenuModeNormal_Click selects.
			data3D.SetMode(0);

			// パネル設定　初期化	
			barViewTop.Value = 0;
			// These values must lie inside the designer ranges (barViewWidth 1–50, barSens 0–7,
			// barCoreSize 1–25, barEr 20–200), because TrackBar throws when Value is set outside
			// Minimum..Maximum. The data-dependent limits are applied further down.
			barViewWidth.Value = 20;
			barSens.Value = 2;
			barCoreSize.Value = 10;
			// The Er bar stores permittivity times ten, so an Er of 6.5 becomes 65 and each bar
			// step is 0.1.
			barEr.Value = Convert.ToInt32(data3D.GetEr() * 10.0);

			cp.X = 0;
			cp.Y = 0;

			// Each cursor box becomes a child of its view with a transparent background, so the
			// lines drawn in its Paint appear over the view's image. The 2-pixel shrink keeps it
			// inside the view's single-pixel border.
			pb3DViewACursol.Parent = pb3DViewA;
			pb3DViewACursol.BackColor = System.Drawing.Color.Transparent;
			pb3DViewACursol.Location = cp;
			pb3DViewACursol.Width = pb3DViewA.Width - 2;
			pb3DViewACursol.Height = pb3DViewA.Height - 2;

			pb3DViewBCursol.Parent = pb3DViewB;
			pb3DViewBCursol.BackColor = System.Drawing.Color.Transparent;
			pb3DViewBCursol.Location = cp;
			pb3DViewBCursol.Width = pb3DViewB.Width - 2;
			pb3DViewBCursol.Height = pb3DViewB.Height - 2;

			pb2DViewXCursol.Parent = pb2DViewX;
			pb2DViewXCursol.BackColor = System.Drawing.Color.Transparent;
			pb2DViewXCursol.Location = cp;
			pb2DViewXCursol.Width = pb2DViewX.Width - 2;
			pb2DViewXCursol.Height = pb2DViewX.Height - 2;

			pb2DViewYCursol.Parent = pb2DViewY;
			pb2DViewYCursol.BackColor = System.Drawing.Color.Transparent;
			pb2DViewYCursol.Location = cp;
			pb2DViewYCursol.Width = pb2DViewY.Width - 2;
			pb2DViewYCursol.Height = pb2DViewY.Height - 2;

			pbAModeCursol.Parent = pbAMode;
			pbAModeCursol.BackColor = System.Drawing.Color.Transparent;
			pbAModeCursol.Location = cp;
			pbAModeCursol.Width = pbAMode.Width - 2;
			pbAModeCursol.Height = pbAMode.Height - 2;

			barViewTop.Minimum = 0;
			// SetViewTopMax reads barViewWidth.Value, so the width must already be 20 here. The
			// top limit becomes GetMaxDepth() - 20, and the width limit is then computed from top
			// 0.
			SetViewTopMax();
			barViewWidth.Minimum = 1;
			SetViewWidthMax();

			barSens.Minimum = 0;
			barSens.Maximum = 7;

			barCoreSize.Minimum = 1;
			barCoreSize.Maximum = 25;

			// The Er limits come from Data3D, scaled by ten like the value.
			barEr.Minimum = Convert.ToInt32(data3D.GetErMin() * 10.0);
			barEr.Maximum = Convert.ToInt32(data3D.GetErMax() * 10.0);

			// バー値変更
			tbViewTop.Text = barViewTop.Value.ToString();
			tbViewWidth.Text = barViewWidth.Value.ToString();
			// barSens runs 0..7 but is shown shifted by 2 with an explicit sign, so the label
			// reads -2..+5. For example, value 2 shows 0, value 4 shows +2 and value 0 shows -2.
			tbSens.Text = string.Format("{0:+0;-0;0}", (barSens.Value - 2));
			tbCoreSize.Text = barCoreSize.Value.ToString();
		}
		
		/// <summary>
		/// メインフォームのサイズ変更イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MainForm_Resize(Object sender, System.EventArgs e)
		{
			// Windows Formの画面サイズ変更時（Windows最大化等）
			if( data3D != null)
			{
				// Relays out all views whenever the form size changes, such as on maximise.
				SetWindowSize();
			}
		}

		/// <summary>
		/// Divides a pixel count by DPI/96 (0.010416667 is 1/96). At 96 DPI the input is returned
		/// unchanged; at 120 DPI, GetCtrlWidth(100) = 100 / 1.25 = 80.
		/// </summary>
		protected int GetCtrlWidth( int width )
		{
			return ( (int)((float)width / ( mDpiX * 0.010416667f )) ); 
		}

		/// <summary>
		/// Same conversion along Y, using mDpiY.
		/// </summary>
		protected int GetCtrlHeight( int height )
		{
			return ( (int)((float)height / ( mDpiY * 0.010416667f )) ); 
		}

		/// <summary>
		/// Windowのサイズ設定
		/// </summary>
		protected void SetWindowSize()
		{
			// Sizes plan view A to the largest box that fits the free client area at the scan's
			// aspect ratio. Every other view, scale and the colour bar is then placed from A's
			// position and size.
			Point cp = new System.Drawing.Point();
			int x, y;
			double f0, f1;
			int viewHeight;
			Point b = new Point();

			// The next line sets x to half the width left after A's left edge, two 20-unit
			// margins, the X section and the Y scale, because views A and B sit side by side at
			// equal width.
			int barWidth = GetCtrlWidth(20);
		    // pb3DViewA　Width、　Height 設定
			x = (ClientSize.Width - pb3DViewA.Location.X - barWidth * 2 - pb2DViewX.Width - pbScaleY.Width) / 2;
			// y is the height left below A's top after the Y section and the X scale strip.
			y = ClientSize.Height - pb3DViewA.Location.Y - pb2DViewY.Height - pbScaleX.Height;
	
		    // GetVpH gives the plan's height per unit width. A quarter-turn rotation swaps the
		    // picture's axes, so the ratio is inverted.
		    f0 = data3D.GetVpH();
			if( this.MenuViewRotateRight.Checked || this.MenuViewRotateLeft.Checked)
			{
				f0 = 1.0 / f0;
			}
			
			// If the height at full width fits, x is kept and the height shrinks; otherwise the
			// full height is used and x narrows. With x=400 and y=300, f0=0.5 gives f1=200 ≤ 300,
			// so A is 400×200; f0=1.0 gives 400 > 300, so A is 300×300.
			f1 = x * f0;
			if (Convert.ToInt32(f1) <= y)
			{
				y = Convert.ToInt32(f1);
			} else {
				x = Convert.ToInt32((double)y / f0);
			}
			viewHeight = y;
			pb3DViewA.Width = x;
			pb3DViewA.Height = viewHeight;

			// pb2DViewX
			b = pb3DViewA.Location;
			cp = pb2DViewX.Location;
			// The X section starts one pixel left of A's right edge, so the two share a border
			// line.
			cp.X = b.X + (x - 1);
			pb2DViewX.Location = cp;
			pb2DViewX.Width = GetCtrlWidth(100);				
			pb2DViewX.Height = viewHeight;

			// pb2DViewY
			cp = pb2DViewY.Location;
			// y is reused as A's bottom row, so the Y section overlaps A's bottom border by one
			// pixel.
			y = viewHeight - 1;
			cp.Y = b.Y + y;
			pb2DViewY.Location = cp;
			pb2DViewY.Width = x;
			pb2DViewY.Height = GetCtrlHeight(100);

			// pbAMode
			cp = pbAMode.Location;
			// The single-trace box fills the corner right of the Y section and below the X
			// section.
			cp.X = pb2DViewX.Location.X;
			cp.Y = pb2DViewY.Location.Y;
			pbAMode.Location = cp;
			pbAMode.Width = GetCtrlWidth(100);
			pbAMode.Height = GetCtrlHeight(100);
			
			// pbScaleY
			cp = pbScaleY.Location;
			// The Y scale sits right of the X section and starts 23 units above A. DrawScaleY
			// places tick 0 at Height - 21 within the strip, so at 96 DPI tick 0 lands at A's top
			// + viewHeight - 4, near A's bottom row.
			cp.X = b.X + (x - 1 + pb2DViewX.Width);
			cp.Y = b.Y - GetCtrlHeight(23);
			pbScaleY.Location = cp;
			pbScaleY.Width = GetCtrlWidth(50);
			pbScaleY.Height = GetCtrlHeight(40) + viewHeight;

			// pbScaleX
			cp = pbScaleX.Location;
			// The X scale starts 23 units left of A and is 40 wider. DrawScaleX counts from the
			// strip's right end, so at 96 DPI tick 0 lands at A's left + x - 4, matching the
			// mirrored curPosX, where 0 is the right edge.
			cp.X = b.X - GetCtrlWidth(23);
			// y now holds viewHeight - 1, so the strip starts right below the Y section.
			cp.Y = b.Y + ( y + pb2DViewY.Height);
			pbScaleX.Location = cp;
			pbScaleX.Width = GetCtrlWidth(40) + x;
			pbScaleX.Height = GetCtrlHeight(50);

			// pb3DViewB
			cp = lbViewB.Location;
			// View B sits 171 units right of the X section's left edge and takes A's size. Code
			// that draws on B can therefore reuse A's dimensions, as the clipboard and print
			// composers do.
			cp.X = GetCtrlWidth(171) + pb2DViewX.Location.X;
			lbViewB.Location = cp;
			
			cp = pb3DViewB.Location;
			cp.X = lbViewB.Location.X;
			pb3DViewB.Location = cp;
			pb3DViewB.Width = x;
			pb3DViewB.Height = viewHeight;

			// pbColorBar
			cp = pbColorBar.Location;
			cp.X = pb3DViewB.Location.X;
			// The colour bar sits 6 px below B with B's width, so DrawColorBar spreads its 16
			// blocks across B.
			cp.Y = viewHeight + pb3DViewB.Location.Y + 6;
			pbColorBar.Location = cp;
			pbColorBar.Width = x;

			// pbScaleZ
			cp = pbScaleZ.Location;
			// The Z scale starts 10 px left of B and is 20 px wider. DrawScaleZ puts tick 0 at 11
			// px, one pixel inside B's left edge, and leaves room for the end labels.
			cp.X = pb3DViewB.Location.X - 10;
			cp.Y = pbColorBar.Location.Y + 20;
			pbScaleZ.Location = cp;
			pbScaleZ.Width = x + 20;

			// The overlays follow their hosts' new sizes. The Paint handlers and mouse handlers
			// map positions through these sizes minus one.
			pb3DViewACursol.Width = pb3DViewA.Width - 2;	
			pb3DViewACursol.Height = pb3DViewA.Height - 2;

			pb3DViewBCursol.Width = pb3DViewB.Width - 2;				
			pb3DViewBCursol.Height = pb3DViewB.Height - 2;

			pb2DViewXCursol.Width = pb2DViewX.Width - 2;				
			pb2DViewXCursol.Height = pb2DViewX.Height - 2;

			pb2DViewYCursol.Width = pb2DViewY.Width - 2;				
			pb2DViewYCursol.Height = pb2DViewY.Height - 2;

			pbAModeCursol.Width = pbAMode.Width - 2;				
			pbAModeCursol.Height = pbAMode.Height - 2;

			// SetCurPos rebuilds the images at the new sizes. The colour bar does not depend on
			// the cursor, so it is refreshed separately.
			SetCurPos();

			pbColorBar.Refresh();
		}

		/// <summary>
		/// TrackBarViewTopの最大値設定
		/// </summary>
		protected void SetViewTopMax()
		{
			// Keeps top + width ≤ GetMaxDepth(). For example, depth 30 with width 20 allows tops
			// 0..10.
			barViewTop.Maximum = data3D.GetMaxDepth() - barViewWidth.Value;
		}
		
		/// <summary>
		/// TrackBarViewWidthの最大値設定
		/// </summary>
		protected void SetViewWidthMax()
		{
			// Mirror of SetViewTopMax: with depth 30 and top 5, the width may go up to 25.
			barViewWidth.Maximum = data3D.GetMaxDepth() - barViewTop.Value;
		}


		/// <summary>
		/// 観察位置上限変更イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void barViewTop_Scroll(object sender, System.EventArgs e)
		{
			if( barViewTop.Value < 0 )
			{
				barViewTop.Value = 0;
			}
			tbViewTop.Text = barViewTop.Value.ToString();
			tbViewTop.Refresh();		
			// Moving the top changes how much depth remains for the window, so the width limit is
			// recomputed before the redraw.
			SetViewWidthMax();
			SetCurPos();
		}

		/// <summary>
		/// 観察位置-1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button1_Click(object sender, System.EventArgs e)
		{
			// Steps the top one unit and runs the same updates as a scroll. The bound check keeps
			// Value inside the range, since TrackBar throws otherwise.
			if( barViewTop.Value > barViewTop.Minimum)	
			{
				barViewTop.Value = barViewTop.Value - 1;
				tbViewTop.Text = barViewTop.Value.ToString();
				tbViewTop.Refresh();
				SetViewWidthMax();
				SetCurPos();
			}		
		}		
		
		/// <summary>
		/// 観察位置+1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button2_Click(object sender, System.EventArgs e)
		{
			// Same as button1_Click in the other direction, bounded by the current Maximum that
			// SetViewTopMax maintains.
			if( barViewTop.Value < barViewTop.Maximum)	
			{
				barViewTop.Value = barViewTop.Value + 1;
				tbViewTop.Text = barViewTop.Value.ToString();
				tbViewTop.Refresh();
				SetViewWidthMax();
				SetCurPos();
			}		
		}

		/// <summary>
		/// 範囲変更イベント（30〜0cm)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void barViewWidth_Scroll(object sender, System.EventArgs e)
		{
			// A wider or narrower window changes how deep the top may go, so the top limit is
			// recomputed.
			tbViewWidth.Text = barViewWidth.Value.ToString();
			tbViewWidth.Refresh();
			SetViewTopMax();
			SetCurPos();
		}
		/// <summary>
		/// 範囲-1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button3_Click(object sender, System.EventArgs e)
		{
			// Shrinks the window by one unit, but never below Minimum 1.
			if( barViewWidth.Value > barViewWidth.Minimum)
			{
				barViewWidth.Value = barViewWidth.Value - 1;
				tbViewWidth.Text = barViewWidth.Value.ToString();
				tbViewWidth.Refresh();
				SetViewTopMax();
				SetCurPos();
			}		
		}


		/// <summary>
		/// 範囲+1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button4_Click(object sender, System.EventArgs e)
		{
			// Widens the window by one unit, up to the limit SetViewWidthMax last set.
			if( barViewWidth.Value < barViewWidth.Maximum)
			{
				barViewWidth.Value = barViewWidth.Value + 1;
				tbViewWidth.Text = barViewWidth.Value.ToString();
				tbViewWidth.Refresh();
				SetViewTopMax();
				SetCurPos();
			}		
		}


		/// <summary>
		/// 感度変更イベント（−2〜+2）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void barSens_Scroll(object sender, System.EventArgs e)
		{
			// Only the label and the images change; SetCurPos passes barSens.Value unshifted to
			// Data3D.
			tbSens.Text = string.Format("{0:+0;-0;0}", (barSens.Value - 2));
			tbSens.Refresh();
			SetCurPos();
		}

		/// <summary>
		/// 感度-1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button5_Click(object sender, System.EventArgs e)
		{
			// Lowers sensitivity one step. The label shows the value minus 2, so step 1 reads -1.
			if( barSens.Value > barSens.Minimum)
			{
				barSens.Value = barSens.Value - 1;
				tbSens.Text = string.Format("{0:+0;-0;0}", (barSens.Value - 2));
				tbSens.Refresh();
				SetCurPos();
			}		
		}

		/// <summary>
		/// 感度＋1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button6_Click(object sender, System.EventArgs e)
		{
			// Raises sensitivity one step, up to 7, which shows as +5.
			if( barSens.Value < barSens.Maximum)
			{
				barSens.Value = barSens.Value + 1;
				tbSens.Text = string.Format("{0:+0;-0;0}", (barSens.Value - 2));
				tbSens.Refresh();
				SetCurPos();
			}	
		}

		/// <summary>
		/// 芯線サイズ変更イベント（0〜25cm)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void barCoreSize_Scroll(object sender, System.EventArgs e)
		{
			// Only the core-mark diameter depends on this value, and SetCurPos redraws B's overlay
			// with the new mark.
			tbCoreSize.Text = barCoreSize.Value.ToString();		
			tbCoreSize.Refresh();
			SetCurPos();
		}
		
		/// <summary>
		/// 芯線サイズ-1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button7_Click(object sender, System.EventArgs e)
		{
			// Shrinks the core mark by one, not below 1.
			if( barCoreSize.Value > barCoreSize.Minimum )
			{
				barCoreSize.Value = barCoreSize.Value - 1;
				tbCoreSize.Text = barCoreSize.Value.ToString();		
				tbCoreSize.Refresh();
				SetCurPos();
			}
		}

		/// <summary>
		/// 芯線サイズ＋1イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button8_Click(object sender, System.EventArgs e)
		{
			// Enlarges the core mark by one, not above the bar's Maximum of 25.
			if( barCoreSize.Value < barCoreSize.Maximum )
			{
				barCoreSize.Value = barCoreSize.Value + 1;
				tbCoreSize.Text = barCoreSize.Value.ToString();		
				tbCoreSize.Refresh();
				SetCurPos();
			}		
		}

		/// <summary>
		/// er値変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void barEr_Scroll(object sender, System.EventArgs e)
		{
			// Without the key the edit is rejected: the bar snaps back to Data3D's permittivity
			// before the warning appears.
			if( hasDongle == false)
			{
				restoreErBar();
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			} else {
				double v;

				// The bar only previews a value. The label turns red while it differs from the
				// permittivity in use and black when it equals it, and nothing reaches Data3D
				// until btnEr_Click.
				v = barEr.Value * 0.1;
				this.tbEr.Text = string.Format("{0:0.0}", v );
				tbEr.Refresh();
				if( v == data3D.GetEr() )
				{
					this.tbEr.ForeColor = System.Drawing.Color.Black;
				} else {
					this.tbEr.ForeColor = System.Drawing.Color.Red ;
				}
			}
		}

		/// <summary>
		/// er値 -0.1
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button9_Click(object sender, System.EventArgs e)
		{
			// Same key gate as barEr_Scroll before stepping the preview down by 0.1.
			if( hasDongle == false)
			{
				restoreErBar();
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			} else {
				double v;

				if( barEr.Value > barEr.Minimum)
				{	
					barEr.Value = barEr.Value - 1;
					v = barEr.Value * 0.1;
					this.tbEr.Text = string.Format("{0:0.0}", v );
					tbEr.Refresh();
					if( v == data3D.GetEr() )
					{
						this.tbEr.ForeColor = System.Drawing.Color.Black;
					} else {
						this.tbEr.ForeColor = System.Drawing.Color.Red ;
					}
				}
			}
		}

		/// <summary>
		/// er値 +0.1
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void button10_Click(object sender, System.EventArgs e)
		{
			// Same key gate as barEr_Scroll before stepping the preview up by 0.1.
			if( hasDongle == false)
			{
				restoreErBar();
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			} else {
				double v;

				if( barEr.Value < barEr.Maximum)
				{	
					barEr.Value = barEr.Value + 1;
					v = barEr.Value * 0.1;
					this.tbEr.Text = string.Format("{0:0.0}", v );
					tbEr.Refresh();
					if( v == data3D.GetEr() )
					{
						this.tbEr.ForeColor = System.Drawing.Color.Black;
					} else {
						this.tbEr.ForeColor = System.Drawing.Color.Red ;
					}
				}
			}
		}

		/// <summary>
		///  比誘電率変更ボタン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnEr_Click(object sender, System.EventArgs e)
		{
			// Rechecks the key directly instead of trusting hasDongle, and records the result in
			// hasDongle when the key is missing.
			HKey hasp_key = new HKey();

			if( hasp_key.CheckHaspKey() < 0 )
			{
				MessageBox.Show(data3D.GetMessage("HaspErr1"), "Radar 3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				hasDongle = false;
				return;
			}

			IDisposable obj = hasp_key as IDisposable;
			if (obj != null)
			{
				obj.Dispose();
			}	
		
			double v;

			// Applies the previewed bar value; for example, bar 65 gives Er 6.5.
			v = barEr.Value * 0.1;
			ChangeEr(v);
		}

		/// <summary>
		/// 比誘電率変更
		/// </summary>
		/// <param name="er"></param>
		protected void ChangeEr(double er)
		{
			// After SetEr, GetMaxDepth is read again, and the depth window is refit into the new
			// depth by one of three branches.
			int d;

			// データの再取得が必要（最小、最大、基本値）
			data3D.SetEr(er);

			// 有効検知面数保存
			d = data3D.GetMaxDepth();
			// If the window still fits, only the limits change. For example, d=40, top=5 and
			// width=20 give a top max of 20 and a width max of 34.
			if( barViewWidth.Value + barViewTop.Value < d )
			{
				barViewTop.Maximum = d - barViewWidth.Value;
				barViewWidth.Maximum = d - barViewTop.Value - 1;
			} else if( barViewTop.Value >= d )
			{
				// If the top is at or past the new depth, the window collapses to one unit at the
				// last level. For example, d=15 with top=18 gives top 14 and width 1.
				barViewWidth.Value = 1;
				barViewWidth.Maximum = 1;
				barViewTop.Value = d - 1;
				barViewTop.Maximum = d - 1;
			} else {
				// If the top fits but the window runs past the depth, the width shrinks to what is
				// left. For example, d=25, top=10 and width 20 give width 15, width max 15 and top
				// max 10.
				barViewWidth.Value = d - barViewTop.Value;
				barViewWidth.Maximum = d - barViewTop.Value;
				barViewTop.Maximum = d - barViewWidth.Value;
			}

			// バー値変更
			tbViewTop.Text = barViewTop.Value.ToString();
			tbViewTop.Refresh();
			tbViewWidth.Text = barViewWidth.Value.ToString();
			tbViewWidth.Refresh();
			
			// Redraws with the refit window. tbEr turns black because the bar and the applied
			// value now agree.
			SetCurPos();

			this.tbEr.ForeColor = System.Drawing.Color.Black;
		}

		/// <summary>
		/// MenuFileRead2D_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuFileRead2D_Click(object sender, System.EventArgs e)
		{
			// Openダイアログの表示( Read 2D Data )
			openFile1.DefaultExt = "";
			// The empty filter and extension accept any file. The scan layout comes from the
			// SetDataInfo dialog, not from the file name.
			openFile1.Filter = "";
			openFile1.FileName = "";

			if( openFile1.ShowDialog() != DialogResult.Cancel )
			{
				FileName = openFile1.FileName;

				// ファイル名から取得したデータ情報設定
				// 検知面数(VCount)、計測点数(HCount)、計測ピッチ(Pitch)
				// モード(Mode)
				SetDataInfo dlgSetDataInfo = new SetDataInfo();		// データ情報ダイアログ
				// The dialog is prefilled with the current data's line counts and pitch.
				dlgSetDataInfo.SetParam(data3D.GetVCount(), data3D.GetHCount(), data3D.GetPitch());

				// After OK, the scan must span at most 120 in both directions, as (VCount-1)×Pitch
				// and (HCount-1)×Pitch. For example, 25 lines at pitch 5 give 120 and pass, while
				// 26 lines give 125 and are refused with the TooBig message.
				if( dlgSetDataInfo.ShowDialog() != DialogResult.Cancel )
				{
					// 計測ピッチの値チェック
					if((((dlgSetDataInfo.VCount - 1) * dlgSetDataInfo.Pitch) <= 120) && (((dlgSetDataInfo.HCount - 1) * dlgSetDataInfo.Pitch) <= 120))
					{
						this.Refresh();

						// The dialog values are copied out before data3D is replaced.
						int vCount = dlgSetDataInfo.VCount;
						int hCount = dlgSetDataInfo.HCount;
						int pitch = dlgSetDataInfo.Pitch;
						int mode = dlgSetDataInfo.Mode;

						// データと画面の初期化
						this.data3D.ClearData();
						// The views and title are reset first, so a read that yields no data
						// leaves an empty window rather than the previous scan.
						this.pb3DViewA.Image = null;
						this.pb3DViewA.Refresh();
						this.pb3DViewB.Image = null;
						this.pb3DViewB.Refresh();
						this.pb2DViewX.Image = null;
						this.pb2DViewX.Refresh();
						this.pb2DViewY.Image = null;
						this.pb2DViewY.Refresh();
						this.pbAMode.Refresh();
						this.Text =  "Radar 3D_Light";

						// The old instance is disposed when it implements IDisposable, and a fresh
						// one replaces it, so every read starts from Data3D's defaults.
						IDisposable obj = data3D as IDisposable;
						if (obj != null)
						{
							obj.Dispose();
						}	


						data3D = new Data3D();

						// ２次元データ読み込み実行前の初期設定
						// 透過モードに設定する
						this.data3D.SetMode(0);

						// ２次元データを読み込む
						this.data3D.Read2D(vCount, hCount, pitch, mode, FileName);

						// The current bar value is saved and Value is set to 80 before the limits
						// are replaced from the new data. A GetEr of 0 restores the saved bar
						// value and leaves the label alone; otherwise the bar and label take the
						// new permittivity.
						int er_temp = barEr.Value;
						barEr.Value = 80;
						barEr.Minimum = Convert.ToInt32(data3D.GetErMin() * 10.0);
						barEr.Maximum = Convert.ToInt32(data3D.GetErMax() * 10.0);

						if( data3D.GetEr() == 0)  barEr.Value = er_temp;
						else {
							barEr.Value = Convert.ToInt32(data3D.GetEr() * 10.0);
							this.tbEr.Text = string.Format("{0:0.0}", data3D.GetEr());
							this.tbEr.ForeColor = System.Drawing.Color.Black;
							this.tbEr.Refresh();
						}

						// 観察開始位置と観察範囲の初期設定
						this.barViewTop.Value = 0;
						this.tbViewTop.Text = "0";
						this.tbViewTop.Refresh();
						// The initial window is 20 units wide, or the full depth for shallower
						// data. For example, depth 12 gives width 12 and top max 0, and depth 50
						// gives width 20 and top max 30.
						int n = data3D.GetMaxDepth();
						int m = 20;
						if(n >= 20 )
						{
							m = 20 ;
						}
						else
						{
							m = n ;
						}

						barViewTop.Maximum = n - m;
						barViewWidth.Value = 1;
						barViewWidth.Maximum = n;
						barViewWidth.Value = m;
						this.tbViewWidth.Text = m.ToString();
						this.tbViewWidth.Refresh();

						// ウィンドウサイズを設定
						SetWindowSize();

						// ラベルに読み込みファイル名を表示する
						if(data3D.HasData() == true)
						{
							// The title and Save change only when Data3D reports data, so a failed
							// read keeps the plain title and Save stays off.
							this.Text = "Radar 3D_Light  "+FileName;
							SetMenuSave3DEnabled(true);
						}
				
						// The mode, flip and rotation menus follow the new data, with flip and
						// rotation reset to none. The layout is then computed again, because the
						// first SetWindowSize may have used a previous quarter-turn aspect.
						SetMenuMode();
						SetMenuReverse(0);
						SetMenuRotate(0);

						// ウィンドウサイズを再設定
						SetWindowSize();
					}
					else
					{
						// 警告を出力し、読込否認する
						MessageBox.Show(data3D.GetMessage("TooBig"), "3D_Light", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
				dlgSetDataInfo.Dispose();
			}
		}

		/// <summary>
		/// pb3DViewACursol_MouseDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb3DViewACursol_MouseDown(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			// A press starts a drag in plan view A (mode 1) and moves the cursor to the press
			// point at once.
			if( data3D.HasData() )
			{
				this.MouseMode = 1;
				this.pb3DViewACursol_MouseMove(sender,e);
			}
		}

		/// <summary>
		/// pb3DViewACursol_MouseMove
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb3DViewACursol_MouseMove(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() && ( this.MouseMode == 1 ) )
			{
				// Points outside the overlay are ignored, so dragging past the edge leaves the
				// cursor at its last position inside.
				if( 0 <= e.X && e.X < this.pb3DViewACursol.Width )
				{
					if( 0 <=  e.Y && e.Y < this.pb3DViewACursol.Height )
					{
						// Both axes are stored mirrored, so the left edge gives curPosX 1 and the
						// right edge gives 0. For example, width 201 with e.X 50 gives 1 - 50/200
						// = 0.75.
						this.curPosX = 1.0 - (double)(e.X) / (double)(this.pb3DViewACursol.Width - 1);
						this.curPosY = 1.0 - (double)(e.Y) / (double)(this.pb3DViewACursol.Height - 1);
						this.SetCurPos();
					}
				}
			}
		}

		/// <summary>
		/// pb3DViewACursol_MouseUp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb3DViewACursol_MouseUp(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			// Any release ends the drag; later moves do nothing until the next press sets
			// MouseMode again.
			this.MouseMode = 0;
		}

		/// <summary>
		/// pb2DViewXCursol_MouseDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewXCursol_MouseDown(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() == true)
			{	
				// A press in the X section starts mode 2 and places the cursor at once.
				this.MouseMode = 2;
				this.pb2DViewXCursol_MouseMove(sender,e);
			}
		}

		/// <summary>
		/// pb2DViewXCursol_MouseMove
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewXCursol_MouseMove(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() && ( this.MouseMode == 2 ) )
			{
				if( 0 <= e.X && e.X < this.pb2DViewXCursol.Width )
				{
					if( 0 <=  e.Y && e.Y < this.pb2DViewXCursol.Height )
					{
						// In the X section the horizontal axis is depth and is not mirrored:
						// curPosZ = e.X/(W-1). curPosY is mirrored as in view A, so the horizontal
						// cursor line lines up with A's.
						this.curPosZ = (double)(e.X) / (double)(this.pb2DViewXCursol.Width - 1);
						this.curPosY = 1.0 - (double)(e.Y) / (double)(this.pb2DViewXCursol.Height - 1);
						this.SetCurPos();
					}
				}
			}
		}
		
		/// <summary>
		/// pb2DViewXCursol_MouseUp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewXCursol_MouseUp(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			// Any release ends the X-section drag.
			this.MouseMode = 0;
		}

		/// <summary>
		/// pb2DViewYCursol_MouseDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewYCursol_MouseDown(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() )
			{
				// A press in the Y section starts mode 3 and places the cursor at once.
				this.MouseMode = 3;
				this.pb2DViewYCursol_MouseMove(sender,e);
			}
		}

		/// <summary>
		/// pb2DViewYCursol_MouseMove
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewYCursol_MouseMove(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			if( data3D.HasData() && ( this.MouseMode == 3 ) )
			{
				if( 0 <= e.X && e.X < this.pb2DViewYCursol.Width )
				{
					if( 0 <=  e.Y && e.Y < this.pb2DViewYCursol.Height )
					{
						// In the Y section the vertical axis is depth, with curPosZ = e.Y/(H-1).
						// curPosX is mirrored as in view A, so the vertical cursor line lines up
						// with A's column.
						this.curPosX = 1.0 - (double)(e.X) / (double)(this.pb2DViewYCursol.Width - 1);
						this.curPosZ = (double)(e.Y) / (double)(this.pb2DViewYCursol.Height - 1);
						this.SetCurPos();
					}
				}
			}
		}

		/// <summary>
		/// pb2DViewYCursol_MouseUp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewYCursol_MouseUp(object sender,System.Windows.Forms.MouseEventArgs e)
		{
			// Any release ends the Y-section drag.
			this.MouseMode = 0;
		}

		/// <summary>
		/// SetCurPos	カーソル設定
		/// </summary>
		protected void SetCurPos()
		{
			// 端子最小値、最大値を計測単位で設定
			if (!MenuViewRotateRight.Checked && !MenuViewRotateLeft.Checked) {
				// After a quarter-turn rotation the screen's horizontal axis shows the scan's Y,
				// so each label converts its position through the other Data3D converter.
				tbCursolX.Text = string.Format("{0:0.0}", data3D.GetXcm(curPosX));
				tbCursolY.Text = string.Format("{0:0.0}", data3D.GetYcm(curPosY));
			} else {
				tbCursolX.Text = string.Format("{0:0.0}", data3D.GetYcm(curPosX));
				tbCursolY.Text = string.Format("{0:0.0}", data3D.GetXcm(curPosY));
			}
			tbCursolZ.Text = string.Format("{0:0.0}", data3D.GetZcm(curPosZ));

			// The overlays and labels repaint first, so they update even without data, when the
			// image block below is skipped.
			pb3DViewACursol.Refresh();
			pb3DViewBCursol.Refresh();
			pb2DViewXCursol.Refresh();
			pb2DViewYCursol.Refresh();
			pbAModeCursol.Refresh();

			tbCursolX.Refresh();
			tbCursolY.Refresh();
			tbCursolZ.Refresh();

			if (data3D.HasData()) {
				pbAMode.Refresh();
				// A and B are rendered for depth levels top through top+width; for example, top 5
				// and width 20 give 5 to 25. B also receives the core-mark setting.
				Bitmap b1 = data3D.GetViewA(barViewTop.Value, barViewWidth.Value + barViewTop.Value, barSens.Value);
				Bitmap b2 = data3D.GetViewB(barViewTop.Value, barViewWidth.Value + barViewTop.Value, barSens.Value, MenuViewCoreMark.Checked);
				Bitmap b3;
				Bitmap b4;

				// Each of the 12 rotation-and-flip cases turns A and B the same way and picks the
				// X or Y slice for each section view. Where the flip reverses an axis, the slice
				// position is mirrored as 1 - pos. b3 always goes to the right-hand section and b4
				// to the bottom one.
				if(MenuViewRotateRight.Checked == true)
				{
					if(MenuViewReverseX.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.Rotate90FlipX);
						b2.RotateFlip(RotateFlipType.Rotate90FlipX);
						// After a quarter turn the right-hand section runs along the scan's Y, so
						// it shows a Y slice taken at curPosX, and the bottom shows an X slice
						// taken at curPosY.
						b3 = data3D.GetYSlice(curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate90FlipX);
						b4 = data3D.GetXSlice(curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.Rotate90FlipX);
					} else if(MenuViewReverseY.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.Rotate270FlipX);
						b2.RotateFlip(RotateFlipType.Rotate270FlipX);
						b3 = data3D.GetYSlice(1.0 - curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate270FlipNone);
						b4 = data3D.GetXSlice(1.0 - curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.Rotate90FlipNone);
					} else {
						b1.RotateFlip(RotateFlipType.Rotate90FlipNone);
						b2.RotateFlip(RotateFlipType.Rotate90FlipNone);
						b3 = data3D.GetYSlice(1.0 - curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate90FlipX);
						b4 = data3D.GetXSlice(curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.Rotate90FlipNone);
					}
				} else if(MenuViewRotateLeft.Checked == true)
				{
					if(MenuViewReverseX.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.Rotate270FlipX);
						b2.RotateFlip(RotateFlipType.Rotate270FlipX);
						b3 = data3D.GetYSlice(1.0 - curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate270FlipNone);
						b4 = data3D.GetXSlice(1.0 - curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.Rotate90FlipNone);
					} else if(MenuViewReverseY.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.Rotate90FlipX);
						b2.RotateFlip(RotateFlipType.Rotate90FlipX);
						b3 = data3D.GetYSlice(curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate90FlipX);
						b4 = data3D.GetXSlice(curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.Rotate90FlipX);
					} else {
						b1.RotateFlip(RotateFlipType.Rotate270FlipNone);
						b2.RotateFlip(RotateFlipType.Rotate270FlipNone);
						b3 = data3D.GetYSlice(curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate270FlipNone);
						b4 = data3D.GetXSlice(1.0 - curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.Rotate90FlipX);
					}
				} else if(MenuViewRotate180.Checked == true) 
				{
					if(MenuViewReverseX.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.Rotate180FlipX);
						b2.RotateFlip(RotateFlipType.Rotate180FlipX);
						// The half turn and the unrotated cases keep the axes, so the right-hand
						// section shows an X slice and the bottom a Y slice.
						b3 = data3D.GetXSlice(curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate180FlipX);
						b4 = data3D.GetYSlice(1.0 - curPosY, barSens.Value, MenuView2DMig.Checked);
					} else if(MenuViewReverseY.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.RotateNoneFlipX);
						b2.RotateFlip(RotateFlipType.RotateNoneFlipX);
						b3 = data3D.GetXSlice(1.0 - curPosX, barSens.Value, MenuView2DMig.Checked);
						b4 = data3D.GetYSlice(curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.RotateNoneFlipX);
					} else {
						b1.RotateFlip(RotateFlipType.Rotate180FlipNone);
						b2.RotateFlip(RotateFlipType.Rotate180FlipNone);
						b3 = data3D.GetXSlice(1.0 - curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate180FlipX);
						b4 = data3D.GetYSlice(1.0 - curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
				} else {
					if(MenuViewReverseX.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.RotateNoneFlipX);
						b2.RotateFlip(RotateFlipType.RotateNoneFlipX);
						b3 = data3D.GetXSlice(1.0 - curPosX, barSens.Value, MenuView2DMig.Checked);
						b4 = data3D.GetYSlice(curPosY, barSens.Value, MenuView2DMig.Checked);
						b4.RotateFlip(RotateFlipType.RotateNoneFlipX);
					} else if(MenuViewReverseY.Checked == true )
					{
						b1.RotateFlip(RotateFlipType.Rotate180FlipX);
						b2.RotateFlip(RotateFlipType.Rotate180FlipX);
						b3 = data3D.GetXSlice(curPosX, barSens.Value, MenuView2DMig.Checked);
						b3.RotateFlip(RotateFlipType.Rotate180FlipX);
						b4 = data3D.GetYSlice(1.0 - curPosY, barSens.Value, MenuView2DMig.Checked);
					} else {
						// In the default orientation every bitmap is used as Data3D returns it.
						b3 = data3D.GetXSlice(curPosX, barSens.Value, MenuView2DMig.Checked);
						b4 = data3D.GetYSlice(curPosY, barSens.Value, MenuView2DMig.Checked);
					}
				} 

				// From here on the DPI fields follow the plan-view bitmap's resolution, which
				// affects later layout and the unit-label positions.
				Graphics gr = System.Drawing.Graphics.FromImage(b1);
				mDpiX = gr.DpiX;
				mDpiY = gr.DpiY;
				gr.Dispose();

				// Each view takes its new bitmap and the one it showed is released. The scales are
				// refreshed too, because their ticks depend on the view sizes and the depth window.
				Image[] shown = { pb3DViewA.Image, pb3DViewB.Image, pb2DViewX.Image, pb2DViewY.Image };
				pb3DViewA.Image = b1;
				pb3DViewA.Refresh();
				pb3DViewB.Image = b2;
				pb3DViewB.Refresh();
				pb2DViewX.Image = b3;
				pb2DViewX.Refresh();
				pb2DViewY.Image = b4;
				pb2DViewY.Refresh();
				foreach (Image old in shown) if (old != null) old.Dispose();

				pbScaleY.Refresh();
				pbScaleX.Refresh();
				pbScaleZ.Refresh();
			}
		}

		/// <summary>
		/// pb3DViewACursol_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb3DViewACursol_Paint(object sender,System.Windows.Forms.PaintEventArgs e)
		{
			int x,y; 
			double x_step,y_step;

			if(this.data3D.HasData() == true)
			{
				// The grid is drawn first so the cursor lines lie on top of it.
				if(MenuViewGrid.Checked == true)
				{
					DrawGrid(e.Graphics, 0, 0);
				}
		
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Red);
				x_step = pb3DViewACursol.Width - 1;
				// This undoes the mirroring: curPosX 0.75 on a 201-pixel overlay gives x = 0.25 ×
				// 200 = 50, the pixel that was clicked.
				x = Convert.ToInt32((1.0 - curPosX) * x_step) ;
				e.Graphics.DrawLine(p_pen,x,0,x,pb3DViewACursol.Height-1);
				y_step = pb3DViewACursol.Height - 1;
				y = Convert.ToInt32((1.0 - curPosY) * y_step) ;
				e.Graphics.DrawLine(p_pen,0,y,pb3DViewACursol.Width-1,y);
			}
		}

		/// <summary>
		/// 目盛りラインを引く
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ofsX"></param>
		/// <param name="ofsY"></param>
		protected void DrawGrid(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			// Draws lines every 5 cm, alternating dashed and solid, counted from the right and
			// bottom edges to match the mirrored axes.
			int ostx, osty;
			double x_scale;
			int count;
			System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.SkyBlue);

			if( !MenuViewRotateRight.Checked && !MenuViewRotateLeft.Checked )
			{
				// The spacing is pixels per 5 cm: width divided by the total X in cm, times 5. For
				// example, 400 px over 100 cm gives 20 px.
				x_scale =  (double)pb3DViewACursol.Width / data3D.GetXcm(1.0);
				x_scale *= 5.0;
				count = Convert.ToInt32(data3D.GetXcm(1.0) * 0.2);
			} else {
				x_scale = (double)pb3DViewACursol.Width / data3D.GetYcm(1.0);
				x_scale *= 5.0;
				count = Convert.ToInt32(data3D.GetYcm(1.0) * 0.2);
			}
			for(int i = 1; i < count; i++)
			{
				ostx = pb3DViewACursol.Width - Convert.ToInt32(i * x_scale) - 1;
				// Odd lines (5, 15, 25 cm…) are dashed and even lines (10, 20 cm…) are solid.
				if( (i & 0x1) != 0 )
				{
					p_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				}
				else
				{
					p_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				}
				// ofsX and ofsY shift the grid onto composed bitmaps; with 0,0 it lands on the
				// overlay.
				g.DrawLine(p_pen, ofsX + ostx, ofsY, ofsX  + ostx, pb3DViewACursol.Height + (ofsY - 1));
			}

			if( !MenuViewRotateRight.Checked && !MenuViewRotateLeft.Checked )
			{
				count = Convert.ToInt32(data3D.GetYcm(1.0) * 0.2);
			} else {
				count = Convert.ToInt32(data3D.GetXcm(1.0) * 0.2);
			}
			for(int i = 1; i < count; i++)
			{
				// The horizontal lines reuse the horizontal spacing x_scale and step upward from
				// the bottom edge.
				osty = pb3DViewACursol.Height - Convert.ToInt32(i * x_scale) - 1;
				if( (i & 0x1) != 0 )
				{
					p_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				}
				else
				{
					p_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				}
				g.DrawLine(p_pen, ofsX, ofsY + osty, pb3DViewACursol.Width + (ofsX - 1), ofsY + osty);
			}

		}

		/// <summary>
		/// 芯線マークを描く
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ofsX"></param>
		/// <param name="ofsY"></param>
		protected void DrawCoreMark(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			int x, y; 
			int size;
			double ax,ay;
			System.Drawing.Color color;

			// The centre is the cursor in B's overlay pixels. The diameter converts barCoreSize
			// from cm to pixels through the scale across the view, X or, after a quarter turn, Y;
			// for example, size 10 on a 400 px overlay spanning 100 cm gives 40 px.
			ax = pb3DViewBCursol.Width - 1;
			x = Convert.ToInt32((1.0 - this.curPosX) * ax);
			ay = pb3DViewBCursol.Height - 1;
			y = Convert.ToInt32((1.0 - this.curPosY) * ay);
			ax = pb3DViewBCursol.Width;
			ax /= (MenuViewRotateRight.Checked || MenuViewRotateLeft.Checked) ? data3D.GetYcm(1.0) : data3D.GetXcm(1.0);
			size = Convert.ToInt32(this.barCoreSize.Value * ax);
			color = System.Drawing.Color.White;
			// The circle is offset by half its diameter so it is centred on the cursor, and
			// ofsX/ofsY move it onto composed bitmaps.
			int tmp = size / 2; 
			g.FillEllipse(new System.Drawing.SolidBrush(color),x-tmp+ofsX,y-tmp+ofsY,size,size);
		}

		/// <summary>
		/// 2D表示
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewXCursol_Paint(object sender,System.Windows.Forms.PaintEventArgs e)
		{
			int x,y; 
			int tmp1,tmp2;
			double ax,ay;

			double vTopCm;
			double topCm;

			if(this.data3D.HasData() == true)
			{
				// Drawing
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Red);
				// Red lines mark the cursor: a vertical line at the cursor depth and a horizontal
				// line at the mirrored Y, matching view A's row.
				ay = pb2DViewXCursol.Width - 1;
				x = Convert.ToInt32(this.curPosZ * ay) ;
				e.Graphics.DrawLine(p_pen,x,0,x,pb2DViewXCursol.Height-1);
				ax = pb2DViewXCursol.Height - 1;
				y = Convert.ToInt32((1.0 - this.curPosY) * ax);
				e.Graphics.DrawLine(p_pen,0,y,pb2DViewXCursol.Width-1,y);

				// Yellow lines bracket the depth window. For example, depth 50, top 10 and width
				// 20 on a 101 px box put lines at 20 and 61.
				p_pen = new System.Drawing.Pen(System.Drawing.Color.Yellow);
				topCm = this.barViewTop.Value;
				vTopCm = topCm / (double)data3D.GetMaxDepth();
				tmp1 = Convert.ToInt32(pb2DViewXCursol.Width * vTopCm);
				e.Graphics.DrawLine(p_pen,tmp1,0,tmp1,pb2DViewXCursol.Height-1);
				topCm = this.barViewWidth.Value + this.barViewTop.Value;
				vTopCm = topCm / (double)data3D.GetMaxDepth();
				tmp2 = Convert.ToInt32(pb2DViewXCursol.Width * vTopCm);
				e.Graphics.DrawLine(p_pen,tmp2,0,tmp2,pb2DViewXCursol.Height-1);
			}
		}

		/// <summary>
		/// 2D表示
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb2DViewYCursol_Paint(object sender,System.Windows.Forms.PaintEventArgs e)
		{
			int x,y; 
			int tmp1,tmp2;
			double ax,ay;

			double vTopCm;
			double topCm;

			if(this.data3D.HasData() == true)
			{
				// Drawing
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Red);
				// Same as the X section turned a quarter. Depth runs downward, so the cursor depth
				// and the window brackets are horizontal lines and the X cursor is vertical.
				ay = pb2DViewYCursol.Height - 1;
				x = Convert.ToInt32(this.curPosZ * ay);
				e.Graphics.DrawLine(p_pen,0 ,x,pb2DViewYCursol.Width-1,x);
				ax = pb2DViewYCursol.Width - 1;
				y = Convert.ToInt32((1.0 - this.curPosX) * ax);
				e.Graphics.DrawLine(p_pen,y,0,y,pb2DViewYCursol.Height-1);

				p_pen = new System.Drawing.Pen(System.Drawing.Color.Yellow);
				topCm = this.barViewTop.Value;
				vTopCm = topCm / (double)data3D.GetMaxDepth();
				tmp1 = Convert.ToInt32(pb2DViewYCursol.Height * vTopCm);
				e.Graphics.DrawLine(p_pen,0,tmp1,pb2DViewYCursol.Width-1,tmp1);
				topCm = this.barViewWidth.Value + this.barViewTop.Value;
				vTopCm = topCm / (double)data3D.GetMaxDepth();
				tmp2 = Convert.ToInt32(pb2DViewYCursol.Height * vTopCm);
				e.Graphics.DrawLine(p_pen,0,tmp2,pb2DViewYCursol.Width-1,tmp2);

			}
		}

		/// <summary>
		/// pbAModeCursol_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pbAModeCursol_Paint(object sender,System.Windows.Forms.PaintEventArgs e)
		{
			int x; 
			double step;

			if(this.data3D.HasData() == true)
			{
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Red);
				// Depth runs down the trace plot, so the cursor depth is a horizontal line at
				// curPosZ × (height - 1).
				step = pbAModeCursol.Height - 1;
				x = Convert.ToInt32(this.curPosZ * step) ;
				e.Graphics.DrawLine(p_pen,0,x,pbAModeCursol.Width-1,x);
			}
		}

		/// <summary>
		/// 3Dーカーソル表示
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pb3DViewBCursol_Paint(object sender,System.Windows.Forms.PaintEventArgs e)
		{
			int x,y; 
			double x_step,y_step;

			if(this.data3D.HasData() == true)
			{
				if(this.MenuViewGrid.Checked == true)
				{
					DrawGrid(e.Graphics, 0, 0);
				}
			
				// Same cursor as in view A, but white, with the core mark drawn on top when
				// enabled.
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.White);
				x_step = pb3DViewBCursol.Width - 1;
				x = Convert.ToInt32((1.0 - this.curPosX) * x_step) ;
				e.Graphics.DrawLine(p_pen,x,0,x,pb3DViewBCursol.Height-1);
				y_step = pb3DViewBCursol.Height - 1;
				y = Convert.ToInt32((1.0 - this.curPosY) * y_step) ;
				e.Graphics.DrawLine(p_pen,0,y,pb3DViewBCursol.Width-1,y);
				if(this.MenuViewCoreMark.Checked == true)
				{
					DrawCoreMark(e.Graphics, 0, 0);
				}
			}
		}

		/// <summary>
		/// メニュー「目印許可」の状態が変化した場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewGrid_Click(object sender, System.EventArgs e)
		{
			// メニュー「目印許可」を制御
			this.pb3DViewACursol.Refresh();
			// Only the overlays carry the grid, so the images need no rebuild.
			this.pb3DViewBCursol.Refresh();
		}
		
		/// <summary>
		/// 「反射強度変化モード」の状態が変化した場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuView2DMig_Click(object sender, System.EventArgs e)
		{
			// メニュー「反射強度変化モード」制御
			SetCurPos();
		}

		/// <summary>
		/// 左右反転指定 なしメニューが選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewReverseNone_Click(object sender, System.EventArgs e)
		{
			// The three flip items act as radio buttons. CheckOnClick alone could leave none or
			// two checked, so each handler sets all three, and SetWindowSize reruns layout and
			// SetCurPos.
			this.MenuViewReverseNone.Checked = true;
			this.MenuViewReverseX.Checked = false;
			this.MenuViewReverseY.Checked = false;
			SetWindowSize();
		}

		/// <summary>
		/// 左右反転指定 X軸が選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewReverseX_Click(object sender, System.EventArgs e)
		{
			this.MenuViewReverseNone.Checked = false;
			this.MenuViewReverseX.Checked = true;
			this.MenuViewReverseY.Checked = false;
			SetWindowSize();
		}

		/// <summary>
		/// 左右反転指定　Y軸が選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewReverseY_Click(object sender, System.EventArgs e)
		{
			this.MenuViewReverseNone.Checked = false;
			this.MenuViewReverseX.Checked = false;
			this.MenuViewReverseY.Checked = true;
			SetWindowSize();
		}

		/// <summary>
		/// 回転指定	なし	が選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewRotateNone_Click(object sender, System.EventArgs e)
		{
			// The rotation items work the same way. A quarter turn inverts the aspect in
			// SetWindowSize, so a full layout is needed, not just a redraw.
			this.MenuViewRotateNone.Checked = true;
			this.MenuViewRotateRight.Checked = false;
			this.MenuViewRotateLeft.Checked = false;
			this.MenuViewRotate180.Checked = false;
			SetWindowSize();
		}

		/// <summary>
		/// 回転指定 右回転　が選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewRotateRight_Click(object sender, System.EventArgs e)
		{
			this.MenuViewRotateNone.Checked = false;
			this.MenuViewRotateRight.Checked = true;
			this.MenuViewRotateLeft.Checked = false;
			this.MenuViewRotate180.Checked = false;
			SetWindowSize();
		}

		/// <summary>
		/// 回転指定 左回転　が選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewRotateLeft_Click(object sender, System.EventArgs e)
		{
			this.MenuViewRotateNone.Checked = false;
			this.MenuViewRotateRight.Checked = false;
			this.MenuViewRotateLeft.Checked = true;
			this.MenuViewRotate180.Checked = false;
			SetWindowSize();
		}

		/// <summary>
		/// 回転指定 180度回転　が選択された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewRotate180_Click(object sender, System.EventArgs e)
		{
			this.MenuViewRotateNone.Checked = false;
			this.MenuViewRotateRight.Checked = false;
			this.MenuViewRotateLeft.Checked = false;
			this.MenuViewRotate180.Checked = true;
			SetWindowSize();
		}

		/// <summary>
		/// 状態が変化した場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuViewCoreMark_Click(object sender, System.EventArgs e)
		{
			// メニュー「芯線マーク許可」を制御
			SetCurPos();
		}


		/// <summary>
		/// 画像貼り付け
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuImageClip_Click(object sender, System.EventArgs e)
		{
			// Copies the two plan views, with grid, core mark, colour bar and scales, to the
			// clipboard. The section views and the trace plot are not included.
			if(data3D.HasData() == true)
			{
				Bitmap bmp;
				// The width covers both plan views (A's width is used for B too), the Y and Z
				// scales and a 40 px margin. The height reaches the bottom of the Z scale.
				bmp = new Bitmap(this.pb3DViewA.Width + this.pbScaleY.Width + this.pbScaleZ.Width + 40,this.pbScaleZ.Height + this.pbScaleZ.Location.Y);
				Graphics g;
				g = System.Drawing.Graphics.FromImage(bmp);
				System.Drawing.Pen b_pen = new System.Drawing.Pen(System.Drawing.Color.Black);

				System.Drawing.Font f = new Font("Arial",9);
				System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

				g.DrawString(this.lbViewA.Text,f,sb,25, 10);
				// The images are drawn 2 px smaller than their boxes, which leaves out the
				// picture-box border.
				g.DrawImage(this.pb3DViewA.Image,25,30,this.pb3DViewA.Width - 2,this.pb3DViewA.Height - 2);
				g.DrawString(this.lbViewB.Text,f,sb,this.pb3DViewA.Width + this.pbScaleY.Width + 33,10);
				g.DrawImage(this.pb3DViewB.Image,this.pb3DViewA.Width + this.pbScaleY.Width + 33,30,this.pb3DViewA.Width - 2,this.pb3DViewA.Height - 2);
				if(MenuViewGrid.Checked == true)
				{
					DrawGrid(g,25,30);
					DrawGrid(g,pb3DViewA.Width + pbScaleY.Width + 33,30);
				}

				if(MenuViewCoreMark.Checked == true)
				{
					DrawCoreMark(g,pb3DViewA.Width + pbScaleY.Width + 33,30);
				}

				// Every Draw helper takes offsets, so the same code paints the on-screen strips
				// and this composed image.
				DrawColorBar(g,pb3DViewA.Width + pbScaleY.Width + 33,pb3DViewB.Height + 40);

				DrawScaleX(g,4,pb3DViewA.Height + 30);
				DrawScaleY(g,pb3DViewA.Width + 24,9);
				DrawScaleZ(g, pb3DViewA.Width + pbScaleY.Width + 22 , pb3DViewB.Height + pbColorBar.Height + 40);

				// The drawing tools are released; the bitmap stays with the clipboard, which hands
				// it out when another program pastes.
				g.Dispose();
				b_pen.Dispose();
				f.Dispose();
				sb.Dispose();
				System.Windows.Forms.Clipboard.SetImage(bmp);
				MessageBox.Show(data3D.GetMessage("MsgClipEnd"),"Radar 3D_Light", MessageBoxButtons.OK);
			}
		}
		
		/// <summary>
		/// pbAMode_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pbAMode_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawAMode(e.Graphics, 0, 0);
		}

		/// <summary>
		/// Ａモード表示
		/// </summary>
		/// <param name="g">グラフィックデバイス</param>
		/// <param name="ofsX">オフセット量(X軸方向）</param>
		/// <param name="ofsY">オフセット量(Y軸方向）</param>
		protected void DrawAMode(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			// ***** Ａモード表示 *****
			double sx, sy;					// 座標データ
			int i;
			System.Drawing.Point[] points;	// 座標配列
			float x2;
			System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Black);

			// Two positive offsets mean drawing into a composed bitmap, which gets a white
			// background. On screen (0,0) the background matches the control colour.
			if( ofsX > 0 && ofsY > 0 )
			{
				g.Clear(System.Drawing.Color.White);
			}else{
				g.Clear(System.Drawing.SystemColors.Control);
			}
			// X軸に垂直なセンターラインを引く
			x2 = pbAMode.Width * 0.5f;
			g.DrawLine(p_pen, x2 + ofsX, (float)ofsY, x2 + ofsX, (float)(pbAMode.Height + ofsY));
			if( data3D.HasData() )
			{
				// カーソル位置計算
				if( MenuViewRotateRight.Checked == true)
				{
					// sy and sx are the cursor in the scan's own axes, undoing the rotation and
					// flip that SetCurPos applied to the images. With no rotation and no flip they
					// are curPosX and curPosY; with a 180° turn and no flip they are 1 - curPosX
					// and 1 - curPosY.
					if(MenuViewReverseX.Checked == true )
					{
						sy = curPosY;
						sx = curPosX;
					} else if(MenuViewReverseY.Checked == true )
					{
						sy = 1.0 - curPosY;
						sx = 1.0 - curPosX;
					} else {
						sy = curPosY;
						sx = 1.0 - curPosX;
					}
				} else if(MenuViewRotateLeft.Checked == true) 
				{
					if(MenuViewReverseX.Checked == true )
					{
						sy = 1.0 - curPosY;
						sx = 1.0 - curPosX;
					} else if(MenuViewReverseY.Checked == true )
					{
						sy = curPosY;
						sx = curPosX;
					} else {
						sy = 1.0 - curPosY;
						sx = curPosX;
					}
				} else if(MenuViewRotate180.Checked == true)
				{
					if(MenuViewReverseX.Checked == true )
					{
						sy = curPosX;
						sx = 1.0 - curPosY;
					} else if(MenuViewReverseY.Checked == true )
					{
						sy = 1.0 - curPosX;
						sx = curPosY;
					} else {
						sy = 1.0 - curPosX ;
						sx = 1.0 - curPosY;
					}
				} else {
					if(MenuViewReverseX.Checked == true )
					{
						sy = 1.0 - curPosX;
						sx = curPosY;
					} else if(MenuViewReverseY.Checked == true )
					{
						sy = curPosX;
						sx = 1.0 - curPosY;
					} else {
						sy = curPosX;
						sx = curPosY;
					}
				}
				// 座標データをセット
				points = data3D.GetAMode(sy, sx, pbAMode.ClientSize.Width, pbAMode.ClientSize.Height, barSens.Value, MenuView2DMig.Checked);
				// GetAMode returns points in box coordinates, and only on composed bitmaps (ofsX >
				// 0) are they shifted.
				if( ofsX > 0 )
				{
					for(i = 0; i < points.Length; i++)
					{
						points[i].X += ofsX;
						points[i].Y += ofsY;
					}
				}
				// ＡモードX軸の表示
				g.DrawLines(p_pen, points);
				
			}
		}

		/// <summary>
		/// pbScaleY_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pbScaleY_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The scales stay blank until data is loaded.
			if( data3D.HasData() )
			{
				this.DrawScaleY(e.Graphics, 0, 0);
			}
		}
		
		/// <summary>
		/// pbScaleX_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pbScaleX_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if( data3D.HasData() )
			{
				this.DrawScaleX(e.Graphics, 0, 0);
			}
		}

		/// <summary>
		/// pbScaleZ_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pbScaleZ_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if( data3D.HasData() )
			{
				this.DrawScaleZ(e.Graphics, 0, 0);
			}
		}

		/// <summary>
		/// X軸描画
		/// </summary>
		/// <param name="g">グラフィックデバイス</param>
		protected void DrawScaleX(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			if( data3D.HasData() )
			{
				int i;
				float x,y;
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Black);
				System.Drawing.Font f = new System.Drawing.Font("MS Gothic",9);
				System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

				int data;
				float xStep;
				// The horizontal axis shows the scan's X normally and its Y after a quarter turn.
				// data is that extent in whole cm, and xStep is the pixels per cm across A without
				// its border.
				if( !MenuViewRotateRight.Checked && !MenuViewRotateLeft.Checked )
				{
					data = Convert.ToInt32(data3D.GetXcm(1.0));
					xStep = (float)(pb3DViewA.Width - 2) / (float)data3D.GetXcm(1.0);
				} else {
					data = Convert.ToInt32(data3D.GetYcm(1.0));
					xStep = (float)(pb3DViewA.Width - 2) / (float)data3D.GetYcm(1.0);
				}
			
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;		// 文字の中央を描画するｘ軸位置に合わせる

				// Ticks run every 10 cm from the right end leftward, labelled 0, 10, 20 and so on.
				// For example, 95 cm gives data/10 = 9, so ticks 0..90.
				int j = 0;
				for(i = 0; i <= data/10;i++)
				{
					if( j <= data)
					{
						// X軸描画位置計算
						x = pbScaleX.Width - GetCtrlWidth(21) - (float)(i*10.0f*xStep) + (float)ofsX;
						y = ofsY;
						g.DrawLine(p_pen,x,y,x,y + 10.0f);
							
						// 数値表示
						System.Drawing.RectangleF rect = 
							new System.Drawing.RectangleF(x - 25 - 25, y + 11f, 100.0f, 50.0f);
						// Each label box is 100 wide and starts 50 left of its tick, so centred
						// alignment puts the text under the tick.
						g.DrawString(j.ToString(), f, sb, rect,sf);

					}			
					j = 10 + j;

				}

				f.Dispose();
				// The unit label sits 20 DPI-scaled units below the top; at 120 DPI that is 25 px.
				Font nf = new System.Drawing.Font("MS Gothic",6);
				// X軸の単位を表示
				g.DrawString("X(cm)",nf,sb, (float)ofsX, (this.mDpiY * 0.010416667f) * 20 + ofsY) ;
			
				sf.Dispose();
				sb.Dispose();
				nf.Dispose();
				p_pen.Dispose();
			}
		}

		/// <summary>
		/// Y軸描画
		/// </summary>
		/// <param name="g">グラフィックデバイス</param>
		protected void DrawScaleY(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			if( data3D.HasData() )
			{
				int i;
				float x,y;
				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Black);
				System.Drawing.Font f = new System.Drawing.Font("MS Gothic",9);
				System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			
				int data;
				float yStep;
				// Like DrawScaleX, this shows Y normally and X after a quarter turn, with yStep
				// the pixels per cm down A without its border.
				if( !MenuViewRotateRight.Checked && !MenuViewRotateLeft.Checked )
				{
					data = Convert.ToInt32(data3D.GetYcm(1.0));
					yStep = (float)(pb3DViewA.Height - 2) / (float)(data3D.GetYcm(1.0));
				} else {
					data = Convert.ToInt32(data3D.GetXcm(1.0));
					yStep = (float)(pb3DViewA.Height - 2) / (float)(data3D.GetXcm(1.0));
				}
				
				StringFormat sf = new StringFormat();
				sf.LineAlignment = StringAlignment.Center;		// 文字の上部を描画するy軸位置に合わせる

				// Ticks run every 10 cm from the bottom upward. Each label box spans y-10..y+10
				// and LineAlignment centres the text on the tick.
				for(i = 0; i <= data/10;i++)
				{
					// Y軸描画位置計算
					y = pbScaleY.Height - GetCtrlHeight(21) - (float)(i*10*yStep) + (float)ofsY;
					x = ofsX;
					g.DrawLine(p_pen,x,y,x + 10,y);
					
					// 数値表示
					System.Drawing.RectangleF rect = 
						new System.Drawing.RectangleF(x + 12, y - 10, 100.0f, 20f);
					g.DrawString(((i*10)).ToString(), f, sb, rect, sf);

				}
				f.Dispose();
				Font nf = new System.Drawing.Font("MS Gothic",6);
				// Y軸の単位を表示
				g.DrawString("Y(cm)",nf,sb, ofsX, 0) ;

				sf.Dispose();
				sb.Dispose();
				nf.Dispose();
				p_pen.Dispose();
			}
		}

		/// <summary>
		/// Z軸描画
		/// </summary>
		/// <param name="g">グラフィックデバイス</param>
		protected void DrawScaleZ(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			if( data3D.HasData() )
			{
				int i,j,num;
				float x,y;

				System.Drawing.Pen p_pen = new System.Drawing.Pen(System.Drawing.Color.Black);

				System.Drawing.Font f = new System.Drawing.Font("MS Gothic",9);
				System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
				// This starts with one tick per depth unit across B, where size is pixels per
				// unit.
				num = barViewWidth.Value;
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;		// 文字の中央を描画するｘ軸位置に合わせる

				float size = (float)(pb3DViewB.Width - 2) / (float)num;
				float round = size;
				// While ticks would be under 20 px apart, the step grows. For example, B 402 px
				// wide with width 50 gives 8 px, then 16, then 24 at delta 3, so every third level
				// is labelled and num = 50/3 = 16.
				int delta = 1;
				for( ; round < 20; delta++)
				{
					num = barViewWidth.Value / (delta + 1);
					round = (float)(delta + 1) * size;
				}

				for(i = 0; i <= num; i++)
				{
					// X軸描画位置計算
					x = (float)(i*round) + 11 + (float)ofsX;
					y = (float)ofsY;
					g.DrawLine(p_pen,x, y, x, y + 8);
					// Labels count from the top of the depth window; for example, top 5 with delta
					// 3 gives 5, 8, 11 and so on.
					j = delta * i + barViewTop.Value;
					
					// 数値表示
					System.Drawing.RectangleF rect = 
						new System.Drawing.RectangleF(x - 20, y + 9, 40.0f, 50.0f);
					g.DrawString(j.ToString(), f, sb, rect,sf);

				}

				f.Dispose();
				Font nf = new System.Drawing.Font("MS Gothic",6);
				// Z軸の単位を表示
				g.DrawString("Z(cm)",nf,sb, (float)ofsX, (this.mDpiY * 0.010416667f) * 20 + ofsY) ;

				sf.Dispose();
				sb.Dispose();
				nf.Dispose();
				p_pen.Dispose();
			}
		}

		/// <summary>
		/// pbColorbar_Paint
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void pbColorBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			this.DrawColorBar(e.Graphics, 0, 0);
		}

		/// <summary>
		/// カラーバーの表示
		/// </summary>
		/// <param name="g">グラフィックデバイス</param>
		/// <param name="ofsX">オフセット量(X軸方向）</param>
		/// <param name="ofsY">オフセット量(Y軸方向）</param>
		protected void DrawColorBar(System.Drawing.Graphics g, int ofsX, int ofsY)
		{
			int i;
			double stepX, titleStepX, x;
			int height;
			System.Drawing.Color color;

			// Sixteen blocks sample Data3D's colour map at 0, 1/15 and so on up to 1. Each block
			// is one pixel wider than its step, so rounding leaves no gaps.
			stepX = ((pbColorBar.Width - 2) / 16.0);
			titleStepX = stepX + 1.0;
			height = pbColorBar.Height;

			for(i = 0; i < 16; i++)
			{
				x = i;
				color = data3D.GetColor((x / 15.0));
				g.FillRectangle(new System.Drawing.SolidBrush(color), System.Convert.ToInt32(x * stepX) + ofsX, ofsY, System.Convert.ToInt32(titleStepX), height);
			}

		}

		/// <summary>
		/// 印刷
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuImagePrint_Click(object sender, System.EventArgs e)
		{
			// データチェック
			if(this.data3D.HasData() == true)
			{
				// Print raises printDocument1_PrintPage, and the message appears after Print
				// returns.
				if(printDialog1.ShowDialog()==DialogResult.OK)
				{
					this.printDocument1.Print();
					MessageBox.Show(data3D.GetMessage("MsgPrintEnd"),"Radar 3D_Light",MessageBoxButtons.OK);

				}
			}
		}

		/// <summary>
		/// printDocument1_PrintPage
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// データチェック
			if(this.data3D.HasData() == true)
			{
				Graphics g = e.Graphics;
				// A fresh composed bitmap is built for the page.
				Bitmap bmp = this.MakePrintBMP();
				// 余白を考慮し最大化可能な画像サイズをチェック
				float imageScale;
				// The image is only ever scaled down: it is fitted to the page minus 50 on each
				// side, first by width and then by height if still too tall. For example, a page
				// 850×1100 and a bitmap 1000×600 give 750/1000 = 0.75, and 450 ≤ 1000 keeps that
				// scale.
				imageScale = 1.0f;
				float frameWidth = e.PageBounds.Width - 100f;
				float frameHeight = e.PageBounds.Height - 100f;
				if( frameWidth < bmp.Width)
				{
					imageScale = frameWidth / bmp.Width;
				}
				if( frameHeight < bmp.Height * imageScale)
				{
					imageScale = frameHeight / bmp.Height;
				}
				// 印刷
				g.DrawImage(bmp, 50f, 50f, bmp.Width * imageScale, bmp.Height * imageScale);
				bmp.Dispose();
				// Everything fits on one page.
				e.HasMorePages = false;
			}		
		}

		/// <summary>
		/// JPEG保存
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuImageSave_Click(object sender, System.EventArgs e)
		{
			// データチェック
			if(this.data3D.HasData() == true)
			{
				String fileName;
				String tempName;

				this.saveDialog1.DefaultExt = "jpg";
				// The filter text follows the UI culture, with Japanese text only for ja-JP.
				if(Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
				{
					this.saveDialog1.Filter = "JPEGファイル(*.jpeg;*.jpg)|*.jpeg;*.jpg";
				} else {
					this.saveDialog1.Filter = "JPEG file (*.jpeg;*.jpg)|*.jpeg;*.jpg";
				}
				saveDialog1.AddExtension = true;
				
				// ファイル保存ダイアログ表示
				if(this.saveDialog1.ShowDialog() == DialogResult.OK)
				{
					fileName = this.saveDialog1.FileName;
					tempName = Path.GetExtension(fileName).ToLower();
					// Other extensions get .jpg appended rather than replaced; for example,
					// scan.png becomes scan.png.jpg.
					if(!tempName.Equals(".jpg") && !tempName.Equals(".jpeg"))
					{
						fileName = fileName + ".jpg";
					}
					// Only the file name part is shown in the confirmation.
					tempName = Path.GetFileName(fileName);
					Bitmap bmp = this.MakePrintBMP();
					bmp.Save(fileName,System.Drawing.Imaging.ImageFormat.Jpeg);
					bmp.Dispose();
					MessageBox.Show(tempName + "\r\n" + data3D.GetMessage("MsgJpegEnd"),"Radar 3D_Light",MessageBoxButtons.OK);

				}
			}
		}

		/// <summary>
		/// 印刷/jpeg保存用BMP作成
		/// </summary>
		protected Bitmap MakePrintBMP()
		{
			Bitmap bmp;
			Graphics g;
			System.Drawing.Pen b_pen = new System.Drawing.Pen(System.Drawing.Color.Black);
			System.Drawing.Pen r_pen = new System.Drawing.Pen(System.Drawing.Color.Red); 
			System.Drawing.Pen w_pen = new System.Drawing.Pen(System.Drawing.Color.White); 
			System.Drawing.Font f = new System.Drawing.Font("Arial",9);
			System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

			String temp;
			// mig_w and mig_h add room for the section views only when the 2D-image setting is
			// checked. Otherwise the layout matches the clipboard image, with text added below.
			int mig_w = 0;
			int mig_h = 0;
			if(this.MenuImageSettingsBMode.Checked == true)
			{
				mig_w = this.pb2DViewX.Width;
				mig_h = this.pb2DViewY.Height;
			}
			
			// The height adds 220 px under the Z scale for the text block written at the end.
			bmp = new Bitmap(mig_w+this.pbScaleZ.Width+this.pb3DViewA.Width+this.pbScaleY.Width+40,mig_h+this.pbScaleZ.Height+this.pbScaleZ.Location.Y+220);
			g = System.Drawing.Graphics.FromImage(bmp);
			g.Clear(System.Drawing.Color.White);

			if(this.MenuImageSettingsBMode.Checked == true)
			{
				// The trace plot goes right of and below A, inside a black frame. Both offsets are
				// positive, so DrawAMode paints a white background and shifts the points.
				if(this.MenuImageSettingsAMode.Checked == true)
				{
					this.DrawAMode(g,pb3DViewA.Width + 25,this.pb3DViewA.Height + 30);
					g.DrawLine(b_pen,pb3DViewA.Width + 25,this.pb3DViewA.Height + 30,pb3DViewA.Width + this.pbAMode.Width + 23 ,this.pb3DViewA.Height + 30);
					g.DrawLine(b_pen,pb3DViewA.Width + 25,this.pb3DViewA.Height + this.pbAMode.Height + 28,pb3DViewA.Width + this.pbAMode.Width + 23 ,this.pb3DViewA.Height + this.pbAMode.Height + 28);
					g.DrawLine(b_pen,pb3DViewA.Width + 25,this.pb3DViewA.Height + 30,pb3DViewA.Width + 25,this.pb3DViewA.Height + this.pbAMode.Height + 28);
					g.DrawLine(b_pen,pb3DViewA.Width + this.pbAMode.Width + 23,this.pb3DViewA.Height + 30,pb3DViewA.Width + this.pbAMode.Width + 23,this.pb3DViewA.Height + this.pbAMode.Height + 28);
				}
				// The X section goes right of A and the Y section under A, as on screen.
				g.DrawImage(this.pb2DViewX.Image,this.pb3DViewA.Width + 25,30,this.pb2DViewX.Width - 2,this.pb2DViewX.Height - 2);
				g.DrawImage(this.pb2DViewY.Image,25,this.pb3DViewA.Height + 30,this.pb2DViewY.Width - 2,this.pb2DViewY.Height - 2);
			}

			g.DrawString(this.lbViewA.Text,f,sb,25,10);
			g.DrawImage(this.pb3DViewA.Image,25,30,this.pb3DViewA.Width - 2,this.pb3DViewA.Height - 2);
			// B shifts right by mig_w when the sections are included.
			g.DrawString(this.lbViewB.Text,f,sb,mig_w + this.pbScaleY.Width + 33 + this.pb3DViewA.Width ,10);
			g.DrawImage(this.pb3DViewB.Image,mig_w + this.pbScaleY.Width + 33 + this.pb3DViewA.Width, 30,this.pb3DViewA.Width - 2,this.pb3DViewA.Height - 2);
			if(MenuViewGrid.Checked == true)
			{
				DrawGrid(g,25,30);
				DrawGrid(g, mig_w + pbScaleY.Width + 33 + pb3DViewA.Width, 30);
			}

			if(MenuImageSettingsCursol.Checked == true)
			{
				// Cursor lines use the mirrored positions as the overlays do: red on A and white
				// on B.
				int lineX = Convert.ToInt32((1 - curPosX) * (pb3DViewA.Width - 2));
				g.DrawLine(r_pen, lineX + 25, 30, lineX + 25, pb3DViewA.Height + 30);
				int lineY = Convert.ToInt32((1 - curPosY) * (pb3DViewA.Height - 2));
				g.DrawLine(r_pen, 25, lineY + 30, pb3DViewA.Width + 25, lineY + 30);

				g.DrawLine(w_pen, mig_w + pb3DViewA.Width + lineX + pbScaleY.Width + 33, 30, mig_w + pb3DViewA.Width + lineX + pbScaleY.Width + 33, pb3DViewA.Height + 30);
				g.DrawLine(w_pen, mig_w + pbScaleY.Width + pb3DViewA.Width + 33, lineY + 30, mig_w + pbScaleY.Width + pb3DViewA.Width + 33 + pb3DViewA.Width, lineY + 30);
			}

			if(this.MenuViewCoreMark.Checked == true)
			{
				// The core mark is drawn on B at the same offset used for B's image.
				DrawCoreMark(g, mig_w + pbScaleY.Width + pb3DViewA.Width + 33, 30);
			}

			DrawColorBar(g, mig_w + pbScaleY.Width + pb3DViewA.Width + 33, pb3DViewB.Height + 40);

			// The scales shift by mig_w and mig_h so they stay attached to A and B.
			DrawScaleX(g,4,mig_h+pb3DViewA.Height + 30);
			DrawScaleY(g, mig_w + pb3DViewA.Width + 24, 9);
			DrawScaleZ(g, mig_w + pbScaleY.Width + pb3DViewA.Width + 22, pb3DViewB.Height + pbColorBar.Height + 40);

			// The text block starts 50 px below the Z scale, plus the section height when present.
			// Lines go every 15 px, with gaps of about 20 px between groups.
			float y = (float)(pb3DViewB.Height + pbColorBar.Height + pbScaleZ.Height + 50)	+(float)mig_h;
			g.DrawString(data3D.GetMessage("MjInfo"),f,sb,10.0f,y);
			g.DrawString(data3D.GetMessage("MjDate")+" : "+data3D.GetMjDate(),f,sb,20.0f,y+15.0f);
			temp = "";
			// Only a ja-JP UI adds a suffix to the line counts; other cultures get nothing.
			if(Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
			{
				temp = " 本";
			}
			g.DrawString(data3D.GetMessage("VCount")+" : "+ data3D.GetVCount().ToString()+ temp ,f,sb,20.0f,y+30.0f);
			g.DrawString(data3D.GetMessage("HCount")+" : "+ data3D.GetHCount().ToString()+ temp ,f,sb,20,y+45);
			g.DrawString(data3D.GetMessage("Pitch")+" : "+ data3D.GetPitch().ToString()+ " cm",f,sb,20,y+60);

			g.DrawString(data3D.GetMessage("AnaInfo"),f,sb,10.0f,y+80.0f);
			g.DrawString(data3D.GetMessage("Er")+" : "+string.Format("{0:0.0}",data3D.GetEr()),f,sb,20.0f,y+95.0f);
			g.DrawString(data3D.GetMessage("Sens")+" : "+(barSens.Value - 2).ToString(),f, sb, 20.0f, y+110.0f);

			g.DrawString(data3D.GetMessage("ViewInfo"),f,sb,10.0f,y+130);
			// The depth window is printed as top - top+width; for example, 5 - 25 (cm).
			int d = barViewTop.Value;
			int d1 = barViewWidth.Value + d;
			temp = data3D.GetMessage("ViewWidth")+" : "+ d.ToString() + " - " + d1.ToString() +" (cm)";
			g.DrawString(temp,f,sb,20.0f,y+145.0f);

			if(this.MenuViewRotateRight.Checked == true)	temp = data3D.GetMessage("RotateRight");
			else if(this.MenuViewRotateLeft.Checked == true) temp = data3D.GetMessage("RotateLeft");
			else if(this.MenuViewRotate180.Checked == true) temp = data3D.GetMessage("Rotate180");
			else temp = data3D.GetMessage("RotateNone");
			temp = temp + " , ";
			if(this.MenuViewReverseX.Checked == true) temp = temp + data3D.GetMessage("ReverseX");
			else if(this.MenuViewReverseY.Checked == true) temp = temp + data3D.GetMessage("ReverseY");
			else temp = temp + data3D.GetMessage("ReverseNone");
			g.DrawString(temp,f,sb,20.0f,y+160.0f);

			if(this.MenuViewCoreMark.Checked == true)
			{
				// The core position reuses the cursor label text, so it matches what the panel
				// shows.
				g.DrawString(data3D.GetMessage("CorePos"),f,sb,10.0f,y+180.0f);
				temp = "X : "+tbCursolX.Text+" cm , Y : "+tbCursolY.Text+" cm , SIZE : "+tbCoreSize.Text+" cm"; 
				g.DrawString(temp,f,sb,20.0f,y+195.0f);
			}
			g.Dispose();
			return bmp;
		}

		/// <summary>
		/// 3次元データ読込
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuRead3D_Click(object sender, System.EventArgs e)
		{
			// Read3DData fills these arrays. setPar holds top, width, sensitivity, core size, flip
			// and rotation at indices 0..5, in Save3DData's argument order; viewPos holds the
			// three cursor positions.
			int[] setPar = new int[6];
			double[] viewPos = new double[3];
			string[] f3DFile = new string[3];

			// ***** 3次元ファイル名選択ダイアログ *****
			this.openFile1.DefaultExt = "r3d7";
			// The filter text follows the UI culture, as in the save dialog.
			if(Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
			{
				this.openFile1.Filter = "Radar 3D_Light(ver7)ファイル(*.r3d7)|*.r3d7";
			} else {
				this.openFile1.Filter = "Radar 3D_Light(ver7)(*.r3d7)|*.r3d7";
			}
			
			if(this.openFile1.ShowDialog() == DialogResult.OK)
			{
				//　データと画面の初期化
				this.data3D.ClearData();
				this.pb3DViewA.Image = null;
				this.pb3DViewA.Refresh();
				this.pb3DViewB.Image = null;
				this.pb3DViewB.Refresh();
				this.pb2DViewX.Image = null;
				this.pb2DViewX.Refresh();
				this.pb2DViewY.Image = null;
				this.pb2DViewY.Refresh();
				this.pbAMode.Refresh();
				this.Text =  "Radar 3D_Light";

				// As for 2D reads, the old Data3D is disposed and replaced. When Read3DData
				// returns a negative value, the window stays blank with the default title.
				IDisposable obj = data3D as IDisposable;
				if (obj != null)
				{
					obj.Dispose();
				}	

				data3D = new Data3D();

				// ２次元データ読み込み実行前の初期設定
				this.data3D.SetMode(0);	// 透過モードに設定する

				// 3次元ファイルから3次元データを読み込む
				if(this.data3D.Read3DData(openFile1.FileName,viewPos,setPar,f3DFile) >= 0)
				{
					// パネルの値設定
					this.barViewTop.Maximum = this.data3D.GetMaxDepth() - setPar[1];
					// The limits are set from the saved values before the values themselves. For
					// example, depth 40 with a saved top of 5 and width of 20 gives a top max of
					// 20 and a width max of 35.
					this.barViewWidth.Maximum = this.data3D.GetMaxDepth() - setPar[0];
					this.barViewTop.Value = setPar[0];
					this.barViewWidth.Value = setPar[1];
					this.barSens.Value = setPar[2];
					this.barCoreSize.Value  = setPar[3];
					this.barViewTop.Invalidate();
					this.barViewWidth.Invalidate();
					this.barSens.Invalidate();
					this.barCoreSize.Invalidate();

					// The cursor is restored from the file, so the section views open at the saved
					// position.
					this.curPosX = viewPos[0];
					this.curPosY = viewPos[1];
					this.curPosZ = viewPos[2];

					this.tbViewTop.Text = barViewTop.Value.ToString();
					this.tbViewWidth.Text = barViewWidth.Value.ToString();
					this.tbSens.Text = string.Format("{0:+0;-0;0}", (barSens.Value-2));
					this.tbCoreSize.Text = barCoreSize.Value.ToString();
					this.tbEr.Text = string.Format("{0:0.0}",data3D.GetEr());
					this.tbEr.ForeColor = System.Drawing.Color.Black;
					// The Er bar follows the file's permittivity, at ten steps per unit.
					this.barEr.Value = Convert.ToInt32(data3D.GetEr() * 10.0);
					this.barEr.Invalidate();

					tbViewTop.Refresh();
					tbViewWidth.Refresh();
					tbSens.Refresh();
					tbCoreSize.Refresh();
					tbEr.Refresh();

					// ウィンドウサイズを設定
					SetWindowSize();

					// ラベルに読み込みファイル名を表示する
					this.Text = "Radar 3D_Light  "+openFile1.FileName;

					// Flip and rotation come from the file. The layout runs again after them
					// because a quarter turn inverts the aspect.
					SetMenuMode();
					SetMenuReverse(setPar[4]);
					SetMenuRotate(setPar[5]);

					// ウィンドウサイズを再設定
					SetWindowSize();					
					// Save is enabled directly, without SetMenuSave3DEnabled's key check; the next
					// opening of the File menu applies that check again.
					MenuSave3D.Enabled = true;
				}
			}	
		}

		/// <summary>
		/// 3次元データ保存
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuSave3D_Click(object sender, System.EventArgs e)
		{
			int rotate, reverse;
			String fileName;
			String Fname1, Fname2, Fname3;
			String tempName;
			
			// ***** 3次元ファイル名選択ダイアログ *****
			this.saveDialog1.DefaultExt = "r3d7";
			if(Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
			{
				this.saveDialog1.Filter = "Radar 3D_Light(ver7)ファイル(*.r3d7)|*.r3d7";
			} else {
				this.saveDialog1.Filter = "Radar 3D_Light(ver7)(*.r3d7)|*.r3d7";
			}
			saveDialog1.AddExtension = true;
			
			// ***** 3次元ファイル保存ダイアログ表示　*****
			if(this.saveDialog1.ShowDialog() == DialogResult.OK)
			{
				// パネルに設定されている値を取得
				// 回転パンパターン　右90度、左90度、180度
				if(MenuViewRotateRight.Checked == true)
				{
					// Rotation and flip are saved as codes that SetMenuRotate and SetMenuReverse
					// read back: rotate 1 right, 2 left, 3 180°, 0 none; reverse 1 X, 2 Y, 0 none.
					rotate = 1;
				} else if(MenuViewRotateLeft.Checked == true)
				{
					rotate = 2;
				} else if(MenuViewRotate180.Checked == true)
				{
					rotate = 3;
				} else {
					rotate = 0;
				} 
				if(MenuViewReverseX.Checked == true)
				{
					reverse = 1;
				} else if(MenuViewReverseY.Checked == true)
				{
					reverse = 2;
				} else {
					reverse = 0;
				}
				
				// 保存
				fileName = this.saveDialog1.FileName;
				tempName = Path.GetExtension(fileName);
				// The extension is appended when missing; for example, scan becomes scan.r3d7.
				if(!tempName.Equals(".r3d7")) fileName = fileName + ".r3d7";

				// The three file-name fields are always written empty.
				Fname1 = "";
				Fname2 = "";
				Fname3 = "";

				// Saves the cursor and panel settings together with the data. The permittivity is
				// not among the arguments, so it comes from Data3D's own state.
				this.data3D.Save3DData(fileName,curPosX,curPosY,curPosZ,
					this.barViewTop.Value,this.barViewWidth.Value,
					this.barSens.Value,this.barCoreSize.Value,reverse,rotate,Fname1,Fname2,Fname3);
				MessageBox.Show(data3D.GetMessage("Saved"),"Radar 3D_Light",MessageBoxButtons.OK);

			}
		}

		/// <summary>
		/// バージョン情報インフォ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuHelpInfo_Click(object sender, System.EventArgs e)
		{
			// The version text comes from the application's product version.
			MessageBox.Show("Radar 3D_Light Ver."+System.Windows.Forms.Application.ProductVersion,"Radar 3D_Light Version Info",MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// マニュアル
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuHelpManual_Click(object sender, System.EventArgs e)
		{
			String str;
			str = System.Windows.Forms.Application.ExecutablePath;
			// The manual PDF sits beside the executable. The folder is everything before the last
			// directory separator, and the file's language follows the UI culture.
			str = str.Substring(0, str.LastIndexOf(Path.DirectorySeparatorChar));
			
			if(Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
			{
				str = str + Path.DirectorySeparatorChar + "Manual_Jp.pdf";
			} else {
				str = str + Path.DirectorySeparatorChar + "Manual_En.pdf";
			}
			// OpenWithDesktop opens the PDF with the program associated with it, and throws when the
			// file or an associated program is missing.
			OpenWithDesktop(str);
		}

		/// <summary>
		/// Opens a document or address with the desktop's program for it: the shell on Windows,
		/// xdg-open elsewhere, where Mono's Process.Start does not hand documents on.
		/// </summary>
		protected void OpenWithDesktop(string target)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", "\"" + target + "\"");
			else
				Process.Start(target);
		}

		/// <summary>
		/// 簡易マニュアル
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuHelpManualS_Click(object sender, System.EventArgs e)
		{
			String str;
			str = System.Windows.Forms.Application.ExecutablePath;
			str = str.Substring(0,str.LastIndexOf(Path.DirectorySeparatorChar));
			if(Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0)
			{
				str = str + Path.DirectorySeparatorChar + "sManual_Jp.pdf";
			} else {
				str = str + Path.DirectorySeparatorChar + "sManual_En.pdf";
			}
			OpenWithDesktop(str);
		}

		/// <summary>
		/// ホームページ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuHelpOBSANIXHomepage_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the vendor homepage in the default browser; a failure is only written to
				// debug output.
				OpenWithDesktop("http://www.vendor-homepage.example/");
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// ファイルメニュー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuFile_Click(object sender, System.EventArgs e)
		{
			// メニュー制御（この処理でXP等ではMenuFileの▲が削除の模様（意図通）
			if(this.hasDongle == false )
			{
				// Same gating as MenuFile_DropDownOpening: 3D read is always allowed, 2D read
				// needs the key, and Save needs both the key and data.
				this.MenuFileRead2D.Enabled = false;
				this.MenuRead3D.Enabled = true;
				SetMenuSave3DEnabled(false);				
			} else {
				this.MenuFileRead2D.Enabled = true;
				// Save is switched off and then on again when data exists; SetMenuSave3DEnabled
				// also checks the key and data itself.
				SetMenuSave3DEnabled(false);
				if(data3D.HasData() == true)
				{
					SetMenuSave3DEnabled(true);
				} 
			}
		}

		/// <summary>
		/// ファイルメニューが開く時に発生する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuFile_DropDownOpening(object sender, System.EventArgs e)
		{
			// メニュー制御
			if(this.hasDongle == false)
			{
				// Runs each time the menu opens, so key and data changes since the last check show
				// up here.
				this.MenuFileRead2D.Enabled = false;
				this.MenuRead3D.Enabled = true;
				SetMenuSave3DEnabled(false);				
			} else {
				this.MenuFileRead2D.Enabled = true;
				SetMenuSave3DEnabled(false);
				if(data3D.HasData() == true)
				{
					SetMenuSave3DEnabled(true);
				} 
			}
		}

		/// <summary>
		/// 透過モード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuModeNormal_Click(object sender, System.EventArgs e)
		{
			// Mode 0 resets the depth window: top 0, and a top limit of depth - 20, or half the
			// depth when the depth is under 20.
			data3D.SetMode(0);	//透過

			this.MenuModeNormal.Checked = true;
			this.MenuModeSurface.Checked = false;

			// 観察開始位置と観察範囲の初期設定
			this.barViewTop.Value = 0;
			this.tbViewTop.Text = "0";
			this.tbViewTop.Refresh();
			// For example, depth 50 gives top max 30 and width 20, while depth 16 gives top max 8,
			// width max 16 and width 8.
			int m = data3D.GetMaxDepth() - 20;
			if(m < 0)
			{
				m = data3D.GetMaxDepth()/2;
			}

			barViewTop.Maximum = m;
			barViewWidth.Maximum = data3D.GetMaxDepth() - barViewTop.Value;
			if( barViewWidth.Maximum < 20)
			{
				barViewWidth.Value = (barViewWidth.Maximum / 2);
			} else {
				barViewWidth.Value = 20;
			}
			this.tbViewWidth.Text = barViewWidth.Value.ToString();

			SetCurPos();
		}

		/// <summary>
		/// 表面モード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuModeSurface_Click(object sender, System.EventArgs e)
		{
			// Mode 1 sets up the same window as mode 0, then narrows the width to 3.
			this.data3D.SetMode(1);	//表面モード

			this.MenuModeNormal.Checked = false;
			this.MenuModeSurface.Checked = true;

			// 観察開始位置と観察範囲の初期設定
			this.barViewTop.Value = 0;
			this.tbViewTop.Text = "0";
			this.tbViewTop.Refresh();
			int m = data3D.GetMaxDepth() - 20;
			if(m < 0)
			{
				m = data3D.GetMaxDepth()/2;
			}

			barViewTop.Maximum = m;
			barViewWidth.Maximum = data3D.GetMaxDepth() - barViewTop.Value;
			if( barViewWidth.Maximum < 20)
			{
				barViewWidth.Value = (barViewWidth.Maximum / 2);
			} else {
				barViewWidth.Value = 20;
			}
		
			// 観察範囲の初期設定
			try
			{
				// If 3 lies outside the width range, TrackBar throws ArgumentException and the
				// minimum is used instead.
				barViewWidth.Value = 3;
			}
			catch (ArgumentException ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				barViewWidth.Value = barViewWidth.Minimum;
			}
			this.tbViewWidth.Text = barViewWidth.Value.ToString();
			this.tbViewWidth.Refresh();

			SetCurPos();
		}

		/// <summary>
		/// 解析メニュー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuMode_Click(object sender, System.EventArgs e)
		{
			// The mode items follow the key state each time the menu is clicked or opened.
			if(this.hasDongle == false)
			{
				this.MenuModeNormal.Enabled = false;
				this.MenuModeSurface.Enabled = false;
			} else {
				this.MenuModeNormal.Enabled = true;
				this.MenuModeSurface.Enabled = true;
			}
		}

		protected void MenuMode_DropDownOpening(object sender, System.EventArgs e)
		{
			// メニュー制御
			if(this.hasDongle == false)
			{
				this.MenuModeNormal.Enabled = false;
				this.MenuModeSurface.Enabled = false;
			} else {
				this.MenuModeNormal.Enabled = true;
				this.MenuModeSurface.Enabled = true;
			}
		}

		/// <summary>
		/// 終了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuQuit_Click(object sender, System.EventArgs e)
		{
			//終了
			System.Environment.Exit(0);		
		}

		/// <summary>
		/// 2D画像をチェック
		/// オフにした場合は残り２項目を強制的にオフとする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuImageSettingsBMode_Click(object sender, System.EventArgs e)
		{
			// MakePrintBMP reads the trace-plot setting only inside the section branch, so it is
			// cleared together with the cursor setting.
			if(! MenuImageSettingsBMode.Checked)
			{
				MenuImageSettingsAMode.Checked = false;
				MenuImageSettingsCursol.Checked = false;
			}
		}

		/// <summary>
		/// メニュー：画像．表示設定を選択
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuImageSettings_Click(object sender, System.EventArgs e)
		{
			// The two dependent items are also disabled while sections are off, so they cannot be
			// checked again until sections are turned back on.
			if(! MenuImageSettingsBMode.Checked)
			{
				MenuImageSettingsAMode.Checked = false;
				MenuImageSettingsAMode.Enabled = false;
				MenuImageSettingsCursol.Checked = false;
				MenuImageSettingsCursol.Enabled = false;
			} else {
				MenuImageSettingsAMode.Enabled = true;
				MenuImageSettingsCursol.Enabled = true;
			}
		}

		// バグ
		// DeveloperモードがDropDownOpeningを参照していない
		protected void MenuImageSettings_MouseEnter(object sender, System.EventArgs e)
		{
			// Hovering runs the same enable and disable logic as a click, so the submenu is
			// correct when it opens on hover.
			MenuImageSettings_Click( sender, e);
		}

		/// <summary>
		/// 現体制に対し、３次元ファイル保存を許可／不許可する
		/// </summary>
		/// <param name="state"></param>
		protected void SetMenuSave3DEnabled( bool state)
		{
			// state is honoured only when both the key and data are present; every other case
			// forces Save off. For example, SetMenuSave3DEnabled(true) without data still disables
			// it.
			if( this.hasDongle == true)
			{
				if(this.data3D.HasData() == true)
				{
					this.MenuSave3D.Enabled = state;
				}
				else
				{
					this.MenuSave3D.Enabled = false;
				}
			} else {
				this.MenuSave3D.Enabled = false;
			}
			this.MenuSave3D.Invalidate();
		}

		protected void SetInitialMenuEnabled()
		{
			// 初期メニュー設定
				this.MenuFileRead2D.Enabled = false;
				// Baseline: all view, image and help items on; 2D import, 3D save and both modes
				// off.
				this.MenuRead3D.Enabled = true;
				this.MenuSave3D.Enabled = false;
				this.MenuQuit.Enabled = true;

				this.MenuModeNormal.Enabled = false;
				this.MenuModeSurface.Enabled = false;

				MenuView2DMig.Enabled = true;
				MenuViewGrid.Enabled = true;
				MenuViewCoreMark.Enabled = true;
				MenuViewReverse.Enabled = true;
				MenuViewRotate.Enabled = true;

				MenuImageClip.Enabled = true;
				MenuImageSave.Enabled = true;
				MenuImagePrint.Enabled = true;
				MenuImageSettings.Enabled = true;

				this.MenuHelpManual.Enabled = true;
				this.MenuHelpManualS.Enabled = true;
				this.MenuHelpInfo.Enabled = true;

				HKey hasp_key = new HKey();
				// With the key, only 2D import is turned on. The modes stay off until data is
				// loaded and SetMenuMode runs.
				if(hasp_key.CheckHaspKey() >= 0 )
				{
					this.MenuFileRead2D.Enabled = true;
					this.MenuModeNormal.Enabled = false;
					this.MenuModeSurface.Enabled = false;
				}
		
				IDisposable obj = hasp_key as IDisposable;
				if (obj != null)
				{
					obj.Dispose();
				}	
		}

		protected void restoreErBar()
		{
			// Puts the bar back to Data3D's permittivity and recolours the label: black when the
			// rounded bar value equals it exactly, red otherwise. For example, Er 6.57 gives bar
			// 66 and a red label of 6.6.
			barEr.Value = Convert.ToInt32(data3D.GetEr() * 10.0);
			double v;

			v = barEr.Value * 0.1;
			this.tbEr.Text = string.Format("{0:0.0}", v );
			if( v == data3D.GetEr() )
			{
				this.tbEr.ForeColor = System.Drawing.Color.Black;
			} else {
				this.tbEr.ForeColor = System.Drawing.Color.Red ;
			}
		}

		/// <summary>
		/// 現体制に対し、モードメニューを許可／不許可する
		/// </summary>
		protected void SetMenuMode()
		{
			int mode;

			// Without data the menu shows mode 0. With data it reflects Data3D's mode, where 1
			// checks Surface and any other value checks Normal.
			if( data3D.HasData() )
			{
				mode = data3D.GetMode();
			}else {
				mode = 0;
			}

			// The items are enabled by key state alone; the checks below are set either way.
			if(this.hasDongle == false)
			{
				this.MenuModeNormal.Enabled = false;
				this.MenuModeSurface.Enabled = false;
			} else {
				this.MenuModeNormal.Enabled = true;
				this.MenuModeSurface.Enabled = true;
			}
			if(mode == 1)
			{
				this.MenuModeNormal.Checked = false;
				this.MenuModeSurface.Checked = true;
			} else {
				this.MenuModeNormal.Checked = true;
				this.MenuModeSurface.Checked = false;
			}
			this.MenuModeSurface.Invalidate();
			this.MenuModeNormal.Invalidate();
		}

		/// <summary>
		///	メニュー設定
		/// </summary>
		protected void SetMenuReverse(int reverse)
		{
			// ラジオボタンを設定する
			if( data3D.HasData() )
			{
				// Codes 0, 1 and 2 are those written by MenuSave3D_Click, and any other code
				// leaves the checks unchanged. Without data the menu resets to none.
				switch(reverse)
				{
					case 0:
						this.MenuViewReverseNone.Checked = true;
						this.MenuViewReverseX.Checked = false;
						this.MenuViewReverseY.Checked = false;
						break;
					case 1:
						this.MenuViewReverseNone.Checked = false;
						this.MenuViewReverseX.Checked = true;
						this.MenuViewReverseY.Checked = false;
						break;
					case 2:
						this.MenuViewReverseNone.Checked = false;
						this.MenuViewReverseX.Checked = false;
						this.MenuViewReverseY.Checked = true;
						break;
				}
			} else {
				this.MenuViewReverseNone.Checked = true;
				this.MenuViewReverseX.Checked = false;
				this.MenuViewReverseY.Checked = false;
			}
			this.MenuViewReverseNone.Invalidate();
			this.MenuViewReverseX.Invalidate();
			this.MenuViewReverseY.Invalidate();
		}

		/// <summary>
		/// メニュー設定
		/// </summary>
		protected void SetMenuRotate(int rotate)
		{
			// ラジオボタンを設定する
			if( data3D.HasData() )
			{
				// Codes 0 to 3 are those written by MenuSave3D_Click, and any other code leaves
				// the checks unchanged. Without data the menu resets to none.
				switch(rotate)
				{
					case 0:
						this.MenuViewRotateNone.Checked = true;
						this.MenuViewRotateRight.Checked = false;
						this.MenuViewRotateLeft.Checked = false;
						this.MenuViewRotate180.Checked = false;
						break;
					case 1:
						this.MenuViewRotateNone.Checked = false;
						this.MenuViewRotateRight.Checked = true;
						this.MenuViewRotateLeft.Checked = false;
						this.MenuViewRotate180.Checked = false;
						break;
					case 2:
						this.MenuViewRotateNone.Checked = false;
						this.MenuViewRotateRight.Checked = false;
						this.MenuViewRotateLeft.Checked = true;
						this.MenuViewRotate180.Checked = false;
						break;
					case 3:
						this.MenuViewRotateNone.Checked = false;
						this.MenuViewRotateRight.Checked = false;
						this.MenuViewRotateLeft.Checked = false;
						this.MenuViewRotate180.Checked = true;
						break;
				}
			} else {
				this.MenuViewRotateNone.Checked = true;
				this.MenuViewRotateRight.Checked = false;
				this.MenuViewRotateLeft.Checked = false;
				this.MenuViewRotate180.Checked = false;
			}
			this.MenuViewRotateNone.Invalidate();
			this.MenuViewRotateRight.Invalidate();
			this.MenuViewRotateLeft.Invalidate();
			this.MenuViewRotate180.Invalidate();
		}

		/// <summary>
		/// 3m材質５０mm厚　反射率テーブル作成
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void MenuDevelopMakeDepthTable_Click(object sender, System.EventArgs e)
		{
			// The developer actions pass straight to Data3D and are reachable only if MenuDevelop
			// is made visible.
			this.data3D.MakeDepthTable();
		}


		protected void MenuDevelopMakeDepthTable95_Click(object sender, System.EventArgs e)
		{
			this.data3D.MakeDepthTable95A();
		}

		protected void readSTCToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.data3D.DevelopReadSTC(1024);
			this.data3D.DevelopReadSTC(512);
			this.data3D.DevelopReadSTC(143);
		}

		protected void readSTC2ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.data3D.DevelopReadSTC2(1024);
			this.data3D.DevelopReadSTC2(512);
			this.data3D.DevelopReadSTC2(143);
		}

		protected void timerDongle_Tick(object sender, System.EventArgs e)
		{
			System.IDisposable obj;
			// Periodic key recheck that changes only hasDongle. Menus pick it up the next time
			// File or Mode is opened or clicked, and the Er controls check it on their next use.
			HKey hasp_key = new HKey();

			if( hasp_key.CheckHaspKey() < 0)
			{
				this.hasDongle = false;
			} else {
				this.hasDongle = true;
			}
			
			obj = hasp_key as IDisposable;
			if (obj != null)
			{
				obj.Dispose();
			}
		}
	}
}
