/*
 * Drives MainForm with an IS1001 over TCP/IP, where the link is protected by an AES-256 key or a
 * password entered in the Settings window. DoSettings registers a handler for FormSettings with
 * the rig, then opens the TCP/IP page; the handler fills in the form and clicks OK. DoConnect
 * starts the reader process with its own arguments and connects. It then waits until only the main
 * form is open and returns whether every IS1001 setting came back valid. A failed read must have
 * shown the message that the reader could not be reached. Each test first connects with a
 * mismatched key or password and expects no valid read, then disconnects and connects with
 * matching ones.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The IS1001 over TCP/IP with AES-256 or a password set in the Settings window, against the reader
  // stand-in started as a network module set up the same way (stubs/ReaderSim, --aes-key / --password).
  public class TcpSecureJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    public void Dispose() => Rig.Dispose();

    // Settings > TCP/IP as a user fills it in, then OK.
    void DoSettings(Action<Form> AFill) {
      // The handler is in place before DoOpenSettings runs, so it acts on the settings form as
      // soon as that form opens.
      Rig.OnForm["FormSettings"] = f => { AFill(f); return ClickButton(f, "buttonOk"); };
      Rig.Run(() => Rig.Call("DoOpenSettings", FormSettings.tSettingsPages.CommTCPIP));
    }

    SettingsManager_IS1001.tSettings Settings => Rig.Get<SettingsManager_IS1001.tSettings>("Settings_IS1001");

    // Connects to the stand-in started with AArgs: true when the settings read is answered.
    bool DoConnect(string AArgs) {
      int APort = Rig.StartSim("is1001", false, AArgs);
      Rig.DoConnectTCP(APort);
      Assert.True(PumpUntil(() => Rig.IsConnected), Rig.Seen);
      Pump(300);
      // The wait allows up to 30000, and only the main form being left open is taken as the end of
      // the settings read.
      Assert.True(PumpUntil(() => Application.OpenForms.Count == 1, 30000), "the settings read did not end");
      bool F_Read = Settings.AllValid;
      if (!F_Read) Assert.Contains(Rig.Messages, x => x.Contains("Unable to communicate with IS1001"));
      return F_Read;
    }

    [Fact]
    public void AES_256_link_with_the_generated_key_reads_changes_and_downloads_and_a_differing_key_line_gets_no_answer() {
      Rig.DoStart(tReader.ReaderType.IS1001);
      string[] ALines = null;
      DoSettings(f => {
        FindControl<CheckBox>(f, "checkBoxTCPPortAES256").Checked = true;
        FindControl<Button>(f, "buttonTCPAES256GenerateRandomKey").PerformClick();
        ALines = Enumerable.Range(1, 4).Select(i => FindControl<MaskedTextBox>(f, "maskedTextBoxTCPPortAES256Key" + i).Text).ToArray();
      });
      // Together the four key lines hold 64 hex digits, which is 32 bytes, the size of an AES-256
      // key.
      Assert.Equal(64, string.Concat(ALines).Count(Uri.IsHexDigit));

      // This flips the first digit of the fourth line, turning 0 into 1 and anything else into 0,
      // so the key differs by one hex digit.
      string AOther = string.Join(" ", ALines.Take(3)) + " " + (ALines[3].StartsWith("0") ? "1" : "0") + ALines[3].Substring(1);
      Assert.False(DoConnect("--aes-key \"" + AOther + "\""), Rig.Seen);
      Rig.DoDisconnectTCP();

      Assert.True(DoConnect("--aes-key \"" + string.Join(" ", ALines) + "\""), Rig.Seen);
      // The tag display format row is found as the combo box whose items equal that setting's
      // Values.
      var ARow = All(Rig.Get<Panel>("panelDeviceControlIS1001Reader")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Cast<string>().SequenceEqual(Settings.TagDisplayFormat.Values));
      // This picks the other of choices 0 and 1: 0 gives 1 and 1 gives 0.
      int ANew = 1 - (int)Settings.TagDisplayFormat.ParamValue;
      ARow.SelectedIndex = ANew;
      Pump(500);
      // The settings are read again so the check sees the value the reader now reports, not just
      // the row's selection.
      Rig.Call("DeviceManager_IS1001_RefreshSettings");
      Assert.True(PumpUntil(() => Settings.TagDisplayFormat.ParamValue == ANew), Rig.Seen);
      Rig.Memory("buttonDownloadDownload");
      Assert.True(PumpUntil(() => Rig.GridRows == 5), Rig.Seen);
    }

    [Fact]
    public void Password_link_reads_with_the_right_password_and_a_wrong_one_gets_no_answer() {
      Rig.DoStart(tReader.ReaderType.IS1001);
      DoSettings(f => {
        FindControl<CheckBox>(f, "checkBoxTCPPortPassword").Checked = true;
        FindControl<TextBox>(f, "textBoxTCPPortPassword").Text = "barn4";
      });
      Assert.False(DoConnect("--password barn3"), Rig.Seen);
      Rig.DoDisconnectTCP();

      // Only the text is set here; the checkbox checked earlier is left untouched.
      DoSettings(f => FindControl<TextBox>(f, "textBoxTCPPortPassword").Text = "barn3");
      Assert.True(DoConnect("--password barn3"), Rig.Seen);
    }
  }
}
