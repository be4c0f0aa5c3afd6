/*
 * A panel base that fills its parent and hosts one Accordion, and a subclass that sets that
 * accordion to keep one section open at a time and hide its tool menu.
 */
using System.Windows.Forms;

namespace DeviceMan;

internal abstract class AccordionPanel : Panel
{
  public Accordion acc = new();

  public AccordionPanel()
  {
    Dock = DockStyle.Fill;
    Controls.Add(acc);
  }
}

internal class tDeviceControlAccordion : AccordionPanel
{
  /// <summary>
  /// The accordion already exists here because field initialisers and the base constructor run
  /// before this body.
  /// </summary>
  public tDeviceControlAccordion()
  {
    acc.Insets = new Padding(3);
    acc.ContentPadding = new Padding(0);
    acc.ContentMargin = new Padding(0);
    acc.CheckBoxMargin = new Padding(0);
    acc.OpenOneOnly = true;
    acc.ShowToolMenu = false;
  }
}
