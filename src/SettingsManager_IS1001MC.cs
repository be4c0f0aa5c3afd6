/*
 * Describes an IS1001-MC Master Controller and its twelve nodes as parameter objects. Each object
 * turns a value into a command string ending in a carriage return, and picks up its value from the
 * full status report by label text. tSettings gathers the controller parameters and twelve
 * tNodeSettings. Its ParseValue hands every report line to both, so each node's labels, which
 * carry the node number, decide which node takes the line. The static Start methods pass the
 * device name and command texts to the shared IS1001 exchanges. Only StartReadingSettingsAsync
 * routes report lines itself. DoCreateLiveDiagsData turns a 162-byte diagnostics frame into a
 * "Controller" table and a "Nodes" table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads an IS1001-MC Master Controller's settings, its CBG gateway's and its twelve IS1001
    /// nodes' included, from its full status report, and runs its jobs through the IS1001 family
    /// exchanges of SettingsManager_IS1001.
    /// </summary>
    public class SettingsManager_IS1001MC
    {
        #region UI and code separator

        /// <summary>
        /// Controller ID, shown and sent as two hex digits: 31 gives "CID1F\r".
        /// </summary>
        public class tControllerID : SettingsManager_HexParam
        {
            public override string Title => "Controller ID:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 1;
            /// <summary>
            /// The decimal is cast to int before formatting, so any fraction is dropped. Inside the
            /// 0 - 255 range the hex is always two upper-case digits: 255 gives "CIDFF\r" and 1
            /// gives "CID01\r".
            /// </summary>
            public override string Command(decimal AValue) => "CID" + ((int)AValue).ToString("X2") + "\r";
            /// <summary>
            /// The two leading spaces belong to the label text, so they must match the report's
            /// indentation exactly.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "  Controller ID:" };
        }

        /// <summary>
        /// Controller Beeper
        /// </summary>
        public class tControllerBeeper : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Controller Beeper:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// A true value gives "CBP1\r", a false one "CBP0\r".
            /// </summary>
            public override string Command(bool AValue) => "CBP" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Controller Beeper:" };
        }

        /// <summary>
        /// Primary Nodes Sequence: the node numbers in the order they are switched.
        /// </summary>
        public class tPrimarySequence : SettingsManager_TextParam
        {
            public override string Title => "Primary Nodes Sequence:";
            /// <summary>
            /// The text is placed unchanged between "NSP" and the carriage return. Nothing here
            /// checks its length or characters, so the caller must pass text the controller
            /// accepts.
            /// </summary>
            public override string Command(string AValue) => "NSP" + AValue + "\r";
            public override string[] ParsingStrings => new string[] { "  Primary Nodes Sequence:" };
        }

        /// <summary>
        /// Secondary Nodes Sequence
        /// </summary>
        public class tSecondarySequence : SettingsManager_TextParam
        {
            public override string Title => "Secondary Nodes Sequence:";
            /// <summary>
            /// Built the same way as the primary sequence, with "NSS" in front of the unchanged
            /// text.
            /// </summary>
            public override string Command(string AValue) => "NSS" + AValue + "\r";
            public override string[] ParsingStrings => new string[] { "  Secondary Nodes Sequence:" };
        }

        /// <summary>
        /// Unique Mode of all nodes at once ("NAM", as "NFTA" tunes all nodes). The controller
        /// reports it per node only, so MainForm sets it from the nodes when they all agree.
        /// </summary>
        public class tUniqueMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Unique", "Unique With Delay" };
            /// <summary>
            /// There is no ParsingStrings override and no place in tSettings.ParamsList, so nothing
            /// is read into it from the report. The value 2 gives "NAM2\r".
            /// </summary>
            public override string Command(decimal AValue) => "NAM" + ((int)AValue).ToString() + "\r";
        }

        /// <summary>
        /// Unique Delay of all nodes at once
        /// </summary>
        public class tUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Unique Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 60;
            /// <summary>
            /// "D3" pads to three digits: 60 gives "NAU060\r" and 5 gives "NAU005\r".
            /// </summary>
            public override string Command(decimal AValue) => "NAU" + ((int)AValue).ToString("D3") + "\r";
        }

        /// <summary>
        /// External File Duration
        /// </summary>
        public class tExternalFileDuration : SettingsManager_IntParam
        {
            public override string Title => "External File Duration:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 24;
            public override decimal DefaultValue => 24;
            /// <summary>
            /// There is no padding here, unlike the unique delay: 9 gives "EFD9\r" and 24 gives
            /// "EFD24\r".
            /// </summary>
            public override string Command(decimal AValue) => "EFD" + ((int)AValue).ToString() + "\r";
            /// <summary>
            /// "Hrs" comes before "Hr" in the list, and "Hr" is also the start of "Hrs".
            /// </summary>
            public override string[] ParsingUnits => new string[] { "Hrs", "Hr" };
            public override string[] ParsingStrings => new string[] { "  External File Duration:" };
        }

        /// <summary>
        /// External File Number
        /// </summary>
        public class tExternalFileNumber : SettingsManager_IntParam
        {
            public override string Title => "External File Number:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 1;
            /// <summary>
            /// Also unpadded: 1 gives "EFN1\r" and 99 gives "EFN99\r".
            /// </summary>
            public override string Command(decimal AValue) => "EFN" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  External File Number:" };
        }

        /// <summary>
        /// Input Power Mode. Nodes run IS1001 firmware of major version 1 on 24V and 2 on 12V. It
        /// is only read.
        /// </summary>
        public class tPowerMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Input Power Mode:";
            public override string[] Values => new string[] { "24V", "12V" };
            /// <summary>
            /// The empty command means choosing a value sends no text.
            /// </summary>
            public override string Command(decimal AValue) => "";
            public override string[] ParsingStrings => new string[] { "  Input Power Mode:" };
        }

        /// <summary>
        /// Controller Serial Number
        /// </summary>
        public class tSerialNumber : SettingsManager_TextParam
        {
            public override string Title => "Serial Number:";
            /// <summary>
            /// Read from the report only, so there is no command text.
            /// </summary>
            public override string Command(string AValue) => "";
            public override string[] ParsingStrings => new string[] { "  Serial Number:" };
        }

        /// <summary>
        /// Controller firmware version as the controller gives it.
        /// </summary>
        public class tDeviceFirmware : SettingsManager_TextParam
        {
            public override string Title => "Firmware Version:";
            /// <summary>
            /// The label to match carries the word "Controller", unlike the title shown.
            /// StartReadingSettingsAsync feeds this parameter directly, because it takes firmware
            /// lines out before general parsing.
            /// </summary>
            public override string Command(string AValue) => "";
            public override string[] ParsingStrings => new string[] { "  Controller Firmware Version:" };
        }

        /// <summary>
        /// The node shown in the node panels; it is chosen, not read.
        /// </summary>
        public class tCurrentNodeIndex : SettingsManager_ChoiceParam
        {
            public override string Title => "Node Select:";
            /// <summary>
            /// The twelve choices are the same hex labels NodeStr builds: index 0 is "Node 01",
            /// index 9 is "Node 0A" and index 11 is "Node 0C".
            /// </summary>
            public override string[] Values => Enumerable.Range(1, 12).Select(i => "Node " + i.ToString("X2")).ToArray();
            /// <summary>
            /// Picking a node only changes which node the panels show, so no text is sent.
            /// </summary>
            public override string Command(decimal AValue) => "";
        }

        /// <summary>
        /// Node numbers go on the wire as two hex digits, as in "NFT0A".
        /// </summary>
        private static string NodeStr(int ANodeIndex) => "Node " + (ANodeIndex + 1).ToString("X2");

        /// <summary>
        /// MainForm's node panel sends a node value with the one-based node number in the upper
        /// byte and the value in the low byte: node 3 with 45 gives 3 &lt;&lt; 8 | 45, and the
        /// exciter level command "N03L45\r". A value with no node number in it goes to the
        /// parameter's own node.
        /// </summary>
        private static string NodeCommand(int ANodeIndex, decimal APacked, string ALetter, string AFormat)
        {
            // The node number comes from bits 8 - 15: the packed value 813 (3 << 8 | 45) shifts
            // down to 3.
            int ANode = ((int)APacked >> 8) & 0xFF;
            // Any value below 256 has a zero upper byte, so the parameter's own index plus one is
            // used. For index 4 with value 7 the result is "N05L07\r". A value of 256 or more is
            // always read as carrying a node number.
            if (ANode == 0) ANode = ANodeIndex + 1;
            // Only the low byte goes into the value field, formatted with the caller's format:
            // "D2" pads 45 to "45", while "D" adds no padding.
            return "N" + ANode.ToString("X2") + ALetter + ((int)APacked & 0xFF).ToString(AFormat) + "\r";
        }

        /// <summary>
        /// Serial Number of one node
        /// </summary>
        public class tNodeSerialNumber : SettingsManager_TextParam
        {
            /// <summary>
            /// The zero-based node index. It builds this node's report label and is unused for
            /// sending.
            /// </summary>
            private readonly int NodeIndex;
            public tNodeSerialNumber(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Serial Number:";
            public override string Command(string AValue) => "";
            /// <summary>
            /// Index 0 gives the label "  Node 01 Serial Number:". The node number in the label is
            /// what keeps one node's line from being taken by another node.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Serial Number:" };
        }

        /// <summary>
        /// Connected ("Yes" or "No") of one node
        /// </summary>
        public class tNodeConnected : SettingsManager_TextParam
        {
            private readonly int NodeIndex;
            /// <summary>
            /// Holds only what the report says; nothing is sent for it.
            /// </summary>
            public tNodeConnected(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Connected:";
            public override string Command(string AValue) => "";
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Connected:" };
        }

        /// <summary>
        /// Exciter Level of one node
        /// </summary>
        public class tNodeExciterLevel : SettingsManager_IntParam
        {
            private readonly int NodeIndex;
            public tNodeExciterLevel(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Exciter Level:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 10;
            public override decimal DefaultValue => 1;
            /// <summary>
            /// The level is padded to two digits: level 10 for index 0 gives "N01L10\r", level 3
            /// gives "N01L03\r".
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "L", "D2");
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Exciter Level:" };
        }

        /// <summary>
        /// Target Phase of one node. It travels in the low byte of MainForm's packed value, so it
        /// stays within 0 - 255.
        /// </summary>
        public class tNodeTargetPhase : SettingsManager_IntParam
        {
            private readonly int NodeIndex;
            public tNodeTargetPhase(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Target Phase:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 0;
            /// <summary>
            /// The phase is padded to three digits: 5 for index 1 gives "N02P005\r".
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "P", "D3");
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Target Phase:" };
        }

        /// <summary>
        /// Deviation of one node
        /// </summary>
        public class tNodeDeviation : SettingsManager_IntParam
        {
            private readonly int NodeIndex;
            public tNodeDeviation(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Deviation:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 10;
            /// <summary>
            /// Like the target phase, with the letter "D": 10 for index 0 gives "N01D010\r".
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "D", "D3");
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Deviation:" };
        }

        /// <summary>
        /// Unique Mode of one node
        /// </summary>
        public class tNodeUniqueMode : SettingsManager_ChoiceParam
        {
            private readonly int NodeIndex;
            public tNodeUniqueMode(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Unique", "Unique With Delay" };
            /// <summary>
            /// The choice is written unpadded, so "Unique With Delay" sent as 2 for index 0 gives
            /// "N01M2\r".
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "M", "D");
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Unique Mode:" };
        }

        /// <summary>
        /// Unique Delay of one node
        /// </summary>
        public class tNodeUniqueDelay : SettingsManager_IntParam
        {
            private readonly int NodeIndex;
            public tNodeUniqueDelay(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Unique Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 60;
            /// <summary>
            /// Three-digit padding: 60 for index 11 gives "N0CU060\r".
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "U", "D3");
            /// <summary>
            /// The report shows this value followed by "Sec".
            /// </summary>
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Unique Delay:" };
        }

        /// <summary>
        /// VTT Level of one node
        /// </summary>
        public class tNodeVTTLevel : SettingsManager_IntParam
        {
            private readonly int NodeIndex;
            public tNodeVTTLevel(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "VTT Level:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 128;
            /// <summary>
            /// The letter "T" with three digits: 128 for index 0 gives "N01T128\r".
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "T", "D3");
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " VTT Level:" };
        }

        /// <summary>
        /// Beeper of one node; MainForm packs 0 or 1 under the node number.
        /// </summary>
        public class tNodeBeeper : SettingsManager_ToggleSwitchParam
        {
            private readonly int NodeIndex;
            public tNodeBeeper(int ANodeIndex) : base() { NodeIndex = ANodeIndex; }
            public override string Title => "Beeper:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// The decimal overload takes MainForm's packed value, so a beeper change made from
            /// another node's panel still reaches the node packed in it.
            /// </summary>
            public override string Command(decimal AValue) => NodeCommand(NodeIndex, AValue, "B", "D");
            /// <summary>
            /// The bool overload has no node number to pack: 0 or 1 always falls back to the own
            /// node, so true for index 2 gives "N03B1\r".
            /// </summary>
            public override string Command(bool AValue) => NodeCommand(NodeIndex, AValue ? 1 : 0, "B", "D");
            public override string[] ParsingStrings => new string[] { "  " + NodeStr(NodeIndex) + " Beeper:" };
        }

        /// <summary>
        /// The settings of one node. A node the controller does not have gives no lines, so the
        /// nodes do not take part in the controller's Detected and Valid results; NodeReported
        /// tells whether it gave any.
        /// </summary>
        public class tNodeSettings
        {
            public tNodeSerialNumber NodeSerialNumber;
            public tNodeConnected NodeConnected;
            public tNodeExciterLevel NodeExciterLevel;
            public tNodeTargetPhase NodeTargetPhase;
            public tNodeDeviation NodeDeviation;
            public tNodeUniqueMode NodeUniqueMode;
            public tNodeUniqueDelay NodeUniqueDelay;
            public tNodeVTTLevel NodeVTTLevel;
            public tNodeBeeper NodeBeeper;
            /// <summary>
            /// Private list of the nine node parameters. NodeReported and ParseValue use it so that
            /// neither has to name each field.
            /// </summary>
            private List<SettingsManager_BaseParam> ParamsList;

            public tNodeSettings(int ANodeIndex)
            {
                NodeSerialNumber = new tNodeSerialNumber(ANodeIndex);
                NodeConnected = new tNodeConnected(ANodeIndex);
                NodeExciterLevel = new tNodeExciterLevel(ANodeIndex);
                NodeTargetPhase = new tNodeTargetPhase(ANodeIndex);
                NodeDeviation = new tNodeDeviation(ANodeIndex);
                NodeUniqueMode = new tNodeUniqueMode(ANodeIndex);
                NodeUniqueDelay = new tNodeUniqueDelay(ANodeIndex);
                NodeVTTLevel = new tNodeVTTLevel(ANodeIndex);
                NodeBeeper = new tNodeBeeper(ANodeIndex);
                // Lists all nine fields, so each one is offered every line and counts toward
                // NodeReported.
                ParamsList = new List<SettingsManager_BaseParam>() { NodeSerialNumber, NodeConnected, NodeExciterLevel, NodeTargetPhase, NodeDeviation, NodeUniqueMode, NodeUniqueDelay, NodeVTTLevel, NodeBeeper };
            }

            /// <summary>
            /// True when at least one of the nine parameters reports ParamDetected. One recognised
            /// line is enough for the node to count as present.
            /// </summary>
            public bool NodeReported => ParamsList.Any(x => x.ParamDetected);
            /// <summary>
            /// Every line goes to all nine parameters. It is their node-numbered labels that pick
            /// out the lines meant for this node.
            /// </summary>
            public void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
        }

        /// <summary>
        /// The keys of the node panels' parameter groups.
        /// </summary>
        public class tPSKeys
        {
            /// <summary>
            /// Fixed keys for the three groups the node panels are filed under. They are fields of
            /// an instance, not constants.
            /// </summary>
            public readonly string GroupKey1 = "IS1001MC_DeviceStatus";
            public readonly string GroupKey2 = "IS1001MC_NodeConnected";
            public readonly string GroupKey3 = "IS1001MC_NodeParameters";
        }

        /// <summary>
        /// Holds one reading of the controller: its own parameters, the twelve nodes' settings, and
        /// the firmware records of the controller, gateway and nodes. StartReadingSettingsAsync
        /// fills the firmware records itself, because general parsing never sees firmware lines.
        /// </summary>
        public class tSettings : SettingsManager_BaseSettings
        {
            // params
            public tControllerID ControllerID = new tControllerID();
            public tControllerBeeper ControllerBeeper = new tControllerBeeper();
            /// <summary>
            /// These parameters come from the IS1001 and IS1001-MUX classes. Their labels, ranges
            /// and commands are defined there and are reused unchanged for this controller.
            /// </summary>
            public SettingsManager_IS1001.tTagDisplayFormat TagDisplayFormat = new SettingsManager_IS1001.tTagDisplayFormat();
            public SettingsManager_IS1001.tOperationMode OperationMode = new SettingsManager_IS1001.tOperationMode();
            public SettingsManager_IS1001MUX.tDetectionCounter DetectionCounter = new SettingsManager_IS1001MUX.tDetectionCounter();
            public SettingsManager_IS1001MUX.tHDXDetection HDXDetection = new SettingsManager_IS1001MUX.tHDXDetection();
            public SettingsManager_IS1001MUX.tFastagDetection FastagDetection = new SettingsManager_IS1001MUX.tFastagDetection();
            public SettingsManager_IS1001MUX.tBioThermDetection BioThermDetection = new SettingsManager_IS1001MUX.tBioThermDetection();
            public SettingsManager_IS1001MUX.tTagSignalDetection TagSignalDetection = new SettingsManager_IS1001MUX.tTagSignalDetection();
            public SettingsManager_IS1001MUX.tFDXBScanTime FDXBScanTime = new SettingsManager_IS1001MUX.tFDXBScanTime();
            public SettingsManager_IS1001MUX.tVTTDelay VTTDelay = new SettingsManager_IS1001MUX.tVTTDelay();
            public tPrimarySequence PrimarySequence = new tPrimarySequence();
            public tSecondarySequence SecondarySequence = new tSecondarySequence();
            /// <summary>
            /// Both are left out of ParamsList below, so the report never sets them through
            /// ParseValue.
            /// </summary>
            public tUniqueMode UniqueMode = new tUniqueMode();
            public tUniqueDelay UniqueDelay = new tUniqueDelay();
            public SettingsManager_IS1001MUX.tVTT VTT = new SettingsManager_IS1001MUX.tVTT();
            public SettingsManager_IS1001MUX.tTagsToLocalPort TagsToLocalPort = new SettingsManager_IS1001MUX.tTagsToLocalPort();
            public SettingsManager_IS1001MUX.tAlarmsToLocalPort AlarmsToLocalPort = new SettingsManager_IS1001MUX.tAlarmsToLocalPort();
            public SettingsManager_IS1001MUX.tMessagesToLocalPort MessagesToLocalPort = new SettingsManager_IS1001MUX.tMessagesToLocalPort();
            public SettingsManager_IS1001.tStoreVTTToMemory StoreVTTToMemory = new SettingsManager_IS1001.tStoreVTTToMemory();
            public tExternalFileDuration ExternalFileDuration = new tExternalFileDuration();
            public tExternalFileNumber ExternalFileNumber = new tExternalFileNumber();
            public SettingsManager_IS1001.tNoiseReportsDelay NoiseReportsDelay = new SettingsManager_IS1001.tNoiseReportsDelay();
            public SettingsManager_IS1001.tStatusReportsDelay StatusReportsDelay = new SettingsManager_IS1001.tStatusReportsDelay();
            public tPowerMode PowerMode = new tPowerMode();
            public tSerialNumber SerialNumber = new tSerialNumber();
            public tDeviceFirmware DeviceFirmware = new tDeviceFirmware();
            /// <summary>
            /// Also left out of ParamsList. It holds only the panel's node choice.
            /// </summary>
            public tCurrentNodeIndex CurrentNodeIndex = new tCurrentNodeIndex();
            /// <summary>
            /// Index 0 to 11 corresponds to report labels "Node 01" to "Node 0C". The twelve must
            /// match the twelve choices of tCurrentNodeIndex and the diagnostics columns.
            /// </summary>
            public tNodeSettings[] NodeSettings = Enumerable.Range(0, 12).Select(i => new tNodeSettings(i)).ToArray();
            public tPSKeys PSKeys = new tPSKeys();

            /// <summary>
            /// The controller's parameters the report lines are matched against, and that decide
            /// the Detected and Valid results. UniqueMode and UniqueDelay are reported per node
            /// only, and the node select is no setting of the controller.
            /// </summary>
            public tSettings() : base("IS1001-MC Master Controller", false)
            {
                // The order of this list sets the order in which the base class offers each line
                // to the parameters.
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ControllerID,
                    ControllerBeeper,
                    TagDisplayFormat,
                    OperationMode,
                    DetectionCounter,
                    HDXDetection,
                    FastagDetection,
                    BioThermDetection,
                    TagSignalDetection,
                    FDXBScanTime,
                    VTTDelay,
                    PrimarySequence,
                    SecondarySequence,
                    VTT,
                    TagsToLocalPort,
                    AlarmsToLocalPort,
                    MessagesToLocalPort,
                    StoreVTTToMemory,
                    ExternalFileDuration,
                    ExternalFileNumber,
                    NoiseReportsDelay,
                    StatusReportsDelay,
                    PowerMode,
                    SerialNumber,
                    DeviceFirmware };
            }

            /// <summary>
            /// Offers the line to the controller parameters first, then to every node. Each line
            /// reaches all twelve nodes whether or not a controller parameter already took it.
            /// </summary>
            public override void ParseValue(string AString)
            {
                base.ParseValue(AString);
                // Nodes are outside ParamsList, so without this loop no node setting would ever be
                // read.
                foreach (tNodeSettings x in NodeSettings) x.ParseValue(AString);
            }
            /// <summary>
            /// These three records are filled only by the line handler in
            /// StartReadingSettingsAsync, not by ParseValue.
            /// </summary>
            public tVelnoriaReaderInformation ControllerInformation = new tVelnoriaReaderInformation();
            public tVelnoriaReaderInformation GatewayInformation = new tVelnoriaReaderInformation();
            /// <summary>
            /// One record per node, indexed like NodeSettings.
            /// </summary>
            public tVelnoriaReaderInformation[] NodeReaderInformation = Enumerable.Range(0, 12).Select(i => new tVelnoriaReaderInformation()).ToArray();
        }

        /// <summary>
        /// Asks for the full status report ("\rRFS\r") and reads it up to "CONTROLLER: End Of Full
        /// Status Report"; IsSuccess is true only when that line arrived. The gateway and each node
        /// get their AppCode when they reported their firmware version. OnComplete is always
        /// invoked exactly once.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, tSettings> OnComplete)
        {
            // Every reading starts from fresh settings, so no value from an earlier reading
            // remains.
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            // A single date-time line reader lives for the whole reading, and every line the
            // handler gets is offered to it.
            SettingsManager_IS1001.tDateTimeLines ADateTimeLines = new SettingsManager_IS1001.tDateTimeLines();
            return SettingsManager_IS1001.DoStartReadingFullStatusReport(ct, "IS1001-MC Master Controller", "CONTROLLER: End Of Full Status Report", SettingsManager_IS1001.ReplyTimeout, true, OnSendString, OnActiveChanged, (RecString) =>
            {
                // Finds the first node whose firmware label is in the line, or -1 when there is
                // none. "  Node 0B Firmware Version: ..." gives 10. It is worked out for every
                // line, before the branches below.
                int ANode = Array.FindIndex(Enumerable.Range(0, 12).ToArray(), i => RecString.Contains("  " + NodeStr(i) + " Firmware Version:"));
                // The branches run in order. Firmware lines, and lines the date-time reader
                // accepts, stop here and never reach ASettings.ParseValue. That is why
                // DeviceFirmware is fed by hand on the next lines.
                if (RecString.Contains("  Controller Firmware Version:"))
                {
                    ASettings.ControllerInformation.ParseFirmwareVersionLine(RecString);
                    ASettings.DeviceFirmware.ParseValue(RecString);
                }
                else if (RecString.Contains("  Gateway Firmware Version:"))
                {
                    ASettings.GatewayInformation.ParseFirmwareVersionLine(RecString);
                    // The gateway gets its AppCode only when a version was actually parsed from
                    // the line.
                    if (ASettings.GatewayInformation.FirmwareVersionAvailable) ASettings.GatewayInformation.AppCode = TS19.TAppCode.ac1001GATEWAY_6208;
                }
                else if (ANode >= 0)
                {
                    ASettings.NodeReaderInformation[ANode].ParseFirmwareVersionLine(RecString);
                    // Every node that reported a version gets the same AppCode.
                    if (ASettings.NodeReaderInformation[ANode].FirmwareVersionAvailable) ASettings.NodeReaderInformation[ANode].AppCode = TS19.TAppCode.ac1001DUAL1002DIRECTBOARD_6192;
                }
                else if (ADateTimeLines.ParseLine(RecString))
                    ASettings.ControllerInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                else ASettings.ParseValue(RecString);
            }, (IsSuccess, AErrorMessage) =>
            {
                // The controller's AppCode is set only after the end-of-report line arrived. On
                // failure the error message is kept only when one was given.
                if (IsSuccess) ASettings.ControllerInformation.AppCode = TS19.TAppCode.ac1001MASTERCONTROLLER_I_6176;
                else if (AErrorMessage != null) ASettings.ErrorMessage = AErrorMessage;
                // The settings are passed on failure too, holding whatever lines were parsed
                // before the failure.
                OnComplete?.Invoke(IsSuccess, ASettings);
            });
        }

        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // Only the device name is particular to this controller; the exchange itself is the
            // shared IS1001 one.
            return SettingsManager_IS1001.DoStartSettingDateTime(ct, "IS1001-MC Master Controller", ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartResettingParametersToDefaultAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            // Passes OnStatus through, so the caller can follow the shared reset exchange's
            // progress.
            return SettingsManager_IS1001.DoStartResettingParametersToDefault(ct, "IS1001-MC Master Controller", OnSendString, OnActiveChanged, OnStatus, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartErasingEntireMemoryAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // "MEE\r" is the erase command, and "memory" is the wording for what is erased that
            // the shared exchange is given.
            return SettingsManager_IS1001.DoStartErasing(ct, "IS1001-MC Master Controller", "MEE\r", "memory", OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// "MBE", beside "MBD" that downloads the backup tag memory.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartErasingBackupTagMemoryAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // Same exchange as the full erase, with "MBE\r" and the backup tag memory wording.
            return SettingsManager_IS1001.DoStartErasing(ct, "IS1001-MC Master Controller", "MBE\r", "backup tag memory", OnSendString, OnActiveChanged, OnComplete);
        }

        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int AAddress, Action<byte> OnSendByte, Action<bool, string> OnStatus, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            // Block size and start address go unchanged to the shared download. The decoded tags
            // come back through OnTagsReceived.
            return SettingsManager_IS1001.DoStartDownloadingTags(ct, "IS1001-MC Master Controller", BlockSize, AAddress, OnSendByte, OnStatus, OnTagsReceived, OnComplete);
        }

        /// <summary>
        /// Asks for the diagnostics report (A5 05 A4 70 0D) every update period and shows each
        /// report. The tables and charts are cleared when the reports go on after a pause.
        /// </summary>
        public static tLiveDiagsCombinedEvent StartLiveDiagsAsync(CancellationToken ct, tLiveDiagsSettings ALiveDiagsSettings, Action<byte> OnSendByte, Action<tLiveDiagsStatus> OnStatus, Action<tLiveDiagsData> OnDiagsData, Action OnClear)
        {
            // The request frame is built once and reused for every poll. DoCreateLiveDiagsData is
            // the converter for each frame that is received.
            return SettingsManager_IS1001.DoStartLiveDiags(ct, ALiveDiagsSettings, SettingsManager_IS1001.CreateCommandFrame(SettingsManager_IS1001.CommandLiveDiags), OnSendByte,
                DoCreateLiveDiagsData, null, OnClear, OnStatus, OnDiagsData, null);
        }

        /// <summary>
        /// Turns a diagnostics report (162 bytes from 3, read by ValuesReportManager_IS1001MC) into a
        /// "Controller" table and a "Nodes" table with a column for each of the 12 nodes; the
        /// measured values are charted, one line per node. Null for any other frame.
        /// </summary>
        internal static tLiveDiagsData DoCreateLiveDiagsData(byte[] ABuffer)
        {
            // Any other frame is refused before the ValuesReportManager readers run, so they are
            // only ever given a 162-byte buffer that starts with 3.
            if ((ABuffer == null) || (ABuffer.Length != 162) || (ABuffer[0] != 3)) return null;
            // The time stamp is the moment the frame is converted, not a time taken from the
            // frame.
            tLiveDiagsData AData = new tLiveDiagsData(TS19.TAppCode.ac1001MASTERCONTROLLER_I_6176, "IS1001-MC", true, DateTime.Now);

            // The controller table has a single "Value" column. Its lambdas ignore the column
            // index.
            string[] AValue = new string[] { "Value" };
            tLiveDiagsParamsGroup AControllerGroup = new tLiveDiagsParamsGroup("Controller", true, false);
            // The lambdas capture ABuffer itself, so they read whatever the array holds at the
            // moment they are called.
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Controller ID", false, "", AValue, i => ValuesReportManager_IS1001MC.ControllerID(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Operation Mode", false, "", AValue, i => ValuesReportManager_IS1001MC.OperationMode(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Sync Mode", false, "", AValue, i => ValuesReportManager_IS1001MC.SyncMode(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Sync Input", false, "", AValue, i => ValuesReportManager_IS1001MC.SyncInput(ABuffer)));
            // The true flag marks the measured rows such as voltage and temperature. Settings and
            // counters pass false.
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Input Voltage", true, "V", AValue, i => ValuesReportManager_IS1001MC.InputVoltage(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Memory Usage", false, "", AValue, i => ValuesReportManager_IS1001MC.MemoryUsage(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Temperature", true, "\u00B0C", AValue, i => ValuesReportManager_IS1001MC.Temperature(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("FDX-B Detections", false, "", AValue, i => ValuesReportManager_IS1001MC.FDXBDetections(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("HDX Detections", false, "", AValue, i => ValuesReportManager_IS1001MC.HDXDetections(ABuffer)));
            AControllerGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Detections Time Over", false, "", AValue, i => ValuesReportManager_IS1001MC.DetectionsTimeOver(ABuffer)));
            AData.Groups.Add(AControllerGroup);

            // The column headers are "Node 01" to "Node 0C". Each column's zero-based index
            // reaches the reader as i, so column 0 reads node 1's values.
            string[] ANodes = Enumerable.Range(0, 12).Select(i => NodeStr(i)).ToArray();
            // Unlike the controller group, this group is built with its third argument true.
            tLiveDiagsParamsGroup ANodesGroup = new tLiveDiagsParamsGroup("Nodes", true, true);
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Assigned", false, "", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeAssigned(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Connected", false, "", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeConnected(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Exciter Level", false, "", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeVELevel(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Tuning Status", false, "", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeTuningStatus(ABuffer, i)));
            // Both phase rows pass "Phase" as their unit text.
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Phase", true, "Phase", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodePhase(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Target Phase", false, "", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeTargetPhase(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Relative Phase", true, "Phase", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeRelativePhase(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Tuning Capacitors", false, "", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeCaps(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Input Voltage", true, "V", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeInputVoltage(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Exciter Voltage", true, "V", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeExciterVoltage(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Antenna Current", true, "A", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeAntennaCurrent(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Signal Level", true, "%", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeSignalLevelPercent(ABuffer, i)));
            ANodesGroup.Params.Add(SettingsManager_IS1001MUX.DoCreateDiagsParam("Temperature", true, "\u00B0C", ANodes, i => ValuesReportManager_IS1001MC.AntennaNodeTemperature(ABuffer, i)));
            AData.Groups.Add(ANodesGroup);
            // One table of each kind per frame. Every frame converts into a complete new set of
            // data.
            return AData;
        }
        #endregion
    }
}
