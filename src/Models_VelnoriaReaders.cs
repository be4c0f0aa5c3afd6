/*
 * Holds firmware details for Velnoria readers and groups one controller, one gateway and twelve
 * node records. Version parts start at zero, FirmwareUpToDate at null and the time at
 * DateTime.MinValue. ParseFirmwareVersionLine fills the three version parts from a text line, and
 * VersionStr, JoinedVersion and FirmwareVersionAvailable are derived from them on each read.
 */
using System;
using System.Linq;
using static DeviceMan.TS19.TApplication;

namespace DeviceMan;

public class tVelnoriaReaderInformation
{
  private ushort _appCode;
  private ushort _appSubCode;
  private ushort _firmwareVersionBuild;
  private ushort _firmwareVersionMajor;
  private ushort _firmwareVersionMinor;
  private bool? _firmwareUpToDate;
  private DateTime _presentDateTime;

  public tVelnoriaReaderInformation()
  {
    _appCode = 0;
    _appSubCode = 0;
    _firmwareVersionMajor = 0;
    _firmwareVersionMinor = 0;
    _firmwareVersionBuild = 0;
    _firmwareUpToDate = null;
    _presentDateTime = DateTime.MinValue;
  }

  public ushort AppCode
  {
    get => _appCode;
    set => _appCode = value;
  }

  public ushort AppSubCode
  {
    get => _appSubCode;
    set => _appSubCode = value;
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

  public string VersionStr => DecodeVersionStr(_appCode, _appSubCode, _firmwareVersionMajor, _firmwareVersionMinor,
    _firmwareVersionBuild);

  /// <summary>
  /// Addition binds tighter than shift, so this is ((major &lt;&lt; 16) + minor) &lt;&lt; 16, plus
  /// build, giving three 16-bit fields that order like the version. For example, 1.2.3 gives
  /// 0x0001_0002_0003.
  /// </summary>
  public ulong JoinedVersion => (((ulong)_firmwareVersionMajor << 16) + _firmwareVersionMinor << 16) +
                                _firmwareVersionBuild;

  /// <summary>
  /// A version of 0.0.0, the constructor default, counts as not yet read.
  /// </summary>
  public bool FirmwareVersionAvailable => _firmwareVersionMajor > 0 || _firmwareVersionMinor > 0 ||
                                          _firmwareVersionBuild > 0;

  /// <summary>
  /// Accepts any line with exactly one ':' and no marker text. It keeps the leading run of
  /// characters that tUtils.IsDecChar accepts in each dot-separated part.
  /// </summary>
  public void ParseFirmwareVersionLine(string AString)
  {
    try
    {
      var splStr = AString.Split(new[] { ':' });
      // A second ':' gives three parts, and the line is then ignored.
      if (splStr is { Length: 2 })
      {
        splStr = splStr[1].Trim().Split(new[] { '.' });
        // All three parts must parse before any field is written, so the version changes as a
        // whole or not at all.
        if (splStr is { Length: 3 })
          if (ushort.TryParse(new string(splStr[0].TakeWhile(x => tUtils.IsDecChar(x)).ToArray()), out var majorValue))
            if (ushort.TryParse(new string(splStr[1].TakeWhile(x => tUtils.IsDecChar(x)).ToArray()), out var minorValue))
              if (ushort.TryParse(new string(splStr[2].TakeWhile(x => tUtils.IsDecChar(x)).ToArray()), out var buildValue))
              {
                _firmwareVersionMajor = majorValue;
                _firmwareVersionMinor = minorValue;
                _firmwareVersionBuild = buildValue;
              }
      }
    }
    catch
    {
    }
  }
}

public class tVelnoriaControllerInformation
{
  public tVelnoriaReaderInformation Controller = new();
  public tVelnoriaReaderInformation Gateway = new();
  public bool F_12VControllerOption;
  /// <summary>
  /// All twelve slots are filled in the constructor, so no node entry is ever null.
  /// </summary>
  public tVelnoriaReaderInformation[] Nodes = new tVelnoriaReaderInformation[12];

  public tVelnoriaControllerInformation()
  {
    for (var iX = 0; iX < 12; iX++)
      Nodes[iX] = new tVelnoriaReaderInformation();
  }
}
