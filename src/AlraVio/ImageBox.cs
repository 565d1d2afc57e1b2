/*
 * Shows an image as a movable box on the drawing panel, keeping an unchanged copy of the loaded
 * image and redrawing a resized copy whenever the client area changes. Assigning image sizes the
 * box to the picture plus margins; the width and height setters keep clientWidth, clientHeight and
 * the inner PictureBox in step. SetNewSize renders the original into a bitmap of the client size
 * and then recomputes the original-size and maintain-ratio flags, which it mirrors to the box
 * toolbar and, through Global, to the ribbon. Focus on the inner picture makes this box Global's
 * image selection; losing focus clears all selections.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVio
{
    public class ImageBox: Box
    {
        public PictureBox picture = null;
        public Bitmap originalBitmap = null;
        public ImagePopupMenu popupMenu = null;
        public int clientWidth = 0;
        public int clientHeight = 0;

        public ImageToolBar ToolBar
        {
            get { return toolBar as ImageToolBar; }
            set { toolBar = value; }
        }

        /// <summary>
        /// Dimensions of the loaded image as doubles, so the ratio is computed in floating point; a
        /// 400×300 image gives 1.333….
        /// </summary>
        private double originalWidth = 0.0;
        private double originalHeight = 0.0;
        private double originalRatio = 0.0;

        private bool _originalSize = true;

        private bool _maintainRatio = true;

        /// <summary>
        /// Guards SetNewSize against re-entry, because that method sets IsOriginalSize and
        /// IsMaintainRatio, whose setters call SetNewSize again.
        /// </summary>
        private bool resizeBussy = false;

        /// <summary>
        /// The last bitmap rendered by SetNewSize, kept so it can be disposed when the next one
        /// replaces it.
        /// </summary>
        private Bitmap resizedBitmap = null;

        public ImageBox(Image image) : this(image, Global.mainPanel) { }

        /// <summary>
        /// The PictureBox is created before the image is assigned because the image, width and
        /// height setters write to it; the box stays hidden until the image setter shows it, so
        /// with a null image it remains hidden.
        /// </summary>
        public ImageBox(Image image, Panel parent)
            : base(parent)
        {
            picture = new PictureBox();
            Controls.Add(picture);

            Hide();
            boxType = BoxType.Image;
            IsToolBoxVisible = Global.ToolbarsVisible;
            if (image != null)
            {
                this.image = image;
            }
            picture.MouseClick += new MouseEventHandler(picture_MouseClick);
            picture.GotFocus += new EventHandler(picture_GotFocus);
            picture.LostFocus += new EventHandler(picture_LostFocus);
            MouseUp += ImageBox_MouseUp;
            picture.MouseDown += ImageBox_MouseDown;
            picture.MouseEnter += picture_MouseEnter;

            popupMenu = new ImagePopupMenu(this);

            // The toolbar is created after the image is set; the image setter does not call
            // SetNewSize, so it never needs the toolbar.
            toolBar = new ImageToolBar(this);
            Controls.Add(toolBar);
            if (Global.ToolbarsVisible)
            {
                toolBar.Show();
            }
            else
            {
                toolBar.Hide();
            }
        }

        void picture_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        public Image image
        {
            get
            {
                return picture.Image;
            }
            set
            {
                // Copies the source into a new Bitmap, which SetNewSize always scales from, so
                // repeated resizing does not degrade the picture.
                originalBitmap = new Bitmap(value);
                picture.Left = Global.marginLeft + 2;
                picture.Top = TopMargin + 2;

                originalWidth = value.Width;
                originalHeight = value.Height;
                originalRatio = originalWidth / originalHeight;
                // The box becomes the image size plus the frame margins, so the client area equals
                // the image exactly.
                width = (int)originalWidth + XMargins;
                height = (int)originalHeight + YMargins;
                _originalSize = true;
                Global.window.SetRibbonCheckboxImageOriginalSize(true);

                picture.Image = value;
                this.Show();
            }
        }

        public override int left
        {
            get
            {
                return this.Left;
            }
            set
            {
                this.Left = value;
            }
        }

        public override int top
        {
            get
            {
                return this.Top;
            }
            set
            {
                this.Top = value;
            }
        }

        public override int width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
                // The client width is the box width minus the horizontal margins, and the inner
                // picture is kept at that width.
                clientWidth = this.Width - XMargins;
                picture.Width = clientWidth;
            }
        }

        public override int height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
                clientHeight = this.Height - YMargins;
                picture.Height = clientHeight;
            }
        }

        public bool IsOriginalSize
        {
            get { return _originalSize; }
            // Setting true restores the original pixel size, re-renders and switches maintain
            // ratio on; in every case the value is copied to Global, which updates the ribbon.
            set
            {
                _originalSize = value;
                if (value)
                {
                    width = (int)originalWidth + XMargins;
                    height = (int)originalHeight + YMargins;
                    SetNewSize();
                    IsMaintainRatio = true;
                }
                Global.imageOriginalSize = value;
            }
        }

        public bool IsMaintainRatio
        {
            get { return _maintainRatio; }
            // Setting true shrinks one side at once so the client area matches the original ratio.
            set
            {
                _maintainRatio = value;
                Global.imageMaintainRatio = value;
                if (value)
                {
                    SetMaintainRatioSize();
                }
            }
        }

        /// <summary>
        /// These read the displayed image, which after any SetNewSize is the resized bitmap, so
        /// they give the client size rather than the original size.
        /// </summary>
        public int imageWidth { get { return picture.Image.Width; } }
        public int imageHeight { get { return picture.Image.Height; } }

        /// <summary>
        /// Deselects the box if it is the global image selection, hands it to the window's
        /// SoftFreeBox and then disposes it.
        /// </summary>
        public void Free()
        {
            if (Global.actualImageBox == this)
            {
                Global.actualImageBox = null;
            }
            Global.window.SoftFreeBox(this, 1.2);
            Dispose();
        }

        public void SetMaintainRatioSize()
        {
            // Keeps the limiting side and shrinks the other: with an original of 400×300, a
            // 600×300 client gives r = 2 > 1.333, so the width becomes 300 × 1.333 = 400 plus
            // margins; a 200×300 client gives the height 200 / 1.333 = 150 plus margins.
            double r = clientWidth / (double)clientHeight;
            if (r > originalRatio)
            {
                width = (int)(clientHeight * originalRatio + XMargins);
            }
            else
            {
                height = (int)(clientWidth / originalRatio + YMargins);
            }
            SetNewSize();
        }

        void picture_LostFocus(object sender, EventArgs e)
        {
            HasFocus = false;
            IsBorderLine = false;
            // Going through Global's setter clears every selection, not only this image box.
            Global.actualImageBox = null;
            Refresh();
        }

        void picture_GotFocus(object sender, EventArgs e)
        {
            HasFocus = true;
            IsBorderLine = true;
            // Selecting through Global deselects other boxes first; the next two lines then show
            // this box's flags on the ribbon.
            Global.actualImageBox = this;
            Global.imageMaintainRatio = IsMaintainRatio;
            Global.imageOriginalSize = IsOriginalSize;
            Refresh();
        }

        #region CheckData popup menu

        void picture_MouseClick(object sender, MouseEventArgs e)
        {
            if (picture.CanFocus)
            {
                picture.Focus();
            }
            // Asks WPF to re-evaluate command availability, since the selected box has just
            // changed.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
        #endregion

        private void ImageBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A left-button release on the box frame re-renders at the current client size and
                // then sets maintain ratio to the original-size state.
                SetNewSize();
                IsMaintainRatio = IsOriginalSize;
            }
        }


        private void ImageBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                popupMenu.Show(this, e.Location);
            }
        }

        public void SetNewSize()
        {
            if (resizeBussy) return;
            resizeBussy = true;
            // Renders into a new 24-bit bitmap of the client size with the DPI of the current
            // image, on a white background, using bicubic interpolation from the unchanged
            // original.
            Bitmap recize = new Bitmap(clientWidth, clientHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            recize.SetResolution(picture.Image.HorizontalResolution, picture.Image.VerticalResolution);
            Graphics gr = Graphics.FromImage(recize);

            //Code fügt ein Clear hinzu
            gr.Clear(Color.White);
            gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gr.DrawImage(originalBitmap, new Rectangle(0, 0, clientWidth, clientHeight),
                         new Rectangle(0, 0, (int)originalWidth, (int)originalHeight), GraphicsUnit.Pixel);
            gr.Dispose();
            // The new bitmap is shown before the previous resized one is disposed, so the picture
            // never holds a disposed image.
            picture.Image = recize;
            if (resizedBitmap != null)
            {
                resizedBitmap.Dispose();
            }
            resizedBitmap = recize;
            // Counts as original size only when the picture matches the loaded image exactly;
            // while this method runs, the nested SetNewSize calls these setters make return at
            // once because of resizeBussy.
            IsOriginalSize = picture.Width == originalWidth && picture.Height == originalHeight;

            if (toolBar != null)
            {
                ToolBar.buttonSize.IsChecked = IsOriginalSize;
                if (IsOriginalSize)
                {
                    ToolBar.buttonSize.BorderThickness = new System.Windows.Thickness(1.0);
                }
                else
                {
                    ToolBar.buttonSize.BorderThickness = new System.Windows.Thickness(0.0);
                }

                // Compares the height the current width calls for with the actual height: an
                // original of 400×300 at width 200 calls for 150, so a height of 151 still counts
                // as keeping the ratio and 152 does not.
                double heightDeviation = (double)originalBitmap.Height / (double)originalBitmap.Width * picture.Width - (double)picture.Height;
                IsMaintainRatio = Math.Abs(heightDeviation) <= 1.0;
                ToolBar.buttonRatio.IsChecked = IsMaintainRatio;
                if (IsMaintainRatio)
                {
                    // Checked toolbar buttons get a one-pixel border and unchecked ones none.
                    ToolBar.buttonRatio.BorderThickness = new System.Windows.Thickness(1.0);
                }
                else
                {
                    ToolBar.buttonRatio.BorderThickness = new System.Windows.Thickness(0.0);
                }
                ToolBar.Resize();
            }
            resizeBussy = false;
            Refresh();
        }

    }
}
