/*
 * Plain record of an Allflex reader's part number, firmware version, Bluetooth firmware text,
 * up-to-date flag and clock time, with derived display and comparison values. Strings start empty,
 * numbers at zero, the flag at null and the time at DateTime.MinValue.
 */
using System;

namespace DeviceMan;

public class tAllflexReaderInformation
{
  private string _btFirmware;
  private int _firmwareVersionBuild;
  private bool? _firmwareUpToDate;
  private int _firmwareVersionMajor;
  private int _firmwareVersionMinor;
  private string _partNumber;
  private DateTime _presentDateTime;

  public tAllflexReaderInformation()
  {
    _partNumber = "";
    _firmwareVersionMajor = 0;
    _firmwareVersionMinor = 0;
    _firmwareVersionBuild = 0;
    _firmwareUpToDate = null;
    _presentDateTime = DateTime.MinValue;
    _btFirmware = "";
  }

  public string PartNumber
  {
    get => _partNumber;
    set => _partNumber = value;
  }

  public int FirmwareVersionMajor
  {
    get => _firmwareVersionMajor;
    set => _firmwareVersionMajor = value;
  }

  public int FirmwareVersionMinor
  {
    get => _firmwareVersionMinor;
    set => _firmwareVersionMinor = value;
  }

  public int FirmwareVersionBuild
  {
    get => _firmwareVersionBuild;
    set => _firmwareVersionBuild = value;
  }

  public bool? FirmwareUpToDate
  {
    get => _firmwareUpToDate;
    set => _firmwareUpToDate = value;
  }

  public DateTime PresentDateTime
  {
    get => _presentDateTime;
    set => _presentDateTime = value;
  }

  public string BTFirmware
  {
    get => _btFirmware;
    set => _btFirmware = value;
  }

  /// <summary>
  /// Only minor and build are padded to two digits, so 3, 5 and 7 give "3.05.07".
  /// </summary>
  public string VersionStr => FirmwareVersionMajor +
                              "." + FirmwareVersionMinor.ToString("D2") +
                              "." + FirmwareVersionBuild.ToString("D2");

  /// <summary>
  /// Each part is cast to byte, so only its low eight bits count. The parts are packed 8 bits
  /// apart, so 1.2.3 gives (258 &lt;&lt; 8) + 3 = 66051.
  /// </summary>
  public ulong JoinedVersion => (((ulong)(byte)_firmwareVersionMajor << 8) + (byte)_firmwareVersionMinor << 8) +
                                (byte)_firmwareVersionBuild;

  /// <summary>
  /// A version of 0.0.0 counts as not yet known.
  /// </summary>
  public bool FirmwareVersionAvailable => _firmwareVersionMajor > 0 || _firmwareVersionMinor > 0 ||
                                          _firmwareVersionBuild > 0;
}
