/*
 * Gathers helpers of the main form that find serial ports, persist settings and tag records, and
 * build part of the device-control UI. Port lookup works three ways: a SetupAPI walk of the Ports
 * class that matches a friendly name ending in "(COMn)", a registry scan of device keys by VID and
 * PID, and a WMI query that runs on a pool thread and reports through a callback. Settings are
 * stored as XML in the per-user local data folder, and the TCP password is encrypted only while it
 * is on disk. Tag rows are read into dataSetTags and normalized on load, then written back from a
 * snapshot by a background task that also zips a dated backup and sends every UI update through
 * Invoke. The download grid's columns bind by DataPropertyName to fields of those rows, and the
 * BLE accordion's headers and title bar follow the connection through events subscribed here.
 */
using DeviceMan.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Adds APanelControl to the accordion as a section titled DeviceName and returns the
        /// header check box the accordion gives back, styled flat with white text. The checked,
        /// mouse-down and mouse-over colors all equal BackColor, so the header does not change
        /// color when clicked or hovered. Callers set its Tag and wire its CheckedChanged
        /// themselves.
        /// </summary>
        private CheckBox DeviceManager_AddDeviceAccordionPanel(tDeviceControlAccordion Aaccordion, Panel APanelControl, string DeviceName)
        {
            CheckBox ANewCheckBox = Aaccordion.acc.Add(APanelControl, DeviceName, new Font("Microsoft Sans Serif", 12), null, 1, false, null, new Padding(0), Color.Transparent, new Padding(3));

            ANewCheckBox.ForeColor = Color.White;
            ANewCheckBox.BackColor = VelnoriaColorTable.Pantone315C();
            ANewCheckBox.FlatAppearance.BorderSize = 0;
            ANewCheckBox.FlatAppearance.BorderColor = Color.White;
            ANewCheckBox.FlatAppearance.CheckedBackColor = VelnoriaColorTable.Pantone315C();
            ANewCheckBox.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone315C();
            ANewCheckBox.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone315C();
            ANewCheckBox.FlatStyle = FlatStyle.Flat;

            return ANewCheckBox;
        }

        private string DoGetWindowsDirName()
        {
            StringBuilder winDir = new StringBuilder(255);
            // GetWindowsDirectory returns the number of characters it wrote, not counting the
            // terminating null, or 0 on failure. The ToString below therefore trims the buffer to
            // exactly the path, or gives an empty string on failure.
            int length = (int)GetWindowsDirectory(winDir, 255);

            return winDir.ToString(0, length);
        }

        /// <summary>
        /// Finds the device description of the present Ports-class device whose friendly name ends
        /// in "(" + AComPort + ")", for example "USB Serial Port (COM3)" for "COM3". It returns ""
        /// when the class lookup fails or no device matches.
        /// </summary>
        private string DoGetComRegistryName(string AComPort)
        {
            string ADeviceName = "";
            uint i = 0, j = 0;
            Guid[] ARefGuids = new Guid[1];
            IntPtr info;
            SP_DEVINFO_DATA did = new SP_DEVINFO_DATA();
            StringBuilder sb = new StringBuilder("");

            // With a buffer size of 0, this call only reports in j how many GUIDs the "Ports"
            // class name maps to. A j of 0 means there is no such class and ends the lookup with
            // "". A false result with a nonzero j means the one-slot array was too small, so the
            // array is resized to j and the call repeated.
            bool b = SetupDiClassGuidsFromNameA("Ports", ref ARefGuids[0], j, ref j);
            if (j == 0)
            {
                return ADeviceName;
            }
            else if (!b)
            {
                ARefGuids = new Guid[j];
                b = SetupDiClassGuidsFromNameA("Ports", ref ARefGuids[0], j, ref j);
                if (!b || j == 0)
                {
                    return ADeviceName;
                }
            }


            // DIGCF_PRESENT limits the list to devices that are attached now. The returned handle
            // is released by SetupDiDestroyDeviceInfoList after the loop.
            info = SetupDiGetClassDevsA(ref ARefGuids[0], 0, IntPtr.Zero, DIGCF_PRESENT);
            // cbSize must equal the native SP_DEVINFO_DATA size or enumeration fails. That size is
            // 4 + 16 + 4 + 4 = 28 bytes in a 32-bit process, and 32 in a 64-bit one, where
            // Reserved is pointer-sized and aligned to 8.
            did.cbSize = 28;
            if (IntPtr.Size == 8) { did.cbSize = 32; }
            did.DevInst = 0;     // devinst handle
            did.ClassGuid = Guid.Empty;
            did.Reserved = 0;

            // SetupDiEnumDeviceInfo returns false once index i passes the last device, which ends
            // the loop. i is advanced in the condition itself, so each pass reads the next index.
            for (i = 0; SetupDiEnumDeviceInfo(info, i++, did);)
            {
                sb.Capacity = MAX_DEV_LEN;
                if (SetupDiGetDeviceRegistryPropertyA(info, did, SPDRP_FRIENDLYNAME, 0, sb, 1000, IntPtr.Zero))
                {
                    // The match must sit at the very end of the friendly name. For "USB Serial
                    // Port (COM3)" (22 chars) and "COM3", "(COM3)" is found at 16 = 22 - (4 + 2).
                    // A name that holds the port text anywhere else is passed over.
                    if (sb.ToString().IndexOf("(" + AComPort + ")") >= 0 && sb.ToString().IndexOf("(" + AComPort + ")") == sb.ToString().Length - (AComPort.Length + 2))
                    {
                        // The description is read into the same builder, replacing the friendly
                        // name. Only a successful read ends the search; if the read fails, the
                        // loop goes on to later devices.
                        if (SetupDiGetDeviceRegistryPropertyA(info, did, SPDRP_DEVICEDESC, 0, sb, 1000, IntPtr.Zero))
                        {
                            ADeviceName = sb.ToString();
                            break;
                        }
                    }
                }
            }

            SetupDiDestroyDeviceInfoList(info);

            return ADeviceName;
        }

        /// <summary>
        /// Scans every enumerator under the Enum key for device keys that start with VID_xxxx, any
        /// single character, then PID_yyyy, for example "VID_0403&amp;PID_6001". It collects each
        /// instance's PortName. An enumerator whose keys can't be read is passed over silently, and
        /// any other registry error ends the scan with the names gathered so far, possibly none.
        /// </summary>
        private List<string> ComPortNamesByVIDPID(string VID, string PID)
        {
            // Names are added in registry order with no de-duplication, so a port name listed by
            // several instances appears several times.
            List<string> comports = new List<string>();

            try
            {
                // The pattern is anchored only at the start of the key name, so anything after the
                // PID digits, such as an "&MI_00" suffix, still matches. VID and PID are placed
                // into the pattern as given.
                Regex re = new Regex(string.Format("^VID_{0}.PID_{1}", VID, PID), RegexOptions.IgnoreCase); // {0} = VID, {1} = PID

                // If the Enum key cannot be opened, rk1 is null and the exception from
                // GetSubKeyNames falls to the outer catch, so the result is an empty list.
                using (Microsoft.Win32.RegistryKey rk1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum"))
                {
                    foreach (String s3 in rk1.GetSubKeyNames())
                    {
                        // An enumerator key that can't be read (access denied) is passed over, not
                        // the rest of the scan.
                        try
                        {
                            using (Microsoft.Win32.RegistryKey rk2 = rk1.OpenSubKey(s3))
                            {
                                foreach (String s in rk2.GetSubKeyNames())
                                {
                                    if (re.Match(s).Success)
                                    {
                                        using (Microsoft.Win32.RegistryKey rk3 = rk2.OpenSubKey(s))
                                        {
                                            // Each subkey here is one instance of the matching
                                            // device, and each instance may add one port name.
                                            foreach (String s2 in rk3.GetSubKeyNames())
                                            {
                                                // An instance with no "Device Parameters" key gives no name.
                                                using (Microsoft.Win32.RegistryKey rk4 = rk3.OpenSubKey(s2))
                                                using (Microsoft.Win32.RegistryKey rk5 = rk4.OpenSubKey("Device Parameters"))
                                                {
                                                    string name = (string)rk5?.GetValue("PortName");
                                                    // An empty PortName value adds nothing, just like a
                                                    // missing one.
                                                    if (!string.IsNullOrEmpty(name))
                                                    {
                                                        comports.Add(name);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }

            return comports;
        }

        /// <summary>
        /// Queries WMI on a pool thread for Plug and Play devices whose caption contains "(COM" and
        /// hands the result to OnComplete. OnComplete is called on every path, on that background
        /// thread, so a callback that touches controls must marshal to the UI thread itself. The
        /// list is empty when refreshing is turned off, when another refresh holds mutexComRefresh
        /// for more than 3 seconds, or when every attempt fails.
        /// </summary>
        private static void DoGetCommPortManagementObjects(Action<List<ManagementBaseObject>> OnComplete)
        {
            Task.Factory.StartNew
            (
                async () =>
                {
                    List<ManagementBaseObject> ports = new List<ManagementBaseObject>();

                    // The method is static, so IsComRefreshAllowed and mutexComRefresh are static
                    // too; the gate and the mutex are shared by every caller and every form
                    // instance.
                    if (!IsComRefreshAllowed)
                    {
                        OnComplete?.Invoke(ports);
                        return;
                    }

                    // A waiting refresh gives up after 3000 ms and reports an empty list instead
                    // of blocking. This early return never reaches the ReleaseMutex below, which
                    // runs only when the mutex was taken.
                    if (!mutexComRefresh.WaitOne(3000))
                    {
                        OnComplete?.Invoke(ports);
                        return;
                    }

                    try
                    {
                        // Makes up to 10 attempts with a 100 ms pause after each failure. If WMI
                        // keeps failing, the callback is delayed by about a second before an empty
                        // list is reported.
                        for (int i = 0; i < 10; ++i)
                        {
                            try
                            {
                                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
                                {
                                    // On the first successful query, break ends the retries, even
                                    // if the list is empty.
                                    ports = searcher.Get().Cast<ManagementBaseObject>().ToList();
                                    break;
                                }
                            }
                            // Mono has no WMI: no retry.
                            catch (NotImplementedException) { break; }
                            catch { }

                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    catch { }
                    finally
                    {
                        // The lambda has no await, so it runs from start to end on one pool
                        // thread; this matters because a Mutex can only be released by the thread
                        // that acquired it. Releasing before OnComplete means a refresh started by
                        // the callback does not wait for the callback to finish.
                        mutexComRefresh.ReleaseMutex();
                        OnComplete?.Invoke(ports);
                    }
                }
            );
        }

        /// <summary>
        /// Settings live in a fixed chain of folders ending in xml_datasetsettings_001 under the
        /// per-user local (non-roaming) application data folder. AppSettings_Load and
        /// AppSettings_Store both append "Settings.records" to this path, so both must keep using
        /// this one method.
        /// </summary>
        private string AppSettings_GetSettingsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "Velnoria" + Path.DirectorySeparatorChar + "DeviceMan" + Path.DirectorySeparatorChar + "Settings" + Path.DirectorySeparatorChar + "xml_datasetsettings_001";
        }

        /// <summary>
        /// Replaces AppSettings wholesale. It uses the deserialized file when the file exists, a
        /// new tAppSettings when it does not, and a new one plus an error box when reading or
        /// parsing fails. After this call AppSettings therefore holds either the file's contents or
        /// defaults. The folder is created even when only loading.
        /// </summary>
        private void AppSettings_Load()
        {
            try
            {
                string ApplicationDataPath = AppSettings_GetSettingsPath();

                DirectoryInfo di = new DirectoryInfo(ApplicationDataPath);
                if (!di.Exists)
                {
                    di.Create();
                }

                string ApplicationDataFileName = ApplicationDataPath + Path.DirectorySeparatorChar + "Settings.records";
                if (File.Exists(ApplicationDataFileName))
                {
                    XmlSerializer themeSerializer = new XmlSerializer(typeof(tAppSettings));
                    using (StreamReader sr = new StreamReader(ApplicationDataFileName))
                    {
                        AppSettings = (tAppSettings)themeSerializer.Deserialize(sr);
                    }

                    try
                    {
                        // The file holds the password AES-encrypted under the same key string that
                        // AppSettings_Store uses. It is decrypted in place so the rest of the form
                        // sees plain text. Any failure, including a null TCPPassword whose Length
                        // throws, leaves an empty password while keeping the other loaded
                        // settings.
                        AppSettings.TCPPassword = AppSettings.TCPPassword.Length > 0 ? tEncryptionServices.DoAESDecryptString(AppSettings.TCPPassword, "SETTINGS_AES_KEY_PLACEHOLDER") : "";
                    }
                    catch
                    {
                        AppSettings.TCPPassword = "";
                    }
                }
                else
                {
                    AppSettings = new tAppSettings();
                }
            }
            catch (Exception ex)
            {
                AppSettings = new tAppSettings();

                MessageBox.Show("Error loading application settings:\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Serializes AppSettings to Settings.records, with the password encrypted only for the
        /// duration of the write. TCPPassword_temp holds the plain text, and the finally restores
        /// it on every path. The in-memory settings thus keep a usable password whether the save
        /// succeeds or fails with an error box.
        /// </summary>
        private void AppSettings_Store()
        {
            string TCPPassword_temp = AppSettings.TCPPassword;
            try
            {
                try
                {
                    // Encryption is done in place on the shared object because the serializer
                    // writes the object as it is. If encryption fails, including for a null
                    // password, an empty password is written instead of the plain text.
                    AppSettings.TCPPassword = AppSettings.TCPPassword.Length > 0 ? tEncryptionServices.DoAESEncryptString(AppSettings.TCPPassword, "SETTINGS_AES_KEY_PLACEHOLDER") : "";
                }
                catch
                {
                    AppSettings.TCPPassword = "";
                }

                string ApplicationDataPath = AppSettings_GetSettingsPath();

                DirectoryInfo di = new DirectoryInfo(ApplicationDataPath);
                if (!di.Exists)
                {
                    di.Create();
                }

                string ApplicationDataFileName = ApplicationDataPath + Path.DirectorySeparatorChar + "Settings.records";

                // This namespace object only declares a "BioLogger" prefix on the written root
                // element.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                XmlSerializer themeSerializer = new XmlSerializer(typeof(tAppSettings));
                ns.Add("BioLogger", "BioLogger.Settings");

                using (StreamWriter sw = new StreamWriter(ApplicationDataFileName, false))
                {
                    themeSerializer.Serialize(sw, AppSettings, ns);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving application settings:\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                AppSettings.TCPPassword = TCPPassword_temp;
            }
        }

        /// <summary>
        /// Rebuilds the download grid's 15 columns from scratch. Each column binds by
        /// DataPropertyName to a field of DataTableDownload rows, has a fixed width with no
        /// auto-size, and has sorting turned off. ScanDateTime, DownloadDateTime and TagID each
        /// feed two columns that differ here only in Name, HeaderText and Width, so those columns
        /// can be told apart only by Name.
        /// </summary>
        private void DoDownloadInitColumns()
        {
            #region Column - Scan Date
            // Column - Scan Date
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            // With AutoSizeMode set to None, the Width below is the column's fixed starting width;
            // every column repeats this pair of settings.
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn1.DataPropertyName = "ScanDateTime";
            dataGridViewTextBoxColumn1.HeaderText = "Scan Date";
            dataGridViewTextBoxColumn1.Name = "ScanDate";
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 72;
            #endregion

            #region Column - Scan Time
            // Column - Scan Time
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn2.DataPropertyName = "ScanDateTime";
            dataGridViewTextBoxColumn2.HeaderText = "Scan Time";
            dataGridViewTextBoxColumn2.Name = "ScanTime";
            dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn2.Width = 80;
            #endregion

            #region Column - Download Date
            // Column - Download Date
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn3.DataPropertyName = "DownloadDateTime";
            dataGridViewTextBoxColumn3.HeaderText = "Download Date";
            dataGridViewTextBoxColumn3.Name = "DownloadDate";
            dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn3.Width = 90;
            #endregion

            #region Column - Download Time
            // Column - Download Time
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn4.DataPropertyName = "DownloadDateTime";
            dataGridViewTextBoxColumn4.HeaderText = "Download Time";
            dataGridViewTextBoxColumn4.Name = "DownloadTime";
            dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn4.Width = 90;
            #endregion

            #region Column - Serial Number
            // Column - Serial Number
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn6.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn6.DataPropertyName = "SerialNum";
            dataGridViewTextBoxColumn6.HeaderText = "S/N";
            dataGridViewTextBoxColumn6.Name = "SerialNum";
            dataGridViewTextBoxColumn6.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn6.Width = 50;
            #endregion

            #region Column - Reader ID
            // Column - Reader ID
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn7 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn7.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn7.DataPropertyName = "ReaderID";
            dataGridViewTextBoxColumn7.HeaderText = "Reader ID";
            dataGridViewTextBoxColumn7.Name = "ReaderID";
            dataGridViewTextBoxColumn7.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn7.Width = 80;
            #endregion

            #region Column - Antenna ID
            // Column - Antenna ID
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn8 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn8.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn8.DataPropertyName = "AntennaID";
            dataGridViewTextBoxColumn8.HeaderText = "Antenna ID";
            dataGridViewTextBoxColumn8.Name = "AntennaID";
            dataGridViewTextBoxColumn8.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn8.Width = 80;
            #endregion

            #region Column - HEX Tag ID
            // Column - HEX Tag ID
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn9 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn9.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn9.DataPropertyName = "TagID";
            dataGridViewTextBoxColumn9.HeaderText = "HEX Tag ID";
            dataGridViewTextBoxColumn9.Name = "HEXTagID";
            dataGridViewTextBoxColumn9.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn9.Width = 110;
            #endregion

            #region Column - DEC Tag ID
            // Column - DEC Tag ID
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn10 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn10.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn10.DataPropertyName = "TagID";
            dataGridViewTextBoxColumn10.HeaderText = "DEC Tag ID";
            dataGridViewTextBoxColumn10.Name = "DECTagID";
            dataGridViewTextBoxColumn10.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn10.Width = 115;
            #endregion

            #region Column - Temperature
            // Column - Temperature
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn13 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn13.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Binds NewTemperature, the double that DataBaseManager_DoLoadDatabase fills from the
            // older byte Temperature field and then clears.
            dataGridViewTextBoxColumn13.DataPropertyName = "NewTemperature";
            dataGridViewTextBoxColumn13.HeaderText = "Temperature,C";
            dataGridViewTextBoxColumn13.Name = "Temperature";
            dataGridViewTextBoxColumn13.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn13.Width = 87;
            #endregion

            #region Column - Signal
            // Column - Signal
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn15 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn15.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // A loaded row with no signal level shows 65535 here, the default
            // DataBaseManager_DoLoadDatabase writes in that case.
            dataGridViewTextBoxColumn15.DataPropertyName = "SignalLevel";
            dataGridViewTextBoxColumn15.HeaderText = "Signal,mV";
            dataGridViewTextBoxColumn15.Name = "SignalLevel";
            dataGridViewTextBoxColumn15.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn15.Width = 87;
            #endregion

            #region Column - Duplicate
            // Column - Duplicate
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn16 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn16.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn16.DataPropertyName = "IsDuplicate";
            dataGridViewTextBoxColumn16.HeaderText = "Is Duplicate";
            dataGridViewTextBoxColumn16.Name = "IsDuplicate";
            dataGridViewTextBoxColumn16.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn16.Width = 77;
            #endregion

            #region Column - Longitude
            // Column - Longitude
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn11 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn11.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // A loaded row with no longitude or latitude shows 720, the default
            // DataBaseManager_DoLoadDatabase writes for a missing coordinate; 720 lies outside any
            // valid coordinate range.
            dataGridViewTextBoxColumn11.DataPropertyName = "GPS_Longitude";
            dataGridViewTextBoxColumn11.HeaderText = "Longitude";
            dataGridViewTextBoxColumn11.Name = "GPSLongitude";
            dataGridViewTextBoxColumn11.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn11.Width = 77;
            #endregion

            #region Column - Latitude
            // Column - Latitude
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn12 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn12.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn12.DataPropertyName = "GPS_Latitude";
            dataGridViewTextBoxColumn12.HeaderText = "Latitude";
            dataGridViewTextBoxColumn12.Name = "GPSLatitude";
            dataGridViewTextBoxColumn12.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn12.Width = 77;
            #endregion

            #region Column - File Name
            // Column - File Name
            DataGridViewTextBoxColumn dataGridViewTextBoxColumn14 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn14.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewTextBoxColumn14.DataPropertyName = "FileName";
            dataGridViewTextBoxColumn14.HeaderText = "File Name";
            dataGridViewTextBoxColumn14.Name = "FileName";
            dataGridViewTextBoxColumn14.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn14.Width = 85;
            #endregion

            // Clearing first means a repeated call replaces the columns instead of adding a second
            // set.
            dataGridViewDownload.Columns.Clear();
            // Display order follows this array, not the variable numbers: there is no column 5,
            // and Latitude (12) is placed before Longitude (11).
            dataGridViewDownload.Columns.AddRange
            (
                new DataGridViewColumn[] {
                    dataGridViewTextBoxColumn1,
                    dataGridViewTextBoxColumn2,
                    dataGridViewTextBoxColumn3,
                    dataGridViewTextBoxColumn4,
                    dataGridViewTextBoxColumn6,
                    dataGridViewTextBoxColumn7,
                    dataGridViewTextBoxColumn8,
                    dataGridViewTextBoxColumn9,
                    dataGridViewTextBoxColumn10,
                    dataGridViewTextBoxColumn13,
                    dataGridViewTextBoxColumn15,
                    dataGridViewTextBoxColumn16,
                    dataGridViewTextBoxColumn12,
                    dataGridViewTextBoxColumn11,
                    dataGridViewTextBoxColumn14
                }
            );
        }

        /// <summary>
        /// Records live under the roaming ApplicationData folder, while the settings use the local
        /// one. The last folder is "xml_01", from 1 formatted with two digits. The empty string
        /// from the catch tells both callers to skip loading or saving.
        /// </summary>
        private static string DataBaseManager_GetDatabasePath()
        {
            try
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + "Velnoria" + Path.DirectorySeparatorChar + "DeviceMan" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + "xml_" + 1.ToString("D2");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reloads dataSetTags from tags.records, then fills missing fields with defaults so later
        /// code sees values instead of nulls. Clear comes first, so a missing or unreadable file
        /// leaves an empty dataset rather than the previous rows. Both stages swallow their errors,
        /// so the method never reports a failure.
        /// </summary>
        private void DataBaseManager_DoLoadDatabase()
        {
            try
            {
                dataSetTags.Clear();

                string DatabasePath = DataBaseManager_GetDatabasePath();
                if (DatabasePath.Length > 0)
                {
                    DirectoryInfo di = new DirectoryInfo(DatabasePath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    string DatabaseFileName = DatabasePath + Path.DirectorySeparatorChar + "tags.records";
                    if (File.Exists(DatabaseFileName))
                    {
                        dataSetTags.ReadXml(DatabaseFileName);
                    }
                }
            }
            catch
            {
            }

            try
            {
                foreach (DataSetTags.DataTableDownloadRow row in dataSetTags.DataTableDownload)
                {
                    try
                    {
                        if (row.IsTagIDNull()) { row.Delete(); }
                        // Each check touches only a null field: a missing date becomes
                        // DateTime.MinValue, a missing flag false, a missing file name empty, and
                        // missing reader and antenna IDs 0. Each row is normalized in its own try,
                        // so a row that throws stops only its own remaining steps.
                        if (row.IsScanDateTimeNull()) { row.ScanDateTime = DateTime.MinValue; }
                        if (row.IsDownloadDateTimeNull()) { row.DownloadDateTime = DateTime.MinValue; }
                        if (row.IsIsDuplicateNull()) { row.IsDuplicate = false; }
                        if (row.IsGPS_LongitudeNull()) { row.GPS_Longitude = 720M; }
                        if (row.IsGPS_LatitudeNull()) { row.GPS_Latitude = 720M; }
                        if (row.IsFileNameNull()) { row.FileName = string.Empty; }
                        if (row.IsReaderIDNull()) { row.ReaderID = 0; }
                        if (row.IsAntennaIDNull()) { row.AntennaID = 0; }
                        // NewTemperature is derived once from the older byte Temperature as (t +
                        // 200) / 10; a stored 170 gives (170 + 200) / 10 = 37.0. A byte of 0 or 1,
                        // or no byte at all, leaves 0.0.
                        if (row.IsNewTemperatureNull())
                        {
                            row.NewTemperature = 0.0;

                            if (!row.IsTemperatureNull())
                            {
                                byte ATemperature = row.Temperature;

                                if (ATemperature > 1)
                                {
                                    Double AOldTemp = (Double)ATemperature;
                                    row.NewTemperature = (AOldTemp + 200.0) / 10.0;
                                }
                            }
                        }

                        // The old byte is then set to null on each row that reaches this step. A
                        // later load finds NewTemperature already set and no old byte, so the
                        // conversion never runs twice on the same row.
                        if (!row.IsTemperatureNull()) { row.SetTemperatureNull(); }
                        if (row.IsSignalLevelNull()) { row.SignalLevel = 65535; }
                    }
                    catch { }
                }

                // AcceptChanges marks the loaded rows, and the defaults filled in above, as
                // unchanged. HasChanges is therefore false after loading, and
                // DataBaseManager_DoSaveDatabase does not rewrite the file just because of this
                // pass.
                dataSetTags.AcceptChanges();
            }
            catch
            {
            }
        }

        /// <summary>
        /// When there are changes, or force_save is set, writes dataSetTags to tags.records and
        /// then a zipped copy of that file. The work runs on a background task against a copy of
        /// the data, while AProcessForm shows progress, and every control update goes back through
        /// Invoke, which waits for the UI thread. The backup path is
        /// History\yyyyMMdd\yyyyMMdd_HHmmss.zip under the database folder, taken from one
        /// DateTime.Now so folder and file name agree; for example, a save at 14:05:09 ends in
        /// _140509.zip.
        /// </summary>
        private void DataBaseManager_DoSaveDatabase(bool force_save)
        {
            string ADatabasePath = DataBaseManager_GetDatabasePath();
            if (ADatabasePath.Length == 0)
            {
                return;
            }

            if (dataSetTags.HasChanges() || force_save)
            {
                string ADatabaseFileName = ADatabasePath + Path.DirectorySeparatorChar + "tags.records";
                DateTime ANow = DateTime.Now;
                string AZipFilePath = ADatabasePath + Path.DirectorySeparatorChar + "History" + Path.DirectorySeparatorChar + ANow.ToString("yyyyMMdd");
                string AZipFileName = AZipFilePath + Path.DirectorySeparatorChar + ANow.ToString("yyyyMMdd_HHmmss") + ".zip";

                // A new progress form is made on the UI thread for every save and stored in the
                // shared AProcessForm field; the task closes it when the save ends.
                AProcessForm = new FProcess(tAssemblyAttributes.AssemblyTitle);

                string AMessage1 = "Saving database...";
                string AMessage2 = "Writing backup file...";

                // The copy is taken on the UI thread before the task starts, so the background
                // write sees one consistent state while the grid keeps editing dataSetTags.
                DataSet ASnapshot = dataSetTags.Copy();

                Task.Factory.StartNew
                (
                    async () =>
                    {
                        // Invoke blocks this task until the UI thread runs the delegate. This
                        // works when the UI thread is inside the ShowDialog below, whose message
                        // loop handles the call, and also when the UI thread has already returned.
                        Invoke
                        (
                            new MethodInvoker
                            (
                                () =>
                                {
                                    AProcessForm?.SetMessage(AMessage1);
                                    toolStripStatusLabelActivity.Text = AMessage1;
                                    statusStrip.Update();
                                }
                            )
                        );
                        await Task.Delay(10);

                        bool res = false;

                        try
                        {
                            if (!Directory.Exists(ADatabasePath))
                            {
                                Directory.CreateDirectory(ADatabasePath);
                            }

                            // WriteXml replaces tags.records with the snapshot; the backup stage
                            // runs only if this write succeeds.
                            ASnapshot.WriteXml(ADatabaseFileName);
                            res = true;
                        }
                        catch
                        {
                            res = false;
                        }
                        finally
                        {
                            Invoke
                            (
                                new MethodInvoker
                                (
                                    () =>
                                    {
                                        // If the write failed, the status text is cleared and the
                                        // progress form closed here, and the task then returns
                                        // below. No backup is made, and the changes stay pending
                                        // for the next save.
                                        if (res)
                                        {
                                            AProcessForm?.SetMessage(AMessage2);
                                            toolStripStatusLabelActivity.Text = AMessage2;
                                        }
                                        else
                                        {
                                            toolStripStatusLabelActivity.Text = "";
                                            statusStrip.Update();

                                            AProcessForm?.Close();
                                        }
                                    }
                                )
                            );
                        }

                        if (!res)
                        {
                            return;
                        }

                        await Task.Delay(10);

                        try
                        {
                            if (!Directory.Exists(AZipFilePath))
                            {
                                Directory.CreateDirectory(AZipFilePath);
                            }

                            // The zip holds one Deflate entry named tags.records, made from the
                            // file just written rather than from the dataset, so the backup
                            // matches what is on disk.
                            ZipStorer zipStorer = ZipStorer.Create(AZipFileName, "Device Manager Records Backup " + ANow.ToLocalTime().ToString());
                            zipStorer.EncodeUTF8 = true;
                            zipStorer.AddFile(ZipStorer.Compression.Deflate, ADatabaseFileName, Path.GetFileName(ADatabaseFileName), "");
                            zipStorer.Close();

                            res = true;
                        }
                        catch
                        {
                            res = false;
                        }
                        finally
                        {
                            // The snapshot's XML is made here, off the UI thread; the table's own is
                            // made there, where the table is edited.
                            string ASnapshotXml = res ? ASnapshot.GetXml() : null;
                            Invoke
                            (
                                new MethodInvoker
                                (
                                    () =>
                                    {
                                        if (res)
                                        {
                                            // Changes are accepted only after both the write and
                                            // the backup succeed, and only if the table was not
                                            // edited meanwhile. A failed backup leaves the data
                                            // marked as changed, so the next call saves and backs
                                            // up again.
                                            if (dataSetTags.GetXml() == ASnapshotXml)
                                            {
                                                dataSetTags.AcceptChanges();
                                            }
                                        }
                                    }
                                )
                            );

                            // Runs whether or not the backup succeeded: it clears the status text
                            // and closes the progress form, which ends the ShowDialog below if it
                            // is open.
                            Invoke
                            (
                                new MethodInvoker
                                (
                                    () =>
                                    {
                                        toolStripStatusLabelActivity.Text = "";
                                        statusStrip.Update();

                                        AProcessForm?.Close();
                                    }
                                )
                            );
                        }
                    }
                );

                // F_SavingDatabase is true only while this method waits in ShowDialog, or for an
                // instant when no dialog is shown, so it does not cover the whole background save.
                // With fewer rows than DownloadListPageSize and no closing in progress, the method
                // returns at once and the save finishes in the background.
                F_SavingDatabase = true;
                // On closing (cts_rec_q is cancelled by DoFormClosing) it is waited for too, as the
                // form and the Invoke calls of the save end once closing is done.
                if (dataSetTags.DataTableDownload.Rows.Count >= DownloadListPageSize || cts_rec_q.IsCancellationRequested)
                {
                    AProcessForm.ShowDialog();
                }
                F_SavingDatabase = false;
            }
        }

        /// <summary>
        /// Builds the BLE device pane inside APanel: one accordion section for each Panel on each
        /// tab of tabControlDeviceControlBLEALEIS, then a title bar with a refresh button. Both
        /// parts subscribe lambdas to DeviceManager_BLEALEIS_ConnectionEvent so that headers, title
        /// and button follow the connection, and each call adds another set of these handlers. The
        /// two parts sit in separate try blocks, so a failure in the first still builds the title
        /// bar, and errors in either are swallowed.
        /// </summary>
        private void DeviceManager_BLEALEIS_InitializeGUI(Panel APanel)
        {
            try
            {
                APanel.Controls.Add(DeviceControlAccordion_BLEALEIS);

                foreach (TabPage ATabPage in tabControlDeviceControlBLEALEIS.TabPages)
                {
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        if (AControl is Panel)
                        {
                            Panel panel = AControl as Panel;

                            panel.SuspendLayout();
                            if (panel.Name.Equals(panelDeviceControlBLEALEISBLELogger.Name))
                            {
                                // Only the logger panel gets settings controls. They are built by
                                // DeviceManager_BLEALEIS_BLELogger_InitializeSettings and added in
                                // reverse of the order it returns them.
                                panel.Controls.AddRange(DeviceManager_BLEALEIS_BLELogger_InitializeSettings().Reverse().ToArray());
                            }

                            // Each section is titled with its tab page's text, and its header is
                            // kept in DeviceControlAccordionControls_BLEALEIS.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_BLEALEIS, panel, ATabPage.Text);
                            DeviceControlAccordionControls_BLEALEIS.Add(ANewCheckBox);

                            // Checked-changed handlers compare this panel name in Tag to tell
                            // which section was opened.
                            ANewCheckBox.Tag = panel.Name;
                            ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;

                            panel.ResumeLayout();

                            // ANewCheckBox is declared inside the loop, so each lambda captures
                            // its own header. Every connection change collapses the section.
                            // AutoCheck lets the section be opened only while connected, and the
                            // grey text shows when it is unavailable.
                            DeviceManager_BLEALEIS_ConnectionEvent += (bool IsConnected) =>
                            {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
                            };

                            if (panel.Name.Equals(panelDeviceControlBLEALEISBLELogger.Name))
                            {
                                // For the logger section, the header is red when connected but the
                                // device time is reported as incorrect, white when it is correct,
                                // and grey when disconnected. This uses the form's IsConnected
                                // rather than an event argument.
                                DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
                                {
                                    ANewCheckBox.ForeColor = this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(255, 166, 166, 166);
                                };

                                // Raising the event with true sets the initial color, and it also
                                // runs every handler subscribed to the event so far.
                                DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }

            try
            {
                // The title bar is a 32-pixel strip docked to the top of APanel. An inner filled
                // panel holds the title label and a refresh button docked right; because Dock is
                // set, the button's Location has no effect.
                Panel panel_TOP = new Panel();
                panel_TOP.Dock = DockStyle.Top;
                panel_TOP.Padding = new Padding(5, 2, 5, 0);
                panel_TOP.Size = new Size(100, 32);
                panel_TOP.TabIndex = 0;
                APanel.Controls.Add(panel_TOP);

                Panel panel_MainForm = new Panel();
                panel_MainForm.Dock = DockStyle.Fill;
                panel_MainForm.BackColor = VelnoriaColorTable.Pantone533C();
                panel_MainForm.Padding = new Padding(10, 0, 18, 0);
                panel_MainForm.TabIndex = 0;
                panel_TOP.Controls.Add(panel_MainForm);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                ATitleLabel.Text = tReader.ReaderTypeStr[SPDRP_FRIENDLYNAME];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;

                panel_MainForm.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = Resources.Refresh;
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                RefreshButton.Click += (object sender, EventArgs e) =>
                {
                    DeviceManager_BLEALEIS_RefreshSettings();
                };

                panel_MainForm.Controls.Add(RefreshButton);

                // While disconnected, the title is disabled and the refresh button hidden, so
                // DeviceManager_BLEALEIS_RefreshSettings can only be started from this button
                // while connected.
                DeviceManager_BLEALEIS_ConnectionEvent += (bool IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }

        /// <summary>
        /// Acts only when the logger section is opened, not when it is closed. An open direct
        /// connection is closed first. The logger settings are then fetched asynchronously, unless
        /// they are all valid or have already been checked. Other sections and non-CheckBox senders
        /// are ignored, and any error is swallowed.
        /// </summary>
        private void DeviceManager_BLEALEIS_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox chk = sender as CheckBox;
                    if (chk != null)
                    {
                        if (chk.Tag is string)
                        {
                            string panelName = chk.Tag as string;
                            if (panelName != null)
                            {
                                if (panelName.Equals(panelDeviceControlBLEALEISBLELogger.Name) && chk.Checked)
                                {
                                    if (Settings_BLEALEIS_DirectConnectionOpened) { DeviceManager_BLEALEIS_BLELogger_CloseDirectConnection(true); }

                                    if (!Settings_BLELogger.AllValid && !Settings_BLELogger.SettingsChecked)
                                    {
                                        DeviceManager_BLEALEIS_BLELogger_GetSettingsAsync();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
