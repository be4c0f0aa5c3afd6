/*
 * Collects the application, exciter-module and Bluetooth-module version numbers, the hardware
 * revisions and the device clock from a reader's text report, which is fed to ParseLine one line
 * at a time. Each line is tested against every marker, so line order does not matter, and a later
 * line with the same marker overwrites earlier values. The date, time and time format are kept as
 * raw text and combined into a DateTime only when PresentDateTime is read. The joined versions
 * pack the parts into 16-bit fields so they compare as plain integers.
 */
using System;

namespace DeviceMan;

public class tBPR3001ReaderInformation
{
  /// <summary>
  /// These three strings stay null until the matching report lines arrive, and PresentDateTime
  /// stays DateTime.MinValue until then.
  /// </summary>
  private string ADateStr;
  private string ATimeFmt;
  private string ATimeStr;
  private ushort _bluetoothVersionBuild;
  private ushort _bluetoothVersionMajor;
  private ushort _bluetoothVersionMinor;

  private ushort _bluetoothVersionRevision;


  private ushort _exciterHardwareRevision;
  private ushort _exciterVersionBuild;
  private ushort _exciterVersionMajor;
  private ushort _exciterVersionMinor;

  private ushort _firmwareVersionBuild;
  private ushort _firmwareVersionMajor;
  private ushort _firmwareVersionMinor;
  private ushort _hardwareRevision;


  public tBPR3001ReaderInformation()
  {
    _firmwareVersionMajor = 0;
    _firmwareVersionMinor = 0;
    _firmwareVersionBuild = 0;
    _hardwareRevision = 0;
    _exciterVersionMajor = 0;
    _exciterVersionMinor = 0;
    _exciterVersionBuild = 0;
    _exciterHardwareRevision = 0;
    _bluetoothVersionMajor = 0;
    _bluetoothVersionMinor = 0;
    _bluetoothVersionBuild = 0;
    _bluetoothVersionRevision = 0;
    ADateStr = null;
    ATimeStr = null;
    ATimeFmt = null;
  }

  public ushort FirmwareVersionMajor
  {
    get => _firmwareVersionMajor;
    set => _firmwareVersionMajor = value;
  }

  public ushort FirmwareVersionMinor
  {
    get => _firmwareVersionMinor;
    set => _firmwareVersionMinor = value;
  }

  public ushort FirmwareVersionBuild
  {
    get => _firmwareVersionBuild;
    set => _firmwareVersionBuild = value;
  }

  public ushort HardwareRevision
  {
    get => _hardwareRevision;
    set => _hardwareRevision = value;
  }

  public ushort ExciterVersionMajor
  {
    get => _exciterVersionMajor;
    set => _exciterVersionMajor = value;
  }

  public ushort ExciterVersionMinor
  {
    get => _exciterVersionMinor;
    set => _exciterVersionMinor = value;
  }

  public ushort ExciterVersionBuild
  {
    get => _exciterVersionBuild;
    set => _exciterVersionBuild = value;
  }

  public ushort ExciterHardwareRevision
  {
    get => _exciterHardwareRevision;
    set => _exciterHardwareRevision = value;
  }

  public ushort BluetoothVersionMajor
  {
    get => _bluetoothVersionMajor;
    set => _bluetoothVersionMajor = value;
  }

  public ushort BluetoothVersionMinor
  {
    get => _bluetoothVersionMinor;
    set => _bluetoothVersionMinor = value;
  }

  public ushort BluetoothVersionBuild
  {
    get => _bluetoothVersionBuild;
    set => _bluetoothVersionBuild = value;
  }

  public ushort BluetoothVersionRevision
  {
    get => _bluetoothVersionRevision;
    set => _bluetoothVersionRevision = value;
  }

  /// <summary>
  /// Rebuilt on every read. Date and time are joined with one space and parsed with the stored
  /// format, and any missing piece or failed parse yields DateTime.MinValue.
  /// </summary>
  public DateTime PresentDateTime
  {
    get
    {
      DateTime ADateTime;
      if (!string.IsNullOrEmpty(ATimeFmt))
        if (!string.IsNullOrEmpty(ADateStr) && !string.IsNullOrEmpty(ATimeStr))
          if (tTagClass.DoBPR3001DateTimeFromStr(ADateStr + " " + ATimeStr, ATimeFmt, out ADateTime))
            return ADateTime;

      return DateTime.MinValue;
    }
  }

