/*
 * Styling pieces for a WinForms UI: a small palette of fixed colours with adjustable alpha, a menu
 * colour table built from it, and three custom controls. The menu table reads the palette on every
 * property access, so changing a colour there changes each menu area that uses it. The label and
 * the button draw their own text with TextRenderer, creating and disposing a bold font on each
 * paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Each method returns a fixed RGB colour whose alpha is the argument, 255 (opaque) by default;
    /// Color.FromArgb throws for an alpha outside 0 to 255.
    /// </summary>
    public class VelnoriaColorTable
    {
        public static Color Pantone127C(int AAlpha = 255) { return Color.FromArgb(AAlpha, 243, 221, 109); }
        public static Color Pantone158C(int AAlpha = 255) { return Color.FromArgb(AAlpha, 232, 119, 34); }
        public static Color Pantone315C(int AAlpha = 255) { return Color.FromArgb(AAlpha, 0, 103, 127); }
        public static Color Pantone383C(int AAlpha = 255) { return Color.FromArgb(AAlpha, 168, 173, 0); }
        public static Color Pantone533C(int AAlpha = 255) { return Color.FromArgb(AAlpha, 32, 42, 68); }
    }

    /// <summary>
    /// Colour table for a ToolStripProfessionalRenderer: nearly every area uses Pantone533C,
    /// selected items use Pantone315C, and gradients whose begin and end match give flat fills.
    /// </summary>
    public class ProfessionalColorTable_MenuBar : ProfessionalColorTable
    {
        // Background of the drop down menu:
        public override Color ToolStripDropDownBackground { get { return VelnoriaColorTable.Pantone533C(255); } }

        // Icon background part:
        public override Color ImageMarginGradientBegin { get { return VelnoriaColorTable.Pantone533C(255); } }
        /// <summary>
        /// The image margin fades by lowering alpha over the same base colour: 255 at the start,
        /// 155 in the middle and 55 at the end.
        /// </summary>
        public override Color ImageMarginGradientMiddle { get { return VelnoriaColorTable.Pantone533C(155); } }
        public override Color ImageMarginGradientEnd { get { return VelnoriaColorTable.Pantone533C(55); } }

        // Border of the menu
        public override Color MenuBorder { get { return VelnoriaColorTable.Pantone533C(255); } }

        // Border around a selected menu item:
        public override Color MenuItemBorder { get { return VelnoriaColorTable.Pantone533C(255); } }

        // Inner part of the selected menu item:
        public override Color MenuItemSelected { get { return VelnoriaColorTable.Pantone315C(255); } }

        // Overall top bar on the menu (should hardly ever  be visible)
        public override Color MenuStripGradientBegin { get { return VelnoriaColorTable.Pantone533C(255); } }
        /// <summary>
        /// The strip itself goes from opaque to alpha 55 of the same colour.
        /// </summary>
        public override Color MenuStripGradientEnd { get { return VelnoriaColorTable.Pantone533C(55); } }

        // Gradient for the menu item (main part of the menu):
        public override Color MenuItemSelectedGradientBegin { get { return VelnoriaColorTable.Pantone533C(255); } }
        public override Color MenuItemSelectedGradientEnd { get { return VelnoriaColorTable.Pantone533C(255); } }

        // Gradient for a pressed menu item:
        public override Color MenuItemPressedGradientBegin { get { return VelnoriaColorTable.Pantone533C(255); } }
        public override Color MenuItemPressedGradientEnd { get { return VelnoriaColorTable.Pantone533C(255); } }
    }

    public class VelnoriaLabel_DeviceType : Label
    {
        /// <summary>
        /// Replaces label painting entirely, since base.OnPaint is never called: text is drawn
        /// white when enabled and dark gray when disabled, vertically centred and wrapped, in a
        /// fixed 12-point bold font regardless of the Font property.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Enabled)
            {
                Color color = Color.White;
                // A new Font is created on every paint and is disposed after drawing.
                Font font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                TextFormatFlags flags = (TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                // Draws to ClientRectangle, so the text is laid out over the whole control.
                TextRenderer.DrawText(e.Graphics, Text, font, ClientRectangle, color, BackColor, flags);
                font.Dispose();
            }
            else
            {
                Color color = Color.DarkGray;
                Font font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                TextFormatFlags flags = (TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                TextRenderer.DrawText(e.Graphics, Text, font, ClientRectangle, color, BackColor, flags);
                font.Dispose();
            }
        }

    }
    public class NoFocusCueButton : Button
    {
        protected override bool ShowFocusCues
        {
            // Returning false stops the button from drawing its focus rectangle, even after
            // keyboard navigation.
            get { return false; }
        }
    }

    public class VelnoriaButton : System.Windows.Forms.Button
    {
        private Image _image;
        private bool ShowBorder { get; set; }
        public VelnoriaButton(Color AForeColor, Color ABackColor, Image AImage)
        {
            // Border size 0 hides the flat style's own border; the fore colour is kept as border
            // colour only for the custom border drawn on hover, and the pressed, hover and checked
            // states all share the given back colour.
            this.FlatAppearance.BorderSize = 0;
            _image = AImage;
            this.FlatAppearance.BorderColor = AForeColor;
            this.FlatAppearance.CheckedBackColor = ABackColor;
            this.FlatAppearance.MouseDownBackColor = ABackColor;
            this.FlatAppearance.MouseOverBackColor = ABackColor;
            this.FlatStyle = FlatStyle.Flat;
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Only records hover for OnPaint; the border appears when the control next repaints.
            ShowBorder = true;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ShowBorder = false;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            System.Windows.Forms.TextFormatFlags flags = System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.WordBreak;
            // Text is drawn again over the base painting, centred and bold; the Font is
            // disposed after drawing.
            using (Font font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, this.Text, font, this.ClientRectangle, this.ForeColor, this.BackColor, flags);
            // The image is drawn last, unscaled, with its top-left at (16, 10), so it sits over
            // any text in that area.
            e.Graphics.DrawImageUnscaled(_image, new Point(16, 10));
            // Draw Border
            if (this.DesignMode || ShowBorder)
            {
                Pen p = new Pen(this.FlatAppearance.BorderColor);
                // The rectangle is one pixel smaller than the control so its right and bottom
                // edges fall inside the client area.
                Rectangle displayRectange = new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1);
                e.Graphics.DrawRectangle(p, displayRectange);
                p.Dispose();
            }
        }
        /// <summary>
        /// Hidden from the designer's property grid; the base painting still follows it, but the
        /// extra bold text drawn above is always centred.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override System.Drawing.ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }
    }
}
