using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The dialogs, each shown modally and worked through its controls as its caller uses it.
  public class DialogTests
  {
    // Shows AForm modally and runs AUser inside its message loop once it is up; a form still open
    // after 10 s is closed so that a failing test ends instead of hanging.
    static DialogResult DoShowDialog(Form AForm, Action AUser) {
      bool F_TimedOut = false;
      var AWatchdog = new System.Windows.Forms.Timer { Interval = 10000 };
      AWatchdog.Tick += (s, e) => { AWatchdog.Stop(); F_TimedOut = true; AForm.Close(); };
      AForm.Shown += (s, e) => { AWatchdog.Start(); AForm.BeginInvoke(AUser); };
      var AResult = AForm.ShowDialog();
      AWatchdog.Dispose();
      Assert.False(F_TimedOut, "the dialog did not close");
      return AResult;
    }

    static T Find<T>(Form AForm, string AName) where T : Control {
      return (T)AForm.Controls.Find(AName, true)[0];
    }

    [Fact]
    public void Process_cancel_asks_OnCancel_and_closes_only_when_it_says_so() {
      // As MainForm's operations do: the first Cancel only asks the worker to stop and the window
      // stays; the worker then closes it through Invoke. A second window closes on Cancel itself.
      var cts = new CancellationTokenSource();
      FProcess AProcessForm = null;
      AProcessForm = new FProcess("Memory Download") {
        Message = "Downloading memory...",
        OnCancel = () => { AProcessForm.SetMessage("Cancelling..."); cts.Cancel(); return false; }
      };
      bool F_OpenAfterCancel = false;
      DoShowDialog(AProcessForm, () => {
        Find<Button>(AProcessForm, "buttonCancel").PerformClick();
        F_OpenAfterCancel = AProcessForm.Visible && !AProcessForm.IsDisposed;
        Task.Run(() => {
          cts.Token.WaitHandle.WaitOne();
          AProcessForm.Invoke(new MethodInvoker(() => AProcessForm.Close()));
        });
      });
      Assert.True(F_OpenAfterCancel);
      Assert.Equal("Cancelling...", AProcessForm.Message);

      int ACalls = 0;
      var AAutoClose = new FProcess("Settings") { OnCancel = () => { ACalls++; return true; } };
      DoShowDialog(AAutoClose, () => Find<Button>(AAutoClose, "buttonCancel").PerformClick());
      Assert.Equal(1, ACalls);
    }

    [Fact]
    public void StartDownload_returns_the_chosen_options() {
      var AStartDownload = new FStartDownload(true) { F_DownloadDuplicates = false, F_DownloadTestTags = true, F_ModemConnection = false };
      var AResult = DoShowDialog(AStartDownload, () => {
        Find<CheckBox>(AStartDownload, "checkBoxDownloadDuplicates").Checked = true;
        Find<CheckBox>(AStartDownload, "checkBoxDownloadTestTags").Checked = false;
        Find<CheckBox>(AStartDownload, "checkBoxModemConnection").Checked = true;
        Find<Button>(AStartDownload, "buttonOK").PerformClick();
      });
      Assert.Equal(DialogResult.OK, AResult);
      Assert.True(AStartDownload.F_DownloadDuplicates);
      Assert.False(AStartDownload.F_DownloadTestTags);
      Assert.Equal(true, AStartDownload.F_ModemConnection);

      // Over Bluetooth or with a reader that has no modem the option is not offered and stays null.
      var ANoModem = new FStartDownload(true) { F_ModemConnection = null };
      bool F_ModemOffered = true;
      DoShowDialog(ANoModem, () => {
        F_ModemOffered = Find<CheckBox>(ANoModem, "checkBoxModemConnection").Visible;
        Find<Button>(ANoModem, "buttonOK").PerformClick();
      });
      Assert.False(F_ModemOffered);
      Assert.Null(ANoModem.F_ModemConnection);
    }
  }
}
