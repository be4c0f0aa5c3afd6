using System;
using System.Collections.Generic;
using System.IO;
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

    [Fact]
    public void ReportASR650_saves_the_report_it_was_given() {
      string AFileName = Path.Combine(Path.GetTempPath(), "ASR650_" + Guid.NewGuid().ToString("N") + ".html");
      const string APage = "<html><body><h1>ASR650 Status Report</h1><p>S/N: 258</p></body></html>";
      var AReportForm = new FReportASR650 { DefaultFileName = "ASR650_258", HTMLPage = APage };
      string AOfferedName = null;
      DoShowDialog(AReportForm, () => {
        // The save dialog is modal too; the user types the file name into it and presses Save.
        var AUserInSaveDialog = new System.Windows.Forms.Timer { Interval = 200 };
        AUserInSaveDialog.Tick += (s, e) => {
          foreach (Form ASaveDialog in Application.OpenForms) {
            if (ASaveDialog.Text != "Save ASR650 Status Report") continue;
            AUserInSaveDialog.Stop();
            foreach (Control c in ASaveDialog.Controls) {
              if (c is ComboBox && c.Text.StartsWith("ASR650_")) { AOfferedName = c.Text; c.Text = AFileName; }
            }
            foreach (Control c in ASaveDialog.Controls) if (c is Button && c.Text == "Save") ((Button)c).PerformClick();
            return;
          }
        };
        AUserInSaveDialog.Start();
        Find<Button>(AReportForm, "buttonSave").PerformClick();
        AUserInSaveDialog.Dispose();
        Find<Button>(AReportForm, "buttonClose").PerformClick();
      });
      Assert.Equal("ASR650_258", AOfferedName);
      Assert.Equal(APage, File.ReadAllText(AFileName));
      File.Delete(AFileName);
    }
  }
}
