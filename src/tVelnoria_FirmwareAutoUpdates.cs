/*
 * Defines the shape of the firmware catalog that XmlSerializer reads: one list of package entries
 * per device family. Each entry names a zip package and the firmware file inside it, with optional
 * app codes and version numbers. GetAllFilesList joins the lists for the downloader.
 */
using System.Collections.Generic;
using System.IO;

namespace DeviceMan
{
   public class Velnoria_FirmwareAutoUpdateFile
  {
    public string ZipFileName;
    public string FirmwareFileName;
    public int FirmwareAppCode;
    public int FirmwareAppSubCode;
    public int FirmwareVersionMajor;
    public int FirmwareVersionMinor;
    public int FirmwareVersionBuild;


    /// <summary>
    /// Empty strings and zeros become the values for any element the catalog omits.
    /// </summary>
    public Velnoria_FirmwareAutoUpdateFile() {
      ZipFileName = "";
      FirmwareFileName = "";
      FirmwareAppCode = 0;
      FirmwareAppSubCode = 0;
      FirmwareVersionMajor = 0;
      FirmwareVersionMinor = 0;
      FirmwareVersionBuild = 0;
    }

    /// <summary>
    /// The path where ExtractFirmwareUpdates writes this entry's firmware file.
    /// </summary>
    public string LocalFilePath {
      get => tFirmwareUpdatesDownloader.AutoUpdateLocalDir + Path.DirectorySeparatorChar + FirmwareFileName;
    }

    /// <summary>
    /// For example, 0.0.0 gives false, while 1.0.0 or 0.0.5 gives true; negative parts count as
    /// absent.
    /// </summary>
    public bool FirmwareVersionAvailable {
      get => (FirmwareVersionMajor > 0) || (FirmwareVersionMinor > 0) || (FirmwareVersionBuild > 0);
    }
  }
    
  public class Velnoria_FirmwareAutoUpdates {
    public List<Velnoria_FirmwareAutoUpdateFile> Reader_HPRPlus;
    public List<Velnoria_FirmwareAutoUpdateFile> Reader_HPRLite;
    public List<Velnoria_FirmwareAutoUpdateFile> Reader_GPRPlus;
    public List<Velnoria_FirmwareAutoUpdateFile> Reader_IS1001;
    public List<Velnoria_FirmwareAutoUpdateFile> Controller_IS1001_MC;
    public List<Velnoria_FirmwareAutoUpdateFile> Reader_IS1001_MUX;
    public List<Velnoria_FirmwareAutoUpdateFile> Board_IS1001_MUX_ASB;
    public List<Velnoria_FirmwareAutoUpdateFile> Gateway_IS1001_CBG;
    public List<Velnoria_FirmwareAutoUpdateFile> Logger_IS1001_BLE;
    public List<Velnoria_FirmwareAutoUpdateFile> Logger_USB;
    public List<Velnoria_FirmwareAutoUpdateFile> Board_BioProbe;
    public List<Velnoria_FirmwareAutoUpdateFile> Board_Measuring;
    public List<Velnoria_FirmwareAutoUpdateFile> Reader_Agrident;
    
    /// <summary>
    /// Creating the lists up front keeps a family that is absent from the XML as an empty list, so
    /// GetAllFilesList can call AddRange without null checks.
    /// </summary>
    public Velnoria_FirmwareAutoUpdates() {
      Reader_HPRPlus = new List<Velnoria_FirmwareAutoUpdateFile>();
      Reader_HPRLite = new List<Velnoria_FirmwareAutoUpdateFile>();
      Reader_GPRPlus = new List<Velnoria_FirmwareAutoUpdateFile>();
      Reader_IS1001 = new List<Velnoria_FirmwareAutoUpdateFile>();
      Controller_IS1001_MC = new List<Velnoria_FirmwareAutoUpdateFile>();
      Reader_IS1001_MUX = new List<Velnoria_FirmwareAutoUpdateFile>();
      Board_IS1001_MUX_ASB = new List<Velnoria_FirmwareAutoUpdateFile>();
      Gateway_IS1001_CBG = new List<Velnoria_FirmwareAutoUpdateFile>();
      Logger_IS1001_BLE = new List<Velnoria_FirmwareAutoUpdateFile>();
      Logger_USB = new List<Velnoria_FirmwareAutoUpdateFile>();
      Board_BioProbe = new List<Velnoria_FirmwareAutoUpdateFile>();
      Board_Measuring = new List<Velnoria_FirmwareAutoUpdateFile>();
      Reader_Agrident = new List<Velnoria_FirmwareAutoUpdateFile>();
    }
    
    /// <summary>
    /// Concatenates in declaration order and keeps any entry that appears in more than one list.
    /// </summary>
    public List<Velnoria_FirmwareAutoUpdateFile> GetAllFilesList() {
      List<Velnoria_FirmwareAutoUpdateFile> Ret = new List<Velnoria_FirmwareAutoUpdateFile>();
      
        Ret.AddRange(Reader_HPRPlus);
        Ret.AddRange(Reader_HPRLite);
        Ret.AddRange(Reader_GPRPlus);
        Ret.AddRange(Reader_IS1001);
        Ret.AddRange(Controller_IS1001_MC);
        Ret.AddRange(Reader_IS1001_MUX);
        Ret.AddRange(Board_IS1001_MUX_ASB);
        Ret.AddRange(Gateway_IS1001_CBG);
        Ret.AddRange(Logger_IS1001_BLE);
        Ret.AddRange(Logger_USB);
        Ret.AddRange(Board_BioProbe);
        Ret.AddRange(Board_Measuring);
        Ret.AddRange(Reader_Agrident);
      
      return Ret;
    }
  }
}
