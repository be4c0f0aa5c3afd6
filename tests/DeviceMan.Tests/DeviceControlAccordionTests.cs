using System.Drawing;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The Device Control tab's accordion (InterfaceClass.cs): only one settings section can be open at a time.
  public class DeviceControlAccordionTests
  {
    [Fact]
    public void Opening_a_section_closes_the_one_that_was_open() {
      var AAccordion = new tDeviceControlAccordion();
      // The arguments MainForm.2.cs DeviceManager_AddDeviceAccordionPanel passes.
      CheckBox AReader = AAccordion.acc.Add(new Panel(), "Reader", new Font("Microsoft Sans Serif", 12), null, 1, false, null, new Padding(0), Color.Transparent, new Padding(3));
      CheckBox AReports = AAccordion.acc.Add(new Panel(), "Reports", new Font("Microsoft Sans Serif", 12), null, 1, false, null, new Padding(0), Color.Transparent, new Padding(3));

      AReader.Checked = true;
      AReports.Checked = true;

      Assert.False(AReader.Checked);
      Assert.True(AReports.Checked);
    }
  }
}
