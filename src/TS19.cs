/*
 * Parses an S-record (S19) text file into a 1 MiB byte image indexed by load address, then reads
 * and checks the version information inside that image. LoadFromFile resets Application and Data,
 * fills Data with 0xFF and passes each line to S19_ParseLine, which checks format and checksum,
 * copies data bytes to their addresses and counts bytes and records. Once the lines are parsed, it
 * finds a bootloader info block by a 16-position marker at fixed candidate addresses, reads the
 * application code there and locates the matching application info block. It then checks the
 * shared name, stored size, CRC and minimum version according to the code's family. Results are
 * stored in Application, and every failure is returned as message text with a numeric code rather
 * than thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace DeviceMan
{
   //S19 file parser
   public class TS19
   {
      /// <summary>
      /// Filled by LoadFromFile; a new default value is assigned at the start of each load and its
      /// fields are then written in place through this field.
      /// </summary>
      public TApplication Application;          //APPLICATION type

      //Application codes of the IS1001-MC system boards, compared directly with the ushort AppCode fields
      public static class TAppCode
      {
         /// <summary>
         /// These values match codes handled by the first two groups in LoadFromFile's switches.
         /// </summary>
         public const ushort ac1001MASTERCONTROLLER_I_6176 = 0x1820;     //IS1001-MC controller
         public const ushort ac1001DUAL1002DIRECTBOARD_6192 = 0x1830;    //IS1001 node reader
         public const ushort ac1001GATEWAY_6208 = 0x1840;                //IS1001-MC CBG gateway
      }

      /// <summary>
      /// Each ushort field is built from two image bytes; which of them is the high byte depends on
      /// the code family LoadFromFile detects.
      /// </summary>
      public struct TApplication
      {
         //Bootloader version (thos values are given by application file)
         public ushort BootMajVersion;
         public ushort BootMinVersion;
         //Minimum version of bootloader required for proper programming (these values are read from application file, not from S19)
         public ushort BootAppMinMajVersion;
         public ushort BootAppMinMinVersion;
         //Application name
         public string ApplicationName;
         public string ApplicationPath;
         public ushort AppCode;
         public ushort AppSubCode;
         public ushort AppMajVersion;
         public ushort AppMinVersion;
         public ushort AppBuildNumber;
         /// <summary>
         /// Total of data bytes over all S1–S3 records, not the highest address; a byte written
         /// twice counts twice. LoadFromFile compares it with the size stored in the image and uses
         /// it as the end address of the CRC loops.
         /// </summary>
         public uint AppCodeSize;
         /// <summary>
         /// Number of S1–S3 records parsed so far; an S5 record must carry this value in its 16-bit
         /// count.
         /// </summary>
         public uint AppRecordsCount;
         public ushort CPUType;
         /// <summary>
         /// Stored CRC from the image; LoadFromFile recomputes and compares it for the first two
         /// code families.
         /// </summary>
         public ushort AppCRC;
         //Application codes (the values of AppCode, see DecodeVersionStr)
         public enum TAppCode : ushort
         {
            /// <summary>
            /// Inside TApplication the simple name TAppCode finds this nested enum before the outer
            /// static class of the same name.
            /// </summary>
            IS1001_Reader = 0x1830,
            USB_Logger = 0x1841
         }
         public enum TApplicationCode : ushort
         {
            AC_IS1001_MUX = 0x1833,
            AC_IS1001_MUX_ASB = 0x1864
         }
         /// <summary>
         /// Returns a label followed by "v.Major.Minor.Build" in decimal; for example code 0x1820
         /// with 2, 5 and 17 gives its label then "v.2.5.17". Unknown codes give "N/A". Codes
         /// 0x1830, 0x1832 and 0x1833 pick the label by major version and return "N/A" for any
         /// other major, while 0x1858 picks by subcode and 0x1859 by major, both falling back to a
         /// generic label.
         /// </summary>
         public static string DecodeVersionStr(ushort AAppCode, ushort AAppSubCode, ushort AMajVer, ushort AMinVer, ushort ABuild)
         {
            switch (AAppCode)
            {
               case 0x1820: return "IS1001-MC Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();     //0x1820
               case 0x1821: return "FS2020 Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();    //0x1821
               // The major version selects a variant here, so code 0x1830 with major 4 gives
               // "N/A".
               case 0x1830: switch (AMajVer)
                  {
                     case 1: return "IS1001 Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();   //0x1830
                     case 2: return "IS1001-12V Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();   //0x1830
                     case 3: return "IS1001-HP Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();   //0x1830
                     default: return "N/A";
                  }
               case 0x1831: return "IS3001 Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();    //0x1831
               case 0x1832: switch (AMajVer)
                  {
                     case 4: return "IS1001-NPS Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1832
                     case 5: return "IS1001-NPS-12V Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1832
                     default: return "N/A";
                  }
               case 0x1833: switch (AMajVer)
                  {
                     case 1: return "IS1001-MUX Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();   //0x1833
                     case 2: return "IS1001-MUX-12V Application v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();   //0x1833
                     default: return "N/A";
                  }
               case 0x1840: return "IS1001-MC CBG Firmware v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();    //0x1840
               case 0x1841: return "USB Logger Firmware v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();        //0x1841
               case 0x1850: return "FS3001 Exciter Board Firmware v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();    //0x1850
               case 0x1851: return "Velnoria CSI Probe Reader (BioProbe) Board v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1851
               case 0x1852: return "QuBE Controller v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();    //0x1852
               case 0x1853: return "QuBE IS1001 Interface Board v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1853
               case 0x1854: return "Data Over Power (DOP) Board With 64 KB Flash v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1854
               case 0x1855: return "Data Over Power (DOP) Board With 512 KB Flash v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1855
               case 0x1856: return "BLE Data Logger v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1856  
               case 0x1857: return "Velnoria CSI Probe Reader (BioProbe) Board v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1857
               // This is the only code whose label depends on AAppSubCode.
               case 0x1858: //0x1858  
                  switch (AAppSubCode)
                  {
                     case 0: return "BioProbe Board CS451/MUX v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  
                     case 1: return "BioProbe Board Hydralab MS4A/MS5  v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  
                     case 2: return "BioProbe Board Acculevel v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  
                     default: return "Velnoria CSI Probe Reader (BioProbe) Board v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();
                  }
               case 0x1859: //0x1859
                  switch (AMajVer)
                  {
                     case 1: return "Velnoria Fish Board 500 mm v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();
                     case 2: return "Velnoria Fish Board 1000 mm v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();
                     default: return "Velnoria Fish Board v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();
                  }
               case 0x1860: return "E2CAN BRIDGE ADAPTER v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1860
               case 0x1861: return "TEST BOARD v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1861
               case 0x1864: return "IS1001-MUX ASB Board v." + AMajVer.ToString() + "." + AMinVer.ToString() + "." + ABuild.ToString();  //0x1864
               default: return "N/A";
            }
         }
         public string VersionStr
         {
            // DecodeVersionStr is static so it can be used without an instance; this property just
            // supplies this instance's fields.
            get { return DecodeVersionStr(AppCode, AppSubCode, AppMajVersion, AppMinVersion, AppBuildNumber); }
         }
         public ulong JoinedVersion
         {
            // Because + binds tighter than <<, this is ((Maj<<16)+Min)<<16 plus Build, putting Maj
            // in bits 32–47, Min in 16–31 and Build in 0–15; version 1.2.3 gives 0x000100020003,
            // so comparing two values orders versions.
            get { return (((ulong)AppMajVersion << 16) + AppMinVersion << 16) + AppBuildNumber; }
         }
         public bool FirmwareVersionAvailable
         {
            // False only when major, minor and build are all zero, as in a freshly created
            // TApplication.
            get { return AppMajVersion > 0 || AppMinVersion > 0 || AppBuildNumber > 0; }
         }
      };



      /// <summary>
      /// 1 MiB; record addresses index Data directly, so a record that would end beyond this limit
      /// is rejected with 123.
      /// </summary>
      public const uint MaxDataBufferLength = (1048576);
      /// <summary>
      /// LoadFromFile replaces this array on every load.
      /// </summary>
      public byte[] Data = new byte[MaxDataBufferLength];

      /// <summary>
      /// Turns the two characters at AIndex into one byte: 0x30 is subtracted from each, and 7 more
      /// if the result exceeds 9, mapping '0'–'9' to 0–9 and 'A'–'F' to 10–15; "3F" gives 3 and 15,
      /// so 0x3F. Only uppercase digits work, which is why S19_ParseLine checks characters first.
      /// </summary>
      private static byte S19_Read2Hex(string AString, int AIndex)
      {
         byte S19_Read2Hex_result = 0;
         for (int _i = 0; _i < 2; _i++)
         {
            byte i = (byte)(AString[AIndex++]);
            // Byte arithmetic wraps, so a character below '0' becomes a large value rather than a
            // negative one.
            i -= 0x30;
            if (i > 9)
               i -= 7;
            S19_Read2Hex_result <<= 4;
            S19_Read2Hex_result += i;
         }
         return S19_Read2Hex_result;
      }

      //Parse single line of S19 file
      //0 - no error
      private int S19_ParseLine(string AString)
      {
         // Returns 0 on success, otherwise a code: 101–108 for format, 121–123 for data records,
         // 131–132 for S5, 141–143 for S7–S9 and 151 for other types. Data records write into Data
         // and update Application's counters, so lines must be fed in file order after those
         // counters are reset.
         int S19_ParseLine_result = 0;

         // The do/while(false) body runs once; each break jumps to the return with the code set so
         // far and skips all later checks.
         do
         {

            // 514 characters is 'S', the type digit and 256 byte pairs (count byte plus 255 more);
            // 10 characters is the shortest line accepted.
            if (AString.Length > 514)
            {
               S19_ParseLine_result = 101;
               break;
            }
            if (AString.Length < 10)
            {
               S19_ParseLine_result = 102;
               break;
            }
            if (AString[0] != 'S')
            {
               S19_ParseLine_result = 103;
               break;
            }
            // Subtracting '0' as a byte wraps characters below '0' to large values, so only
            // '0'–'9' pass the next check.
            byte rtype = (byte)(AString[1] - 0x30);
            if (rtype > 9)
            {
               S19_ParseLine_result = 104;
               break;
            }
            // A well-formed line is always even in length: two characters for 'S' and the type,
            // then two per byte.
            if (((byte)(AString.Length) & 0x01) != 0)
            {
               S19_ParseLine_result = 105;
               break;
            }
            // From position 2 on only '0'–'9' and 'A'–'F' are allowed; the break leaves only this
            // loop, so the check after it ends parsing.
            for (int idx = 0x2; idx < AString.Length; idx++)
            {
               if ((AString[idx] < 0x30) || (AString[idx] > 0x39))
                  if ((AString[idx] < 0x41) || (AString[idx] > 0x46))
                  {
                     S19_ParseLine_result = 106;
                     break;
                  }
            }
            if (S19_ParseLine_result != 0)
               break;

            // The count byte covers address, data and checksum bytes, which are the remaining
            // (length − 4) / 2 bytes; a 42-character line needs count 19 (0x13).
            byte l = S19_Read2Hex(AString, 2);
            if (l != (AString.Length - 4) >> 1)
            {
               S19_ParseLine_result = 107;
               break;
            }
            // Adds the count byte and all l following bytes, checksum included, modulo 256; the
            // checksum is the ones' complement of the others, so a valid line sums to 0xFF.
            byte sum = 0;
            for (int _i = 0; _i <= l; _i++)
            {
               sum += S19_Read2Hex(AString, (_i << 1) + 2);
            }
            if (sum != 0xff)
            {
               S19_ParseLine_result = 108;
               break;
            }

            // Type 0 header records are accepted without reading their content.
            switch (rtype)
            {
               // header record
               case 0:
                  {
                     S19_ParseLine_result = 0;
                     break;
                  }
               // data record
               case 1:
               case 2:
               case 3:
                  {
                     // Address width in bytes: S1 uses 2, S2 uses 3, S3 uses 4, that is, type plus
                     // one.
                     int i = rtype + 1;
                     // The count must exceed the address width to leave room for the checksum
                     // byte.
                     if (i >= l)
                     {
                        S19_ParseLine_result = 121;
                        break;
                     }
                     // Data bytes are the count minus address and checksum; an S1 line with count
                     // 0x13 holds 19 − 2 − 1 = 16 data bytes. A record with no data gives 122.
                     int lData = l - (byte)i - 1;
                     if (lData == 0)
                     {
                        S19_ParseLine_result = 122;
                        break;
                     }
                     // The address is big-endian, starting at character 4.
                     uint va = 0;
                     for (int _i = 0; _i < i; _i++)
                     {
                        va <<= 8;
                        va += S19_Read2Hex(AString, (_i << 1) + 4);
                     }
                     // Keeps the whole record inside Data; address 0xFFFF0 with 16 data bytes ends
                     // exactly at 1 MiB and still passes.
                     if (va + lData > MaxDataBufferLength)
                     {
                        S19_ParseLine_result = 123;
                        break;
                     }
                     for (int _i = 0; _i < lData; _i++)
                     {
                        // The first data byte sits at character 4 + 2 × address width; a later
                        // record at the same address overwrites earlier bytes.
                        Data[va++] = S19_Read2Hex(AString, (i << 1) + (_i << 1) + 4);
                     }
                     // Counts bytes, not address span, so gaps in the address range do not raise
                     // this total.
                     Application.AppCodeSize += (uint)lData;
                     Application.AppRecordsCount++;
                     S19_ParseLine_result = 0;
                     break;

                  }
               // An S5 record holds the 16-bit big-endian count of data records seen so far; its
               // count byte must be 3 (two count bytes plus checksum), else 131, and a mismatched
               // count gives 132.
               case 5:
                  {
                     if (S19_Read2Hex(AString, 2) != 0x3)
                     {
                        S19_ParseLine_result = 131;
                        break;
                     }
                     if (((S19_Read2Hex(AString, 4) << 8) + S19_Read2Hex(AString, 6)) != Application.AppRecordsCount)
                     {
                        S19_ParseLine_result = 132;
                        break;
                     }
                     else
                     {
                        S19_ParseLine_result = 0;
                        break;
                     }
                  }
               // Termination records pass only in one exact form with a zero start address; any
               // other start address gives 141, 142 or 143.
               case 7:
                  {
                     if (AString != "S70500000000FA")
                     {
                        S19_ParseLine_result = 141;
                        break;
                     }
                     else
                     {
                        S19_ParseLine_result = 0;
                        break;
                     }
                  }
               case 8:
                  {
                     if (AString != "S804000000FB")
                     {
                        S19_ParseLine_result = 142;
                        break;
                     }
                     else
                     {
                        S19_ParseLine_result = 0;
                        break;
                     }
                  }
               case 9:
                  {
                     if (AString != "S9030000FC")
                     {
                        S19_ParseLine_result = 143;
                        break;
                     }
                     else
                     {
                        S19_ParseLine_result = 0;
                        break;
                     }
                  }
               // Reached by types 4 and 6, the only digits not handled above.
               default:
                  {
                     S19_ParseLine_result = 151;
                     break;
                  }


            }


         } while (false);
         return S19_ParseLine_result;
      }

      //Load S19 file from file and prepare data as it was stored in flash
      //Result "" or error message
      public string LoadFromFile(string AAppFilePath)
      {
         // Returns "" on success, otherwise a message: a numeric code for parse and validation
         // failures, or an exception's message. Application and Data are replaced before reading,
         // so after a failure they hold whatever was parsed up to that point.
         try
         {
            int error = 0;
            // A new struct zeroes every field, including versions, name and counters.
            Application = new TApplication();
            Data = new byte[MaxDataBufferLength];
            Application.ApplicationPath = AAppFilePath;
            try
            {
               using (StreamReader file = new StreamReader(AAppFilePath))
               {
                  Application.AppCodeSize = 0;
                  Application.AppRecordsCount = 0;
                  // Addresses no record writes keep 0xFF, so gaps take that value in the marker,
                  // name and CRC checks below.
                  for (uint i = 0; i < MaxDataBufferLength; i++)
                     Data[i] = 0xff;
                  string line;
                  // Stops at the first failing line and keeps its code; a blank line fails with
                  // 102.
                  while ((line = file.ReadLine()) != null && error == 0)
                  {
                     error = S19_ParseLine(line);
                  }
                  // A file with no data records, such as one holding only S0 and S9 lines, ends
                  // with 201.
                  if (error == 0)
                     if (Application.AppCodeSize == 0)
                        error = 201;
               }
            }
            catch (Exception ex)
            {
               // Any exception raised while opening or reading the file, or while parsing its
               // lines, ends the load here.
               return "Error: Could not read file from disk. Original error: " + ex.Message;
            }
            // Parse errors skip the whole block and reach the generic message at the end with
            // their code.
            if (error == 0)
            {
               uint vBootVersionAddress = 0x0;
               uint vAppVersionAddress = 0x0;
               string bootCopyr = "©VELNORIA,Inc. ^A";

               int i = 0;
               // Candidate addresses for the bootloader info block are tried in the order 0xFC0,
               // 0x2000, 0x1FC0, 0x4FC0, 0x8FC0, 0x10FC0; the first address whose 16 bytes match
               // wins.
               vBootVersionAddress = 0xFC0;

               // Each image byte is compared with the UTF-16 value of the marker character at the
               // same position.
               for (; i < 16; i++)
                  if (Data[vBootVersionAddress + i] != bootCopyr[i])
                     break;
               if (i != 16)
               {
                  i = 0;
                  vBootVersionAddress = 0x2000;
                  for (; i < 16; i++)
                     if (Data[vBootVersionAddress + i] != bootCopyr[i])
                        break;
                  if (i != 16)
                  {
                     i = 0;
                     vBootVersionAddress = 0x1FC0;
                     for (; i < 16; i++)
                        if (Data[vBootVersionAddress + i] != bootCopyr[i])
                           break;
                     if (i != 16)
                     {
                        i = 0;
                        vBootVersionAddress = 0x4FC0;
                        for (; i < 16; i++)
                           if (Data[vBootVersionAddress + i] != bootCopyr[i])
                              break;
                        if (i != 16)
                        {
                           i = 0;
                           vBootVersionAddress = 0x8fc0;
                           for (; i < 16; i++)
                              if (Data[vBootVersionAddress + i] != bootCopyr[i])
                                 break;
                           if (i != 16)
                           {
                              i = 0;
                              vBootVersionAddress = 0x10fc0;
                              for (; i < 16; i++)
                                 if (Data[vBootVersionAddress + i] != bootCopyr[i])
                                    break;
                              if (i != 16)
                              {
                                 // No candidate matched; 210 is reported by the generic message at
                                 // the end.
                                 error = 210;
                              }
                           }
                        }
                     }
                  }
               }

               if (error == 0)
               {
                  // The code is read big-endian from marker + 0x30. Families that store it
                  // little-endian read back byte-swapped, such as 0x5018, and the switch maps each
                  // one to the swapped value, here 0x1850, before any later use.
                  Application.AppCode = Data[vBootVersionAddress + 0x30];
                  Application.AppCode <<= 8;
                  Application.AppCode += Data[vBootVersionAddress + 0x31];
                  // The code also fixes where the application info block must start: 0x1000 or
                  // 0x10 for the first two families, 0xFC0 or 0x3FC0 for the rest; any other code
                  // gives 212.
                  switch (Application.AppCode)
                  {
                     case 0x1820:      //6176 
                     case 0x1821:      //6177 
                     case 0x1830:      //6192 
                     case 0x1831:      //6193 
                     case 0x1832:      //6194 
                     case 0x1833:      //6195 
                        vAppVersionAddress = 0x1000;
                        break;
                     case 0x1840:      //6208 
                     case 0x1841:      //6209  
                        vAppVersionAddress = 0x10;
                        break;
                     case 0x5018:      //20504 Remap to 0x1850 FS3001 Exciter Board 
                        Application.AppCode = 0x1850;
                        vAppVersionAddress = 0xFC0;
                        break;
                     case 0x5118:      //20760 Remap to 0x1851 BioProbe
                        Application.AppCode = 0x1851;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5218:      //21016 Remap to 0x1852 QuBE Controller
                        Application.AppCode = 0x1852;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5318:      //21272 Remap to 0x1853 QuBE IS1001 Interface Board
                        Application.AppCode = 0x1853;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5418:      //21528  Remap to 0x1854 DOP 
                        Application.AppCode = 0x1854;
                        vAppVersionAddress = 0xFC0;
                        break;
                     case 0x5518:      //21784  Remap to 0x1855 DOP
                        Application.AppCode = 0x1855;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5618:      //22040  Remap to 0x1856 BLE
                        Application.AppCode = 0x1856;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5718:      //22296  Remap to 0x1857 BioProbe
                        Application.AppCode = 0x1857;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5818:      //22552  Remap to 0x1858 BioProbe
                        Application.AppCode = 0x1858;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x5918:      //22808  Remap to 0x1859 Fish Board
                        Application.AppCode = 0x1859;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x6018:      //24600  Remap to 0x1860 E2CAN BRIDGE ADAPTER
                        Application.AppCode = 0x1860;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x6118:      //24856  Remap to 0x1861 TEST BOARD
                        Application.AppCode = 0x1861;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     case 0x6418:      //25624  Remap to 0x1864 IS1001-MUX ASB Board
                        Application.AppCode = 0x1864;
                        vAppVersionAddress = 0x3FC0;
                        break;
                     default:
                        error = 212;
                        break;
                  }
                  if (error != 0)
                  {
                     return "Application version is incorrect.\r\n\r\nError code: " + error.ToString();
                  }
                  string appCopyr = "©VELNORIA,Inc. ^B";
                  // The application block must begin with a 16-position match against appCopyr; a
                  // mismatch gives 211, reported by the generic message at the end.
                  for (int i8 = 0; i8 < 16; i8++)
                  {
                     if (Data[vAppVersionAddress + i8] != appCopyr[i8])
                     {
                        error = 211;
                        break;
                     }
                  }
                  if (error == 0)
                  {
                     StringBuilder appName = new StringBuilder();
                     appName.Clear();
                     // Both blocks hold a 32-byte name at offset 0x10 that must agree byte for
                     // byte (301); only printable ASCII bytes 32–126 go into ApplicationName, so
                     // padding such as zero or 0xFF bytes is dropped.
                     for (int i7 = 0; i7 < 32; i7++)
                     {
                        byte c = Data[i7 + vBootVersionAddress + 0x10]; //bootloader
                        byte d = Data[i7 + vAppVersionAddress + 0x10];  //application
                        if (c != d)
                        {
                           error = 301;
                           break;
                        }
                        if ((c >= 32) && (c < 127))
                           appName.Append((char)c);
                     }
                     if (error != 0)
                     {
                        return "Application version is incorrect.\r\n\r\nError code: " + error.ToString();
                     }
                     Application.ApplicationName = appName.ToString();

                     //Calculate CRC
                     ushort vCalcAppCRC = 0;
                     uint vCrcAddr = 0;
                     // A break inside this switch only leaves the switch; the error code set
                     // before it is reported right after.
                     switch (Application.AppCode)
                     {
                        case 0x1820:      //6176 
                        case 0x1821:      //6177 
                        case 0x1830:      //6192 
                        case 0x1831:      //6193 
                        case 0x1832:      //6194 
                        case 0x1833:      //6195 
                           // This family stores fields big-endian right after the code: subcode at
                           // marker + 0x32, major 0x34, minor 0x36, build 0x38, CRC 0x3A, then a
                           // four-byte size at 0x3C–0x3F.
                           Application.AppSubCode = Data[vBootVersionAddress + 0x30 + 2];
                           Application.AppSubCode <<= 8;
                           Application.AppSubCode += Data[vBootVersionAddress + 0x31 + 2];

                           Application.AppMajVersion = Data[vBootVersionAddress + 0x32 + 2];
                           Application.AppMajVersion <<= 8;
                           Application.AppMajVersion += Data[vBootVersionAddress + 0x33 + 2];

                           Application.AppMinVersion = Data[vBootVersionAddress + 0x34 + 2];
                           Application.AppMinVersion <<= 8;
                           Application.AppMinVersion += Data[vBootVersionAddress + 0x35 + 2];

                           Application.AppBuildNumber = Data[vBootVersionAddress + 0x36 + 2];
                           Application.AppBuildNumber <<= 8;
                           Application.AppBuildNumber += Data[vBootVersionAddress + 0x37 + 2];

                           Application.AppCRC = Data[vBootVersionAddress + 0x38 + 2];
                           Application.AppCRC <<= 8;
                           Application.AppCRC += Data[vBootVersionAddress + 0x39 + 2];

                           uint vSize = Data[vBootVersionAddress + 0x3A + 2];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x3B + 2];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x3C + 2];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x3D + 2];
                           // The size stored in the image must equal the data byte total counted
                           // while parsing; otherwise 302.
                           if (Application.AppCodeSize != vSize)
                           {
                              error = 302;
                              break;
                           }
                           //CRC check
                           vCrcAddr = 0;
                           // CRC runs over addresses from 0 up to AppCodeSize but skips
                           // 0xFC0–0x2FFF: at 0xFC0 it jumps to 0x1000, and on the next pass from
                           // 0x1000 to 0x3000. With AppCodeSize 0x5000 it covers 0x0–0xFBF and
                           // 0x3000–0x4FFF, leaving out this family's application block at 0x1000.
                           while (vCrcAddr < Application.AppCodeSize)
                           {
                              if (vCrcAddr == 0x0fc0)
                                 vCrcAddr = 0x1000;
                              else if (vCrcAddr == 0x1000)
                                 vCrcAddr = 0x3000;
                              else
                              {
                                 byte bt = Data[vCrcAddr];
                                 // Table-driven CRC-16 step starting from 0: the table is indexed
                                 // by the CRC's low byte XOR the data byte, and the entry is XORed
                                 // with the CRC shifted right by 8.
                                 vCalcAppCRC = (ushort)(tCRC16.CRC16_Table[(vCalcAppCRC ^ bt) & 0xff] ^ (vCalcAppCRC >> 8));
                                 vCrcAddr++;
                              }
                           }

                           if (vCalcAppCRC != Application.AppCRC)
                           {
                              error = 303;
                              break;
                           }

                           // Application block fields at app + 0x30, big-endian: bootloader major
                           // and minor, the code again (must equal AppCode, else 304), then the
                           // minimum application major and minor.
                           Application.BootMajVersion = Data[vAppVersionAddress + 0x30];
                           Application.BootMajVersion <<= 8;
                           Application.BootMajVersion += Data[vAppVersionAddress + 0x31];

                           Application.BootMinVersion = Data[vAppVersionAddress + 0x32];
                           Application.BootMinVersion <<= 8;
                           Application.BootMinVersion += Data[vAppVersionAddress + 0x33];

                           ushort boot_AppCode = Data[vAppVersionAddress + 0x34];
                           boot_AppCode <<= 8;
                           boot_AppCode += Data[vAppVersionAddress + 0x35];

                           if (boot_AppCode != Application.AppCode)
                           {
                              error = 304;
                              break;
                           }

                           ushort boot_AppMinMajVer, boot_AppMinMinVer;
                           boot_AppMinMajVer = Data[vAppVersionAddress + 0x36];
                           boot_AppMinMajVer <<= 8;
                           boot_AppMinMajVer += Data[vAppVersionAddress + 0x37];

                           boot_AppMinMinVer = Data[vAppVersionAddress + 0x38];
                           boot_AppMinMinVer <<= 8;
                           boot_AppMinMinVer += Data[vAppVersionAddress + 0x39];

                           // Gives 305 when the application version is below the minimum its block
                           // demands; minimum 2.3 rejects 2.1 and 1.9 but accepts 2.3 and 3.0, and
                           // the build number plays no part.
                           if ((boot_AppMinMajVer > Application.AppMajVersion) || ((boot_AppMinMajVer == Application.AppMajVersion) && (boot_AppMinMinVer > Application.AppMinVersion)))
                           {
                              error = 305;
                              break;
                           }
                           Application.BootAppMinMajVersion = boot_AppMinMajVer;
                           Application.BootAppMinMinVersion = boot_AppMinMinVer;
                           break;
                        case 0x1840:      //6208 
                        case 0x1841:      //6209 
                           // Same big-endian layout and offsets as the previous family.
                           Application.AppSubCode = Data[vBootVersionAddress + 0x30 + 2];
                           Application.AppSubCode <<= 8;
                           Application.AppSubCode += Data[vBootVersionAddress + 0x31 + 2];

                           Application.AppMajVersion = Data[vBootVersionAddress + 0x32 + 2];
                           Application.AppMajVersion <<= 8;
                           Application.AppMajVersion += Data[vBootVersionAddress + 0x33 + 2];

                           Application.AppMinVersion = Data[vBootVersionAddress + 0x34 + 2];
                           Application.AppMinVersion <<= 8;
                           Application.AppMinVersion += Data[vBootVersionAddress + 0x35 + 2];

                           Application.AppBuildNumber = Data[vBootVersionAddress + 0x36 + 2];
                           Application.AppBuildNumber <<= 8;
                           Application.AppBuildNumber += Data[vBootVersionAddress + 0x37 + 2];

                           Application.AppCRC = Data[vBootVersionAddress + 0x38 + 2];
                           Application.AppCRC <<= 8;
                           Application.AppCRC += Data[vBootVersionAddress + 0x39 + 2];

                           vSize = Data[vBootVersionAddress + 0x3A + 2];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x3B + 2];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x3C + 2];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x3D + 2];
                           if (Application.AppCodeSize != vSize)
                           {
                              error = 302;
                              break;
                           }
                           // This family's CRC starts at 0x2040, so the counted size must reach
                           // that value; a smaller size also gives 302.
                           if (Application.AppCodeSize < (uint)0x2040)
                           {
                              error = 302;
                              break;
                           }

                           //CRC check
                           for (vCrcAddr = 0x2040; vCrcAddr < Application.AppCodeSize; vCrcAddr++)
                           {
                              byte bt = Data[vCrcAddr];
                              vCalcAppCRC = (ushort)(tCRC16.CRC16_Table[(vCalcAppCRC ^ bt) & 0xff] ^ (vCalcAppCRC >> 8));
                           }

                           // The CRC above covers addresses 0x2040 up to AppCodeSize with no gaps;
                           // everything below 0x2040 is left out.
                           if (vCalcAppCRC != Application.AppCRC)
                           {
                              error = 303;
                              break;
                           }

                           Application.BootMajVersion = Data[vAppVersionAddress + 0x30];
                           Application.BootMajVersion <<= 8;
                           Application.BootMajVersion += Data[vAppVersionAddress + 0x31];

                           Application.BootMinVersion = Data[vAppVersionAddress + 0x32];
                           Application.BootMinVersion <<= 8;
                           Application.BootMinVersion += Data[vAppVersionAddress + 0x33];

                           boot_AppCode = Data[vAppVersionAddress + 0x34];
                           boot_AppCode <<= 8;
                           boot_AppCode += Data[vAppVersionAddress + 0x35];

                           if (boot_AppCode != Application.AppCode)
                           {
                              error = 304;
                              break;
                           }

                           boot_AppMinMajVer = Data[vAppVersionAddress + 0x36];
                           boot_AppMinMajVer <<= 8;
                           boot_AppMinMajVer += Data[vAppVersionAddress + 0x37];

                           boot_AppMinMinVer = Data[vAppVersionAddress + 0x38];
                           boot_AppMinMinVer <<= 8;
                           boot_AppMinMinVer += Data[vAppVersionAddress + 0x39];

                           if ((boot_AppMinMajVer > Application.AppMajVersion) || ((boot_AppMinMajVer == Application.AppMajVersion) && (boot_AppMinMinVer > Application.AppMinVersion)))
                           {
                              error = 305;
                              break;
                           }

                           Application.BootAppMinMajVersion = boot_AppMinMajVer;
                           Application.BootAppMinMinVersion = boot_AppMinMinVer;

                           break;

                        case 0x1850:      //6224 FS3001 Exciter Board
                        case 0x1851:      //6225 BioProbe
                        case 0x1852:      //6226 QuBE CONTROLLER
                        case 0x1853:      //6227 IS1001 INTERFACE BOARD
                        case 0x1854:      //6228 DOP WITH 64 KB FLASH
                        case 0x1855:      //6229 DOP WITH 512 KB FLASH 
                        case 0x1856:      //6230 BLE DATA LOGGER 
                        case 0x1857:      //6231 BioProbe 
                        case 0x1858:      //6232 BioProbe 
                        case 0x1859:      //6233 Fish Board
                        case 0x1860:      //6240 E2CAN BRIDGE ADAPTER
                        case 0x1861:      //6241 TEST BOARD
                        case 0x1864:      //6244 IS1001-MUX ASB Board
                           // This family stores each field little-endian, with the byte at the
                           // higher address as the high byte; bytes 0x02 at marker + 0x34 and 0x00
                           // at + 0x35 make AppMajVersion 2.
                           Application.AppSubCode = Data[vBootVersionAddress + 0x30 + 2 + 1];
                           Application.AppSubCode <<= 8;
                           Application.AppSubCode += Data[vBootVersionAddress + 0x30 + 2];

                           Application.AppMajVersion = Data[vBootVersionAddress + 0x30 + 2 + 3];
                           Application.AppMajVersion <<= 8;
                           Application.AppMajVersion += Data[vBootVersionAddress + 0x30 + 2 + 2];

                           Application.AppMinVersion = Data[vBootVersionAddress + 0x30 + 2 + 5];
                           Application.AppMinVersion <<= 8;
                           Application.AppMinVersion += Data[vBootVersionAddress + 0x30 + 2 + 4];

                           Application.AppBuildNumber = Data[vBootVersionAddress + 0x30 + 2 + 7];
                           Application.AppBuildNumber <<= 8;
                           Application.AppBuildNumber += Data[vBootVersionAddress + 0x30 + 2 + 6];

                           Application.AppCRC = Data[vBootVersionAddress + 0x30 + 2 + 9];
                           Application.AppCRC <<= 8;
                           Application.AppCRC += Data[vBootVersionAddress + 0x30 + 2 + 8];

                           // Four-byte size at marker + 0x3C–0x3F, lowest address as least
                           // significant byte.
                           vSize = Data[vBootVersionAddress + 0x30 + 2 + 13];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x30 + 2 + 12];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x30 + 2 + 11];
                           vSize <<= 8;
                           vSize += Data[vBootVersionAddress + 0x30 + 2 + 10];
                           // After the size check this branch goes straight to the application
                           // block, so AppCRC keeps the stored value as read.
                           if (Application.AppCodeSize != vSize)
                           {
                              error = 302;
                              break;
                           }
                           // Application block fields, also little-endian: bootloader major at app
                           // + 0x30, minor at + 0x32, code at + 0x34, minimum major at + 0x36,
                           // minimum minor at + 0x38.
                           Application.BootMajVersion = Data[vAppVersionAddress + 0x30 + 1];
                           Application.BootMajVersion <<= 8;
                           Application.BootMajVersion += Data[vAppVersionAddress + 0x30];

                           Application.BootMinVersion = Data[vAppVersionAddress + 0x30 + 2 + 1];
                           Application.BootMinVersion <<= 8;
                           Application.BootMinVersion += Data[vAppVersionAddress + 0x30 + 2];

                           uint boot_AppCode32 = Data[vAppVersionAddress + 0x30 + 2 + 3];
                           boot_AppCode32 <<= 8;
                           boot_AppCode32 += Data[vAppVersionAddress + 0x30 + 2 + 2];

                           if (boot_AppCode32 != Application.AppCode)
                           {
                              error = 304;
                              break;
                           }

                           ushort boot_AppMinMajVer32 = Data[vAppVersionAddress + 0x30 + 2 + 5];
                           boot_AppMinMajVer32 <<= 8;
                           boot_AppMinMajVer32 += Data[vAppVersionAddress + 0x30 + 2 + 4];

                           ushort boot_AppMinMinVer32 = Data[vAppVersionAddress + 0x30 + 2 + 7];
                           boot_AppMinMinVer32 <<= 8;
                           boot_AppMinMinVer32 += Data[vAppVersionAddress + 0x30 + 2 + 6];

                           // Same minimum-version rule as the other families, again without the
                           // build number.
                           if ((boot_AppMinMajVer32 > Application.AppMajVersion) || ((boot_AppMinMajVer32 == Application.AppMajVersion) && (boot_AppMinMinVer32 > Application.AppMinVersion)))
                           {
                              error = 305;
                              break;
                           }

                           Application.BootAppMinMajVersion = boot_AppMinMajVer32;
                           Application.BootAppMinMinVersion = boot_AppMinMinVer32;
                           break;
                        // Only codes set by the earlier switch can arrive here; any other value
                        // gives 312.
                        default:
                           error = 312;
                           break;
                     }
                     if (error != 0)
                     {
                        return "Application version is incorrect.\r\n\r\nError code: " + error.ToString();
                     }

                     // All checks passed; Application now holds code, versions, name, CRC, size
                     // and bootloader minimums.
                     return "";
                  }

               }

            }
            // Reached for parse codes 101–151, 201 (no data), 210 (no bootloader marker) and 211
            // (no application marker).
            return "This file is not a supported application file.\r\n\r\nError code: " + error.ToString();
         }
         catch (Exception ex)
         {
            // Returns the bare exception message, without the prefix used for read failures.
            return ex.Message;
         }
      }
   }
}
