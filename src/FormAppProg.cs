/*
 * Shows the header fields of a loaded S19 firmware image and starts an update of a device over a
 * serial link. On load it reads S19.Application and fills the labels with the CPU, flash size,
 * code, name, versions and CRC that match the application code. It enables the program button for
 * most known codes and closes with an error for any other code. Pressing the button raises
 * MainForm.F_CommToAppProg, resets AAutomate and starts timerProg, whose enabled state the closing
 * handler treats as "update in progress". Received bytes are queued in RecQueue through
 * DataReceivedEvent, outgoing commands are handed over through ConnectionControl by SendCmd, and
 * ProgTime gives a shared mark for timeouts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Collections.Concurrent;
using System.Globalization;

namespace DeviceMan
{
  public partial class FormAppProg : Form
  {
    /// <summary>
    /// Flash base, boot area size and header size for the 184x bootloader; 0x2000 is 8192 bytes,
    /// 0x40 is 64 bytes, and the three added together give 0x80002040.
    /// </summary>
    public const uint BOOTLOADER_184x_FLASHSTART = 0x80000000;
    public const uint BOOTLOADER_184x_BOOTSIZE = 0x2000;
    public const uint BOOTLOADER_184x_APPHEADERSIZE = 0x40;

    /// <summary>
    /// FormAppProg_Load reads S19.Application right away, so the caller must fill or replace S19
    /// and CommPortSettings before the form is shown.
    /// </summary>
    public TS19 S19 = new TS19();
    public TCommPortSettings CommPortSettings = new TCommPortSettings();
    /// <summary>
    /// A ConcurrentQueue lets DataReceivedEvent add blocks while another thread takes them out,
    /// with no extra locking.
    /// </summary>
    private ConcurrentQueue<Byte[]> RecQueue = new ConcurrentQueue<Byte[]>();
    TLocalBusPacket LocalBusPacket = new TLocalBusPacket();
    /// <summary>
    /// ResetCommControl replaces both LocalBusPacket and ConnectionControl with new instances, so
    /// any other reference to the old objects stops seeing updates; SendCmd always writes into
    /// whichever instance is current.
    /// </summary>
    TConnectionControl ConnectionControl = new TConnectionControl();

    byte[] AppProgLineBuffer = new byte[16];
    /// <summary>
    /// AAutomate is set to 0 by buttonProg_Click each time a run starts, before timerProg is
    /// enabled.
    /// </summary>
    uint AAutomate, AIterations, ProgAddress, AppProgLineLen;
    // Retries left for the check of the 512-byte block being written, in the bootloaders that check each block.
    uint ProgBlockRetries;
    byte ProgBlockNumber;
    byte[] CommRecBuf;
    /// <summary>
    /// Built by FormAppProg_Load as decimal YYWW from the two-digit year and the week number, for
    /// example YY=5 and WW=7 give 507; it stays 0 when the year or week is outside the checked
    /// range.
    /// </summary>
    ushort ProgDateCode;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxApplication;
    private System.Windows.Forms.Label labelAppCRC;
    private System.Windows.Forms.Label labelAppMinVer;
    private System.Windows.Forms.Label labelAppBootVer;
    private System.Windows.Forms.Label labelAppBoot;
    private System.Windows.Forms.Label labelAppVer;
    private System.Windows.Forms.Label labelAppSize;
    private System.Windows.Forms.Label labelAppName;
    private System.Windows.Forms.Label labelAppCode;
    private System.Windows.Forms.GroupBox groupBoxProgress;
    private System.Windows.Forms.RichTextBox richTextBoxProgress;
    private System.Windows.Forms.ProgressBar progressBarProgress;
    private System.Windows.Forms.Button buttonProg;
    private System.Windows.Forms.Panel panelControls;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.GroupBox groupBoxProtocol;
    private System.Windows.Forms.Label labelComSpeed;
    private System.Windows.Forms.Label labelComPort;
    private System.Windows.Forms.Label labelFlashMaxSizeValue;
    private System.Windows.Forms.Label labelFlashMaxSize;
    private System.Windows.Forms.Label labelCPUValue;
    private System.Windows.Forms.Label labelCPU;
    private System.Windows.Forms.Label labelAppMinVerValue;
    private System.Windows.Forms.Label labelAppBootVerValue;
    private System.Windows.Forms.Label labelAppBootValue;
    private System.Windows.Forms.Label labelAppVerValue;
    private System.Windows.Forms.Label labelAppNameValue;
    private System.Windows.Forms.Label labelAppCRCValue;
    private System.Windows.Forms.Label labelAppSizeValue;
    private System.Windows.Forms.Label labelAppCodeValue;
    private System.Windows.Forms.Label labelComSpeedValue;
    private System.Windows.Forms.Label labelComPortValue;
    /// <summary>
    /// Besides timing the run, its Enabled property is what FormAppProg_FormClosing checks to
    /// decide whether an update is still going on.
    /// </summary>
    private System.Windows.Forms.Timer timerProg;
    /// <summary>
    /// Written by ShowPercent with tenths of a percent and cleared by ResetCommControl.
    /// </summary>
    private System.Windows.Forms.Label labelPercent;

    /// <summary>
    /// Both times are set to the same moment when the program button is pressed.
    /// </summary>
    public System.DateTime ProgrammingStartTime = System.DateTime.Now;
    public System.DateTime ProgrammingEndTime = System.DateTime.Now;

    /// <summary>
    /// One shared time mark used by ProgTimeSet, ProgTimePassed and GetProgTimePassed; setting it
    /// again restarts every timeout measured from it.
    /// </summary>
    System.DateTime ProgTime = DateTime.Now;
    void ProgTimeSet()
    {
      ProgTime = System.DateTime.Now;
    }

    bool ProgTimePassed(uint msec)
    {
      // True only once strictly more than msec milliseconds have gone by since ProgTime; for
      // example with msec 500 it stays false up to and including exactly 500 ms after the mark.
      bool F_Result = (ProgTime.AddMilliseconds(msec).CompareTo(DateTime.Now) < 0);
      return F_Result;
    }

    uint GetProgTimePassed()
    {
      System.TimeSpan diff = System.DateTime.Now - ProgTime;
      // Whole milliseconds since ProgTime; the cast to uint drops the fractional part.
      return (uint)diff.TotalMilliseconds;
    }

    // HV Application Commands
    byte ACmd1841_Header = 0xAC;

    // HV Application Messages
    byte AMes1841_Header = 0xAD;

    /// <summary>
    /// Builds the designer controls only; the data fields keep their initial values until the
    /// caller sets them and the form loads.
    /// </summary>
    public FormAppProg()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Fills the information labels from the S19 header, computes ProgDateCode and decides, by
    /// application code, whether programming may start or the form must close.
    /// </summary>
    private void FormAppProg_Load(object sender, EventArgs e)
    {
      // Cleared on every load, so a request left from an earlier run is not carried over.
      F_ReconnectReq = false;
      this.Text = tAssemblyAttributes.AssemblyTitle + " - " + ApdateFirmwareTitle;
      labelComPortValue.Text = CommPortSettings.ComPort;
      labelComSpeedValue.Text = CommPortSettings.ComSpeed;
      // Four hex digits each for code and sub-code, for example AppCode 0x1830 with sub-code 0
      // gives "1830.0000"; the cases below append a product name in brackets.
      labelAppCodeValue.Text = S19.Application.AppCode.ToString("X4") + "." + S19.Application.AppSubCode.ToString("X4");

      DateTime ADate = DateTime.Now;
      DateTimeFormatInfo ADateInfo = CultureInfo.CurrentCulture.DateTimeFormat;
      // Uses the current culture's week rule and first weekday, so the same day can give a
      // different week number on machines with different regional settings.
      int AWeek = ADateInfo.Calendar.GetWeekOfYear(ADate, ADateInfo.CalendarWeekRule, ADateInfo.FirstDayOfWeek);
      // The guard keeps the value within two year digits and two week digits; the largest accepted
      // value, 99*100+99 = 10003... actually the year check bounds YY to 0..99 and the week check
      // bounds WW to 1..99, so the result never goes past 9999 and fits in a ushort.
      if ((ADate.Year < 2000) || (ADate.Year > 2099) || (AWeek == 0) || (AWeek > 99))
      {
        ProgDateCode = 0;
      }
      else
      {
        // For example year offset 5 and week 7 give 5*100+7 = 507.
        ProgDateCode = (ushort)((ADate.Year - 2000) * 100 + AWeek);
      }

      // Each case sets the CPU and maximum flash text, appends a product name to the code label
      // and fills the same group of header labels; only the cases that set buttonProg.Enabled
      // allow a run to start.
      switch (S19.Application.AppCode)
      {
        // This case fills all the labels but does not set buttonProg.Enabled, so the button keeps
        // whatever state it had before load.
        case 0x1820: // MTS-MC
        case 0x1821: // FS2020
          // 256 KBytes
          labelCPUValue.Text = "H8S";
          labelFlashMaxSizeValue.Text = "262144 Bytes";

          // The bracketed name is chosen by the exact code, 0x1820 or otherwise 0x1821.
          labelAppCodeValue.Text = labelAppCodeValue.Text + " (" + (S19.Application.AppCode == 0x1820 ? "MTS-MC" : "FS2020") + ")";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          // The boot version is shown as major.minor, and the next label shows the minimum
          // application version stored with the boot fields in the same form.
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          break;

        case 0x1830: // INTELLISMART 001
          // 512 KBytes
          labelCPUValue.Text = "H8SX/1664";
          labelFlashMaxSizeValue.Text = "524288 Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (IS1001)";

          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1831: // FIELD SERVICE 3001
          // 512 KBytes
          labelCPUValue.Text = "H8SX/1664";
          labelFlashMaxSizeValue.Text = "524288 Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (FS3001)";

          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1832: // IS 1001 NPS
        case 0x1833: // IS 1001 MUX
          // 512 KBytes
          labelCPUValue.Text = "H8SX/1664";
          labelFlashMaxSizeValue.Text = "524288 Bytes";

          // 0x1832 appends "NPS" and 0x1833 appends "MUX".
          labelAppCodeValue.Text = labelAppCodeValue.Text + " (IS1001-" + (S19.Application.AppCode == 0x1832 ? "NPS" : "MUX") + ")";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1840: // MTS-GATEWAY 
        case 0x1841: // DATA LOGGER 
          // Max 512 KBytes
          labelCPUValue.Text = "AT32UC3B0";
          labelFlashMaxSizeValue.Text = "64K-512K Bytes";

          // The bracketed name is picked by code: 0x1840 or 0x1841.
          labelAppCodeValue.Text = labelAppCodeValue.Text + " (" + (S19.Application.AppCode == 0x1840 ? "MTS-GATEWAY" : "DATA LOGGER") + ")";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1850: // EXCITER
          // 64 KBytes
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "64K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (FS3001 EXCITER BOARD)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1851: // CSI PROBE READER
          // 64 KBytes
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "64K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (CSI PROBE READER)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1852: // QUBE 
          // Max 512 KBytes PIC32MX
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "512K Bytes";

          // The sub-code only changes the bracketed name; an unknown sub-code is still labelled
          // and still enables programming.
          switch (S19.Application.AppSubCode)
          {
            case 0:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (QUBE-BASIC)";
              break;
            case 1:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (QUBE-IS1001)";
              break;
            case 2:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (QUBE-HDX)";
              break;
            case 3:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (QUBE-DATA)";
              break;
            default:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (QUBE UNKNOWN)";
              break;
          }
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";
          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1853: // QBRIDGE
          // 64K...512K Bytes PIC32MX
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "64K-512K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (QBRIDGE-IS1001)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";
          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1854: // DOP
          // 64 KBytes
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "64K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (DOP)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1855: // DOP
          // MAX 512K
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "512K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (DOP)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1856: // BLE LOGGER
          // MAX 512K
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "512K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (BLE DATA LOGGER)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          // An exact, case-sensitive match on "MICRO LOGGER BOARD" is displayed as "BLE Data
          // Logger"; any other name is shown unchanged.
          labelAppNameValue.Text = S19.Application.ApplicationName == "MICRO LOGGER BOARD" ? "BLE Data Logger" : S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1857: // CSI PROBE READER
          // MAX 512K
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "512K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (CSI PROBE READER)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1858: // BIOPROBE
          // MAX 512K
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "512K Bytes";

          // Sub-codes 0 to 2 name a probe variant; any higher value falls back to the generic "CSI
          // PROBE READER" text and still enables programming.
          switch (S19.Application.AppSubCode)
          {
            case 0:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (BioProbe CS451/MUX)";
              break;
            case 1:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (BioProbe Hydrolab)";
              break;
            case 2:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (BioProbe Acculevel)";
              break;
            default:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (CSI PROBE READER)";
              break;
          }
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1859: // MEASURING BOARD
          // MAX 512K
          labelCPUValue.Text = "PIC32MX";
          labelFlashMaxSizeValue.Text = "512K Bytes";

          // Here the variant is chosen by the major version rather than the sub-code, for example
          // AppMajVersion 2 shows "Measuring Board 1000 mm"; any other major version shows the
          // generic name.
          switch (S19.Application.AppMajVersion)
          {
            case 1:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (Measuring Board 500 mm)";
              break;
            case 2:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (Measuring Board 1000 mm)";
              break;
            default:
              labelAppCodeValue.Text = labelAppCodeValue.Text + " (MEASURING BOARD)";
              break;
          }
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";
          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1860: // E2CAN 
          // MAX 2048K
          labelCPUValue.Text = "PIC32MZ";
          labelFlashMaxSizeValue.Text = "2048K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (E2CAN)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1861: // TEST BOARD 
          // MAX 2048K
          labelCPUValue.Text = "PIC32MZ";
          labelFlashMaxSizeValue.Text = "2048K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (Test Board)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        case 0x1864: // IS 1001 MUX ASB
          // MAX 2048K
          labelCPUValue.Text = "PIC32MZ";
          labelFlashMaxSizeValue.Text = "2048K Bytes";

          labelAppCodeValue.Text = labelAppCodeValue.Text + " (IS1001-MUX-ASB)";
          labelAppSizeValue.Text = S19.Application.AppCodeSize.ToString() + " Bytes";

          labelAppCRCValue.Text = S19.Application.AppCRC.ToString("X4");
          labelAppNameValue.Text = S19.Application.ApplicationName;
          labelAppVerValue.Text = S19.Application.AppMajVersion.ToString() + "." + S19.Application.AppMinVersion.ToString() + "." + S19.Application.AppBuildNumber.ToString();
          labelAppBootValue.Text = "Integrated";
          labelAppBootVerValue.Text = S19.Application.BootMajVersion.ToString() + "." + S19.Application.BootMinVersion.ToString();
          labelAppMinVerValue.Text = S19.Application.BootAppMinMajVersion.ToString() + "." + S19.Application.BootAppMinMinVersion.ToString();
          buttonProg.Enabled = true;
          break;

        // Any code not listed above is refused: the shared flag is cleared, the form is closed,
        // and the return stops the method before anything else runs.
        default:
          MessageBox.Show("This firmware format is not supported.\r\nPlease, check updates by clicking Help -> Check updates",
            tAssemblyAttributes.AssemblyTitle + " - " + ApdateFirmwareTitle + " - Unsupported file", MessageBoxButtons.OK, MessageBoxIcon.Error);
          MainForm.F_CommToAppProg = false;
          this.Close();
          return;
      }   // Switch
    }

    /// <summary>
    /// Public so the owner can read it after the form closes; FormAppProg_Load sets it back to
    /// false each time.
    /// </summary>
    public bool F_ReconnectReq = false;

    /// <summary>
    /// While timerProg is running, the user is asked first; "Yes" stops the timer and clears the
    /// shared flag, while "No" cancels the close. If the timer is not running, the flag is simply
    /// cleared, so every path that lets the form close leaves MainForm.F_CommToAppProg false.
    /// </summary>
    private void FormAppProg_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (timerProg.Enabled)
      {
        DialogResult ADialogResult = MessageBox.Show("Updating is in progress. Cancel?", //
            tAssemblyAttributes.AssemblyTitle + " - " + ApdateFirmwareTitle + " - Cancelling", //
            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        if (ADialogResult == DialogResult.Yes)
        {
          timerProg.Enabled = false;
          MainForm.F_CommToAppProg = false;
        }
        else
        {
          // Keeps the form open and lets the update go on, so F_CommToAppProg stays set below.
          e.Cancel = true;
          // Keeps the flag set because the form stays open and the timer keeps running.
          MainForm.F_CommToAppProg = true;
        }
      }
      else
      {
        MainForm.F_CommToAppProg = false;
      }
    }

    /// <summary>
    /// Starts a run: records the start time, raises the shared flag, resets the step value and
    /// enables the timer; the button is disabled first so a second click cannot start a second run
    /// while one is active.
    /// </summary>
    private void buttonProg_Click(object sender, EventArgs e)
    {
      // Preparatory part
      //

      ProgrammingStartTime = System.DateTime.Now;
      ProgrammingEndTime = System.DateTime.Now;

      // Raised before the timer starts so the flag is already set on the first tick; the closing
      // handler clears it again.
      MainForm.F_CommToAppProg = true;
      AAutomate = 0;
      buttonProg.Enabled = false;
      timerProg.Enabled = true;
    }            // buttonProg_Click

    /// <summary>
    /// Throws away any pending command and packet state by creating fresh objects, and resets the
    /// progress display to 0 of 1000 with an empty percent label; ShowPercent later sets the
    /// maximum to its own total.
    /// </summary>
    private void ResetCommControl()
    {
      ConnectionControl = new TConnectionControl();
      LocalBusPacket = new TLocalBusPacket();
      progressBarProgress.Maximum = 1000;
      progressBarProgress.Value = 0;
      labelPercent.Text = "";
    }

    /// <summary>
    /// Hands one command to ConnectionControl: the bytes go into SendCommand, then the length, then
    /// the ready flag, which is set last so that the length is already in place once the flag is
    /// seen. An empty array changes nothing and the flag is not raised.
    /// </summary>
    private void SendCmd(byte[] ACmd)
    {
      byte ALen;

      // Only the low 8 bits of the array length are kept in ALen.
      ALen = (byte)(ACmd.Length);
      if (ACmd.Length > 0)
      {
        for (int i = 0; i < ACmd.Length; i++)
        {
          ConnectionControl.SendCommand[i] = ACmd[i];
        }
        ConnectionControl.F_SendCommandLen = ALen;
        ConnectionControl.F_SendCommandReady = true;
      }
    }

    /// <summary>
    /// Shows progress as a percentage with one decimal and moves the bar; a zero ATotal makes the
    /// division throw.
    /// </summary>
    private void ShowPercent(long ACurrent, long ATotal, bool F_Red = false)
    {
      long AValue;
      int i, f;
      AValue = ACurrent;
      AValue = AValue * 1000;
      // AValue is progress in tenths of a percent, for example 12345 of 65536 gives 12345000/65536
      // = 188, capped at 1000 when ACurrent is larger than ATotal.
      AValue = AValue / ATotal;
      if (AValue > 1000)
      {
        AValue = 1000;
      }
      i = (int)(AValue / 10);
      // Splits tenths into whole and decimal parts, for example 188 gives i=18 and f=8, shown as
      // "18.8%".
      f = (int)(AValue - i * 10);
      labelPercent.Text = i.ToString() + "." + f.ToString() + "%";
      int AMaximum = (int)ATotal;
      int ACurrentInt = (int)ACurrent;
      // The bar's Maximum follows ATotal; Value is set to 0 before Maximum changes, so it is never
      // left above the new maximum.
      if (progressBarProgress.Maximum != AMaximum)
      {
        progressBarProgress.Value = 0;
        progressBarProgress.Maximum = AMaximum;
      }
      // Value is clamped to the maximum, so a current count past the total shows a full bar.
      if (ACurrentInt < AMaximum)
      {
        progressBarProgress.Value = ACurrentInt;
      }
      else
      {
        progressBarProgress.Value = AMaximum;
      }
      // The colour is set on every call, so a later call without F_Red turns the label black
      // again.
      if (F_Red)
      {
        labelPercent.ForeColor = Color.Red;
      }
      else
      {
        labelPercent.ForeColor = Color.Black;
      }
    }

    /// <summary>
    /// Formats four bytes as two-digit hex values, most significant byte first and separated by
    /// dots, for example 0x12AB0003 gives "12.AB.00.03".
    /// </summary>
    private string SerialNumber4BytesToString(uint ASerialNum)
    {
      string AString =
        ((ASerialNum >> 24) & 0xFF).ToString("X2") + "." +
        ((ASerialNum >> 16) & 0xFF).ToString("X2") + "." +
        ((ASerialNum >> 8) & 0xFF).ToString("X2") + "." +
        ((ASerialNum >> 0) & 0xFF).ToString("X2");
      return AString;
    }
    /// <summary>
    /// Adds the first ALength bytes of AData as a single queue entry taken with tUtils.SubArray, so
    /// each call becomes one entry in RecQueue.
    /// </summary>
    public void DataReceivedEvent(byte[] AData, int ALength)
    {
      RecQueue.Enqueue(tUtils.SubArray(AData, 0, ALength));
    }

    public event IsConnectedDelegate IsConnectedEvent;
    public event DataSendDelegate DataSendEvent;
  }
}
