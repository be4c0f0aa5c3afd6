/*
 * Opens each dialog modally through DoShowDialog, which runs a user action inside the dialog's own
 * loop and closes a stuck dialog after 10 s. Each test then reads the state the dialog leaves
 * behind: the cancel rule of FProcess, the options of FStartDownload, the file validation of
 * FFirmwareUpdate, the tag ID conversions of FTagConverter, and the file FReportASR650 saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The dialogs, each shown modally and worked through its controls as its caller uses it.
  public class DialogTests
  {
    // Shows AForm modally and runs AUser inside its message loop once it is up; a form still open
    // after 10 s is closed so that a failing test ends instead of hanging.
    static DialogResult DoShowDialog(Form AForm, Action AUser) {
      bool F_TimedOut = false;
      // A WinForms timer ticks on the UI thread inside the dialog's modal loop, so it can close
      // the form directly.
      var AWatchdog = new System.Windows.Forms.Timer { Interval = 10000 };
      AWatchdog.Tick += (s, e) => { AWatchdog.Stop(); F_TimedOut = true; AForm.Close(); };
      // The watchdog starts only once the form is shown. AUser is queued with BeginInvoke so that
      // it runs after ShowDialog's loop is pumping and the controls exist.
      AForm.Shown += (s, e) => { AWatchdog.Start(); AForm.BeginInvoke(AUser); };
      var AResult = AForm.ShowDialog();
      AWatchdog.Dispose();
      // F_TimedOut separates a dialog closed by its own controls from one closed by the watchdog.
      Assert.False(F_TimedOut, "the dialog did not close");
      return AResult;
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
        FindControl<Button>(AProcessForm, "buttonCancel").PerformClick();
        F_OpenAfterCancel = AProcessForm.Visible && !AProcessForm.IsDisposed;
        // This task plays the worker. It wakes when the token is cancelled and closes the form
        // through Invoke, because it runs off the UI thread.
        Task.Run(() => {
          cts.Token.WaitHandle.WaitOne();
          AProcessForm.Invoke(new MethodInvoker(() => AProcessForm.Close()));
        });
      });
      Assert.True(F_OpenAfterCancel);
      Assert.Equal("Cancelling...", AProcessForm.Message);

      int ACalls = 0;
      // Returning true lets the form close on the first Cancel. ACalls shows that OnCancel ran
      // exactly once.
      var AAutoClose = new FProcess("Settings") { OnCancel = () => { ACalls++; return true; } };
      DoShowDialog(AAutoClose, () => FindControl<Button>(AAutoClose, "buttonCancel").PerformClick());
      Assert.Equal(1, ACalls);
    }

    [Fact]
    public void StartDownload_returns_the_chosen_options() {
      // The starting values are the opposite of what the user then ticks, so each assertion shows
      // that the dialog returned the ticked state.
      var AStartDownload = new FStartDownload(true) { F_DownloadDuplicates = false, F_DownloadTestTags = true, F_ModemConnection = false };
      var AResult = DoShowDialog(AStartDownload, () => {
        FindControl<CheckBox>(AStartDownload, "checkBoxDownloadDuplicates").Checked = true;
        FindControl<CheckBox>(AStartDownload, "checkBoxDownloadTestTags").Checked = false;
        FindControl<CheckBox>(AStartDownload, "checkBoxModemConnection").Checked = true;
        FindControl<Button>(AStartDownload, "buttonOK").PerformClick();
      });
      Assert.Equal(DialogResult.OK, AResult);
      Assert.True(AStartDownload.F_DownloadDuplicates);
      Assert.False(AStartDownload.F_DownloadTestTags);
      Assert.Equal(true, AStartDownload.F_ModemConnection);

      // Over Bluetooth or with a reader that has no modem the option is not offered and stays null.
      var ANoModem = new FStartDownload(true) { F_ModemConnection = null };
      // Starts as true, so a read that never happens fails the assertion.
      bool F_ModemOffered = true;
      DoShowDialog(ANoModem, () => {
        F_ModemOffered = FindControl<CheckBox>(ANoModem, "checkBoxModemConnection").Visible;
        FindControl<Button>(ANoModem, "buttonOK").PerformClick();
      });
      Assert.False(F_ModemOffered);
      Assert.Null(ANoModem.F_ModemConnection);
    }

    [Fact]
    public void FirmwareUpdate_refuses_the_file_its_validation_refuses_and_returns_the_chosen_one() {
      // A unique temp folder holds three files whose contents are their own names. The handlers
      // below judge a file by whether its content begins with "reader".
      string ADir = Path.Combine(Path.GetTempPath(), "devman-fwu-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(ADir);
      var AFiles = new List<string>();
      foreach (var AName in new[] { "reader_v1.s19", "reader_v2.s19", "other_device.s19" }) {
        AFiles.Add(Path.Combine(ADir, AName));
        File.WriteAllText(AFiles[AFiles.Count - 1], AName);
      }
      var APresent = new List<tPresentFirmwareListItem> { new tPresentFirmwareListItem { Firmware = "Reader v1", UpToDate = false } };
      var AForm = new FFirmwareUpdate(APresent, AFiles, AFiles[0], ".s19 files (*.s19)|*.s19");
      AForm.FormatUpdateDescription += (AFileName) => File.ReadAllText(AFileName).StartsWith("reader") ? "Reader firmware" : null;
      // An empty string means the file is valid. Any other text is the reason for refusal, which
      // the dialog shows in labelFileStatus.
      AForm.ValidateFirmwareFile += (AFileName) => File.ReadAllText(AFileName).StartsWith("reader") ? "" : "Firmware file is for another device.";

      bool F_FirstTaken = false, F_BadTaken = true;
      string ABadReason = "";
      var AResult = DoShowDialog(AForm, () => {
        var AUpdates = FindControl<ListView>(AForm, "listViewUpdates");
        var AOK = FindControl<Button>(AForm, "buttonOK");
        // The first file passed in is expected to be selected already, with OK enabled.
        F_FirstTaken = AOK.Enabled && AForm.SelectedFilePath == AFiles[0];
        // Item 2 is other_device.s19, which validation refuses. OK must go disabled and
        // SelectedFilePath empty, and the label gives the reason.
        AUpdates.Items[2].Selected = true;
        F_BadTaken = AOK.Enabled || AForm.SelectedFilePath.Length > 0;
        ABadReason = FindControl<Label>(AForm, "labelFileStatus").Text;
        AUpdates.Items[1].Selected = true;
        AOK.PerformClick();
      });
      // The folder is deleted before the asserts, so a failed check still removes it.
      Directory.Delete(ADir, true);
      Assert.True(F_FirstTaken);
      Assert.False(F_BadTaken);
      Assert.Equal("Firmware file is for another device.", ABadReason);
      Assert.Equal(DialogResult.OK, AResult);
      Assert.Equal(AFiles[1], AForm.SelectedFilePath);
    }

    [Fact]
    public void TagConverter_converts_tag_IDs_between_formats_and_refuses_what_is_not_one() {
      var AConverter = new FTagConverter();
      var AResults = new List<string>();
      DoShowDialog(AConverter, () => {
        var AFormat = FindControl<ComboBox>(AConverter, "comboBoxFormat");
        var AConvert = FindControl<Button>(AConverter, "buttonConvert");
        var AList = FindControl<ListView>(AConverter, "listViewResult");
        // Each entry is a format and an input split by "|". The last two are an empty ID and an ID
        // with a non-digit, and both are expected to be refused.
        foreach (var AInput in new[] { "DEC|999 000000012345", "HEX|1D60075BCD15", "DEC|", "DEC|982 00012345678X" }) {
          var AParts = AInput.Split('|');
          AFormat.SelectedItem = Enum.Parse(typeof(tTagClass.tTagDisplayFormat), AParts[0]);
          FindControl<TextBox>(AConverter, "textBoxTagID").Text = AParts[1];
          AConvert.PerformClick();
          string AShown = FindControl<Label>(AConverter, "labelResult").Text;
          // On success the label is empty and the list gives each format's form. On refusal only
          // the label text remains, so one string captures either outcome.
          foreach (ListViewItem AItem in AList.Items) AShown += AItem.SubItems[0].Text + "=" + AItem.SubItems[1].Text + ";";
          AResults.Add(AShown);
        }
        FindControl<Button>(AConverter, "buttonClose").PerformClick();
      });
      // The two parts convert separately. 999 is 0x3E7 and 12345 is 0x3039, padded to 10 hex
      // digits. Likewise 0x1D6 is 470 and 0x75BCD15 is 123456789.
      Assert.Equal("HEX=3E7 0000003039;DEC=999 000000012345;", AResults[0]);
      Assert.Equal("HEX=1D6 00075BCD15;DEC=470 000123456789;", AResults[1]);
      Assert.Equal("\"\" is not a valid DEC tag ID.", AResults[2]);
      Assert.Equal("\"982 00012345678X\" is not a valid DEC tag ID.", AResults[3]);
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
            // The save dialog is found by its title among the open forms. The timer stops on the
            // first match so that Save is pressed only once.
            if (ASaveDialog.Text != "Save ASR650 Status Report") continue;
            AUserInSaveDialog.Stop();
            foreach (Control c in ASaveDialog.Controls) {
              // The file-name box is the combo box prefilled from DefaultFileName. Its offered
              // text is recorded, then replaced with the temp path.
              if (c is ComboBox && c.Text.StartsWith("ASR650_")) { AOfferedName = c.Text; c.Text = AFileName; }
            }
            foreach (Control c in ASaveDialog.Controls) if (c is Button && c.Text == "Save") ((Button)c).PerformClick();
            return;
          }
        };
        AUserInSaveDialog.Start();
        FindControl<Button>(AReportForm, "buttonSave").PerformClick();
        // This line is reached only after the save dialog has closed.
        AUserInSaveDialog.Dispose();
        FindControl<Button>(AReportForm, "buttonClose").PerformClick();
      });
      Assert.Equal("ASR650_258", AOfferedName);
      Assert.Equal(APage, File.ReadAllText(AFileName));
      File.Delete(AFileName);
    }
  }
}
