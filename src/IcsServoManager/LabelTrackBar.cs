/*
 * Lets the user edit one unsigned value through a caption, a numeric up-down box and a track bar,
 * and keeps the two editors in step. A change in either child goes through Position, which clamps
 * the value to Minimum..Maximum and writes it back into both children. While each child's handler
 * writes to the other child, it unhooks that child's handler, so one change does not bounce back
 * and forth; then it raises PositionChange. OnPaint draws a dotted border with rounded corners
 * around the control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IcsServoManager
{
    public class LabelTrackBar : UserControl
    {
        #region Member Variables

        #region Private
        /// <summary>
        /// Backing value for Position. The setter clamps it into range, but a later change to
        /// Minimum or Maximum does not clamp it again.
        /// </summary>
        private uint _value;
        /// <summary>
        /// The Minimum and Maximum setters clamp each bound against the other, so minimum never
        /// exceeds maximum.
        /// </summary>
        private uint minimum;
        private uint maximum;
        /// <summary>
        /// Kept exactly as given, even if it is out of range; only Position is clamped when
        /// DefaultValue is set.
        /// </summary>
        private uint defaultValue;
        #endregion ( Private )

        #endregion ( Member Variables )

        #region Constructor
        public LabelTrackBar()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so it replaces the font that the designer code sets.
            Font = SystemInformation.MenuFont;

            // Matches the 255 maximum that the designer code gives both child controls; minimum
            // stays 0.
            maximum = 255;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }
        #endregion ( Constructor )

        #region Event Handler

        #region Overridden
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            double lineThickness = 1;
            Rectangle rect = ClientRectangle;
            // ClientRectangle starts at the origin and Floor(0.5) is 0, so X and Y stay 0.
            // Shrinking Width and Height by 1 keeps the right and bottom strokes inside the client
            // area.
            rect.X += rect.X + Convert.ToInt32(Math.Floor(lineThickness / 2));
            rect.Y += rect.Y + Convert.ToInt32(Math.Floor(lineThickness / 2));
            rect.Width -= Convert.ToInt32(lineThickness);
            rect.Height -= Convert.ToInt32(lineThickness);

            // Each arc sits in an 8-by-8 box, so every corner has a 4-pixel radius. The path joins
            // consecutive arcs with straight edges, and CloseFigure draws the top edge back to the
            // first arc.
            int cornerRadius = 8;
            int curveSize = 8;

            using (GraphicsPath gPath = new GraphicsPath())
            {
                gPath.StartFigure();
                gPath.AddArc(rect.Right - cornerRadius, rect.Top, cornerRadius, curveSize, 270, 90);
                gPath.AddArc(rect.Right - cornerRadius, rect.Bottom - curveSize, cornerRadius, curveSize, 0, 90);
                gPath.AddArc(rect.Left, rect.Bottom - curveSize, cornerRadius, curveSize, 90, 90);
                gPath.AddArc(rect.Left, rect.Top, cornerRadius, curveSize, 180, 90);
                gPath.CloseFigure();
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (Pen pen = new Pen(Color.DarkGray, Convert.ToSingle(lineThickness)))
                {
                    pen.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawPath(pen, gPath);
                }
            }
        }
        #endregion ( Overridden )

        private void trackBar_Scroll(object sender, EventArgs e)
        {
            try
            {
                // The handler is detached before Position is set, because the setter also moves
                // numericUpDown; numericUpDown_ValueChanged would otherwise raise PositionChange a
                // second time.
                numericUpDown.ValueChanged -= new EventHandler(numericUpDown_ValueChanged);
                Position = (uint)this.trackBar.Value;
                numericUpDown.Value = Position;
                numericUpDown.Invalidate();
                numericUpDown.ValueChanged += new EventHandler(numericUpDown_ValueChanged);
            }
            catch { }

            // Raised even if a step inside the try throws, because the empty catch swallows the
            // exception.
            OnPositionChange(EventArgs.Empty);
        }

        private void numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Position runs first, so the value is clamped and already written into trackBar.
                // The Scroll handler is unhooked only around the second write.
                Position = (uint)numericUpDown.Value;
                trackBar.Scroll -= new EventHandler(trackBar_Scroll);
                trackBar.Value = (int)Position;
                trackBar.Invalidate();
                trackBar.Scroll += new EventHandler(trackBar_Scroll);
            }
            catch { }
            OnPositionChange(EventArgs.Empty);
        }
        #endregion ( Event Handler )

        #region Property
        #region Public
        /// <summary>
        /// Example: with a range of 0..255, 300 becomes 255. Writing numericUpDown.Value raises its
        /// ValueChanged when the value differs, so an outside assignment still reaches
        /// numericUpDown_ValueChanged and raises PositionChange.
        /// </summary>
        public uint Position
        {
            get { return _value; }
            set
            {
                if (value < minimum)
                {
                    _value = minimum;
                }
                else if (value > maximum)
                {
                    _value = maximum;
                }
                else
                {
                    _value = value;
                }
                trackBar.Value = (int)_value;
                numericUpDown.Value = _value;
            }
        }
        /// <summary>
        /// A value above Maximum is lowered to it; both children then get the same bound as this
        /// control.
        /// </summary>
        public uint Minimum
        {
            get { return minimum; }
            set
            {
                if (value > maximum)
                {
                    value = maximum;
                }
                minimum = value;
                numericUpDown.Minimum = minimum;
                trackBar.Minimum = (int)minimum;
            }
        }

        /// <summary>
        /// Works like Minimum: a value below Minimum is raised to it before both children are
        /// updated.
        /// </summary>
        public uint Maximum
        {
            get { return maximum; }
            set
            {
                if (value < minimum)
                {
                    value = minimum;
                }
                maximum = value;
                numericUpDown.Maximum = maximum;
                trackBar.Maximum = (int)maximum;
            }
        }

        /// <summary>
        /// Example: with a range of 0..255, DefaultValue = 300 stores 300 but moves Position to
        /// 255.
        /// </summary>
        public uint DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = value;
                Position = defaultValue;
            }
        }

        public string LabelText
        {
            get { return label.Text; }
            set
            {
                label.Text = value;
                label.Invalidate();
            }
        }
        #endregion ( public )
        #endregion ( Property )

        #region Event Definition
        public event EventHandler PositionChange;
        protected virtual void OnPositionChange(EventArgs e)
        {
            if (PositionChange != null)
            {
                PositionChange(this, e);
            }
        }
        #endregion ( Event Definition ) 

        #region VisualStudioDesigner GeneratedCode

        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.label = new System.Windows.Forms.Label();
            this.numericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).BeginInit();
            this.SuspendLayout();

            // trackBar
            this.trackBar.AutoSize = false;
            this.trackBar.Location = new System.Drawing.Point(197, 4);
            this.trackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.trackBar.Maximum = 255;
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(200, 30);
            this.trackBar.TabIndex = 0;
            this.trackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar.Scroll += new System.EventHandler(this.trackBar_Scroll);

            // label
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point(6, 10);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(35, 18);
            this.label.TabIndex = 1;
            this.label.Text = "label";

            // numericUpDown
            this.numericUpDown.Location = new System.Drawing.Point(133, 5);
            this.numericUpDown.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.numericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDown.Name = "numericUpDown";
            this.numericUpDown.Size = new System.Drawing.Size(58, 25);
            this.numericUpDown.TabIndex = 2;
            this.numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDown.ValueChanged += new System.EventHandler(this.numericUpDown_ValueChanged);


            // LabelTrackBar
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label);
            this.Controls.Add(this.numericUpDown);
            this.Controls.Add(this.trackBar);
            this.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "LabelTrackBar";
            this.Size = new System.Drawing.Size(400, 38);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region control
        private System.Windows.Forms.TrackBar trackBar;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.NumericUpDown numericUpDown;
        #endregion control

        #endregion VisualStudioDesigner GeneratedCode


    }
}
