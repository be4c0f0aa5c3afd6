/*
 * Describes one available firmware update: its version, PCBA part number and release date are
 * fixed at construction. Only the update file path can change, and it starts empty.
 */
using System;

namespace DeviceMan;

public class tHIDFirmwareUpdate
{
  private int _versionMajor;
  private int _versionMinor;
  private int _versionBuild;
  private string _pcbaPartNumber;
  private DateTime _releaseDate;
  private string _updateFilePath;

  public int VersionMajor => _versionMajor;

  public int VersionMinor => _versionMinor;

  public int VersionBuild => _versionBuild;

  public string PCBAPartNumber => _pcbaPartNumber;

  public DateTime ReleaseDate => _releaseDate;

  public string UpdateFilePath
  {
    get => _updateFilePath;
    set => _updateFilePath = value;
  }

  public tHIDFirmwareUpdate(int AVersionMajor, int AVersionMinor, int AVersionBuild, string APCBAPartNumber,
    DateTime AReleaseDate)
  {
    _versionMajor = AVersionMajor;
    _versionMinor = AVersionMinor;
    _versionBuild = AVersionBuild;
    _pcbaPartNumber = APCBAPartNumber;
    _releaseDate = AReleaseDate;
    _updateFilePath = "";
  }

  /// <summary>
  /// Every part is padded to two digits, so 1, 2, 3 gives "01.02.03", unlike the Allflex reader's
  /// display.
  /// </summary>
  public string VersionStr => $"{VersionMajor:D2}" + "." + $"{VersionMinor:D2}" + "." + $"{VersionBuild:D2}";

  /// <summary>
  /// Uses the same 8-bit-per-part packing as tAllflexReaderInformation.JoinedVersion, so equal
  /// versions give equal numbers. For example, 1.2.3 gives 66051.
  /// </summary>
  public ulong JoinedVersion => (((ulong)(byte)_versionMajor << 8) + (byte)_versionMinor << 8) + (byte)_versionBuild;
}
