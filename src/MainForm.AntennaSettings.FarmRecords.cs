using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO.Ports;
using System.Media;
using System.Runtime.InteropServices;

using DeviceMan.Properties;


using IO = System.IO;
using File = System.IO.File;

using System.Management;


using System.CodeDom;
using Microsoft.CSharp;

using static DeviceMan.SettingsManager_Layouts;




namespace DeviceMan {
  public partial class MainForm : Form {
    public class tAntennaSettings {
      public int ExciterVoltage; // ASR650 specific settings
      public int TargetPhase;
      public int Deviation;
      public int VTTLevel;
      public int UniqueDelay;
      /// <summary>
      /// The defaults apply whenever no stored antenna settings replace them.
      /// </summary>
      public tAntennaSettings() {
        this.ExciterVoltage = 0x01;
        this.TargetPhase = 390;
        this.Deviation = 10;
        this.VTTLevel = 128;
        this.UniqueDelay = 60;
      }
    }
    /// <summary>
    /// Public fields and the parameterless constructor are needed by XmlSerializer; a field that is
    /// renamed no longer loads from existing files.
    /// </summary>
    [Serializable]
    public class tUser {
      public Guid GUID; // randomly generated GUID (on PC), unique for each tag
      public string FarmID; // current farm owner ID
      public string Name;
      public string Title;
      public string Login;
      public string PassHash;
      public int AccessLevel;
      public string CloudID; // simulating Pigsense cloud ID
      public tUser() {
        // Each new instance gets a fresh GUID, so deserialized records keep their stored GUID only
        // because the serializer overwrites this field afterwards.
        this.GUID = Guid.NewGuid();
        this.FarmID = "MN_TESTFARM";
        this.Name = "";
        this.Title = "";
        this.Login = "";
        this.PassHash = "";
        this.AccessLevel = 0;
        // The placeholder cloud ID marks a record as not yet given an ID by the cloud.
        this.CloudID = "XXXXXXXXXX";
      }
    }
    [Serializable]
    public class tLocation {
      public Guid GUID; // randomly generated locally, each tag
      public string FarmID; // current farm owner ID
      public string Barn;
      public string Room;
      public string EID;
      public string VID;
      public string Name;
      public bool IsLockDown;
      /// <summary>
      /// Presence is derived from dates: EnterDate set and RemovalDate left at DateTime.MinValue
      /// means the location is active.
      /// </summary>
      public DateTime EnterDate; // this is the red tag entry! we don't use 'status' field, we just use dates this implies
      public DateTime RemovalDate;
      public string CloudID; // simulating Pigsense cloud ID
      public tLocation() {
        this.GUID = Guid.NewGuid();
        this.FarmID = "MN_TESTFARM";
        this.Barn = "";
        this.Room = "";
        this.EID = "";
        this.VID = "";
        this.Name = "";
        this.IsLockDown = false;
        this.EnterDate = DateTime.Now;
        // new DateTime() is DateTime.MinValue, which stands for "not removed yet"; a record is
        // active while RemovalDate equals MinValue.
        this.RemovalDate = new DateTime(); // null
        this.CloudID = "XXXXXXXXXX";
      }
    }
    [Serializable]
    public class tAnimal {
      public Guid GUID;
      public string FarmID; // current farm owner ID
      public string EID;
      public string VID;
      /// <summary>
      /// As with locations, an animal counts as present until RemovalDate is set away from
      /// DateTime.MinValue.
      /// </summary>
      public DateTime EnterDate; // this is the blue tag entry! we don't use 'status' field, we just use dates this implies
      public DateTime RemovalDate;
      public string CloudID; // simulating Pigsense cloud ID
      public tAnimal() {
        this.GUID = Guid.NewGuid();
        this.FarmID = "MN_TESTFARM";
        this.EID = "";
        this.VID = "";
        this.EnterDate = DateTime.Now;
        this.RemovalDate = new DateTime(); // null
        this.CloudID = "XXXXXXXXXX";
      }
    }
    [Serializable]
    public class tEvent {
      public Guid GUID; // randomly generated GUID (on PC), unique for each tag
      public string FarmID; // current farm owner ID
      public string TabletID;
      public Guid UserGUID;
      public Guid AnimalGUID;
      public Guid LocationGUID; // this is the green tag entry! Note: room is now deprecated, green tag now stores the location (node)
      public DateTime TimeStamp;
      public int EventCode;
      public string EventDetails;
      public string CloudID; // simulating Pigsense cloud ID
      public tEvent() {
        this.GUID = Guid.NewGuid();
        this.FarmID = "MN_TESTFARM";
        this.TabletID = "H5D23S7A56";
        // new Guid() is Guid.Empty, so an event holds no user, animal or location link until these
        // are assigned.
        this.UserGUID = new Guid();
        this.AnimalGUID = new Guid();
        this.LocationGUID = new Guid();
        this.TimeStamp = DateTime.Now;
        this.EventCode = 0;
        this.EventDetails = "";
        this.CloudID = "XXXXXXXXXX"; ;
      }
    }
    /// <summary>
    /// XmlSerializer leaves these arrays null when they are absent from the file, so readers must
    /// handle null as well as empty.
    /// </summary>
    [Serializable]
    public class tPigSenseDatabase {
      public tUser[] Users;
      public tLocation[] Locations;
      public tAnimal[] Animals;
      public tEvent[] Events;
      public tPigSenseDatabase() {
      }
    }
  }
}