  /// <summary>
  /// Same precedence as the other joined values, so this is ((major &lt;&lt; 16) + minor) &lt;&lt;
  /// 16, plus build. For example, 1.4.12 gives 0x0001_0004_000C.
  /// </summary>
  public ulong FirmwareJoinedVersion => (((ulong)_firmwareVersionMajor << 16) + _firmwareVersionMinor << 16) +
                                        _firmwareVersionBuild;

  public ulong ExciterJoinedVersion => (((ulong)_exciterVersionMajor << 16) + _exciterVersionMinor << 16) +
                                       _exciterVersionBuild;

  public ulong BluetoothJoinedVersion => (((((ulong)_bluetoothVersionMajor << 16) + _bluetoothVersionMinor) << 16) +
                                          _bluetoothVersionBuild << 16) + _bluetoothVersionRevision;

  public bool FirmwareVersionAvailable => _firmwareVersionMajor > 0 || _firmwareVersionMinor > 0 ||
                                          _firmwareVersionBuild > 0;

  public bool ExciterVersionAvailable => _exciterVersionMajor > 0 || _exciterVersionMinor > 0 ||
                                         _exciterVersionBuild > 0;

  public bool BluetoothVersionAvailable => _bluetoothVersionMajor > 0 || _bluetoothVersionMinor > 0 ||
                                           _bluetoothVersionBuild > 0 || _bluetoothVersionRevision > 0;

  /// <summary>
  /// Tolerates a null line or unknown text, because the catch below swallows every exception.
  /// </summary>
  public void ParseLine(string AString)
  {
    try
    {
      var SubStr = "Application Firmware Version:";
      if (AString.Contains(SubStr))
      {
        // For example, "Application Firmware Version: 1.4.12" becomes "1", "4", "12". A part that
        // fails TryParse writes 0, and the other parts are still stored.
        var PartStrings = AString.Replace(SubStr, "").Trim().Split(new[] { '.' });
        if (PartStrings is { Length: 3 })
        {
          ushort.TryParse(PartStrings[0], out _firmwareVersionMajor);
          ushort.TryParse(PartStrings[1], out _firmwareVersionMinor);
          ushort.TryParse(PartStrings[2], out _firmwareVersionBuild);
        }
      }

      SubStr = "Hardware Revision:";
      // The exciter hardware line also contains "Hardware Revision:", so it is excluded here so
      // that it cannot overwrite the main revision.
      if (AString.Contains(SubStr) && !AString.Contains("Exciter Module Hardware Revision:"))
        ushort.TryParse(AString.Replace(SubStr, "").Trim(), out _hardwareRevision);

      SubStr = "Exciter Module Firmware Version:";
      if (AString.Contains(SubStr))
      {
        var PartStrings = AString.Replace(SubStr, "").Trim().Split(new[] { '.' });
        if (PartStrings is { Length: 3 })
        {
          ushort.TryParse(PartStrings[0], out _exciterVersionMajor);
          ushort.TryParse(PartStrings[1], out _exciterVersionMinor);
          ushort.TryParse(PartStrings[2], out _exciterVersionBuild);
        }
      }

      SubStr = "Exciter Module Hardware Revision:";
      if (AString.Contains(SubStr))
        ushort.TryParse(AString.Replace(SubStr, "").Trim(), out _exciterHardwareRevision);

      SubStr = "BT Module Firmware Version:";
      if (AString.Contains(SubStr))
      {
        var PartStrings = AString.Replace(SubStr, "").Trim().Split(new[] { '.' });
        // The Bluetooth version needs exactly four parts. A three-part value is ignored.
        if (PartStrings is { Length: 4 })
        {
          ushort.TryParse(PartStrings[0], out _bluetoothVersionMajor);
          ushort.TryParse(PartStrings[1], out _bluetoothVersionMinor);
          ushort.TryParse(PartStrings[2], out _bluetoothVersionBuild);
          ushort.TryParse(PartStrings[3], out _bluetoothVersionRevision);
        }
      }

      // The length check guards Substring and requires text after the label. The two leading
      // spaces must match exactly.
      if (AString.Length > 14 && AString.Substring(0, 14).Equals("  Time Format:"))
        ATimeFmt = AString.Replace("  Time Format:", "").Trim();

      // Replace removes only "Date:", and Trim then strips the leading spaces.
      if (AString.Length > 7 && AString.Substring(0, 7).Equals("  Date:"))
        ADateStr = AString.Replace("Date:", "").Trim();

      // The "  Time Format:" line does not match here because its first seven characters are "
      // Time " rather than "  Time:".
      if (AString.Length > 7 && AString.Substring(0, 7).Equals("  Time:"))
        ATimeStr = AString.Replace("Time:", "").Trim();
    }
    catch
    {
    }
  }
}
