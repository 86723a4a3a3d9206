/*
 * Holds the configuration tables for slave polling and register variables, built once by Instance
 * and shared through the static Main. ArrSlave has 48 poll entries and ArrReg has 320 variable
 * slots, laid out as 64 bool, 128 word, 64 int and 64 double slots; Get_RegInfoaddr turns a
 * register address into one of those slots. The Map, Diff and Type arrays start out listing each
 * class's addresses and slot numbers. LockCacheArrary marks Map entries as USED, and
 * UnLockCacheArrary writes them back by looking the addresses up in Diff. Instance must run before
 * any method that reads or writes Main's arrays.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections;
namespace D224
{
    /// <summary>
    /// Instances can also be made with new, but the tables live on the static Main, so methods
    /// called on any instance act on Main's arrays.
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// Holds 48 poll entries; UpdateReadFlag counts an entry only when its TarId is between 1
        /// and 254 and its FunCode is neither 15 nor 16.
        /// </summary>
        public SlaveInfo[] ArrSlave;
        /// <summary>
        /// Holds 320 variable slots indexed by Get_RegInfoaddr; a slot's position also fixes the
        /// default DataType written by Instance and the reset methods.
        /// </summary>
        public RegInfo[] ArrReg;
        /// <summary>
        /// Map arrays are per-class address lists: entry i starts as the i-th address of the class
        /// (Int steps by 2, Double by 4) and is set to USED while locked.
        /// </summary>
        public int[] MapBool;
        public int[] MapWord;
        public int[] MapInt;
        public int[] MapDouble;

        /// <summary>
        /// The single shared instance; it stays null until the first Instance call.
        /// </summary>
        private static Cache Main;
        public Cache ca;

        /// <summary>
        /// Clear does not reset the Diff arrays; UnLockCacheArrary searches them to find where a
        /// locked address belongs in the matching Map array.
        /// </summary>
        public int[] DiffBool;
        /// <summary>
        /// Type arrays hold the ArrReg slot for each entry: bool slots from 0, word from 64, int
        /// from 192, double from 256. For example TypeInt[3] = 195 and MapInt[3] = 20134, which
        /// Get_RegInfoaddr also maps to 195.
        /// </summary>
        public int[] TypeBool;
        public int[] DiffWord;
        public int[] TypeWord;
        public int[] DiffInt;
        public int[] TypeInt;
        public int[] DiffDouble;
        public int[] TypeDouble; 

        private bool _isSubmit = false;

        public bool isSubmit
        {
            get { return _isSubmit; }
            set { _isSubmit = value; }
        }
        /// <summary>
        /// Holds one flag per ArrReg slot; 1 means some active poll entry reads that slot.
        /// </summary>
        private byte[] _ReadFlag = new byte[320];

        public byte[] ReadFlag
        {
            get { return _ReadFlag; }
            set { _ReadFlag = value; }
        }

        /// <summary>
        /// Rebuilds ReadFlag from Main.ArrSlave. Every flag is zeroed first, so entries deleted
        /// since the last call no longer leave marks.
        /// </summary>
        public void UpdateReadFlag()
        {
            int curvaddr;

            for (int index = 0; index < 320; index++)
            {
                _ReadFlag[index] = 0;
            }
            for (int index = 0; index < 48; index++)
            {
                SlaveInfo slave = Main.ArrSlave[index];
                // TarId 0, the Instance default, and TarId 255, written by DeleteArrSlave and
                // ClearArrSlave, both fail this test, so empty entries mark nothing.
                if (slave.TarId > 0 && slave.TarId < 255 && slave.FunCode != 15 && slave.FunCode != 16)
                {
                    // An address outside all four ranges yields 65535 here, but then none of the
                    // branches below matches, so nothing is written.
                    curvaddr = this.Get_RegInfoaddr(index, slave.RegSeq);
                    if (slave.RegSeq >= Main.MinBool && slave.RegSeq <= Main.MaxBool)
                    {
                        for (int num = 0; num < slave.no; num++)
                        {
                            _ReadFlag[curvaddr + num] = 1;
                        }
                    }
                    else if ((slave.RegSeq >= Main.MinWord) && (slave.RegSeq <= Main.MaxWord))
                    {
                        for (int num = 0; num < slave.no; num++)
                        {
                            _ReadFlag[curvaddr + num] = 1;
                        }
                    }
                    else if ((slave.RegSeq >= Main.MinInt) && (slave.RegSeq <= Main.MaxInt))
                    {
                        // Here no counts registers and an int slot spans two. For example, RegSeq
                        // 20128 with no 6 starts at slot 192 and marks 192 to 194.
                        for (int num = 0; num < slave.no / 2; num++)
                        {
                            _ReadFlag[curvaddr + num] = 1;
                        }
                    }
                    else if ((slave.RegSeq >= Main.MinDouble) && (slave.RegSeq <= Main.MaxDouble))
                    {
                        // A double slot spans four registers, so no 8 marks two slots and a
                        // remainder below four marks nothing extra.
                        for (int num = 0; num < slave.no / 4; num++)
                        {
                            _ReadFlag[curvaddr + num] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds Main on the first call only; later calls return the same object and ignore
        /// frmlogin_name, so the first name given fixes the word and int table sizes.
        /// </summary>
        public static Cache Instance(string frmlogin_name)
        {
            if (Main == null)
            {
                Main = new Cache();

                // Fresh entries get TarId 0 and DevID 255; TarId 0 keeps them out of
                // UpdateReadFlag.
                Main.ArrSlave = new SlaveInfo[48];
                Main.ArrReg = new RegInfo[320];
                for (int i = 0; i < Main.ArrSlave.Length; i++)
                {
                    Main.ArrSlave[i].TarId = 0;
                    Main.ArrSlave[i].FunCode = 0;
                    Main.ArrSlave[i].StartAddr = 0;
                    Main.ArrSlave[i].no = 0;
                    Main.ArrSlave[i].RegSeq = 0;
                    Main.ArrSlave[i].DevID = 255;
                    Main.ArrSlave[i].SrcType = 0;
                    Main.ArrSlave[i].Index = 0;
                }
                for (int i = 0; i < Main.ArrReg.Length; i++)
                {
                    Main.ArrReg[i].HighLim = new byte[8];
                    Main.ArrReg[i].LowLim = new byte[8];
                    // Slot position picks the default type: 0–63 bool, 64–191 16-bit, 192–255
                    // 32-bit and 256–319 64-bit.
                    if (i < Main.LenBool)
                    {
                        Main.ArrReg[i].DataType = (byte)DATATYPE.DATA_BOOL;
                    }
                    else if (i < (Main.LenBool + Main.LenWord))
                    {
                        Main.ArrReg[i].DataType = (byte)DATATYPE.DATA_SIGNED_AB;
                    }
                    else if (i < (Main.LenBool + Main.LenWord + Main.LenInt))
                    {
                        Main.ArrReg[i].DataType = (byte)DATATYPE.DATA_LONG_ABCD;
                    }
                    else if (i < (Main.LenBool + Main.LenWord + Main.LenInt + Main.LenDouble))
                    {
                        Main.ArrReg[i].DataType = (byte)DATATYPE.DATA_DOUBLE_ABCDEFGH;
                    }
                    Main.ArrReg[i].attrib = 0;
                    Main.ArrReg[i].RegAddr = 0;
                    // ConfirmSec 2, ratio 1 and DevID 255 are the same defaults that DeleteArrReg
                    // and ClearArrReg restore.
                    Main.ArrReg[i].ConfirmSec = 2;
                    Main.ArrReg[i].ratio = 1;
                    Main.ArrReg[i].DevID = 255;
                    // The text fields start as 40-byte buffers, which AddArrReg later copies into.
                    Main.ArrReg[i].name = new byte[40];
                    Main.ArrReg[i].HighSms = new byte[40];
                    Main.ArrReg[i].LowSms = new byte[40];
                    Main.ArrReg[i].RecoverSms = new byte[40];
                    Main.ArrReg[i].enable = 0;
                }

                Main.MapBool = new int[Main.LenBool];
                Main.DiffBool = new int[Main.LenBool];
                Main.TypeBool = new int[Main.LenBool];
                for (int i = 0; i < Main.MapBool.Length; i++)
                {
                    // Diff and Map start with the same addresses; Type gets the slot number, which
                    // for bool equals i.
                    Main.MapBool[i] = i + Main.MinBool;
                    Main.DiffBool[i] = i + Main.MinBool;
                    Main.TypeBool[i] = i + 0;
                }
                // For these four names the word lists are half length: 64 entries covering
                // addresses 20000–20063 and slots 64–127.
                if((frmlogin_name == "S173-RTU") || (frmlogin_name == "S273-RTU") || (frmlogin_name == "S373-RTU") || (frmlogin_name == "S473-RTU"))
                {
                    Main.MapWord = new int[Main.LenWord / 2];
                    Main.DiffWord = new int[Main.LenWord / 2];
                    Main.TypeWord = new int[Main.LenWord / 2];
                   
                }
                else
                {
                    Main.MapWord = new int[Main.LenWord];
                    Main.DiffWord = new int[Main.LenWord];
                    Main.TypeWord = new int[Main.LenWord];
                }
                for (int i = 0; i < Main.MapWord.Length; i++)
                {
                    Main.MapWord[i] = i + Main.MinWord;
                    Main.DiffWord[i] = i + Main.MinWord;
                    Main.TypeWord[i] = i + 64; 
                }
                // For these names the int lists get 32 entries: addresses 20128–20190 in steps of
                // 2 and slots 192–223.
                if((frmlogin_name == "S174-RTU") || (frmlogin_name == "S274-RTU") || (frmlogin_name == "S374-RTU") || (frmlogin_name == "S474-RTU"))
                {
                    Main.MapInt = new int[Main.LenInt / 2];
                    Main.DiffInt = new int[Main.LenInt / 2];
                    Main.TypeInt = new int[Main.LenInt / 2]; 
                    
                }
                else
                {
                    Main.MapInt = new int[Main.LenInt];
                    Main.DiffInt = new int[Main.LenInt];
                    Main.TypeInt = new int[Main.LenInt];
                }

                for (int i = 0; i < Main.MapInt.Length; i++)
                {
                    Main.MapInt[i] = i * 2 + Main.MinInt;
                    Main.DiffInt[i] = i * 2 + Main.MinInt;
                    Main.TypeInt[i] = i + 192;
                }

                Main.MapDouble = new int[Main.LenDouble];
                Main.DiffDouble = new int[Main.LenDouble];
                Main.TypeDouble = new int[Main.LenDouble];
                for (int i = 0; i < Main.MapDouble.Length; i++)
                {
                    // Each double takes four addresses, so MapDouble[1] = 20260 and TypeDouble[1]
                    // = 257.
                    Main.MapDouble[i] = i * 4 + Main.MinDouble;
                    Main.DiffDouble[i] = i * 4 + Main.MinDouble;
                    Main.TypeDouble[i] = i + 256;
                }
            }
            return Main;
        }
        //删除从机对应的缓存通讯信息
        public void DeleteArrSlave(int ID)
        {
            // Resets every poll entry whose DevID equals ID, not just the first. TarId becomes
            // 255, which UpdateReadFlag treats as inactive.
            for (int index = 0; index < Main.ArrSlave.Length; index++)
            {
                if (Main.ArrSlave[index].DevID == ID)
                {
                    Main.ArrSlave[index].TarId = 255;
                    Main.ArrSlave[index].FunCode = 0;
                    Main.ArrSlave[index].StartAddr = 0;
                    Main.ArrSlave[index].no = 0;
                    Main.ArrSlave[index].RegSeq = 0;
                    Main.ArrSlave[index].DevID = 255;
                    Main.ArrSlave[index].SrcType = 0;
                    Main.ArrSlave[index].Index = 0;
                }
            }
        }

        //往Main.ArrSlave里面添加新的指定位置的读取内容
        public void AddArrSlave(SlaveInfo Src, int index)
        {
            // Copies Src into slot index only when index is below 48 and Src has a nonzero no and
            // FunCode; otherwise the table is left as it was.
            if ((index < Main.ArrSlave.Length) && (Src.no != 0) && (Src.FunCode != 0))
            {
                Main.ArrSlave[index].TarId = Src.TarId;
                Main.ArrSlave[index].FunCode = Src.FunCode;
                Main.ArrSlave[index].StartAddr = Src.StartAddr;
                Main.ArrSlave[index].no = Src.no;
                Main.ArrSlave[index].RegSeq = Src.RegSeq;
                Main.ArrSlave[index].DevID = Src.DevID;
                Main.ArrSlave[index].SrcType = Src.SrcType;
                Main.ArrSlave[index].Index = Src.Index;
            }
        }
        //删除从机对应的缓存变量信息
        public void DeleteArrReg(int ID)
        {
            // Resets every slot owned by device ID to the defaults Instance writes, again choosing
            // the DataType by slot position.
            for (int index = 0; index < Main.ArrReg.Length; index++)
            {
                if (Main.ArrReg[index].DevID == ID)
                {
                    Main.ArrReg[index].HighLim = new byte[8];
                    Main.ArrReg[index].LowLim = new byte[8];
                    if (index < LenBool)
                    {
                        Main.ArrReg[index].DataType = (byte)DATATYPE.DATA_BOOL;
                    }
                    else if (index < LenBool + LenWord)
                    {
                        Main.ArrReg[index].DataType = (byte)DATATYPE.DATA_SIGNED_AB;
                    }
                    else if (index < LenBool + LenWord + LenInt)
                    {
                        Main.ArrReg[index].DataType = (byte)DATATYPE.DATA_LONG_ABCD;
                    }
                    else if (index < LenBool + LenWord + LenInt + LenDouble)
                    {
                        Main.ArrReg[index].DataType = (byte)DATATYPE.DATA_DOUBLE_ABCDEFGH;
                    }
                    Main.ArrReg[index].attrib = 0;
                    Main.ArrReg[index].RegAddr = 0;
                    Main.ArrReg[index].ConfirmSec = 2;
                    Main.ArrReg[index].ratio = 1;
                    Main.ArrReg[index].DevID = 255;
                    Main.ArrReg[index].name = new byte[40];
                    Main.ArrReg[index].HighSms = new byte[40];
                    Main.ArrReg[index].LowSms = new byte[40];
                    Main.ArrReg[index].RecoverSms = new byte[40];
                    Main.ArrReg[index].enable = 0;
                }
            }
        }

        //往Main.ArrReg里面添加新的指定位置的读取内容
        public void AddArrReg(RegInfo Src, int index)
        {
            // Indexes of 320 or more are ignored.
            if (index < Main.ArrReg.Length)
            {
                // HighLim and LowLim take Src's arrays themselves, so later changes to those
                // arrays show through this slot; the text fields below are copied instead.
                Main.ArrReg[index].HighLim = Src.HighLim;
                Main.ArrReg[index].LowLim = Src.LowLim;
                Main.ArrReg[index].DataType = Src.DataType;
                Main.ArrReg[index].attrib = Src.attrib;
                Main.ArrReg[index].RegAddr = Src.RegAddr;
                Main.ArrReg[index].ConfirmSec = Src.ConfirmSec;
                Main.ArrReg[index].ratio = Src.ratio;
                Main.ArrReg[index].DevID = Src.DevID;
                // Array.Copy writes into the slot's existing 40-byte buffers, so each Src text
                // array must be no longer than 40 bytes. Bytes past Src's length keep their old
                // content.
                Array.Copy(Src.name, Main.ArrReg[index].name, Src.name.Length);
                Array.Copy(Src.HighSms, Main.ArrReg[index].HighSms, Src.HighSms.Length);
                Array.Copy(Src.LowSms, Main.ArrReg[index].LowSms, Src.LowSms.Length);
                Array.Copy(Src.RecoverSms, Main.ArrReg[index].RecoverSms, Src.RecoverSms.Length);
                // Any slot filled here becomes enabled; the reset paths set enable back to 0.
                Main.ArrReg[index].enable = 1;
            }
        }
        /// <summary>
        /// 清除通讯结构体的单个缓存信息
        /// </summary>
        /// <param name="info"></param>
        public void ClearArrSlave(SlaveInfo[] info)
        {
            // Works on whatever array is passed, not only Main.ArrSlave. Each entry ends with
            // TarId 255 rather than the 0 written by Instance.
            for (int index = 0; index < info.Length; index++)
            {
                info[index].TarId = 255;
                info[index].FunCode = 0;
                info[index].StartAddr = 0;
                info[index].no = 0;
                info[index].RegSeq = 0;
                info[index].DevID = 255;
                info[index].SrcType = 0;
                info[index].Index = 0;
            }
        }

        /// <summary>
        /// 清除数据结构体的单个缓存信息
        /// </summary>
        /// <param name="info"></param>
        public void ClearArrReg(RegInfo[] info)
        {
            for (int index = 0; index < info.Length; index++)
            {
                info[index].HighLim = new byte[8];
                info[index].LowLim = new byte[8];
                // DataType follows the position within the passed array, so it lines up with slot
                // types only when that array is laid out like ArrReg.
                if (index < LenBool)
                {
                    info[index].DataType = (byte)DATATYPE.DATA_BOOL;
                }
                else if (index < LenBool + LenWord)
                {
                    info[index].DataType = (byte)DATATYPE.DATA_SIGNED_AB;
                }
                else if (index < LenBool + LenWord + LenInt)
                {
                    info[index].DataType = (byte)DATATYPE.DATA_LONG_ABCD;
                }
                else if (index < LenBool + LenWord + LenInt + LenDouble)
                {
                    info[index].DataType = (byte)DATATYPE.DATA_DOUBLE_ABCDEFGH;
                }
                info[index].attrib = 0;
                info[index].RegAddr = 0;
                info[index].ConfirmSec = 2;
                info[index].ratio = 1;
                info[index].DevID = 255;
                info[index].name = new byte[40];
                info[index].HighSms = new byte[40];
                info[index].LowSms = new byte[40];
                info[index].RecoverSms = new byte[40];
                info[index].enable = 0;
            }
        }



        /// <summary>
        /// 清除缓存数组的所有信息
        /// </summary>
        public void Clear()
        {
            // Refills the Map arrays with their full address lists, which releases every lock.
            // Diff and Type arrays are not touched.
            Main.ClearArrSlave(Main.ArrSlave);
            Main.ClearArrReg(Main.ArrReg);
            for (int index = 0; index < Main.MapBool.Length; index++)
            {
                Main.MapBool[index] = index + Main.MinBool;
            }

            for (int index = 0; index < Main.MapWord.Length; index++)
            {
                Main.MapWord[index] = index + Main.MinWord;
            }

            for (int index = 0; index < Main.MapInt.Length; index++)
            {
                Main.MapInt[index] = index * 2 + Main.MinInt;
            }

            for (int index = 0; index < Main.MapDouble.Length; index++)
            {
                Main.MapDouble[index] = index * 4 + Main.MinDouble;
            }
        }

        /// <summary>
        /// 返回指定值在数组中的下标
        /// 若不存在则返回USED
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetArraySuffix(int[] arr, int value)
        {
            // Scans the array in order and returns the first matching index, or USED (-1) when the
            // value is absent.
            int pos = Main.USED;
            for (int index = 0; index < arr.Length; index++)
            {
                if (arr[index] == value)
                {
                    pos = index; break;
                }
            }
            return pos;
        }

        /// <summary>
        /// USED (-1) marks a locked Map entry and is also the not-found result of GetArraySuffix.
        /// </summary>
        public readonly int USED = -1;
        /// <summary>
        /// Each class has an address range and a slot count: Bool 64–127 with one address per slot,
        /// Word 20000–20127 with one per slot, Int 20128–20255 with two per slot, and Double
        /// 20256–20511 with four per slot. That gives 64+128+64+64 = 320 ArrReg slots.
        /// </summary>
        public readonly int MinBool = 64;
        public readonly int MaxBool = 127;
        public readonly int LenBool = 64;
        public int MinWord = 20000;
        public int MaxWord = 20127;
        public int LenWord = 128;
        /// <summary>
        /// Int covers 128 addresses but only 64 slots, because each value takes two addresses.
        /// </summary>
        public int MinInt = 20128;
        public int MaxInt = 20255;
        public int LenInt = 64;
        public readonly int MinDouble = 20256;
        public readonly int MaxDouble = 20511;
        public readonly int LenDouble = 64;

        /// <summary>
        /// Holds labels for the 21 data-type choices, from bool through the byte orders of 16-, 32-
        /// and 64-bit values.
        /// </summary>
        public string[] CONST_ArrayDataType = new String[]{
            "布尔",
            "16位有符号整型_AB",
            "16位有符号整型_BA",
            "16位无符号整型_AB",
            "16位无符号整型_BA",
            "32位有符号整型_ABCD",
            "32位有符号整型_BADC",
            "32位有符号整型_DCBA",
            "32位有符号整型_CDAB",
            "32位无符号整型_ABCD",
            "32位无符号整型_BADC",
            "32位无符号整型_DCBA",
            "32位无符号整型_CDAB",
            "单精度浮点_ABCD",
            "单精度浮点_BADC",
            "单精度浮点_DCBA",
            "单精度浮点_CDAB",
            "双精度浮点_ABCDEFGH",
            "双精度浮点_GHEFCDAB",
            "双精度浮点_BADCFEHG",
            "双精度浮点_HGFEDCBA"
        };
        /// <summary>
        /// Width choices, listed in the same order as the 0–3 codes returned by Get_RegType.
        /// </summary>
        public string[] CONST_SelectDataType = new String[]{
            "布尔",
            "16位数据",
            "32位数据",
            "64位数据"
        };
        public string[] CONST_ArrInputType = new String[]{
            "常开",
            "常闭"
        };
        public string[] CONST_RegListName = new String[] { 
            "布尔" ,
            "16位",
            "32位",
            "64位"
        };

        /// <summary>
        /// 返回从begin到end（不含end）的序号列表
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public ArrayList InitRegSeqItems(int begin, int end)
        {
            // Returns begin through end-1 as boxed ints; the list is empty when end is not above
            // begin.
            ArrayList alObj = new ArrayList();
            for (int index = begin; index < end; index++)
            {
                alObj.Add(index);
            }

            return alObj;
        }
        /// <summary>
        /// 恢复指定地址范围内的缓存映射
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        public void UnLockCacheArrary(int begin, int end)
        {
            int uValue = Main.USED;

            // Acts only when begin and end both fall inside one class; a span that crosses two
            // classes matches no branch and changes nothing.
            if (begin >= Main.MinBool && end <= Main.MaxBool)
            {
                for (int i = begin; i <= end; i++)
                {
                    // Diff gives the Map position of address i, and addresses missing from Diff
                    // are skipped. Int lists hold only even offsets, so unlocking 20128–20131
                    // restores MapInt[0] and MapInt[1] and skips 20129 and 20131.
                    uValue = Main.GetArraySuffix(Main.DiffBool, i);
                    if (uValue != Main.USED)
                        Main.MapBool[uValue] = i;
                }
            }
            else if (begin >= Main.MinWord && end <= Main.MaxWord)
            {
                for (int i = begin; i <= end; i++)
                {
                    uValue = Main.GetArraySuffix(Main.DiffWord, i);
                    if (uValue != Main.USED)
                        Main.MapWord[uValue] = i;
                }
            }
            else if (begin >= Main.MinInt && end <= Main.MaxInt)
            {
                for (int i = begin; i <= end; i++)
                {
                    uValue = Main.GetArraySuffix(Main.DiffInt, i);
                    if (uValue != Main.USED)
                        Main.MapInt[uValue] = i;
                }
            }
            else if (begin >= Main.MinDouble && end <= Main.MaxDouble)
            {
                for (int i = begin; i <= end; i++)
                {
                    uValue = Main.GetArraySuffix(Main.DiffDouble, i);
                    if (uValue != Main.USED)
                        Main.MapDouble[uValue] = i;
                }
            }
        }

        /// <summary>
        /// Sets to USED each entry of by whose address lies in begin..end inclusive, leaving
        /// entries already USED as they are. When by is one of Main's Map arrays, UnLockCacheArrary
        /// with the same bounds writes the addresses back.
        /// </summary>
        public void LockCacheArrary(int[] by, int begin, int end)
        {
            for (int i = 0; i < by.Length; i++)
            {
                if (by[i] != Main.USED)
                {
                    if ((by[i] >= begin) && (by[i] <= end))
                    {
                        by[i] = Main.USED;
                    }
                }
            }
        }



        /// <summary>
        /// Maps regaddr to a slot with the range fields of the instance it is called on, then reads
        /// the shared Main table. An address outside every range reads slot 0.
        /// </summary>
        public RegInfo Get_RegInfo(int ID, ushort regaddr)
        {
            int curiaddr = regaddr;
            int curvaddr = 0;
            if (curiaddr >= MinBool && curiaddr <= MaxBool)
            {
                curvaddr = curiaddr - MinBool;
            }
            else if ((curiaddr >= MinWord) && (curiaddr <= MaxWord))
            {
                curvaddr = curiaddr - MinWord + LenBool;
            }
            else if ((curiaddr >= MinInt) && (curiaddr <= MaxInt))
            {
                // Two addresses per int slot: 20131 gives (20131-20128)/2 = 1, plus 192, so slot
                // 193.
                curvaddr = (curiaddr - MinInt) / 2 + LenBool + LenWord;
            }
            else if ((curiaddr >= MinDouble) && (curiaddr <= MaxDouble))
            {
                // Four addresses per double slot: 20263 gives 7/4 = 1, plus 256, so slot 257.
                curvaddr = (curiaddr - MinDouble) / 4 + LenBool + LenWord + LenInt;
            }
            return Main.ArrReg[curvaddr];
        }

        /// <summary>
        /// Uses the same mapping as Get_RegInfo but returns 65535 for an address outside all
        /// ranges, so callers must check the result before indexing ArrReg or ReadFlag.
        /// </summary>
        public int Get_RegInfoaddr(int ID, ushort regaddr)
        {
            int curiaddr = regaddr;
            int curvaddr = 0;
            if (curiaddr >= MinBool && curiaddr <= MaxBool)
            {
                curvaddr = curiaddr - MinBool;
            }
            else if ((curiaddr >= MinWord) && (curiaddr <= MaxWord))
            {
                curvaddr = curiaddr - MinWord + LenBool;
            }
            else if ((curiaddr >= MinInt) && (curiaddr <= MaxInt))
            {
                curvaddr = (curiaddr - MinInt) / 2 + LenBool + LenWord;
            }
            else if ((curiaddr >= MinDouble) && (curiaddr <= MaxDouble))
            {
                curvaddr = (curiaddr - MinDouble) / 4 + LenBool + LenWord + LenInt;
            }
            else curvaddr = 65535;
            return curvaddr;
        }

        /// <summary>
        /// Classifies an address as 0 bool, 1 word, 2 int or 3 double, and returns 0xff when it
        /// lies in none of the ranges.
        /// </summary>
        public int Get_RegType(ushort mapaddr)
        {
            int curiaddr = mapaddr;
            if (curiaddr >= MinBool && curiaddr <= MaxBool)
            {
                return 0;
            }
            else if ((curiaddr >= MinWord) && (curiaddr <= MaxWord))
            {
                return 1;
            }
            else if ((curiaddr >= MinInt) && (curiaddr <= MaxInt))
            {
                return 2;
            }
            else if ((curiaddr >= MinDouble) && (curiaddr <= MaxDouble))
            {
                return 3;
            }

            return 0xff;
        }

    }
}
