using System;
using System.Windows.Forms;

namespace DeviceMan
{
  static class Program
  {
    /// <summary>
    /// The main entry point of the program.
    /// </summary>
    [STAThread]
    static void Main() {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }
}
