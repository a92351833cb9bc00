/*
 * Shows a multi-page image file in a form, one frame at a time, with zoom, quarter-turn rotation,
 * black/white inversion, fit-to-height or fit-to-width, and drag panning. OpenImage loads the file
 * once into orgImg and resets the view state. Each toolbar button and function key then changes
 * ratio, rotateState, reverse or viewPage and calls ViewImage. ViewImage selects the frame, builds
 * a scaled bitmap, rotates it, inverts it if needed, and shows it. autoRatio remembers a fit mode
 * so that rotating or resizing reruns the fit, and setImageFg must be true before any drawing or
 * size query gives a result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Timers;
using System.Collections.Generic;
using System.Security.Principal;
using System.Configuration.Install;
using System.Security.Cryptography;

namespace Meldaria
{
	public class TiffViewer : System.Windows.Forms.Form
	{
		private string filename;
		/// <summary>
		/// Caption text passed in; an empty string falls back to the file name.
		/// </summary>
		private string dispname;
		/// <summary>
		/// Set once the file has loaded; until then ViewImage does nothing and the size getters
		/// return -1.
		/// </summary>
		private bool setImageFg;
		/// <summary>
		/// One-based number of the shown frame, kept between 1 and maxPage.
		/// </summary>
		private int viewPage;
		private int maxPage;
		/// <summary>
		/// Loaded file; its active frame is switched in place for each page, and every shown bitmap
		/// is built from it.
		/// </summary>
		private Image orgImg;
		/// <summary>
		/// Scaled and rotated copy of the current frame, replaced on each redraw.
		/// </summary>
		private Image curImg;
		private FrameDimension fd;
		/// <summary>
		/// Zoom in percent; zoom steps keep it between 20 and 200 on multiples of 20, while the fit
		/// modes may set any value.
		/// </summary>
		private int ratio;
		/// <summary>
		/// 0 for manual zoom, 1 for fit to height, 2 for fit to width.
		/// </summary>
		private int autoRatio;
		/// <summary>
		/// Number of quarter turns applied, 0 to 3, each one a Rotate90FlipNone step.
		/// </summary>
		private int rotateState;
		private bool reverse;
		/// <summary>
		/// Horizontal over vertical resolution, e.g. 200 by 100 dpi gives 2, used to stretch the
		/// height so the page keeps its proportions.
		/// </summary>
		private float baseRatio;
		#region Member variables

		#region Other declarations
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelPage;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelImageSize;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelZoom;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
		/// <summary>My Controls</summary>
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonResetSize;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomSize;
		private System.Windows.Forms.ToolStripButton toolStripButtonWideSize;
		private System.Windows.Forms.ToolStripButton toolStripButtonTurnRight;
		private System.Windows.Forms.ToolStripButton toolStripButtonTurnLeft;
		private System.Windows.Forms.ToolStripButton toolStripButtonAdjustHeight;
		private System.Windows.Forms.ToolStripButton toolStripButtonAdjustWidth;
		private System.Windows.Forms.ToolStripButton toolStripButtonReverse;
		private System.Windows.Forms.ToolStripButton toolStripButtonMovePrePage;
		private System.Windows.Forms.ToolStripButton toolStripButtonMovePostPage;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		#endregion
		#endregion

		#region Construction and Destruction
		/// <summary>コンストラクタ</summary>
		public TiffViewer(string filename, string dispname)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			this.filename = filename;
			if(dispname != ""){
				this.dispname = dispname;
			}else{
				this.dispname = this.filename;
			}
			// The form only becomes visible when the file opens; on failure it is disposed at
			// once, so the caller gets back a disposed form.
			if(OpenImage(this.filename)){
				Visible = true;
				Text = "プレビュー";
			}else{
				Dispose();
			}
		}
		#endregion


		#region Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TiffViewer));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonResetSize = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonZoomSize = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonWideSize = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAdjustHeight = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAdjustWidth = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonTurnLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonTurnRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonReverse = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonMovePrePage = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMovePostPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelPage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelImageSize = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelZoom = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonResetSize,
            this.toolStripButtonZoomSize,
            this.toolStripButtonWideSize,
            this.toolStripButtonAdjustHeight,
            this.toolStripButtonAdjustWidth,
            this.toolStripSeparator1,
            this.toolStripButtonTurnLeft,
            this.toolStripButtonTurnRight,
            this.toolStripSeparator2,
            this.toolStripButtonReverse,
            this.toolStripSeparator3,
            this.toolStripButtonMovePrePage,
            this.toolStripButtonMovePostPage,
            this.toolStripSeparator4,
            this.toolStripButtonHelp});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(618, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonResetSize
            // 
            this.toolStripButtonResetSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonResetSize.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonResetSize.Image")));
            this.toolStripButtonResetSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonResetSize.Name = "toolStripButtonResetSize";
            this.toolStripButtonResetSize.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonResetSize.Text = "標準";
            this.toolStripButtonResetSize.Click += new System.EventHandler(this.toolStripButtonResetSize_Click);
            // 
            // toolStripButtonZoomSize
            // 
            this.toolStripButtonZoomSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonZoomSize.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonZoomSize.Image")));
            this.toolStripButtonZoomSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonZoomSize.Name = "toolStripButtonZoomSize";
            this.toolStripButtonZoomSize.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonZoomSize.Text = "拡大";
            this.toolStripButtonZoomSize.Click += new System.EventHandler(this.toolStripButtonZoomSize_Click);
            // 
            // toolStripButtonWideSize
            // 
            this.toolStripButtonWideSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonWideSize.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonWideSize.Image")));
            this.toolStripButtonWideSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonWideSize.Name = "toolStripButtonWideSize";
            this.toolStripButtonWideSize.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonWideSize.Text = "縮小";
            this.toolStripButtonWideSize.Click += new System.EventHandler(this.toolStripButtonWideSize_Click);
            // 
            // toolStripButtonAdjustHeight
            // 
            this.toolStripButtonAdjustHeight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAdjustHeight.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAdjustHeight.Image")));
            this.toolStripButtonAdjustHeight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAdjustHeight.Name = "toolStripButtonAdjustHeight";
            this.toolStripButtonAdjustHeight.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAdjustHeight.Text = "高さに合わせる";
            this.toolStripButtonAdjustHeight.Click += new System.EventHandler(this.toolStripButtonAdjustHeight_Click);
            // 
            // toolStripButtonAdjustWidth
            // 
            this.toolStripButtonAdjustWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAdjustWidth.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAdjustWidth.Image")));
            this.toolStripButtonAdjustWidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAdjustWidth.Name = "toolStripButtonAdjustWidth";
            this.toolStripButtonAdjustWidth.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAdjustWidth.Text = "幅に合わせる";
            this.toolStripButtonAdjustWidth.Click += new System.EventHandler(this.toolStripButtonAdjustWidth_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonTurnLeft
            // 
            this.toolStripButtonTurnLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonTurnLeft.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonTurnLeft.Image")));
            this.toolStripButtonTurnLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonTurnLeft.Name = "toolStripButtonTurnLeft";
            this.toolStripButtonTurnLeft.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonTurnLeft.Text = "左回転";
            this.toolStripButtonTurnLeft.Click += new System.EventHandler(this.toolStripButtonTurnLeft_Click);
            // 
            // toolStripButtonTurnRight
            // 
            this.toolStripButtonTurnRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonTurnRight.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonTurnRight.Image")));
            this.toolStripButtonTurnRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonTurnRight.Name = "toolStripButtonTurnRight";
            this.toolStripButtonTurnRight.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonTurnRight.Text = "右回転";
            this.toolStripButtonTurnRight.Click += new System.EventHandler(this.toolStripButtonTurnRight_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonReverse
            // 
            this.toolStripButtonReverse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonReverse.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonReverse.Image")));
            this.toolStripButtonReverse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonReverse.Name = "toolStripButtonReverse";
            this.toolStripButtonReverse.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonReverse.Text = "反転";
            this.toolStripButtonReverse.Click += new System.EventHandler(this.toolStripButtonReverse_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonMovePrePage
            // 
            this.toolStripButtonMovePrePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonMovePrePage.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonMovePrePage.Image")));
            this.toolStripButtonMovePrePage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMovePrePage.Name = "toolStripButtonMovePrePage";
            this.toolStripButtonMovePrePage.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonMovePrePage.Text = "前ページ";
            this.toolStripButtonMovePrePage.Click += new System.EventHandler(this.toolStripButtonMovePrePage_Click);
            // 
            // toolStripButtonMovePostPage
            // 
            this.toolStripButtonMovePostPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonMovePostPage.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonMovePostPage.Image")));
            this.toolStripButtonMovePostPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMovePostPage.Name = "toolStripButtonMovePostPage";
            this.toolStripButtonMovePostPage.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonMovePostPage.Text = "次ページ";
            this.toolStripButtonMovePostPage.Click += new System.EventHandler(this.toolStripButtonMovePostPage_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHelp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHelp.Image")));
            this.toolStripButtonHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonHelp.Text = "ヘルプ";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(0, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(618, 343);
            this.panel1.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelPage});
            this.statusStrip1.Location = new System.Drawing.Point(0, 374);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(618, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelPage
            // 
            this.toolStripStatusLabelPage.Name = "toolStripStatusLabelPage";
            this.toolStripStatusLabelPage.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabelImageSize
            // 
            this.toolStripStatusLabelImageSize.Name = "toolStripStatusLabelImageSize";
            this.toolStripStatusLabelImageSize.Size = new System.Drawing.Size(23, 23);
            // 
            // toolStripStatusLabelZoom
            // 
            this.toolStripStatusLabelZoom.Name = "toolStripStatusLabelZoom";
            this.toolStripStatusLabelZoom.Size = new System.Drawing.Size(23, 23);
            // 
            // TiffViewer
            // 
            this.ClientSize = new System.Drawing.Size(618, 396);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "TiffViewer";
            this.ShowIcon = false;
            this.SizeChanged += new System.EventHandler(this.TiffViewer_SizeChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TiffViewer_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TiffViewer_KeyDown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
		
		/// <summary>
		/// Frame count, or -1 before an image has loaded.
		/// </summary>
		public int getPages()
		{
			int retVal = -1;
			if(setImageFg){
				return maxPage;
			}
			return retVal;
		}
		/// <summary>
		/// Height of the displayed page at 100% after rotation: for 0 or 2 quarter turns the
		/// resolution-corrected height, for 1 or 3 the original width, which the turn stands
		/// upright; -1 with no image.
		/// </summary>
		public int getHeight()
		{
			int retVal = -1;
			if(setImageFg){
				switch(rotateState){
					case 0:
					case 2:
						retVal = (int)(orgImg.Size.Height * baseRatio);
						break;
					case 1:
					case 3:
						retVal = orgImg.Size.Width;
						break;
					default:
						break;
				}
			}
			return retVal;
		}
		/// <summary>
		/// Width counterpart of getHeight; on odd turns it returns the resolution-corrected height.
		/// </summary>
		public int getWidth()
		{
			int retVal = -1;
			if(setImageFg){
				switch(rotateState){
					case 0:
					case 2:
						retVal = orgImg.Size.Width;
						break;
					case 1:
					case 3:
						retVal = (int)(orgImg.Size.Height * baseRatio);
						break;
					default:
						break;
				}
			}
			return retVal;
		}
		
		/// <summary>
		/// Page, zoom, fit mode, rotation and inversion are reset before loading, so a failed load
		/// still leaves defaults; any exception while loading or counting frames returns false.
		/// </summary>
		private bool OpenImage(string filename)
		{
			viewPage = 1;
			ratio = 100;
			autoRatio = 0;
			rotateState = 0;
			reverse = false;
			if(filename == null){
				return false;
			}else{
				try{
					orgImg = Image.FromFile(filename);
					baseRatio = orgImg.HorizontalResolution / orgImg.VerticalResolution;
					// Only the first frame dimension is used for paging.
					fd = new FrameDimension(orgImg.FrameDimensionsList[0]);
					// Set before ViewImage, which returns at once while this is false.
					setImageFg = true;
					maxPage = orgImg.GetFrameCount(fd);
					pictureBox1.Size = new Size(orgImg.Width, orgImg.Height);
					ViewImage(0,0,0);
					return true;
				}catch(Exception){
					return false;
				}
			}
		}
		/// <summary>
		/// page, zoom and rotate are steps of -1, 0 or 1 applied to the current state; it returns
		/// false and leaves the display unchanged when the target page is out of range or the
		/// scaled size is zero.
		/// </summary>
		private bool ViewImage(int page, int zoom, int rotate)
		{
			if(!setImageFg){
				return false;
			}
			// An out-of-range page rejects the whole call, so zoom and rotate steps passed with it
			// are dropped too.
			int newPage = viewPage + page;
			if(newPage > 0 && maxPage > 0 && newPage <= maxPage){
				viewPage = newPage;
				orgImg.SelectActiveFrame(fd, viewPage - 1);
				if(zoom != 0){
					ratio += zoom * 20;
					if(ratio > 200){
						ratio = 200;
					}else if(ratio < 20){
						ratio = 20;
					}
					// Snaps to a multiple of 20 in the step's direction: from 130, zoom in gives
					// 150 then 140, while zoom out gives 110 then (110+19)/20*20 = 120.
					if(zoom == 1){
						ratio = ratio / 20 * 20;
					}else{
						ratio = (ratio + 19) / 20 * 20;
					}
				}
				int width = orgImg.Width * ratio / 100;
				// Integer division runs before the float multiply: 1000 px at 50% with baseRatio 2
				// gives 500 * 2 = 1000.
				int height = (int)(orgImg.Height * ratio / 100 * baseRatio);
				// A very small fit ratio can round a side down to zero; the old image then stays
				// on screen.
				if(width == 0 || height == 0){
					return false;
				}
				// The bitmap is scaled first and rotated afterwards, so width and height swap
				// after scaling, not before. The bitmaps of the previous redraw are released once
				// the new one is shown.
				Image prevImg = curImg;
				Image prevShownImg = pictureBox1.Image;
				curImg = new Bitmap(orgImg, width, height);
				if(rotate == 1){
					rotateState++;
					if(rotateState > 3){
						rotateState = 0;
					}
				}else if(rotate == -1){
					rotateState--;
					if(rotateState < 0){
						rotateState = 3;
					}
				}
				switch(rotateState){
					case 1:
						curImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
						break;
					case 2:
						curImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
						break;
					case 3:
						curImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
						break;
					default:
						break;
				}
				// The remap table swaps only pure white and pure black, so other colours pass
				// through unchanged; the result is drawn into a clone, which leaves curImg as its
				// own bitmap for the next disposal.
				if(reverse){
					ColorMap[] colorMap = new ColorMap[2];
					colorMap[0] = new ColorMap();
					colorMap[1] = new ColorMap();
					colorMap[0].OldColor = Color.White;
					colorMap[0].NewColor = Color.Black;
					colorMap[1].OldColor = Color.Black;
					colorMap[1].NewColor = Color.White;
					ImageAttributes attr = new ImageAttributes();
					attr.SetRemapTable(colorMap);
					Image revImg = (Image)curImg.Clone();
					using(Graphics g = Graphics.FromImage(revImg)){
						g.DrawImage(curImg, new Rectangle(0, 0, curImg.Width, curImg.Height), 0, 0, curImg.Width, curImg.Height, GraphicsUnit.Pixel, attr);
					}
					attr.Dispose();
					pictureBox1.Image = revImg;
				}else{
					pictureBox1.Image = curImg;
				}
				// When inverted, the shown image differs from curImg and is freed separately;
				// otherwise they are one bitmap and freed once.
				if(prevShownImg != null && prevShownImg != prevImg){
					prevShownImg.Dispose();
				}
				if(prevImg != null){
					prevImg.Dispose();
				}
				toolStripStatusLabelPage.Text = string.Format("{0}/{1} ページ   {2}% 表示", viewPage, maxPage, ratio);
				changeButtonStatus();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Greys out buttons at their limits: zoom in at 200% or more, zoom out at 20% or less, the
		/// button of the active fit mode, and previous or next page on the first or last page.
		/// </summary>
		private void changeButtonStatus()
		{
			if(ratio >= 200){
				toolStripButtonZoomSize.Enabled = false;
				toolStripButtonWideSize.Enabled = true;
			}else if(ratio <= 20){
				toolStripButtonZoomSize.Enabled = true;
				toolStripButtonWideSize.Enabled = false;
			}else{
				toolStripButtonZoomSize.Enabled = true;
				toolStripButtonWideSize.Enabled = true;
			}
			if(autoRatio == 1){
				toolStripButtonAdjustHeight.Enabled = false;
				toolStripButtonAdjustWidth.Enabled = true;
			}else if(autoRatio == 2){
				toolStripButtonAdjustHeight.Enabled = true;
				toolStripButtonAdjustWidth.Enabled = false;
			}else{
				toolStripButtonAdjustHeight.Enabled = true;
				toolStripButtonAdjustWidth.Enabled = true;
			}
			toolStripButtonMovePrePage.Enabled = true;
			toolStripButtonMovePostPage.Enabled = true;
			if(viewPage == 1){
				toolStripButtonMovePrePage.Enabled = false;
			}
			if(viewPage >= maxPage){
				toolStripButtonMovePostPage.Enabled = false;
			}
		}
		/// <summary>
		/// Returns to 100% and leaves any fit mode.
		/// </summary>
		private void toolStripButtonResetSize_Click(object sender, System.EventArgs e)
		{
			ratio = 100;
			autoRatio = 0;
			ViewImage(0,0,0);
		}
		/// <summary>
		/// A manual zoom step ends fit mode, so later resizes no longer refit.
		/// </summary>
		private void toolStripButtonZoomSize_Click(object sender, EventArgs e)
		{
			autoRatio = 0;
			ViewImage(0, 1, 0);
		}
		private void toolStripButtonWideSize_Click(object sender, EventArgs e)
		{
			autoRatio = 0;
			ViewImage(0, -1, 0);
		}
		private void toolStripButtonTurnRight_Click(object sender, EventArgs e)
		{
			ViewImage(0, 0, 1);
			// The refit runs after the rotation, because getHeight and getWidth read the new
			// rotateState.
			if(autoRatio == 1){
				autoAdjustHeight();
			}else if(autoRatio == 2){
				autoAdjustWidth();
			}
		}
		private void toolStripButtonTurnLeft_Click(object sender, EventArgs e)
		{
			ViewImage(0, 0, -1);
			if(autoRatio == 1){
				autoAdjustHeight();
			}else if(autoRatio == 2){
				autoAdjustWidth();
			}
		}
		/// <summary>
		/// Sets ratio so the rotated page height fills the panel height, e.g. a 343 px panel and a
		/// 1000 px page give 34%, then redraws and moves the image to the top-left corner. The 20
		/// to 200 clamp does not apply, since ViewImage clamps only on zoom steps.
		/// </summary>
		private void autoAdjustHeight()
		{
			int height = getHeight();
			if(height > 0){
				autoRatio = 1;
				ratio = panel1.Height * 100 / height;
				ViewImage(0, 0, 0);
				Point set_p = pictureBox1.Location;
				set_p.X = 0;
				set_p.Y = 0;
				pictureBox1.Location = set_p;
			}
		}
		private void toolStripButtonAdjustHeight_Click(object sender, EventArgs e)
		{
			autoAdjustHeight();
		}
		/// <summary>
		/// Same calculation as autoAdjustHeight, using the panel's client width and getWidth.
		/// </summary>
		private void autoAdjustWidth()
		{
			int width = getWidth();
			if(width > 0){
				autoRatio = 2;
				ratio = panel1.ClientSize.Width * 100 / width;
				ViewImage(0, 0, 0);
				Point set_p = pictureBox1.Location;
				set_p.X = 0;
				set_p.Y = 0;
				pictureBox1.Location = set_p;
			}
		}
		private void toolStripButtonAdjustWidth_Click(object sender, EventArgs e)
		{
			autoAdjustWidth();
		}
		private void toolStripButtonReverse_Click(object sender, EventArgs e)
		{
			if(reverse){
				reverse = false;
			}else{
				reverse = true;
			}
			ViewImage(0,0,0);
		}
		private void toolStripButtonMovePrePage_Click(object sender, EventArgs e)
		{
			ViewImage(-1,0,0);
		}
		private void toolStripButtonMovePostPage_Click(object sender, EventArgs e)
		{
			ViewImage(1,0,0);
		}
		/// <summary>
		/// Drag state: the press point, the grab point within the picture box, and the box position
		/// being moved.
		/// </summary>
		private bool moveMode;
		private int mouseStartX;
		private int mouseStartY;
		private int mouseCurX;
		private int mouseCurY;
		private int pictureX;
		private int pictureY;
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			moveMode = true;
			mouseStartX = e.X;
			mouseStartY = e.Y;
			mouseCurX = mouseStartX;
			mouseCurY = mouseStartY;
			pictureX = pictureBox1.Location.X;
			pictureY = pictureBox1.Location.Y;
			Cursor = Cursors.Hand;
		}
		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(moveMode){
				int moveX = e.X - mouseCurX;
				int moveY = e.Y - mouseCurY;
				pictureX += moveX;
				// This evaluates back to the old mouseCurX, so the grab point stays fixed; because
				// e.X is relative to the picture box, which moves with the drag, each event's
				// offset from that point is the new movement.
				mouseCurX = e.X - moveX;
				pictureY += moveY;
				mouseCurY = e.Y - moveY;
				// A move is applied only while more than 10 px of the image remain right of and
				// below the panel's top-left corner, so it cannot be dragged fully out of view to
				// that side.
				if((pictureX + pictureBox1.Width > 10)  && (pictureY + pictureBox1.Height > 10)){
					Point set_p = pictureBox1.Location;
					set_p.X = pictureX;
					set_p.Y = pictureY;
					pictureBox1.Location = set_p;
					pictureBox1.Update();
				}
			}
		}
		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			moveMode = false;
			Cursor = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// Resizing refits only in a fit mode; manual zoom keeps its ratio.
		/// </summary>
		private void TiffViewer_SizeChanged(object sender, EventArgs e)
		{
			if(autoRatio == 1){
				autoAdjustHeight();
			}else if(autoRatio == 2){
				autoAdjustWidth();
			}
		}
		/// <summary>
		/// Function keys mirror the toolbar buttons, with Shift+F6 matched as a combined key value
		/// for rotating left.
		/// </summary>
		private void TiffViewer_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyData){
				case Keys.F1:
					ShowHelp();
					break;
				case Keys.F3:
					ratio = 100;
					autoRatio = 0;
					ViewImage(0,0,0);
					break;
				case Keys.F4:
					autoRatio = 0;
					ViewImage(0, -1, 0);
					break;
				case Keys.F5:
					autoRatio = 0;
					ViewImage(0, 1, 0);
					break;
				case Keys.F6:
					ViewImage(0, 0, 1);
					if(autoRatio == 1){
						autoAdjustHeight();
					}else if(autoRatio == 2){
						autoAdjustWidth();
					}
					break;
				case Keys.F6 | Keys.Shift:
					ViewImage(0, 0, -1);
					if(autoRatio == 1){
						autoAdjustHeight();
					}else if(autoRatio == 2){
						autoAdjustWidth();
					}
					break;
				case Keys.F7:
					if(reverse){
						reverse = false;
					}else{
						reverse = true;
					}
					ViewImage(0,0,0);
					break;
				case Keys.F8:
					autoAdjustHeight();
					break;
				case Keys.F9:
					autoAdjustWidth();
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// curImg is the latest scaled page; older bitmaps were disposed when they were replaced.
		/// </summary>
		private void TiffViewer_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// When inverted, the shown image is a separate clone and needs its own disposal.
			if(pictureBox1.Image != curImg){
				pictureBox1.Image.Dispose();
			}
			curImg.Dispose();
			orgImg.Dispose();
		}
		/// <summary>
		/// Lists the key bindings handled in TiffViewer_KeyDown, so the two must be changed
		/// together.
		/// </summary>
		private void ShowHelp()
		{
			MessageForm.ShowDialog(this,
			                       "F1: ヘルプ\n" +
			                       "F3: 標準\n" +
			                       "F4: 縮小\n" +
			                       "F5: 拡大\n" +
			                       "F6: 右回転\n" +
			                       "Shift+F6: 左回転\n" +
			                       "F7: 反転\n" +
			                       "F8: 高さに合わせる\n" +
			                       "F9: 幅に合わせる",
			                       "ヘルプ", MessageBoxButtons.OK, MessageBoxIcon.None);
		}
		private void toolStripButtonHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
	}
}
