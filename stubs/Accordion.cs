// Stand-in for the Accordion control that InterfaceClass.cs (AccordionPanel, tDeviceControlAccordion) and
// MainForm.PortLookup.AppSettings.Database.cs (DeviceManager_AddDeviceAccordionPanel) use to stack the device
// settings sections. No registry serves it. It keeps one header CheckBox per content control, stacked top to
// bottom: checking a header shows its content below it, unchecking hides it, and with OpenOneOnly checking one
// header unchecks the others. Open sections share the height left by the headers by their fill weight.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
  public class Accordion : Panel
  {
    private class Section
    {
      public CheckBox Header;
      public Control Content;
      public double FillWeight;
      public Padding HeaderMargin;
    }

    private readonly List<Section> Sections = new List<Section>();
    private ToolTip HeaderToolTips;
    private bool FShowToolMenu;

    /// <summary>
    /// Space kept free between the accordion's edge and its sections.
    /// </summary>
    public Padding Insets = new Padding(0);

    /// <summary>
    /// Inner padding of a content control, used when Add is given none.
    /// </summary>
    public Padding ContentPadding = new Padding(0);

    /// <summary>
    /// Space around every open content control.
    /// </summary>
    public Padding ContentMargin = new Padding(0);

    /// <summary>
    /// Space around a header, used when Add is given none.
    /// </summary>
    public Padding CheckBoxMargin = new Padding(0);

    /// <summary>
    /// When set, checking a header unchecks every other header, so at most one section is open.
    /// </summary>
    public bool OpenOneOnly = false;

    /// <summary>
    /// When set, the accordion has a context menu to open or close all sections at once.
    /// </summary>
    public bool ShowToolMenu {
      get => FShowToolMenu;
      set {
        FShowToolMenu = value;
        ContextMenuStrip = value ? CreateToolMenu() : null;
      }
    }

    public Accordion() {
      Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Adds AContent as a new section at the bottom under a header reading AText, and gives back the header.
    /// AFillWeight is the section's share of the free height while open. A Padding.Empty AContentPadding or
    /// ACheckBoxMargin takes the accordion's ContentPadding or CheckBoxMargin; an empty AContentBackColor leaves the
    /// content's colour as it is.
    /// </summary>
    public CheckBox Add(Control AContent, string AText, Font AFont = null, string AToolTip = null, double AFillWeight = 1, bool AOpen = false,
      Image AHeaderImage = null, Padding AContentPadding = default, Color AContentBackColor = default, Padding ACheckBoxMargin = default) {
      var AHeader = new CheckBox
      {
        Appearance = Appearance.Button,
        AutoSize = false,
        Text = AText,
        TextAlign = ContentAlignment.MiddleLeft,
        Image = AHeaderImage,
        ImageAlign = ContentAlignment.MiddleRight,
        Checked = AOpen
      };
      if (AFont != null) {
        AHeader.Font = AFont;
      }
      if (AToolTip != null) {
        HeaderToolTips = HeaderToolTips ?? new ToolTip();
        HeaderToolTips.SetToolTip(AHeader, AToolTip);
      }

      AContent.Dock = DockStyle.None;
      AContent.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      AContent.Padding = (AContentPadding == Padding.Empty) ? ContentPadding : AContentPadding;
      if (AContentBackColor != Color.Empty) {
        AContent.BackColor = AContentBackColor;
      }
      AContent.Visible = AOpen;

      var ASection = new Section
      {
        Header = AHeader,
        Content = AContent,
        FillWeight = AFillWeight,
        HeaderMargin = (ACheckBoxMargin == Padding.Empty) ? CheckBoxMargin : ACheckBoxMargin
      };
      Sections.Add(ASection);
      AHeader.CheckedChanged += (sender, e) => HeaderCheckedChanged(ASection);
      Controls.Add(AHeader);
      Controls.Add(AContent);
      PerformLayout();
      return AHeader;
    }

    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      // Under Mono a content whose window was made before it came here (an AutoSize panel makes its window early)
      // stays in Mono's holding window, out of sight, while the accordion had none; adding it again now puts its
      // window into the accordion's.
      foreach (var ASection in Sections.Where(x => x.Content.IsHandleCreated)) {
        Controls.Remove(ASection.Content);
        Controls.Add(ASection.Content);
      }
    }

    private void HeaderCheckedChanged(Section ASection) {
      if (ASection.Header.Checked && OpenOneOnly) {
        foreach (var AOther in Sections.Where(x => (x != ASection) && x.Header.Checked).ToList()) {
          AOther.Header.Checked = false;
        }
      }
      PerformLayout();
    }

    private ContextMenuStrip CreateToolMenu() {
      var AMenu = new ContextMenuStrip();
      AMenu.Items.Add("Open all", null, (sender, e) => {
        // With OpenOneOnly only the first section can stay open.
        foreach (var ASection in Sections) {
          ASection.Header.Checked = true;
          if (OpenOneOnly) {
            break;
          }
        }
      });
      AMenu.Items.Add("Close all", null, (sender, e) => {
        foreach (var ASection in Sections) {
          ASection.Header.Checked = false;
        }
      });
      return AMenu;
    }

    protected override void OnLayout(LayoutEventArgs e) {
      base.OnLayout(e);
      var AArea = new Rectangle(Insets.Left, Insets.Top, Math.Max(0, ClientSize.Width - Insets.Horizontal), Math.Max(0, ClientSize.Height - Insets.Vertical));

      // Headers take their preferred height; open contents share what is left by their fill weights.
      int AFree = AArea.Height;
      double AWeights = 0;
      var AHeights = new int[Sections.Count];
      for (int i = 0; i < Sections.Count; i++) {
        var ASection = Sections[i];
        AHeights[i] = ASection.Header.GetPreferredSize(new Size(AArea.Width, 0)).Height;
        AFree -= AHeights[i] + ASection.HeaderMargin.Vertical;
        if (ASection.Header.Checked) {
          AFree -= ContentMargin.Vertical;
          AWeights += ASection.FillWeight;
        }
      }
      AFree = Math.Max(0, AFree);

      int y = AArea.Top;
      for (int i = 0; i < Sections.Count; i++) {
        var ASection = Sections[i];
        var AMargin = ASection.HeaderMargin;
        ASection.Header.SetBounds(AArea.Left + AMargin.Left, y + AMargin.Top, Math.Max(0, AArea.Width - AMargin.Horizontal), AHeights[i]);
        y += AHeights[i] + AMargin.Vertical;
        if (ASection.Header.Checked) {
          int AHeight = (AWeights > 0) ? (int)(AFree * ASection.FillWeight / AWeights) : 0;
          ASection.Content.SetBounds(AArea.Left + ContentMargin.Left, y + ContentMargin.Top, Math.Max(0, AArea.Width - ContentMargin.Horizontal), AHeight);
          ASection.Content.Visible = true;
          y += AHeight + ContentMargin.Vertical;
        }
        else {
          ASection.Content.Visible = false;
        }
      }
    }
  }
}
