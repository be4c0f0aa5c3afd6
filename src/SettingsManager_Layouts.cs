/*
 * Builds the Windows Forms controls for a device settings screen. It has small preset controls and
 * whole parameter rows that put a warning icon, a title and value controls into one docked panel.
 * Value rows are filled through UpdateValue and report user input through a SetCommand delegate
 * given at construction. Several rows mute that delegate while UpdateValue writes, so a refresh
 * from the device is not sent back. Most rows add their title label first, so it fills whatever
 * the right-docked parts leave. CustomToggle draws and animates its own switch; the list,
 * navigator and Advanced classes arrange rows and tables.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace DeviceMan
{
    /// <summary>
    /// Serves only as an enclosing scope for the nested control and data types below; it holds no
    /// state, and its constructor does nothing.
    /// </summary>
    public class SettingsManager_Layouts
    {
        public SettingsManager_Layouts()
        {
        }

        /// <summary>
        /// Small 16×16 warning icon placed at the left edge of a parameter row; the rows make it
        /// visible from UpdateValue when warnings are on and the setting is flagged as not valid.
        /// </summary>
        public class ParameterWarningImage : PictureBox
        {
            private ToolTip toolTip;
            /// <summary>
            /// Starts hidden and skipped by the Tab key; the ISupportInitialize bracket groups the
            /// property assignments into one initialization of the PictureBox.
            /// </summary>
            public ParameterWarningImage(int ATabIndex)
            {
                ((ISupportInitialize)this).BeginInit();
                this.Visible = false;
                this.TabStop = false;
                this.TabIndex = ATabIndex;
                this.Size = new System.Drawing.Size(16, 16);
                this.Dock = DockStyle.Left;
                this.Image = DeviceMan.Properties.Resources.warning_16;
                this.SizeMode = PictureBoxSizeMode.CenterImage;

                // The tooltip belongs to this image alone and is released in Dispose below.
                // ShowAlways lets it appear even when the form is not the active window; it waits
                // one second, stays five seconds, and takes half a second between neighbouring
                // tips.
                toolTip = new System.Windows.Forms.ToolTip();
                toolTip.AutoPopDelay = 5000;
                toolTip.InitialDelay = 1000;
                toolTip.ReshowDelay = 500;
                toolTip.ShowAlways = true;
                toolTip.SetToolTip(this, "Value does not represent actual device setting");

                ((ISupportInitialize)this).EndInit();
            }

            /// <summary>
            /// Releases the owned ToolTip only on an explicit dispose (disposing true), then lets
            /// PictureBox release its own resources.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && toolTip != null) { toolTip.Dispose(); }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Title text of a row. Fill docking makes it take the space that the other docked parts
        /// leave, which is why every row adds it to its Controls before those parts.
        /// </summary>
        public class ParameterTitleLabel : Label
        {
            public ParameterTitleLabel(string AText, int ATabIndex)
            {
                this.Text = AText;
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Fill;
                this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
        }

        /// <summary>
        /// Right-docked, right-aligned value text; StatusParameter writes the reported value into
        /// it.
        /// </summary>
        public class ParameterStatusLabel : Label
        {
            public ParameterStatusLabel(string AText, int ATabIndex)
            {
                this.Text = AText;
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Right;
                this.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            }
        }

        /// <summary>
        /// Button that fills its host panel and calls the given handler on each click; the handler
        /// stays attached for the life of the button.
        /// </summary>
        public class ParameterButton : Button
        {
            public ParameterButton(int ATabIndex, string AButtonText, EventHandler OnClick)
            {
                this.Text = AButtonText;
                this.TabIndex = ATabIndex;
                this.UseVisualStyleBackColor = true;
                this.Dock = DockStyle.Fill;
                this.Click += OnClick;
            }
        }

        public class ParameterTextBox : MaskedTextBox
        {
            /// <summary>
            /// Reads and writes the masked text. The setter calls Refresh so the new text is
            /// painted at once, not at the next idle repaint.
            /// </summary>
            public new string ParamValue
            {
                get { return this.Text; }
                set {
                    this.Text = value;
                    this.Refresh();
                }
            }

            /// <summary>
            /// Mask is assigned before Text so the starting value is laid into the mask's
            /// positions.
            /// </summary>
            public ParameterTextBox(string AValue, string AMask, int ATabIndex)
            {
                this.TabIndex = ATabIndex;
                this.Mask = AMask;
                this.Dock = DockStyle.Fill;
                this.Text = AValue;
            }
        }

        /// <summary>
        /// Checkbox whose ParamValue is just Checked; the antenna grid uses one per bit of its
        /// mask.
        /// </summary>
        public class ParameterCheckBox : System.Windows.Forms.CheckBox
        {
            public new bool ParamValue
            {
                get { return this.Checked; }
                set { this.Checked = value; }
            }

            public ParameterCheckBox(bool AValue, string ATitle, int ATabIndex)
            {
                this.TabIndex = ATabIndex;
                this.Text = ATitle;
                this.UseVisualStyleBackColor = true;
                this.Checked = AValue;
            }

            /// <summary>
            /// These two fonts are static, so every ParameterCheckBox shares the same pair of Font
            /// objects instead of making new ones on each SetEnabled call.
            /// </summary>
            private static readonly System.Drawing.Font BoldFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            private static readonly System.Drawing.Font RegularFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            /// <summary>
            /// Enabling and the font weight change together, so a box that can be clicked is always
            /// shown bold and a disabled one regular.
            /// </summary>
            public void SetEnabled(bool F_Enabled)
            {
                this.Enabled = F_Enabled;
                // Bold marks the antennas that are enabled; two shared fonts are reused.
                this.Font = F_Enabled ? BoldFont : RegularFont;
            }
        }

        public class ParameterNumericUpDown : NumericUpDown
        {
            /// <summary>
            /// The setter clamps instead of letting NumericUpDown reject an out-of-range value.
            /// With Minimum 0 and Maximum 100, 150 becomes 100 and -5 becomes 0; the early returns
            /// skip the final assignment in those cases.
            /// </summary>
            public decimal ParamValue
            {
                get { return this.Value; }
                set {
                    if (value < this.Minimum)
                    {
                        this.Value = this.Minimum;
                        return;
                    }
                    if (value > this.Maximum)
                    {
                        this.Value = this.Maximum;
                        return;
                    }
                    this.Value = value;
                }
            }

            /// <summary>
            /// Arguments are repaired before use: a maximum below the minimum is raised to it, and
            /// the start value is clamped. With min 10, max 5, value 3 the control ends as min 10,
            /// max 10, value 10.
            /// </summary>
            public ParameterNumericUpDown(bool IsHex, decimal AValue, decimal AMinimum, decimal AMaximum, decimal AIncrement, int ADecimalPlaces, int ATabIndex)
            {
                if (AMaximum < AMinimum) { AMaximum = AMinimum; }
                if (AValue < AMinimum) { AValue = AMinimum; }
                if (AValue > AMaximum) { AValue = AMaximum; }
                // BeginInit/EndInit bracket the setup so Minimum, Maximum and Value are applied as
                // one initialization; the value was already clamped above, so it lies in range
                // when EndInit runs.
                this.BeginInit();
                this.TabIndex = ATabIndex;
                this.Hexadecimal = IsHex;
                // Dock Fill controls the final position and size, so this location only matters
                // until the control is laid out in its panel.
                this.Location = new System.Drawing.Point(6, 6);
                this.Dock = DockStyle.Fill;
                this.Maximum = AMaximum;
                this.Minimum = AMinimum;
                this.Increment = AIncrement;
                this.DecimalPlaces = ADecimalPlaces;
                this.Value = AValue;
                this.MouseWheel += new MouseEventHandler(onMouseWheel);
                this.EndInit();
            }

            /// <summary>
            /// Marking the wheel event handled keeps a wheel turn over the control from stepping
            /// its value, so scrolling the page past a row cannot change a setting.
            /// </summary>
            private void onMouseWheel(object sender, MouseEventArgs e)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        public class ParameterComboBox : ComboBox
        {
            /// <summary>
            /// Reads SelectedIndex. The setter accepts only 0 to Items.Count - 1; any other number,
            /// such as 3 with three items or -7, clears the selection with -1.
            /// </summary>
            public new int ParamValue
            {
                get { return this.SelectedIndex; }
                set {
                    this.SelectedIndex = value >= 0 && value < Items.Count ? value : -1;
                    this.Refresh();
                }
            }

            /// <summary>
            /// DropDownList lets the user pick only listed entries. No item is selected after
            /// construction, so ParamValue reads -1 until a value is written.
            /// </summary>
            public ParameterComboBox(string[] AValues, int ATabIndex)
            {
                this.TabIndex = ATabIndex;
                this.FormattingEnabled = true;
                this.Dock = DockStyle.Fill;
                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.Items.Clear();
                this.Items.AddRange(AValues);
                // Same wheel suppression as the numeric control, so a scroll over the list does
                // not switch entries.
                this.MouseWheel += new MouseEventHandler(onMouseWheel);
            }

            private void onMouseWheel(object sender, MouseEventArgs e)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        public class ParameterTrackBar : TrackBar
        {
            public new decimal ParamValue
            {
                get { return (decimal)this.Value; }
                // The decimal is truncated to int before the range check. For a 0..10 bar, 7.9
                // sets 7, while 12 or -1 leave the current position unchanged.
                set { this.Value = (int)value >= Minimum && (int)value <= Maximum ? (int)value : this.Value; }
            }

            /// <summary>
            /// The default value is applied when it lies in the range; otherwise the slider starts
            /// at TrackBar's own initial value clamped into the range. Min and max are truncated to int.
            /// </summary>
            public ParameterTrackBar(decimal ADefault, decimal AMinimum, decimal AMaximum, decimal AIncrement, int ATabIndex)
            {
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Fill;
                this.BackColor = Color.White;
                this.TickStyle = TickStyle.Both;
                // Minimum is set before Maximum, and both before ParamValue, so the default is
                // checked against the final range.
                this.Minimum = (int)AMinimum;
                this.Maximum = (int)AMaximum;
                this.ParamValue = ADefault;
                // Tick spacing is the increment truncated to int; an increment of 2.5 draws a tick
                // every 2 units.
                this.TickFrequency = (int)AIncrement;
                // The wheel is ignored here as well, so the slider only moves by drag, click or
                // keyboard.
                this.MouseWheel += new MouseEventHandler(onMouseWheel);
            }

            private void onMouseWheel(object sender, MouseEventArgs e)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        public class ParameterDateTimePicker : DateTimePicker
        {
            /// <summary>
            /// Passes the DateTime straight through; range checks are left to DateTimePicker
            /// itself.
            /// </summary>
            public new DateTime ParamValue
            {
    	        get { return this.Value; }
	            set { this.Value = value; }
            }

            /// <summary>
            /// A custom format with up-down arrows replaces the calendar drop-down, so the user
            /// edits the formatted fields in place.
            /// </summary>
            public ParameterDateTimePicker(string ACustomFormat, int ATabIndex)
	        {
            	this.TabIndex = ATabIndex;
                this.Location = new System.Drawing.Point(6, 6);
                this.Dock = DockStyle.Fill;
                this.Format = DateTimePickerFormat.Custom;
                this.ShowUpDown = true;
                this.CustomFormat = ACustomFormat;
            }
        }

        /// <summary>
        /// ToolStripStatusLabel is not a Control, so it has no data bindings of its own.
        /// Implementing IBindableComponent here lets NavigatorPanel bind its Text to a
        /// BindingSource.
        /// </summary>
        public class BindableToolStripStatusLabel : ToolStripStatusLabel, IBindableComponent
        {
            private BindingContext _context;
            private ControlBindingsCollection _bindings;

            /// <summary>
            /// Created on first read, so a binding added before any context was assigned still has
            /// one to resolve against.
            /// </summary>
            public BindingContext BindingContext
            {
                get
                {
                    if (_context == null)
                    {
                        _context = new BindingContext();
                    }
                    return _context;
                }
                set
                {
                    _context = value;
                }
            }

            /// <summary>
            /// Also created on first use, tied to this label so added bindings update its
            /// properties.
            /// </summary>
            public ControlBindingsCollection DataBindings
            {
                get
                {
                    if (_bindings == null)
                    {
                        _bindings = new ControlBindingsCollection(this);
                    }
                    return _bindings;
                }
                set
                {
                    _bindings = value;
                }
            }

            public BindableToolStripStatusLabel()
            {
            }
        }

        /// <summary>
        /// Owner-drawn on/off switch: a rounded track filled with the on or off colour, optional
        /// text on each side, and a round knob that slides between ends. Clicks flip the state, and
        /// a timer moves the knob in steps.
        /// </summary>
        public class CustomToggle : Control
        {
	        /// <summary>
	        /// artis is the number of pixels the knob moves per timer tick; diameter is the knob
	        /// size; widthScale is the ratio of width to height that OnResize enforces.
	        /// </summary>
	        private float artis, diameter, widthScale;	        
	        /// <summary>
	        /// rect holds the track outline rebuilt on every resize; circle is the knob's current
	        /// bounds, which the timer moves.
	        /// </summary>
	        private CustomToggleRectangle rect;	        
	        private RectangleF circle;
	        private bool isON;
	        private Color borderColor;
	        private bool textEnabled;
	        private Color OnCol, OffCol;

            public delegate void SliderChangedEventHandler(object sender, EventArgs e);
            /// <summary>
            /// Raised from the IsOn setter on every assignment, including one that keeps the same
            /// state.
            /// </summary>
            public event SliderChangedEventHandler SliderValueChanged;

	        /// <summary>
	        /// The setter stores the value and reruns OnResize, which rebuilds the track and knob;
	        /// OnResize derives diameter again from the current Height.
	        /// </summary>
	        public float Diameter
	        {
		        get
		        {
			        return diameter;
		        }
		        set
		        {
			        diameter = value;
			        OnResize(new EventArgs());
		        }
	        }

	        /// <summary>
	        /// Changing the ratio reruns OnResize, which then resizes the control's Width to Height
	        /// scaled by the new ratio.
	        /// </summary>
	        public float WidthScale
	        {
		        get
		        {
			        return widthScale;
		        }
		        set
		        {
			        widthScale = value;
			        OnResize(new EventArgs());
		        }
	        }

            /// <summary>
            /// Sets the starting geometry for a 16-pixel knob with a track twice as wide; the first
            /// resize replaces these numbers with ones derived from the control's real height.
            /// </summary>
            public CustomToggle()
	        {
		        this.Cursor = Cursors.Hand;
		        this.DoubleBuffered = true;
		        artis = 4;
		        diameter = 16;
		        widthScale = 2;
                textEnabled = true;
		        rect = new CustomToggleRectangle(widthScale * diameter, diameter + 2, diameter / 2, 1, 1);
		        circle = new RectangleF(1, 1, diameter, diameter);
		        isON = false;
		        borderColor = Color.LightGray;
		        painTicker.Tick += new EventHandler(paintTicker_Tick);
		        // A 1 ms interval makes the timer fire as often as the message loop allows; each
		        // tick moves the knob one step.
		        painTicker.Interval = 1;
                OnCol = VelnoriaColorTable.Pantone383C();
                OffCol = Color.DarkGray;
		        ForeColor = Color.White;
                OnTex = "";
                OffTex = "";
	        }


	        /// <summary>
	        /// OnPaint draws nothing while disabled, so a change of Enabled must trigger a repaint
	        /// to show or hide the switch.
	        /// </summary>
	        protected override void OnEnabledChanged(EventArgs e)
	        {
		        Invalidate();
		        base.OnEnabledChanged(e);
	        }

	        /// <summary>
	        /// Only the left button toggles. Assigning through IsOn stops and restarts the
	        /// animation and raises SliderValueChanged.
	        /// </summary>
	        protected override void OnMouseDown(MouseEventArgs e)
	        {
		        if (e.Button == MouseButtons.Left)
		        {
			        isON = !isON;
			        IsOn = isON;
		        }
		        // The state changes on mouse down; the click event follows on release as usual.
		        base.OnMouseDown(e);
	        }

	        /// <summary>
	        /// Order matters: track fill, then its border, then the side texts, then the knob, so
	        /// the knob covers whatever text lies under it. A disabled control skips all of this
	        /// and shows only the background.
	        /// </summary>
	        protected override void OnPaint(PaintEventArgs e)
	        {
		        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
		        if (Enabled)
		        {
                    using (SolidBrush b = new SolidBrush(isON ? OnCol : OffCol))
				    {
					    e.Graphics.FillPath(b, rect.Path);
				    }
				    using (Pen p = new Pen(borderColor, 2F))
				    {
					    e.Graphics.DrawPath(p, rect.Path);
				    }
		            if (textEnabled)
                    {
                        // The font scales with the knob: at a diameter of 38 it is 8.2 × 38 / 30 ≈
                        // 10.4 points.
                        using (Font f = new Font("Microsoft Sans Serif", 8.2f * (diameter / 30), FontStyle.Bold))
                        {
                            SolidBrush text = new SolidBrush(ForeColor);
                            int height = TextRenderer.MeasureText(OnTex, f).Height;
                            // This value is used as the vertical offset that centres the text
                            // within the knob height; OnTex sits 5 px from the left, OffTex right
                            // of one knob width.
                            float leftMargin = (diameter - height) / 2F;
                            e.Graphics.DrawString(OnTex, f, text, 5, leftMargin + 1);
                            height = TextRenderer.MeasureText(OffTex, f).Height;
                            leftMargin = (diameter - height) / 2F;
                            e.Graphics.DrawString(OffTex, f, text, diameter + 2, leftMargin + 1);
                            text.Dispose();
                        }
                        using (SolidBrush bb = new SolidBrush(Color.White))
                        {
                            e.Graphics.FillEllipse(bb, circle);
                        }
                        using (Pen p = new Pen(Color.LightGray, 1.2F))
                        {
                            e.Graphics.DrawEllipse(p, circle);
                        }
                    }
                    else
                    {
                        // With text turned off the track is painted plain white with a
                        // grey-outlined knob, so the on/off colours are not shown.
                        using (SolidBrush b = new SolidBrush(Color.White))
				        using (SolidBrush bb = new SolidBrush(Color.White))
				        {
					        e.Graphics.FillPath(b, rect.Path);
					        e.Graphics.FillEllipse(bb, circle);
                            e.Graphics.DrawEllipse(Pens.DarkGray, circle);
				        }
                    }
		        }
		        base.OnPaint(e);
	        }

	        /// <summary>
	        /// Width is forced from Height. At the default 80×40 size: Width = (40 - 2) × 2 = 76,
	        /// diameter = 38, artis = 76 / 8 = 9 (integer division), track 76×40 with radius 19.
	        /// The knob is placed at x = 1 when off, or x = 76 - 38 - 1 = 37 when on.
	        /// </summary>
	        protected override void OnResize(EventArgs e)
	        {
		        this.Width = (int)((this.Height - 2) * widthScale);
		        diameter = this.Width / widthScale;
		        artis = this.Width / 8;
		        rect = new CustomToggleRectangle(widthScale * diameter, diameter + 2, diameter / 2, 1, 1);
		        circle = new RectangleF(isON ? this.Width - diameter - 1 : 1, 1, diameter, diameter);
		        base.OnResize(e);
	        }
            /// <summary>
            /// Moves the knob one step toward the end matching isON and stops the timer once it
            /// lands there. The last step is clamped so the knob never passes the end.
            /// </summary>
            private void paintTicker_Tick(object sender, EventArgs e)
            {
			    float x = circle.X;
			    if (isON)
			    {
				    // With Width 76, diameter 38 and step 9, turning on moves x through 10, 19,
				    // 28, 37. The next tick finds 46 beyond 37, pins x at 37 and stops: five ticks
				    // in all.
				    if (x + artis <= this.Width - diameter - 1)
				    {
					    x += artis;
					    circle = new RectangleF(x, 1, diameter, diameter);
					    this.Invalidate();
				    }
				    else
				    {
					    x = this.Width - diameter - 1;
					    circle = new RectangleF(x, 1, diameter, diameter);
					    this.Invalidate();
					    painTicker.Stop();
				    }
			    }
			    else
			    {
				    // The off branch redraws each intermediate position, like the on branch.
				    if (x - artis >= 1)
				    {
					    x -= artis;
					    circle = new RectangleF(x, 1, diameter, diameter);
					    this.Invalidate();
				    }
				    else
				    {
					    x = 1f;
					    circle = new RectangleF(x, 1, diameter, diameter);
					    this.Invalidate();
					    painTicker.Stop();
				    }
			    }
            }

            /// <summary>
            /// Switches between the coloured, text-bearing look and the plain white look; repaints
            /// at once.
            /// </summary>
            public bool TextEnabled
            {
	            get { return textEnabled; }
	            set
	            {
		            textEnabled = value;
		            this.Invalidate();
	            }
            }

	        /// <summary>
	        /// The setter restarts the slide animation from the knob's current position toward the
	        /// new end and then raises SliderValueChanged. This also happens during construction of
	        /// ParameterToggleSwitch, before any handler is attached.
	        /// </summary>
	        public bool IsOn
	        {
		        get
		        {
			        return isON;
		        }
		        set
		        {
                    // Stopping first ensures a reversal in mid-slide begins from where the knob is
                    // now, not from a half-finished tick.
                    painTicker.Stop();
                    isON = value;
                    painTicker.Start();
                    if (SliderValueChanged != null) { SliderValueChanged(this, EventArgs.Empty); }
		        }
	        }

	        /// <summary>
	        /// Colour of the 2-pixel track border; only drawn while enabled.
	        /// </summary>
	        public Color BorderColor
	        {
		        get
		        {
			        return borderColor;
		        }
		        set
		        {
			        borderColor = value;
                    this.Invalidate();
		        }
	        }

            /// <summary>
            /// Starting size before any layout; OnResize keeps Height and derives Width from it.
            /// </summary>
            protected override Size DefaultSize
            {
                get { return new Size(80, 40); }
            }

            /// <summary>
            /// Side labels drawn over the track; both start empty, so nothing appears until OnText
            /// or OffText is set.
            /// </summary>
            private string OnTex = "", OffTex = "";
            public string OnText
            {
                get { return OnTex; }
                set {
                    OnTex = value;
                    Invalidate();
                }
            }
            public string OffText
            {
                get { return OffTex; }
                set
                {
                    OffTex = value;
                    Invalidate();
                }
            }
            /// <summary>
            /// Track fill when on; the constructor sets it from VelnoriaColorTable. OffColor is
            /// used when off.
            /// </summary>
            public Color OnColor
            {
                get { return OnCol; }
                set
                {
                    OnCol = value;
                    Invalidate();
                }
            }
            public Color OffColor
            {
                get { return OffCol; }
                set
                {
                    OffCol = value;
                    Invalidate();
                }
            }

            /// <summary>
            /// A Windows Forms timer, so Tick runs on the UI thread and may touch the control and
            /// call Invalidate directly.
            /// </summary>
            private System.Windows.Forms.Timer painTicker = new System.Windows.Forms.Timer();
        }

        /// <summary>
        /// Builds the closed rounded-rectangle path that CustomToggle fills and outlines as its
        /// track.
        /// </summary>
        internal class CustomToggleRectangle
        {
            private Point location; private GraphicsPath grPath;
            private float x, y, width, height, radius;

            /// <summary>
            /// Leaves every field at default, so Path returns null until the other constructor is
            /// used.
            /// </summary>
            public CustomToggleRectangle() { }
            /// <summary>
            /// The arc boxes are placed from width and height, with 1 px taken off the right and
            /// bottom ends. With width 76, height 40, radius 19 and x = y = 1, the left arcs sit at
            /// (1, 1) and the right arcs at (37, 1), each 38×38. The four quarter arcs then join
            /// into a capsule spanning x 1–75 and y 1–39.
            /// </summary>
            public CustomToggleRectangle(float width, float height, float radius, float x = 0, float y = 0)
            {
                this.location = new Point(0, 0);
                this.radius = radius;

                this.x = x;
                this.y = y;
                this.width = width; this.height = height;
                grPath = new GraphicsPath();

                // If corner radius is less than or equal to zero, 
                // return the original rectangle 

                if (radius <= 0.0F)
                {
                    grPath.AddRectangle(new RectangleF(x, y, width, height));
                    return;
                }

                // Create the arc for the rectangle sides and declare 
                // a graphics path object for the drawing 

                float diameter = 2F * radius;
                SizeF sizeF = new SizeF(diameter, diameter);

                RectangleF arc = new RectangleF(x, y,
                                                sizeF.Width, sizeF.Height);
                RectangleF arcTopRight = new RectangleF(width - (2F * radius) - 1, x,
                                                sizeF.Width, sizeF.Height);
                RectangleF arcLeftBottom = new RectangleF(x, height - (2F * radius) - 1,
                                                sizeF.Width, sizeF.Height);
                RectangleF arcBottomRight = new RectangleF(width - (2F * radius) - 1, height - (2F * radius) - 1,
                                                sizeF.Width, sizeF.Height);

                // Top left arc 
                grPath.AddArc(arc, 180, 90);

                // Top right arc 
                grPath.AddArc(arcTopRight, 270, 90);

                // Bottom right arc 
                grPath.AddArc(arcBottomRight, 0, 90);

                // Bottom left arc
                grPath.AddArc(arcLeftBottom, 90, 90);

                // Closing the figure adds the straight edges between the arcs' end points, so the
                // path can be filled as one shape.
                grPath.CloseAllFigures();
            }

            /// <summary>
            /// Path is built once in the constructor; the Radius setter below only stores the
            /// number and leaves the path as it was.
            /// </summary>
            public GraphicsPath Path
            { get { return grPath; } }
            /// <summary>
            /// Returns the box from the constructor's x, y, width and height; the rounded path
            /// itself is in Path.
            /// </summary>
            public RectangleF Rect
            { get { return new RectangleF(x, y, width, height); } }
            public float Radius
            {
                get { return radius; }
                set { radius = value; }
            }

        }

        /// <summary>
        /// A CustomToggle with the same ParamValue surface as the other parameter controls; reading
        /// or writing it goes through IsOn, so writes animate and raise SliderValueChanged.
        /// </summary>
        public class ParameterToggleSwitch : CustomToggle
        {
            public bool ParamValue
            {
                get { return this.IsOn; }
                set { this.IsOn = value; }
            }

            /// <summary>
            /// Title is stored in Text, but the toggle's painting uses only OnText and OffText, so
            /// the title does not appear on the switch.
            /// </summary>
            public ParameterToggleSwitch(bool AValue, string ATitle, int ATabIndex)
            {
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Fill;
                this.Text = ATitle;
                this.IsOn = AValue;
            }
        }

        /// <summary>
        /// Panel docked right whose height comes from its parent; the 0 height given here is
        /// replaced by docking. Rows use it to give value controls and buttons a fixed width.
        /// </summary>
        public class ParameterRightAllignedPanel : Panel
        {
            /// <summary>
            /// Set-only; writing a width also sets the height to 0, which docking again overrides.
            /// </summary>
            public int ParamWidth
            {
	            set { this.Size = new System.Drawing.Size(value, 0); }
            }
            public ParameterRightAllignedPanel(int AWidth, int APadding, int ATabIndex)
            {
	            this.TabIndex = ATabIndex;
	            this.Size = new System.Drawing.Size(AWidth, 0);
	            this.Dock = DockStyle.Right;
	            this.Padding = new Padding(APadding);
            }
        }

        /// <summary>
        /// Panel docked to the top with a fixed height; the width follows the parent.
        /// </summary>
        public class ParameterTopAllignedPanel : Panel
        {
            public ParameterTopAllignedPanel(int AHeight, int APadding, int ATabIndex)
            {
	            this.TabIndex = ATabIndex;
	            this.Size = new System.Drawing.Size(0, AHeight);
	            this.Dock = DockStyle.Top;
	            this.Padding = new Padding(APadding);
            }
        }

        /// <summary>
        /// Bottom-docked counterpart; the antenna grid stacks one of these per checkbox row.
        /// </summary>
        public class ParameterBottomAllignedPanel : Panel
        {
            public ParameterBottomAllignedPanel(int AHeight, int APadding, int ATabIndex)
            {
	            this.TabIndex = ATabIndex;
	            this.Size = new System.Drawing.Size(0, AHeight);
	            this.Dock = DockStyle.Bottom;
	            this.Padding = new Padding(APadding);
            }
        }

        /// <summary>
        /// A settings row bound to one parameter. Settings can be pointed at another parameter of
        /// the same kind after the row is built, and the row then sends for that one.
        /// </summary>
        public class BaseParam : Panel
        {
            /// <summary>
            /// The settings object the row acts for. NumericParameter, ComboBoxParameter,
            /// ToggleSwitchParameter and SliderParameter read this property at the moment they
            /// send, not the argument they were built with.
            /// </summary>
            public SettingsManager_BaseParam Settings { get; set; }
        }

        /// <summary>
        /// Read-only row: a title on the left and the reported value on the right, with no command
        /// to send.
        /// </summary>
        public class StatusParameter : BaseParam
        {
            private ParameterTitleLabel ALabelTitle;
            private ParameterStatusLabel ALabelValue;

            /// <summary>
            /// Set-only height of the row; the width follows the parent through Top docking.
            /// </summary>
            public int ParamHeight
            {
                set { this.Size = new System.Drawing.Size(0, value); }
            }

            /// <summary>
            /// Shows the row greyed out while it stays visible.
            /// </summary>
            public bool VisibleDisable
            {
                // true greys the row out and false restores it.
                set { SetEnabled(!value); }
            }

            /// <summary>
            /// Starts with an empty value text; UpdateValue fills it from the TextParam later.
            /// </summary>
            public StatusParameter(int ATabIndex, SettingsManager_TextParam StatusParam)
            {
                this.Settings = StatusParam;
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Top;
                this.Size = new System.Drawing.Size(0, 24);
                this.Padding = new Padding(4, 0, 0, 0);

                int TabPriority = 0;
                this.ALabelTitle = new ParameterTitleLabel(StatusParam.Title, TabPriority++);
                this.ALabelValue = new ParameterStatusLabel("", TabPriority++);

                this.SuspendLayout();
                // The fill title is added before the right-docked value so the value is docked
                // first and the title takes the rest.
                this.Controls.Add(this.ALabelTitle);
                this.Controls.Add(this.ALabelValue);
                this.ResumeLayout();
            }

            /// <summary>
            /// Only copies the text; there is no warning icon on this row.
            /// </summary>
            public void UpdateValue(SettingsManager_TextParam StatusParam)
            {
                this.ALabelValue.Text = StatusParam.ParamValue;
            }

            /// <summary>
            /// Greys or restores both labels; the row itself stays visible.
            /// </summary>
            public void SetEnabled(bool F_Enabled)
            {
                ALabelTitle.Enabled = F_Enabled;
                ALabelValue.Enabled = F_Enabled;
            }
        }

        /// <summary>
        /// Masked text input row with a Set button. Both Enter and the button send the box's
        /// current text with the TextParam captured at construction.
        /// </summary>
        public class TextParameter : Panel
        {
            private ParameterTextBox textBox;
            private ParameterTitleLabel ALabelTitle;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel ATextPanel;

            public int ParamWidth
            {
                set { this.ATextPanel.ParamWidth = value; }
            }

            /// <summary>
            /// SetCommand may be null; each send uses ?. so a row without a command simply does
            /// nothing.
            /// </summary>
            public TextParameter(int ATabIndex, string AMask, SettingsManager_TextParam SettingsParam, Action<SettingsManager_BaseParam, string> SetCommand)
            {
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Top;
                this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                int TabPriority = 0;
                this.AImageWarning = new ParameterWarningImage(TabPriority++);
                this.ALabelTitle = new ParameterTitleLabel(SettingsParam.Title, TabPriority++);

                this.textBox = new ParameterTextBox("", AMask, 0);
                // Enter sends the value and Escape is swallowed. SuppressKeyPress keeps both keys
                // from reaching the text box as input.
                this.textBox.KeyDown += (object sender, KeyEventArgs e) => {
                    if (e.KeyCode == Keys.Return)
                    {
                        // The send is queued about 10 ms after the key event returns, on a pool
                        // task. It is then marshalled back to the UI thread through Invoke,
                        // because the text box and SetCommand's callers belong to that thread.
                        Task.Factory.StartNew(async () =>
                        {
                            await Task.Delay(10);
                            this.Invoke((MethodInvoker)(() =>
                            {
                                SetCommand?.Invoke(SettingsParam, this.textBox.ParamValue);
                            }));
                        });
                        e.SuppressKeyPress = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Escape)
                    {
                        e.SuppressKeyPress = true;
                    }
                };

                // Text box width is 80 px by default; ParamWidth changes it later.
                this.ATextPanel = new ParameterRightAllignedPanel(80, 6, TabPriority++);
                this.ATextPanel.SuspendLayout();
                this.ATextPanel.Controls.Add(this.textBox);
                this.ATextPanel.ResumeLayout();

                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(40, 4, TabPriority++);
                AButtonSetPanel.SuspendLayout();
                // Button click sends without the delay the Enter path uses, already on the UI
                // thread.
                AButtonSetPanel.Controls.Add(new ParameterButton(0, "Set", (object sender, EventArgs e) => { SetCommand?.Invoke(SettingsParam, this.textBox.ParamValue); }));
                AButtonSetPanel.ResumeLayout();

                this.SuspendLayout();
                // Later-added controls are docked first: the Set panel ends at the far right with
                // the text panel to its left. The warning icon is docked left, and the title fills
                // between them.
                this.Controls.Add(this.ALabelTitle);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.ATextPanel);
                this.Controls.Add(AButtonSetPanel);
                this.ResumeLayout();
            }

            /// <summary>
            /// Writing the text repaints it. The icon shows only when warnings are requested and
            /// ParamValid is false.
            /// </summary>
            public void UpdateValue(SettingsManager_TextParam SettingsParam, bool F_ShowWarnings)
            {
                textBox.ParamValue = SettingsParam.ParamValue;
                AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
            }

            /// <summary>
            /// Only the title and the text box change; the Set button stays clickable.
            /// </summary>
            public void SetEnabled(bool F_Enabled)
            {
                this.ALabelTitle.Enabled = F_Enabled;
                this.textBox.Enabled = F_Enabled;
            }
        }

        /// <summary>
        /// Drop-down row that sends the new index as soon as the user picks an entry.
        /// </summary>
        public class ComboBoxParameter : BaseParam
        {
            /// <summary>
            /// Gate for the SelectionChanged callback: false during construction and inside
            /// UpdateValue, true otherwise. Programmatic index changes therefore never reach
            /// SetCommand.
            /// </summary>
            private bool eventsEnabled;
            private ParameterTitleLabel ALabelTitle;
            private ParameterComboBox comboBox;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel AComboBoxPanel;

            public int ParamWidth
            {
                set { this.AComboBoxPanel.ParamWidth = value; }
            }

            private ToolTip toolTip;
            /// <summary>
            /// The ToolTip is made on first use, and each later assignment replaces the text on
            /// both the title and the combo.
            /// </summary>
            public string paramToolTip
            {
                set
                {
                    if (toolTip == null) toolTip = new ToolTip();
                    toolTip.SetToolTip(this.ALabelTitle, value);
                    toolTip.SetToolTip(this.comboBox, value);
                }
            }

            public ComboBoxParameter(int ATabIndex, SettingsManager_ChoiceParam SettingsParam, Action<SettingsManager_ChoiceParam, int> SetCommand)
            {
                this.Settings = SettingsParam;
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Top;
                this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                int TabPriority = 0;
                this.AImageWarning = new ParameterWarningImage(TabPriority++);
                this.ALabelTitle = new ParameterTitleLabel(SettingsParam.Title, TabPriority++);

                this.comboBox = new ParameterComboBox(SettingsParam.Values, 0);
                // Reads this.Settings at send time and casts it to ChoiceParam, so Settings must
                // hold a ChoiceParam when the user changes the selection.
                this.comboBox.SelectedIndexChanged += (object sender, EventArgs e) => {
                    if (eventsEnabled)
                    {
                        SetCommand?.Invoke((SettingsManager_ChoiceParam)this.Settings, this.comboBox.ParamValue);
                    }
                };

                this.AComboBoxPanel = new ParameterRightAllignedPanel(120, 6, TabPriority++);
                this.AComboBoxPanel.SuspendLayout();
                this.AComboBoxPanel.Controls.Add(this.comboBox);
                this.AComboBoxPanel.ResumeLayout();

                this.SuspendLayout();
                this.Controls.Add(this.ALabelTitle);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.AComboBoxPanel);
                this.ResumeLayout();
                
                // Enabled only after all controls exist, so nothing during construction can reach
                // SetCommand.
                eventsEnabled = true;
            }

            /// <summary>
            /// The value is cast to int before selection, so an index outside the list clears the
            /// selection through ParamValue. The gate stays closed for the whole update.
            /// </summary>
            public void UpdateValue(SettingsManager_ChoiceParam SettingsParam, bool F_ShowWarnings)
            {
                this.eventsEnabled = false;
                this.comboBox.ParamValue = (int)SettingsParam.ParamValue;
                this.AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
                this.eventsEnabled = true;
            }

            public void SetEnabled(bool F_Enabled)
            {
                this.ALabelTitle.Enabled = F_Enabled;
                this.comboBox.Enabled = F_Enabled;
            }
        }

        /// <summary>
        /// Date/time row with a Set button; extra buttons can be appended with AddCommand, each
        /// sending the picker's value.
        /// </summary>
        public class DateTimeParameter : Panel
        {
            /// <summary>
            /// Starts at 0 and keeps counting across the constructor and AddCommand, so each added
            /// button panel gets the next tab position.
            /// </summary>
            private int InternalTabIndex;
            private ParameterDateTimePicker dateTimePicker;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel ANumericPanel;

            public int ParamWidth
            {
                set { ANumericPanel.ParamWidth = value; }
            }

            /// <summary>
            /// SettingsParam is captured for the Set button; this row does not keep it in a
            /// Settings property.
            /// </summary>
            public DateTimeParameter(int ATabIndex, string AFormat, SettingsManager_BaseParam SettingsParam, Action<SettingsManager_BaseParam, DateTime> SetCommand)
            {
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                this.AImageWarning = new ParameterWarningImage(InternalTabIndex++);
                ParameterTitleLabel ALabelMax1 = new ParameterTitleLabel(SettingsParam.Title, InternalTabIndex++);

                this.dateTimePicker = new ParameterDateTimePicker(AFormat, 0);

                // The picker shares the 80 px default width that ParamWidth can change.
                this.ANumericPanel = new ParameterRightAllignedPanel(80, 6, InternalTabIndex++);
                this.ANumericPanel.SuspendLayout();
                this.ANumericPanel.Controls.Add(this.dateTimePicker);
                this.ANumericPanel.ResumeLayout();

                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(40, 4, InternalTabIndex++);
                AButtonSetPanel.SuspendLayout();
                AButtonSetPanel.Controls.Add(new ParameterButton(0, "Set", (object sender, EventArgs e) => {
                    SetCommand?.Invoke(SettingsParam, this.dateTimePicker.ParamValue);
                }));
                AButtonSetPanel.ResumeLayout();
                
                this.SuspendLayout();
                this.Controls.Add(ALabelMax1);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.ANumericPanel);
                this.Controls.Add(AButtonSetPanel);
                this.ResumeLayout();
            }

            /// <summary>
            /// Adds a further button panel docked right. Being added last, it is docked first and
            /// sits right of the Set button. It sends the picker's value with the settings object
            /// passed here, not the row's own.
            /// </summary>
            public void AddCommand(string AButtonText, int AButtonSetWidth, SettingsManager_BaseParam ASettingsParam, Action<SettingsManager_BaseParam, DateTime> ASetCommand)
            {
                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(AButtonSetWidth, 4, InternalTabIndex++);
                AButtonSetPanel.SuspendLayout();
                AButtonSetPanel.Controls.Add(new ParameterButton(0, AButtonText,
                    (object sender, EventArgs e) => { ASetCommand?.Invoke(ASettingsParam, this.dateTimePicker.ParamValue); }));
                AButtonSetPanel.ResumeLayout();
                this.Controls.Add(AButtonSetPanel);
            }

            /// <summary>
            /// The stored setting is numeric, so FConvert turns it into the DateTime shown; the
            /// picker rejects dates outside its own range.
            /// </summary>
            public void UpdateValue(SettingsManager_IntParam SettingsParam, bool F_ShowWarnings, Func<decimal, DateTime> FConvert)
            {
                dateTimePicker.ParamValue = FConvert(SettingsParam.ParamValue);
                this.AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
            }
        }

        /// <summary>
        /// Numeric input row with a Set button. Enter and Set send the current number with whatever
        /// Settings holds at that moment.
        /// </summary>
        public class NumericParameter : BaseParam
        {
            private int InternalTabIndex;
            private ParameterNumericUpDown numericUpDown;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel ANumericPanel;

            public int ParamWidth
            {
                set { ANumericPanel.ParamWidth = value; }
            }

            /// <summary>
            /// The value shown until the device reports one.
            /// </summary>
            public decimal ParamDefaultValue
            {
                // Goes through the clamping ParamValue, so a default outside the control's range
                // shows as the nearest limit.
                set { this.numericUpDown.ParamValue = value; }
            }

            /// <summary>
            /// Hex mode, range, step and decimals all come from SettingsParam, and the start value
            /// is its DefaultValue, clamped by ParameterNumericUpDown.
            /// </summary>
            public NumericParameter(int ATabIndex, SettingsManager_BaseParam SettingsParam, Action<SettingsManager_BaseParam, decimal> SetCommand)
            {
                this.Settings = SettingsParam;
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                AImageWarning = new ParameterWarningImage(InternalTabIndex++);
                ParameterTitleLabel ALabelMax1 = new ParameterTitleLabel(SettingsParam.Title, InternalTabIndex++);

                this.numericUpDown = new ParameterNumericUpDown(SettingsParam.IsHex, SettingsParam.DefaultValue, SettingsParam.MinimumValue, SettingsParam.MaximumValue, SettingsParam.IncrementValue, SettingsParam.DecimalPlaces, 0);
                // Same Enter/Escape handling as the text row: Enter sends about 10 ms later
                // through Invoke on the UI thread, and both keys are suppressed.
                this.numericUpDown.KeyDown += (object sender, KeyEventArgs e) => {
                    if (e.KeyCode == Keys.Return)
                    {
                        Task.Factory.StartNew(async () =>
                        {
                            await Task.Delay(10);
                            this.Invoke((MethodInvoker)(() =>
                            {
                                SetCommand?.Invoke(this.Settings, this.numericUpDown.ParamValue);
                            }));
                        });
                        e.SuppressKeyPress = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Escape)
                    {
                        e.SuppressKeyPress = true;
                    }
                };

                this.ANumericPanel = new ParameterRightAllignedPanel(80, 6, InternalTabIndex++);
                this.ANumericPanel.SuspendLayout();
                this.ANumericPanel.Controls.Add(this.numericUpDown);
                this.ANumericPanel.ResumeLayout();

                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(40, 4, InternalTabIndex++);
                AButtonSetPanel.SuspendLayout();
                // The Set button sends at once with this.Settings, so changing Settings after
                // construction redirects the send.
                AButtonSetPanel.Controls.Add(new ParameterButton(0, "Set", (object sender, EventArgs e) => { SetCommand?.Invoke(this.Settings, this.numericUpDown.ParamValue); }));
                AButtonSetPanel.ResumeLayout();

                this.SuspendLayout();
                this.Controls.Add(ALabelMax1);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.ANumericPanel);
                this.Controls.Add(AButtonSetPanel);
                this.ResumeLayout();
            }

            /// <summary>
            /// Extra command beside Set; its settings object is fixed when the button is added, and
            /// only the number comes from the control at click time.
            /// </summary>
            public void AddCommand(string AButtonText, int AButtonSetWidth, SettingsManager_BaseParam ASettingsParam, Action<SettingsManager_BaseParam, decimal> ASetCommand)
            {
                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(AButtonSetWidth, 4, InternalTabIndex++);
                AButtonSetPanel.SuspendLayout();
                AButtonSetPanel.Controls.Add(new ParameterButton(0, AButtonText,
                    (object sender, EventArgs e) => { ASetCommand?.Invoke(ASettingsParam, this.numericUpDown.ParamValue); }));
                AButtonSetPanel.ResumeLayout();
                this.Controls.Add(AButtonSetPanel);
            }

            public void UpdateValue(SettingsManager_IntParam SettingsParam, bool F_ShowWarnings)
            {
                // ParamValue clamps the reported value into the control's range, so the box never
                // rejects a device value. The icon shows when warnings are on and the value is not
                // valid.
                this.numericUpDown.ParamValue = SettingsParam.ParamValue;
                this.AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
            }

            public void UpdateValue(SettingsManager_HexParam SettingsParam, bool F_ShowWarnings)
            {
                // Same update for a hex setting; the hex display mode was chosen at construction
                // from IsHex.
                this.numericUpDown.ParamValue = SettingsParam.ParamValue;
                this.AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
            }
        }

        /// <summary>
        /// One titled row holding two number boxes, each with its own small caption. Every send
        /// carries both settings and both values together.
        /// </summary>
        public class DoubleNumericParameter : Panel
        {
            private int InternalTabIndex;

            private ParameterNumericUpDown numericUpDown1;
            private ParameterNumericUpDown numericUpDown2;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel ANumericPanel1, ANumericPanel2;

            public int ParamWidth
            {
                set { ANumericPanel1.ParamWidth = value; ANumericPanel2.ParamWidth = value; }
            }

            /// <summary>
            /// ATitle is the row title; each setting's own Title becomes the caption beside its
            /// box.
            /// </summary>
            public DoubleNumericParameter(int ATabIndex, string ATitle, SettingsManager_BaseParam SettingsParam1, SettingsManager_BaseParam SettingsParam2, Action<SettingsManager_BaseParam, decimal, SettingsManager_BaseParam, decimal> SetCommand)
            {
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                AImageWarning = new ParameterWarningImage(InternalTabIndex++);
                ParameterTitleLabel ALabelMax2 = new ParameterTitleLabel(ATitle, InternalTabIndex++);

                this.numericUpDown1 = new ParameterNumericUpDown(SettingsParam1.IsHex, SettingsParam1.DefaultValue, SettingsParam1.MinimumValue, SettingsParam1.MaximumValue, SettingsParam1.IncrementValue, SettingsParam1.DecimalPlaces, 0);
                // Enter in either box sends both current values, after the same short delay and
                // UI-thread Invoke as the single numeric row.
                this.numericUpDown1.KeyDown += (object sender, KeyEventArgs e) => {
                    if (e.KeyCode == Keys.Return)
                    {
                        Task.Factory.StartNew(async () =>
                        {
                            await Task.Delay(10);
                            this.Invoke((MethodInvoker)(() =>
                            {
                                SetCommand?.Invoke(SettingsParam1, this.numericUpDown1.ParamValue, SettingsParam2, this.numericUpDown2.ParamValue);
                            }));
                        });
                        e.SuppressKeyPress = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Escape)
                    {
                        e.SuppressKeyPress = true;
                    }
                };
                this.numericUpDown2 = new ParameterNumericUpDown(SettingsParam2.IsHex, SettingsParam2.DefaultValue, SettingsParam2.MinimumValue, SettingsParam2.MaximumValue, SettingsParam2.IncrementValue, SettingsParam2.DecimalPlaces, 0);
                this.numericUpDown2.KeyDown += (object sender, KeyEventArgs e) => {
                    if (e.KeyCode == Keys.Return)
                    {
                        Task.Factory.StartNew(async () =>
                        {
                            await Task.Delay(10);
                            this.Invoke((MethodInvoker)(() =>
                            {
                                SetCommand?.Invoke(SettingsParam1, this.numericUpDown1.ParamValue, SettingsParam2, this.numericUpDown2.ParamValue);
                            }));
                        });
                        e.SuppressKeyPress = true;
                        return;
                    }
                    if (e.KeyCode == Keys.Escape)
                    {
                        e.SuppressKeyPress = true;
                    }
                };

                ANumericPanel1 = new ParameterRightAllignedPanel(80, 6, InternalTabIndex++);
                ANumericPanel1.SuspendLayout();
                Label ALabelCmInt = new Label() { Text = SettingsParam1.Title, Dock = DockStyle.Left, AutoSize = true, Padding = new Padding(0, 4, 0, 0) };
                // The box is added before its caption, so the left-docked caption is placed first
                // and the box fills the remaining 80 px panel.
                ANumericPanel1.Controls.Add(this.numericUpDown1);
                ANumericPanel1.Controls.Add(ALabelCmInt);
                ANumericPanel1.ResumeLayout();

                // The second panel is added later, so it is docked first and ends up right of the
                // first one.
                ANumericPanel2 = new ParameterRightAllignedPanel(80, 6, InternalTabIndex++);
                ANumericPanel2.SuspendLayout();
                Label ALabel2CmInt = new Label() { Text = SettingsParam2.Title, Dock = DockStyle.Left, AutoSize = true, Padding = new Padding(0, 4, 0, 0) };
                ANumericPanel2.Controls.Add(this.numericUpDown2);
                ANumericPanel2.Controls.Add(ALabel2CmInt);
                ANumericPanel2.ResumeLayout();

                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(40, 4, InternalTabIndex++);
                AButtonSetPanel.SuspendLayout();
                AButtonSetPanel.Controls.Add(new ParameterButton(0, "Set", (object sender, EventArgs e) => {
                    SetCommand?.Invoke(SettingsParam1, this.numericUpDown1.ParamValue, SettingsParam2, this.numericUpDown2.ParamValue);
                }));
                AButtonSetPanel.ResumeLayout();
                
                this.SuspendLayout();
                this.Controls.Add(ALabelMax2);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.ANumericPanel1);
                this.Controls.Add(this.ANumericPanel2);
                this.Controls.Add(AButtonSetPanel);
                this.ResumeLayout();
            }

            /// <summary>
            /// Minimum is written before Maximum; NumericUpDown keeps its current value inside the
            /// new limits itself.
            /// </summary>
            public void OverrideMinMax1(decimal AMinimum, decimal AMaximum)
            {
                this.numericUpDown1.Minimum = AMinimum;
                this.numericUpDown1.Maximum = AMaximum;
            }

            public void OverrideMinMax2(decimal AMinimum, decimal AMaximum)
            {
                this.numericUpDown2.Minimum = AMinimum;
                this.numericUpDown2.Maximum = AMaximum;
            }

            /// <summary>
            /// Adds a further right-docked button that sends both boxes' values with the two
            /// settings passed here.
            /// </summary>
            public void AddCommand(string AButtonText, int AButtonSetWidth, SettingsManager_BaseParam ASettingsParam1, SettingsManager_BaseParam ASettingsParam2, Action<SettingsManager_BaseParam, decimal, SettingsManager_BaseParam, decimal> ASetCommand)
            {
                ParameterRightAllignedPanel AButtonSetPanel = new ParameterRightAllignedPanel(AButtonSetWidth, 4, InternalTabIndex++);
                AButtonSetPanel.SuspendLayout();
                AButtonSetPanel.Controls.Add(new ParameterButton(0, AButtonText,
                    (object sender, EventArgs e) => { ASetCommand?.Invoke(ASettingsParam1, this.numericUpDown1.ParamValue, ASettingsParam2, this.numericUpDown2.ParamValue); }));
                AButtonSetPanel.ResumeLayout();
                this.Controls.Add(AButtonSetPanel);
            }

            /// <summary>
            /// Both boxes are clamped into their ranges. One warning icon covers the pair and shows
            /// if either value is not valid.
            /// </summary>
            public void UpdateValues(SettingsManager_IntParam SettingsParam1, SettingsManager_IntParam SettingsParam2, bool F_ShowWarnings)
            {
                numericUpDown1.ParamValue = SettingsParam1.ParamValue;
                numericUpDown2.ParamValue = SettingsParam2.ParamValue;
                AImageWarning.Visible = (F_ShowWarnings && (!SettingsParam1.ParamValid || !SettingsParam2.ParamValid));
            }
        }

        /// <summary>
        /// On/off row: a sliding switch, a small upper-case state text next to it, and an immediate
        /// send on every user toggle.
        /// </summary>
        public class ToggleSwitchParameter : BaseParam
        {
            private bool eventsEnabled;
            private ParameterToggleSwitch toggleSwitch;
            private Label labelState;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel AComboBoxPanel;

            /// <summary>
            /// State texts taken from the setting's Values: index 0 for off, index 1 for on.
            /// </summary>
            private string textOn = "";
            private string textOff = "";

            public int ParamWidth
            {
                set { this.AComboBoxPanel.ParamWidth = value; }
            }

            public ToggleSwitchParameter(int ATabIndex, SettingsManager_ToggleSwitchParam SettingsParam, Action<SettingsManager_ToggleSwitchParam, bool> SetCommand)
            {
                this.Settings = SettingsParam;
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                // A list shorter than two entries leaves the missing texts empty. Values {"off",
                // "on"} give the label "ON" or "OFF".
                textOn = SettingsParam.Values.Length >= 2 ? SettingsParam.Values[1] : "";
                textOff = SettingsParam.Values.Length >= 1 ? SettingsParam.Values[0] : "";

                int TabPriority = 0;
                this.AImageWarning = new ParameterWarningImage(TabPriority++);
                ParameterTitleLabel ALabelTitle = new ParameterTitleLabel(SettingsParam.Title, TabPriority++);

                // The state label is empty until the first toggle or UpdateValue writes it.
                this.labelState = new Label
                {
                    Text = "",
                    AutoSize = true,
                    Dock = DockStyle.Right,
                    Padding = new Padding(0, 6, 0, 0),
                    Font = new Font("Microsoft Sans Serif", 7f, FontStyle.Regular),
                    ForeColor = VelnoriaColorTable.Pantone383C(),
                    BackColor = Color.Transparent
                };

                // Built with the setting's current value; the IsOn write in the constructor raises
                // SliderValueChanged before this row subscribes, so nothing is sent. Diameter and
                // WidthScale then reshape the switch through OnResize.
                this.toggleSwitch = new ParameterToggleSwitch(SettingsParam.ParamValue, "", 0)
                {
                    Diameter = 18,
                    WidthScale = 2.4F,
                };
                // Runs after each IsOn assignment. When the gate is open, the label is updated and
                // the new state is sent with this.Settings cast to ToggleSwitchParam.
                this.toggleSwitch.SliderValueChanged += (object sender, EventArgs e) => {
                    if (eventsEnabled)
                    {
                        labelState.Text = this.toggleSwitch.ParamValue ? textOn.ToUpper() : textOff.ToUpper();
                        SetCommand?.Invoke((SettingsManager_ToggleSwitchParam)this.Settings, this.toggleSwitch.ParamValue);
                    }
                };
                // Replaces the Fill docking set by ParameterToggleSwitch, so the switch keeps its
                // own width at the left of its panel.
                this.toggleSwitch.Dock = DockStyle.Left;

                this.AComboBoxPanel = new ParameterRightAllignedPanel(120, 4, TabPriority++);
                this.AComboBoxPanel.SuspendLayout();
                this.AComboBoxPanel.Controls.Add(labelState);
                // Added after the label, the switch is docked first on the left; the right-docked
                // label then sits at the far right of the 120 px panel.
                this.AComboBoxPanel.Controls.Add(toggleSwitch);
                this.AComboBoxPanel.ResumeLayout();
                this.AComboBoxPanel.BackColor = Color.Transparent;

                this.SuspendLayout();
                this.Controls.Add(ALabelTitle);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.AComboBoxPanel);
                this.ResumeLayout();

                // Opened only now, so the switch's construction-time state change never reaches
                // SetCommand.
                eventsEnabled = true;
            }

            /// <summary>
            /// The gate is closed while writing, so the device's value only moves the switch and
            /// label and is not sent back. The switch still animates to the new position.
            /// </summary>
            public void UpdateValue(SettingsManager_ToggleSwitchParam SettingsParam, bool F_ShowWarnings)
            {
                this.eventsEnabled = false;
                this.toggleSwitch.ParamValue = SettingsParam.ParamValue;
                labelState.Text = this.toggleSwitch.ParamValue ? textOn.ToUpper() : textOff.ToUpper();
                this.AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
                this.eventsEnabled = true;
            }
        }

        /// <summary>
        /// Slider row. It either sends on every scroll step or only on a Set button, and can show
        /// formatted text of the value next to the slider.
        /// </summary>
        public class SliderParameter : BaseParam
        {
            private int InternalTabIndex;


            private ParameterTitleLabel ALabelTitle;
            private Label StatusLabel;

            private ParameterTrackBar trackBar;
            private ParameterWarningImage AImageWarning;
            private ParameterRightAllignedPanel ATrackPanel;
            private ParameterRightAllignedPanel ASetButton;

            /// <summary>
            /// Turns the slider value into the status text, for example a value followed by a unit.
            /// </summary>
            public delegate string FormatStatusLineDelegate(decimal AValue);
            private FormatStatusLineDelegate formatStatusLine;

            public int ParamWidth
            {
                set { ATrackPanel.ParamWidth = value; }
            }

            /// <summary>
            /// StatusLabel exists only when a formatter was passed to the constructor.
            /// </summary>
            public int StatusWidth
            {
                set { StatusLabel.Width = value; }
            }

            /// <summary>
            /// Called with the value when the user lets go of the slider.
            /// </summary>
            public Action<SettingsManager_BaseParam, decimal> OnMouseUpUser { get; set; }

            /// <summary>
            /// F_ButtonCommand chooses the send mode: false sends on every Scroll event, true adds
            /// a Set button and Scroll only updates the status text.
            /// </summary>
            public SliderParameter(int ATabIndex, bool F_ButtonCommand, SettingsManager_BaseParam SettingsParam, FormatStatusLineDelegate FormatStatusLine, Action<SettingsManager_BaseParam, decimal> SetCommand)
            {
                this.Settings = SettingsParam;
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                formatStatusLine = FormatStatusLine;

                AImageWarning = new ParameterWarningImage(InternalTabIndex++);
                ALabelTitle = new ParameterTitleLabel(SettingsParam.Title, InternalTabIndex++);

                this.trackBar = new ParameterTrackBar(SettingsParam.DefaultValue, SettingsParam.MinimumValue, SettingsParam.MaximumValue, SettingsParam.IncrementValue, 0);
                // Scroll fires for user moves of the slider; programmatic ParamValue writes in
                // UpdateValue do not raise it.
                this.trackBar.Scroll += (object sender, EventArgs e) =>
                {
                    if (!F_ButtonCommand)
                    {
                        SetCommand?.Invoke(this.Settings, trackBar.ParamValue);
                    }
                    if (formatStatusLine != null && StatusLabel != null)
                    {
                        StatusLabel.Text = formatStatusLine(this.trackBar.ParamValue);
                    }
                };

                // Reports the slider value when the mouse is released over the slider, whatever
                // the send mode.
                this.trackBar.MouseUp += (object sender, MouseEventArgs e) => { OnMouseUpUser?.Invoke(this.Settings, this.trackBar.ParamValue); };

                this.ATrackPanel = new ParameterRightAllignedPanel(80, 6, InternalTabIndex++);
                this.ATrackPanel.SuspendLayout();
                this.ATrackPanel.Controls.Add(this.trackBar);
                this.ATrackPanel.ResumeLayout();

                this.SuspendLayout();
                this.Controls.Add(this.ALabelTitle);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.ATrackPanel);
                // The status label is added after the track panel, so it is docked first and sits
                // to the right of the slider, 30 px wide by default.
                if (FormatStatusLine != null)
                {
                    StatusLabel = new Label();
                    StatusLabel.AutoSize = false;
                    StatusLabel.Dock = DockStyle.Right;
                    StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    StatusLabel.Width = 30;
                    this.Controls.Add(StatusLabel);
                }

                // The Set button comes last, so it sits at the far right, beyond the status label.
                if (F_ButtonCommand)
                {
                    this.ASetButton = new ParameterRightAllignedPanel(40, 4, InternalTabIndex++);
                    this.ASetButton.SuspendLayout();
                    this.ASetButton.Controls.Add(new ParameterButton(0, "Set", (object sender, EventArgs e) => { SetCommand?.Invoke(this.Settings, this.trackBar.ParamValue); }));
                    this.ASetButton.ResumeLayout();
                    this.Controls.Add(this.ASetButton);
                }
                this.ResumeLayout();
            }

            public void UpdateValue(SettingsManager_IntParam SettingsParam, bool F_ShowWarnings)
            {
	            // Out-of-range or fractional values follow ParameterTrackBar's rules: truncation,
	            // and no move when the value is outside the range.
	            trackBar.ParamValue = SettingsParam.ParamValue;
                AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;                
                // The status text is refreshed from the slider's position after the update, not
                // from the raw setting.
                if (formatStatusLine != null && StatusLabel != null)
                {
                    StatusLabel.Text = formatStatusLine(this.trackBar.ParamValue);
                }
            }

            /// <summary>
            /// Disables the set-button panel as a whole, which also disables the button inside it.
            /// </summary>
            public void SetEnabled(bool F_Enabled)
            {
                this.ALabelTitle.Enabled = F_Enabled;
                this.trackBar.Enabled = F_Enabled;
                if (this.StatusLabel != null) { this.StatusLabel.Enabled = F_Enabled; }
                if (this.ASetButton != null) { this.ASetButton.Enabled = F_Enabled; }
            }
        }

        /// <summary>
        /// Label plus one button; the click handler receives the button's own text, so one handler
        /// can serve several such rows.
        /// </summary>
        public class SingleButtonParameter : Panel
        {
            private ParameterRightAllignedPanel AComboBoxButton;

            public int ParamWidth
            {
                set { this.AComboBoxButton.ParamWidth = value; }
            }

            public SingleButtonParameter(int ATabIndex, string AText, string ButtonText, Action<string> OnSetClick)
            {
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Top;
                this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

                int TabPriority = 0;
                ParameterTitleLabel ALabelTitle = new ParameterTitleLabel(AText, TabPriority++);
                this.AComboBoxButton = new ParameterRightAllignedPanel(60, 4, TabPriority++);
                ParameterButton AButtonSet = new ParameterButton(0, ButtonText, (object sender, EventArgs e) => { OnSetClick?.Invoke(ButtonText); });
                this.AComboBoxButton.SuspendLayout();
                this.AComboBoxButton.Controls.Add(AButtonSet);
                this.AComboBoxButton.ResumeLayout();

                this.SuspendLayout();
                this.Controls.Add(ALabelTitle);
                this.Controls.Add(this.AComboBoxButton);
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// A full-width button only, in a 32 px top panel, calling a parameterless action.
        /// </summary>
        public class SingleButtonCommand : BaseParam
        {
            private ParameterButton AParameterButton;
            public SingleButtonCommand(int ATabIndex, string ButtonText, Action OnSetClick)
            {
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(4, 0, 0, 0);

	            this.AParameterButton = new ParameterButton(0, ButtonText, (object sender, EventArgs e) => { OnSetClick?.Invoke(); });
                ParameterTopAllignedPanel AButtonSetPanel = new ParameterTopAllignedPanel(32, 4, 0);


	            AButtonSetPanel.SuspendLayout();
	            AButtonSetPanel.Controls.Add(this.AParameterButton);
	            AButtonSetPanel.ResumeLayout();

                this.SuspendLayout();
                this.Controls.Add(AButtonSetPanel);
                this.ResumeLayout();
            }

            /// <summary>
            /// Lets callers relabel and recolour the button, for example to show a running or
            /// stopped state.
            /// </summary>
            public void SetButtonText(string AText, Color ATextColor)
            {
                AParameterButton.Text = AText;
                AParameterButton.ForeColor = ATextColor;
            }
        }

        /// <summary>
        /// Previous/next navigator over a list of strings; the middle label shows the current
        /// string, and each move reports the new index.
        /// </summary>
        public class NavigatorPanel : Panel
        {
            private BindingNavigator bindingNavigator;
            private BindingSource bindingSource;
            private ToolStripButton toolStripButtonPrev;
            private BindableToolStripStatusLabel toolStripLabel;
            private ToolStripButton toolStripButtonNext;

            /// <summary>
            /// Index of the current entry in the string array given to the constructor.
            /// </summary>
            public int Position
            {
                get { return this.bindingSource.Position; }
            }

            /// <summary>
            /// Components are handed to AContainer so they are disposed with it. Both BeginInit
            /// calls are matched by EndInit at the end, after all properties are set.
            /// </summary>
            public NavigatorPanel(int ATabIndex, IContainer AContainer, string[] ADataSource, Action<int> OnContentChanged)
	        {
                this.bindingNavigator = new BindingNavigator(AContainer);
                this.bindingSource = new BindingSource(AContainer);
                this.toolStripButtonPrev = new ToolStripButton();
                this.toolStripLabel = new BindableToolStripStatusLabel();
                this.toolStripButtonNext = new ToolStripButton();
                this.SuspendLayout();
                ((ISupportInitialize)(this.bindingNavigator)).BeginInit();
                this.bindingNavigator.SuspendLayout();
                ((ISupportInitialize)(this.bindingSource)).BeginInit();
                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Top;
                this.Size = new System.Drawing.Size(0, 32);
                this.Padding = new Padding(9, 0, 4, 0);
                this.Controls.Add(this.bindingNavigator);
                // 
                // bindingNavigator
                // 
                this.bindingNavigator.AddNewItem = null;
                this.bindingNavigator.AllowMerge = false;
                this.bindingNavigator.Dock = DockStyle.Fill;
                this.bindingNavigator.TabIndex = 0;
                this.bindingNavigator.TabStop = true;
                this.bindingNavigator.BackColor = Color.Transparent;
                this.bindingNavigator.BindingSource = this.bindingSource;
                // The count, delete, position and first/last items are cleared, so the navigator
                // has only the prev and next buttons. BindingNavigator enables and disables those
                // two at the ends of the list.
                this.bindingNavigator.CountItem = null;
                this.bindingNavigator.DeleteItem = null;
                this.bindingNavigator.GripStyle = ToolStripGripStyle.Hidden;
                this.bindingNavigator.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonPrev,
                this.toolStripLabel,
                this.toolStripButtonNext});
                this.bindingNavigator.PositionItem = null;
                this.bindingNavigator.MoveFirstItem = null;
                this.bindingNavigator.MovePreviousItem = this.toolStripButtonPrev;
                this.bindingNavigator.MoveNextItem = this.toolStripButtonNext;
                this.bindingNavigator.MoveLastItem = null;
                // 
                // bindingSource
                // 
                this.bindingSource.DataSource = ADataSource;
                // Fires on each change of current item, including the initial one when the data
                // source is attached; OnContentChanged may be null.
                this.bindingSource.CurrentChanged += (object sender, EventArgs e) =>
                {
                    if (OnContentChanged != null)
                    {
                        OnContentChanged(this.Position);
                    }
                };
                // 
                // toolStripButtonPrev
                // 
                this.toolStripButtonPrev.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.toolStripButtonPrev.Image = DeviceMan.Properties.Resources.arrow_left;
                this.toolStripButtonPrev.Padding = new Padding(10, 0, 10, 0);
                // 
                // toolStripLabel
                // 
                this.toolStripLabel.BackColor = Color.Transparent;
                this.toolStripLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
                this.toolStripLabel.TextAlign = ContentAlignment.MiddleCenter;
                // An empty data member binds Text to the current item itself, so the label shows
                // the current string from ADataSource.
                this.toolStripLabel.DataBindings.Add(new Binding("Text", this.bindingSource, "", false));
                // 
                // toolStripButtonNext
                // 
                this.toolStripButtonNext.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.toolStripButtonNext.Image = DeviceMan.Properties.Resources.arrow_right;
                this.toolStripButtonNext.Padding = new Padding(10, 0, 10, 0);
                ((ISupportInitialize)(this.bindingNavigator)).EndInit();
                // Layout is resumed without an immediate pass, then PerformLayout runs once for
                // the navigator and once for the panel.
                this.bindingNavigator.ResumeLayout(false);
                this.bindingNavigator.PerformLayout();
                ((ISupportInitialize)(this.bindingSource)).EndInit();
                this.ResumeLayout(false);
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Grid of checkboxes, one per bit of a 16-bit mask. Ticking boxes sends the combined mask,
        /// and SetChecksEnabled chooses which bits may be changed.
        /// </summary>
        public class ASR650ActiveAntennasParameter : Panel
        {
            private bool eventsEnabled;
            /// <summary>
            /// Grid size and cell size; row height and column width can be changed later through
            /// the setters below.
            /// </summary>
            private int _rowsNumber = 1;
            private int _columnsNumber = 1;
            private int _rowHeight = 32;
            private int _columnWidth = 80;

            /// <summary>
            /// Gives the caption of the checkbox for a bit index; null leaves the boxes without
            /// text.
            /// </summary>
            public delegate string FormatItemNameDelegate(int AIndex);

            private ParameterWarningImage AImageWarning;
            private List<ParameterCheckBox> CheckBoxList;
            private ParameterRightAllignedPanel ACheckBoxListPanel;

            public int ParamWidth
            {
                set { ACheckBoxListPanel.ParamWidth = value; }
            }

            /// <summary>
            /// Changes each row panel's height and the whole row's height to rows × height + 10;
            /// with 2 rows of 32 that is 74 px.
            /// </summary>
            public int RowHeight
            {
                set {
                    _rowHeight = value;
                    this.Size = new System.Drawing.Size(0, _rowHeight * _rowsNumber + 10);
                    foreach (Control c in ACheckBoxListPanel.Controls)
                    {
                        if (c is Panel) { (c as Panel).Height = value; }
                    }
                }
            }

            /// <summary>
            /// Also widens the grid panel to columns × width + 16 for its border and padding; 4
            /// columns of 80 give 336 px.
            /// </summary>
            public int ColumnWidth
            {
                set {
                    _columnWidth = value;
                    ACheckBoxListPanel.Width = _columnWidth * _columnsNumber + 16;
                    foreach (ParameterCheckBox c in CheckBoxList)
                    {
                        c.Width = value;
                    }
                }
            }

            /// <summary>
            /// FormatItemName may be null. ARows or AColumns of 0 or less yield an empty grid panel
            /// of the computed size.
            /// </summary>
            public ASR650ActiveAntennasParameter(int ATabIndex, int ARows, int AColumns, SettingsManager_BaseParam SettingsParam, FormatItemNameDelegate FormatItemName, Action<SettingsManager_BaseParam, decimal> SetCommand)
            {
                _rowsNumber = ARows;
                _columnsNumber = AColumns;

                this.TabIndex = ATabIndex;
                this.Dock = DockStyle.Top;
                this.Size = new System.Drawing.Size(0, _rowHeight * _rowsNumber + 10);
                this.Padding = new Padding(4, 0, 0, 0);

                int TabPriority = 0;
                this.AImageWarning = new ParameterWarningImage(TabPriority++);

                ParameterTopAllignedPanel AValuesTitlePanel = new ParameterTopAllignedPanel(32, 0, TabPriority++);
                AValuesTitlePanel.SuspendLayout();
                AValuesTitlePanel.Controls.Add(new ParameterTitleLabel(SettingsParam.Title, 0));
                AValuesTitlePanel.ResumeLayout();

                CheckBoxList = new List<ParameterCheckBox>();

                this.ACheckBoxListPanel = new ParameterRightAllignedPanel(_columnWidth * AColumns + 16, 6, TabPriority++);
                this.ACheckBoxListPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                this.ACheckBoxListPanel.SuspendLayout();
                if (ARows > 0)
                {
                    for (int a = 0; a < ARows; a++)
                    {
                        // Row panels are bottom-docked and the last one added is docked first, so
                        // row 0 ends up at the top and the last row at the bottom.
                        ParameterBottomAllignedPanel ARowPanel = new ParameterBottomAllignedPanel(_rowHeight, 0, TabPriority++);
                        ARowPanel.SuspendLayout();
                        if (AColumns > 0)
                        {
                            // Columns are added from last to first with left docking, so column 0,
                            // added last, is docked first and sits at the far left.
                            for (int i = AColumns - 1; i >= 0; i--)
                            {
                                // Bits run down each column first. With 2 rows and 4 columns the
                                // top row holds bits 0, 2, 4, 6 and the bottom row bits 1, 3, 5,
                                // 7.
                                int AIndex = i * ARows + a;
                                string ItemName = FormatItemName != null ? FormatItemName(AIndex) : null;
                                ParameterCheckBox ACheckBox = new ParameterCheckBox(false, ItemName, i);
                                ACheckBox.AutoSize = false;
                                ACheckBox.Width = _columnWidth;
                                ACheckBox.Dock = DockStyle.Left;
                                ACheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                                ACheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
                                // Each box gets its own bold font here; a later SetEnabled call
                                // swaps it for the shared bold or regular font.
                                ACheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                                // The colour is set on every change. The mask is sent only when
                                // the gate is open, so UpdateValue and construction never send.
                                ACheckBox.CheckedChanged += (object sender, EventArgs e) =>
                                {
                                    UpdateCheckAppearance(sender);
                                    if (eventsEnabled) { this.SetNewValue(CheckBoxList, SettingsParam, SetCommand); }
                                };
                                // The bit index lives in Tag; UpdateValue, SetNewValue and
                                // SetChecksEnabled all read it back from there.
                                ACheckBox.Tag = AIndex;

                                CheckBoxList.Add(ACheckBox);
                                this.UpdateCheckAppearance(ACheckBox);
                                ARowPanel.Controls.Add(ACheckBox);
                            }
                        }
                        ARowPanel.ResumeLayout();
                        this.ACheckBoxListPanel.Controls.Add(ARowPanel);
                    }
                }
                this.ACheckBoxListPanel.ResumeLayout();



                this.SuspendLayout();
                this.Controls.Add(AValuesTitlePanel);
                this.Controls.Add(this.AImageWarning);
                this.Controls.Add(this.ACheckBoxListPanel);
                this.ResumeLayout();

                eventsEnabled = true;
            }

            /// <summary>
            /// Each box is set from its bit with the gate closed. A value of 5 (binary 101) ticks
            /// the boxes for bits 0 and 2 and clears all others.
            /// </summary>
            public void UpdateValue(SettingsManager_IntParam SettingsParam, bool F_ShowWarnings)
            {
                eventsEnabled = false;
                // The decimal is cut to int and then to its low 16 bits, the width of the mask.
                ushort AMask = (ushort)(int)SettingsParam.ParamValue;
                foreach (ParameterCheckBox ACheckBox in CheckBoxList)
                {
                    if (ACheckBox.Tag is int)
                    {
                        int BitIndex = (int)ACheckBox.Tag;
                        ushort BitMask = (ushort)(1 << BitIndex);
                        ACheckBox.ParamValue = ((AMask & BitMask) != 0);
                    }
                }

                this.AImageWarning.Visible = F_ShowWarnings && !SettingsParam.ParamValid;
                eventsEnabled = true;
            }

            /// <summary>
            /// Rebuilds the whole mask from every ticked box rather than changing one bit, so the
            /// sent value always matches the screen. Ticked bits 1 and 3 give 2 + 8 = 10.
            /// </summary>
            private void SetNewValue(List<ParameterCheckBox> CheckBoxList, SettingsManager_BaseParam SettingsParam, Action<SettingsManager_BaseParam, decimal> SetCommand)
            {
                ushort AMask = 0;
                foreach (ParameterCheckBox ACheckBox in CheckBoxList)
                {
                    if (ACheckBox.Tag is int && ACheckBox.ParamValue == true)
                    {
                        int BitIndex = (int)ACheckBox.Tag;
                        ushort BitMask = (ushort)(1 << BitIndex);
                        AMask |= BitMask;
                    }
                }
                // The ushort mask is widened to decimal when passed to SetCommand.
                if (SetCommand != null) { SetCommand(SettingsParam, AMask); }
            }

            /// <summary>
            /// Sets the same colour whatever the check state; boxes that are not checkboxes are
            /// ignored.
            /// </summary>
            private void UpdateCheckAppearance(object sender)
            {
                if (sender is System.Windows.Forms.CheckBox)
                {
                    (sender as System.Windows.Forms.CheckBox).ForeColor = VelnoriaColorTable.Pantone315C();
                }
            }

            /// <summary>
            /// Set-only shortcut for SetChecksEnabled.
            /// </summary>
            public ulong CheckEnabled
            {
                set { SetChecksEnabled(value); }
            }

            /// <summary>
            /// A box is enabled, and bold, only when its bit is set in AMask. Mask 0x3 enables bits
            /// 0 and 1 and disables the rest.
            /// </summary>
            public void SetChecksEnabled(ulong AMask)
            {
                foreach (ParameterCheckBox ACheckBox in CheckBoxList)
                {
                    if (ACheckBox.Tag is int)
                    {
                        int BitIndex = (int)ACheckBox.Tag;
                        ACheckBox.SetEnabled(((long)AMask & (1L << BitIndex)) != 0L);
                    }
                }
            }
        }

        /// <summary>
        /// The Advanced button of a settings panel. It folds the panel down to the height it had
        /// when linked and opens it again to the height of all its rows.
        /// </summary>
        public class AppParamAdvancedButton : System.Windows.Forms.CheckBox
        {
            /// <summary>
            /// collapsedHeight is the panel's height at the moment it was linked; closing always
            /// returns to it.
            /// </summary>
            private Panel associatedPanel;
            private int collapsedHeight;

            /// <summary>
            /// Link the panel while it shows its folded size, because that height is taken as the
            /// closed height.
            /// </summary>
            public Panel AssociatedPanel
            {
                set
                {
                    associatedPanel = value;
                    collapsedHeight = value.Height;
                }
            }

            /// <summary>
            /// Appearance.Button shows the checkbox as a toggle button: pressed means opened.
            /// </summary>
            public AppParamAdvancedButton()
            {
                this.Text = "Advanced";
                this.Appearance = Appearance.Button;
                this.UseVisualStyleBackColor = true;
                // Does nothing until a panel is linked. Closing sets the stored height; opening
                // adds each top-docked child's height, so a panel linked at 40 px with two 32 px
                // rows opens to 104 px.
                this.CheckedChanged += (object sender, EventArgs e) =>
                {
                    if (associatedPanel == null) return;
                    // Opened, the panel adds the height of every row docked at its top.
                    int AHeight = collapsedHeight;
                    if (this.Checked)
                        foreach (Control c in associatedPanel.Controls)
                            if (c.Dock == DockStyle.Top) AHeight += c.Height;
                    associatedPanel.Height = AHeight;
                };
            }
        }

        /// <summary>
        /// One group of application parameters: its key, title, category path and description.
        /// </summary>
        public class ApplicationParameter
        {
            /// <summary>
            /// Plain public fields; only the key is set by the constructor, and the others start
            /// null until assigned.
            /// </summary>
            public string paramKey;
            public string paramTitle;
            public string paramCategory;
            public string paramDescription;

            public ApplicationParameter(string AKey)
            {
                paramKey = AKey;
            }
        }

        /// <summary>
        /// Kept in a tab page's Tag: the page and the panel that shows its parameters.
        /// </summary>
        public class AppTabPageData
        {
            /// <summary>
            /// The panel is not set by the constructor and stays null until assigned.
            /// </summary>
            public TabPage tabPage;
            public Panel tabPageParamViewerPanel;

            public AppTabPageData(TabPage ATabPage)
            {
                tabPage = ATabPage;
            }
        }

        /// <summary>
        /// A details-view table whose panel height follows its number of lines, so it sits in a
        /// stack of top-docked rows without a scrollbar of its own.
        /// </summary>
        public class ListViewParameter : Panel
        {
            /// <summary>
            /// Pixel height assumed per table line when sizing the panel.
            /// </summary>
            private static int ListViewLineHeight = 19;
            private ListView AListView;

            /// <summary>
            /// Starts 80 px high. Single, full-row selection stays visible when the table loses
            /// focus.
            /// </summary>
            public ListViewParameter(int ATabIndex, ColumnHeader[] AHeader, ColumnHeaderStyle AHeaderStyle)
            {
	            this.TabIndex = ATabIndex;
	            this.Dock = DockStyle.Top;
	            this.Size = new System.Drawing.Size(0, 80);
                this.Padding = new Padding(4, 0, 0, 0);

                this.AListView = new ListView();
                this.AListView.BorderStyle = BorderStyle.None;
                this.AListView.Columns.AddRange(AHeader);
                this.AListView.Dock = DockStyle.Fill;
                this.AListView.FullRowSelect = true;
                this.AListView.HeaderStyle = AHeaderStyle;
                this.AListView.HideSelection = false;
                this.AListView.MultiSelect = false;
                this.AListView.TabIndex = 0;
                this.AListView.UseCompatibleStateImageBehavior = false;
                this.AListView.View = View.Details;
                // Each column starts as wide as its header text; the loop does nothing when there
                // are no columns.
                if (this.AListView.Columns.Count > 0)
                {
                    for (int a = 0; a < this.AListView.Columns.Count; a++)
                    {
                        this.AListView.Columns[a].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                    }
                }

                this.SuspendLayout();
                this.Controls.Add(this.AListView);
                this.ResumeLayout();
            }

            /// <summary>
            /// Writes one line, adding blank lines before it if needed, then resizes the panel.
            /// Three lines give 3 × 19 + 38 = 95 px.
            /// </summary>
            public void UpdateLine(int ALineNumber, List<string> AValues)
            {
                this._updateLine(ALineNumber, AValues);
                int ExtraHeight = 2 * ListViewLineHeight; // Header und die horizontale Scrollbar haben unterschiedliche Höhen!!!
                this.Height = this.AListView.Items.Count * ListViewLineHeight + ExtraHeight;
            }

            /// <summary>
            /// Clears all items only when there are more than the new line count; otherwise
            /// existing lines are updated in place. Five items and three lines rebuild three; three
            /// items and five lines update three and append two.
            /// </summary>
            public void UpdateAllLines(List<List<string>> AValues)
            {
                int LineCount = 0;
                if (AValues != null) { LineCount += AValues.Count; }
                if (AListView.Items.Count > LineCount) { AListView.Items.Clear(); }
                int ALine = 0;
                if (AValues != null && AValues.Count > 0)
                {
                    for (int a = 0; a < AValues.Count; a++)
                    {
                        this._updateLine(ALine++, AValues[a]);
                    }
                }
                int ExtraHeight = 2 * ListViewLineHeight; // Header und die horizontale Scrollbar haben unterschiedliche Höhen!!!
                this.Height = this.AListView.Items.Count * ListViewLineHeight + ExtraHeight;
            }

            /// <summary>
            /// Makes line ALine exist, then brings its cells to AValues. Null or empty AValues
            /// leave a single empty cell.
            /// </summary>
            private void _updateLine(int ALine, List<string> AValues)
            {
                while (AListView.Items.Count <= ALine)
                {
                    if (AListView.Items.Count == ALine)
                    {
                        ListViewItem AItem;
                        if (AValues != null && AValues.Count > 0)
                        {
                            AItem = new ListViewItem(AValues[0]);
                            if (AValues.Count > 1)
                            {
                                for (int a = 1; a < AValues.Count; a++)
                                {
                                    AItem.SubItems.Add(AValues[a]);
                                }
                            }
                        }
                        else
                        {
                            AItem = new ListViewItem("");
                        }
                        this.AListView.Items.Add(AItem);
                    }
                    else
                    {
                        this.AListView.Items.Add(new ListViewItem(""));
                    }
                }

                // A freshly created item already matches and passes through the equal-count branch
                // with no changes.
                ListViewItem AListViewItem = this.AListView.Items[ALine];
                if (AValues != null && AValues.Count > 0)
                {
                    // With the same number of cells, only texts that differ are written, so
                    // unchanged cells are not touched.
                    if (AListViewItem.SubItems.Count == AValues.Count)
                    {
                        for (int a=0;a< AValues.Count;a++)
                        {
                            if (!AListViewItem.SubItems[a].Text.Equals(AValues[a])) { AListViewItem.SubItems[a].Text = AValues[a]; }
                        }
                    }
                    else
                    {
                        // A different cell count rebuilds the cells; SubItems[0] is the item's own
                        // text, so the first value becomes the line's main text.
                        AListViewItem.SubItems.Clear();
                        for (int a = 0; a < AValues.Count; a++)
                        {
                            AListViewItem.SubItems.Add(AValues[a]);
                        }
                    }
                }
                else
                {
                    // Empty input leaves one empty cell: an existing single cell is blanked only
                    // if it holds text, and any other count is rebuilt.
                    if (AListViewItem.SubItems.Count == 1)
                    {
                        if (AListViewItem.SubItems[0].Text.Length > 0) { AListViewItem.SubItems[0].Text = ""; }
                    }
                    else
                    {
                        AListViewItem.SubItems.Clear();
                        AListViewItem.SubItems.Add("");
                    }
                }
            }
        }

    }
}
