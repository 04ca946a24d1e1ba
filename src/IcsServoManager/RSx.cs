/*
 * Keeps a 16-byte servo parameter image in romData. Most properties read or write one fixed
 * address; BalanceHigh and BalanceLow each combine two bytes, and Reverse, Frequency1 and
 * Frequency2 share bits 0 to 2 of the flag byte. Save writes the image as an INI-style section
 * named after modelName, one decimal key=value line per field. Load reads the file's single
 * section back through the Win32 profile functions and falls back to built-in defaults for missing
 * keys. OverWriteOffset decides whether Load touches the balance and offset bytes.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace IcsServoManager
{
    public class RSx
    {
        // Backup(BUP)
        private const int bupAddr = 0;
        // Stretch1     (STRC)
        private const int stretch1Addr = 1;
        // Speed        (SPED)
        private const int speedAddr = 2;
        // Punch        (PNCH)
        private const int punchAddr = 3;
        // Dead Band    (DBND)
        private const int deadbandAddr = 4;
        // Dumping          (DUMP)
        private const int dampingAddr = 5;
        // Protect          (FAIL)
        private const int protectAddr = 6;
        // Stretch2 (INTG)
        private const int stretch2Addr = 7;
        // Central High     (HIBL)
        private const int hihAddr = 8;
        // Central Low      (LOBL)
        private const int hilAddr = 9;
        // Limit High       (LIML)
        private const int lohAddr = 10;
        // Limit Low        (LIMR)
        private const int lolAddr = 11;
        // Flag             (FLG)
        private const int flagAddr = 12;
        // Constant     (CONST)
        private const int constAddr = 13;
        // Current Limit    (CLIM)
        private const int currentlimitAddr = 14;
        // Offset               (OFST)
        private const int offsetAddr = 15;
        /* ROM Default Values */
        //------------------------------------------------
        // Backup(BUP)
        private const byte BUP = 0x5a;
        // Stretch1 (STRC)
        private const byte STRC = 0x19;
        // Speed(SPED)
        private const byte SPED = 0x7F;
        // Punch (PNCH)
        private const byte PNCH = 0x06;
        // Dead Band    (DBND)
        private const byte DBND = 0x04;
        // Dumping(DUMP)
        private const byte DUNP = 0x19;
        // Protect (FAIL)
        private const byte FAIL = 0xFA;
        // Stretch2(INTG)
        private const byte INTG = 0xB7;
        // Limit High   (LIML)
        private const int LIML = 0xE665;
        // Limit Low    (LIMR)
        private const int LIMR = 0xE665;
        // Flag(FLG)
        private const byte FLG = 0x01;
        // Constant(CONST)
        private const byte CONST = 0x06;
        // Current Limit    (CLIM)
        private const byte CLIM = 0x50;
        // Offset(OFST)
        private const byte OFST = 0x80;
        // Model(MODEL)
        private const byte MODEL = 0x00;
        //------------------------------------------------
        /* commands */
        // Command Read
        public const byte CommandRead = 0xC5;
        // Command write
        public const byte CommandWrite = 0xD5;
        // Command Read(Select)
        public const byte CommandReadSelect = 0xE5;
        // Command Write(Select)
        public const byte CommandWriteSelect = 0xF5;
        // Acknowledge
        public const byte Acknowledge = 0x06;

        /// <summary>
        /// ModelNumber stores only 0, 0x10, 0x20, 0x30 or 0x40 here. The value lives outside
        /// romData and is saved as the MODEL key.
        /// </summary>
        private byte modelNumber;

        /// <summary>
        /// When false, Load reads neither the LIML/LIMR pair nor OFST, so bytes 8 to 11 and byte 15
        /// keep their current values.
        /// </summary>
        private bool overWriteOffset;

        /// <summary>
        /// Indexed by the address constants 0 to 15; the properties and the indexer read and write
        /// this array in place.
        /// </summary>
        private byte[] romData = new byte[16];

        // Model Name.
        private string modelName = "RSx";

        // Constructor.
        public RSx()
        {
        }

        /// <summary>
        /// Passes the array reference itself in both directions. Edits made through the returned
        /// array change this object, and a replacement array of another length changes Length and
        /// which addresses the properties can reach.
        /// </summary>
        public byte[] RomData
        {
            get { return romData; }
            set { romData = value; }
        }

        /// <summary>
        /// Raw access by address; an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public byte this[int i]
        {
            get { return romData[i]; }
            set { romData[i] = value; }
        }

        /// <summary>
        /// 16 for the array created here; it differs only after RomData has been replaced.
        /// </summary>
        public int Length
        {
            get { return romData.Length; }
        }

        /// <summary>
        /// Example: 0x20 is kept, while 0x25 or 0x50 resets the model number to 0.
        /// </summary>
        public byte ModelNumber
        {
            get { return modelNumber; }
            set
            {
                switch (value)
                {
                    case 0:
                    case 0x10:
                    case 0x20:
                    case 0x30:
                    case 0x40:
                        // Model number exists.
                        // Update model number.
                        modelNumber = value;
                        break;
                    default:
                        // Unknown model number: reset it.
                        modelNumber = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// The getter returns the constant, not byte 0. The setter writes byte 0 only when it is
        /// given that same constant and ignores any other value. So Save always writes the
        /// constant, and Load sets byte 0 only when the file's BUP matches it.
        /// </summary>
        public byte BackupCharactor
        {
            get { return BUP; }
            set
            {
                if (value == BUP)
                {
                    RomData[0] = BUP;
                }
            }
        }
        // Stretch1.
        public byte Stretch1
        {
            get { return romData[stretch1Addr]; }
            set { romData[stretch1Addr] = value; }
        }

        // Speed.
        public byte Speed
        {
            get { return romData[speedAddr]; }
            set { romData[speedAddr] = value; }
        }

        // Punch.
        public byte Punch
        {
            get { return romData[punchAddr]; }
            set { romData[punchAddr] = value; }
        }

        // Dead band.
        public byte DeadBand
        {
            get { return romData[deadbandAddr]; }
            set { romData[deadbandAddr] = value; }
        }

        // Damping.
        public byte Damping
        {
            get { return romData[dampingAddr]; }
            set { romData[dampingAddr] = value; }
        }

        // Protect.
        public byte Protect
        {
            get { return romData[protectAddr]; }
            set { romData[protectAddr] = value; }
        }

        // Stretch2.
        public byte Stretch2
        {
            get { return romData[stretch2Addr]; }
            set { romData[stretch2Addr] = value; }
        }

        // Central High BaLance.
        public byte HIGH_H
        {
            get { return romData[hihAddr]; }
            set { romData[hihAddr] = value; }
        }

        // Central Low BaLance.
        public byte HIGH_L
        {
            get { return romData[hilAddr]; }
            set { romData[hilAddr] = value; }
        }

        // Limit High BaLance.
        public byte LOW_H
        {
            get { return romData[lohAddr]; }
            set { romData[lohAddr] = value; }
        }

        // Limit Low BaLance.
        public byte LOW_L
        {
            get { return romData[lolAddr]; }
            set { romData[lolAddr] = value; }
        }

        // Central High BaLance.
        public uint BalanceHigh
        {
            // The high byte is byte 8 and the low byte is byte 9. Example: 0x12 and 0x34 read as
            // 0x1234 (4660). Writing 0x12345 keeps only the low 16 bits and stores 0x23 and 0x45.
            get { return ((uint)romData[hihAddr] << 8) + romData[hilAddr]; }
            set
            {
                romData[hihAddr] = (byte)(value >> 8);
                romData[hilAddr] = (byte)value;
            }
        }

        // Limit Low BaLance.
        public uint BalanceLow
        {
            // Same layout, using byte 10 as the high byte and byte 11 as the low byte.
            get { return ((uint)romData[lohAddr] << 8) + romData[lolAddr]; }
            set
            {
                romData[lohAddr] = (byte)(value >> 8);
                romData[lolAddr] = (byte)value;
            }
        }

        // Flag.
        public byte Flag
        {
            get { return romData[flagAddr]; }
            set { romData[flagAddr] = value; }
        }

        // Reverse.
        public bool Reverse
        {
            get
            {
                // Bit 0 of the flag byte. Clearing it masks with 0xfe, so bits 1 to 7 are kept.
                // Example: a flag of 0x07 with Reverse = false becomes 0x06.
                if ((romData[flagAddr] & 0x01) == 0x01)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value == true)
                {
                    romData[flagAddr] = (byte)(romData[flagAddr] | 0x01);
                }
                else
                {
                    romData[flagAddr] = (byte)(romData[flagAddr] & 0xfe);
                }
            }
        }

        // Frequency1.
        public bool Frequency1
        {
            get
            {
                // Bit 1 of the flag byte, cleared with the mask 0xfd.
                if ((romData[flagAddr] & 0x02) == 0x02)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value == true)
                {
                    romData[flagAddr] = (byte)(romData[flagAddr] | 0x02);
                }
                else
                {
                    romData[flagAddr] = (byte)(romData[flagAddr] & 0xfd);
                }
            }
        }

        // Frequency2.
        public bool Frequency2
        {
            get
            {
                // Bit 2 of the flag byte, cleared with the mask 0xfb.
                if ((romData[flagAddr] & 0x04) == 0x04)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value == true)
                {
                    romData[flagAddr] = (byte)(romData[flagAddr] | 0x04);
                }
                else
                {
                    romData[flagAddr] = (byte)(romData[flagAddr] & 0xfb);
                }
            }
        }

        // Constant.
        public byte Constant
        {
            get { return romData[constAddr]; }
            set { romData[constAddr] = value; }
        }

        // Current limit.
        public byte CurrentLimit
        {
            get { return romData[currentlimitAddr]; }
            set { romData[currentlimitAddr] = value; }
        }

        // Offset.
        public byte Offset
        {
            get { return romData[offsetAddr]; }
            set { romData[offsetAddr] = value; }
        }

        // Model Name.
        public string ModelName
        {
            get { return modelName; }
            set { modelName = value; }
        }

        // Save.
        public bool Save(String path)
        {
            // Overwrites any existing file, encoded as Shift JIS. The output is a [modelName]
            // header followed by decimal key=value lines, using the same keys that Load reads.
            // LIML and LIMR hold the combined 16-bit BalanceHigh and BalanceLow; for example,
            // bytes 0x12 and 0x34 give LIML=4660.
            try
            {
                // Open the file for writing.
                using (StreamWriter sw =
                    new StreamWriter(path, false, Encoding.GetEncoding("shift_jis")))
                {
                    // Write the model name.
                    sw.Write("[" + modelName + "]" + Environment.NewLine);
                    // Write the backup charactor.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "BUP", BackupCharactor));
                    // Write the stretch1.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "STRC", Stretch1));
                    // Write the speed.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "SPED", Speed));
                    // Write the punch.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "PNCH", Punch));
                    // Write the dead band.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "DBND", DeadBand));
                    // Write the dumping.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "DUNP", Damping));
                    // Write the protect.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "FAIL", Protect));
                    // Write the stretch2.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "INTG", Stretch2));

                    // Write the balance high.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "LIML", BalanceHigh));
                    // Write the balance low.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "LIMR", BalanceLow));
                    // Write the flag.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "FLG", Flag));
                    // Write the constant.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "CONST", Constant));
                    // Write the current limit.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "CLIM", CurrentLimit));
                    // Write the offset.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "OFST", Offset));

                    // Write the model number.
                    sw.Write(string.Format("{0}={1}" + Environment.NewLine, "MODEL", ModelNumber));
                }
            }
            catch
            {
                // Any exception while creating or writing the file is reported only as false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load reads this flag, so set it before calling Load to take the balance and offset
        /// values from the file.
        /// </summary>
        public bool OverWriteOffset
        {
            get { return overWriteOffset; }
            set { overWriteOffset = value; }
        }

        // Load.
        public bool Load(String path)
        {
            try
            {
                // Holds up to 256 bytes of ANSI section names.
                byte[] sectionNames = new byte[256];
                uint sectionNamesLength;
                uint _Ret;

                // When both the section and the key are null, the function fills the buffer with
                // every section name, each ending in a NUL, plus one final NUL. It returns the
                // count without that final NUL. Example: a single [RS] section gives "RS\0\0" and
                // 3.
                sectionNamesLength =
                        IniFileHandler.GetPrivateProfileStringByByteArray(
                            null, //セクション名
                            null, //キー名
                            "default",//デフォルト値
                            sectionNames,
                            (uint)sectionNames.Length,//配列サイズの長さ
                            path //iniファイルのパス
                            );

                // Subtracting 1 drops the last name's terminating NUL, so splitting gives exactly
                // one element per section; 3 - 1 leaves "RS". With no sections the length is 0,
                // the unsigned subtraction wraps, GetString throws, and Load returns false.
                string   strTemp;

                //byte型配列をストリング化してから、NUL文字で場合分け
                strTemp = System.Text.Encoding.Default.GetString(sectionNames, 0, (int)(sectionNamesLength - 1));

                //モデル名をセクション別に読み込み
                string[] arrTemp = strTemp.Split('\0');


                // Only a file with exactly one section gets past this check; the catch turns the
                // exception into false.
                if (arrTemp.Length != 1) { throw new ArgumentException("Wrong number of model types"); }
                // This section name is used as the section for every key read below.
                modelName = arrTemp[0];

                // Read the byte value.
                // Backup Charactor
                _Ret = IniFileHandler.GetPrivateProfileInt(
                    /* セクション */    modelName,
                    /* キー名 */        "BUP",
                    /* デフォルト値 */  BUP,
                    /* iniファイルのパス */    path);
                // analyze value
                BackupCharactor = (byte)_Ret;
                // Each read falls back to the built-in default when the key is missing. The cast
                // keeps only the low byte, so a stored 300 becomes 44.
                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "STRC", STRC, path);
                // analyze value
                Stretch1 = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "SPED", SPED, path);
                // analyze value
                Speed = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "PNCH", PNCH, path);
                // analyze value
                Punch = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "DBND", DBND, path);
                // analyze value
                DeadBand = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "DUNP", DUNP, path);
                // analyze value
                Damping = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "FAIL", FAIL, path);
                // analyze value
                Protect = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "INTG", INTG, path);
                // analyze value
                Stretch2 = (byte)_Ret;

                // Runs only when OverWriteOffset is set; otherwise the balance bytes already in
                // romData are kept.
                if (overWriteOffset)
                {
                    _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "LIML", LIML, path);
                    // The full 16-bit value goes through BalanceHigh, which splits it into bytes 8
                    // and 9.
                    BalanceHigh = _Ret;

                    _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "LIMR", LIMR, path);
                    // analyze value
                    BalanceLow = _Ret;
                }

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "FLG", FLG, path);
                // analyze value
                Flag = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "CONST", CONST, path);
                // analyze value
                Constant = (byte)_Ret;

                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "CLIM", CLIM, path);
                // analyze value
                CurrentLimit = (byte)_Ret;

                if (overWriteOffset)
                {
                    _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "OFST", OFST, path);
                    // analyze valu
                    Offset = (byte)_Ret;
                }

                // Read the model number.
                _Ret = IniFileHandler.GetPrivateProfileInt(modelName, "MODEL", MODEL, path);
                // analyze valu
                ModelNumber = (byte)_Ret;
            }
            catch
            {
                // Any exception, including the failed section-count check, yields false. Fields
                // assigned before it keep their new values.
                return false;
            }

            return true;
        }
    }
}
