/*
 * Helpers for building and checking device frames, and for converting values between strings, byte
 * arrays and numbers. ReadMultiRegisterEx and WriteMultiRegisterEx write each header as hex text
 * and turn it into bytes with IntStrToHexByte. They then join the parts with ArrayCombine and
 * append the checksum from ByteArrayToCRC16, and CheckCrc16 recomputes that checksum over a
 * received frame. The channel-name, data-type and register-sequence lookups all read tables from
 * the object returned by Cache.Instance("S175-RTU"). The number-to-bytes converters pad to eight
 * bytes through SizeofArray, and the matching readers use only the leading bytes, so padded arrays
 * read back to the same value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Management;
using System.Windows.Forms;

namespace D224
{
    public class library
    {
        /// <summary>
        /// Instance creates this on its first call and returns the same object afterwards. The
        /// public constructor can still make separate instances.
        /// </summary>
        private static library _Instance;
        public library()
        {

        }
        public static library Instance()
        {
            if (_Instance == null)
                _Instance = new library();
            return _Instance;
        }
        /// <summary>
        /// 将字符串以算定长度切割成字符串集合
        /// </summary>
        /// <param name="Src">原字符串</param>
        /// <param name="len">预分割长度</param>
        /// <returns></returns>
        public ArrayList GetArrayStrings(string Src, int len = 256)
        {
            // Splits Src into chunks of len characters and pads the last chunk with '0'
            // characters. For "abcde" and len 2 the result is "ab", "cd", "e0". A length that is
            // an exact multiple of len gets no padding, and an empty Src gives one chunk of len
            // zeros.
            int mylen = 0;
            string itemstring = "";
            ArrayList arraylist = new ArrayList();
            // The loop runs one step past the end so that the i == Src.Length branch can store the
            // final, partly filled chunk.
            for (int i = 0; i <= Src.Length; i++)
            {
                if (i == Src.Length)
                {
                    for (int index = mylen; index < len; index++)
                    {
                        itemstring += "0";
                    }
                    arraylist.Add(itemstring);
                    break;
                }
                // A full chunk is stored only when the next character arrives, so the last full
                // chunk is always left for the end branch.
                if (mylen == len)
                {
                    mylen = 0;
                    arraylist.Add(itemstring);
                    itemstring = "";
                }
                itemstring += Src[i].ToString();
                mylen += 1;
            }
            return arraylist;
        }

        /// <summary>
        /// 字符串转byte数组
        /// </summary>
        /// <param name="src">输入的字符串</param>
        /// <returns></returns>
        public byte[] StrToHexByte(string src)
        {
            // Each character becomes one ASCII byte, and characters outside ASCII come out as '?'.
            return Encoding.ASCII.GetBytes(src);
        }

        /// <summary>
        /// 合并两个byte数组
        /// </summary>
        /// <param name="a">数组a</param>
        /// <param name="b">数组b</param>
        /// <returns></returns>
        public byte[] ArrayCombine(byte[] a, byte[] b)
        {
            // The result is a's bytes followed by b's. Either array may be empty.
            byte[] data = new byte[a.Length + b.Length];
            int index = 0;
            if (a.Length >= 1)
            {
                foreach (byte item in a)
                {
                    data[index] = item;
                    index++;
                }
            }
            if (b.Length >= 1)
            {
                foreach (byte item in b)
                {
                    data[index] = item;
                    index++;
                }
            }
            return data;
        }
        /// <summary>
        /// 向字符串末尾补0
        /// </summary>
        /// <param name="src">原字符串</param>
        /// <param name="newlen">新长度</param>
        /// <returns></returns>
        public byte[] Append(string src, int newlen = 64)
        {
            // Pads the ASCII bytes of src with zero bytes up to newlen: for "AB" and the default
            // 64, the result is 2 text bytes followed by 62 zeros. A string already at or over
            // newlen comes back neither padded nor truncated.
            byte[] srcbyte = StrToHexByte(src);
            if (srcbyte.Length < newlen)
            {
                int difflen = newlen - src.Length;
                byte[] by = new byte[difflen];
                for (int i = 0; i < by.Length; i++)
                {
                    by[i] = 0x00;
                }
                return ArrayCombine(srcbyte, by);
            }
            else
            {
                return StrToHexByte(src);
            }
        }
        /// <summary>
        /// 将数组长度补充到指定倍数
        /// </summary>
        /// <param name="by">源数组</param>
        /// <param name="multiple">指定倍数</param>
        /// <returns></returns>
        public byte[] ByteArrayFill(byte[] by, int multiple = 256)
        {
            // An array shorter than multiple, including an empty one, is padded to exactly
            // multiple bytes with zeros.
            if (by.Length < multiple)
            {
                byte[] data = new byte[multiple - by.Length];
                return ArrayCombine(by, data);
            }
            // Otherwise the remainder sets the padding: 300 bytes with multiple 256 leaves 44, so
            // 212 zero bytes are added to reach 512. An exact multiple is returned as the same
            // array.
            int Diff = by.Length % multiple;
            if (Diff == 0)
                return by;
            byte[] data2 = new byte[multiple - Diff];
            return ArrayCombine(by, data2);
        }
        /// <summary>
        /// C#结构体转byte数组，结构体不要用string类型会出现问题，用string[]可以
        /// </summary>
        /// <param name="structObj">要转换的结构体</param>
        /// <returns>转换后的byte数组</returns>
        public byte[] StructToBytes(object structObj)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(structObj);
            // The size comes from the marshalled layout, so the bytes follow the way Marshal lays
            // out the fields rather than the managed layout.
            byte[] bytes = new byte[size];
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回byte数组
            return bytes;
        }
        /// <summary>
        /// C#byte数组转结构体
        /// </summary>
        /// <param name="type">结构体类型</param>
        /// <returns></returns>
        public object ByteToStruct(byte[] bytes, Type type)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(type);
            //byte数组长度小于结构体的大小
            if (size > bytes.Length)
            {
                //返回空
                return null;
            }
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            // The finally block frees the unmanaged buffer even when PtrToStructure throws. Bytes
            // beyond the structure size are ignored.
            try
            {
                //将byte数组拷到分配好的内存空间
                Marshal.Copy(bytes, 0, structPtr, size);
                //将内存空间转换为目标结构体
                object obj = Marshal.PtrToStructure(structPtr, type);
                //返回结构体
                return obj;
            }
            finally
            {
                //释放内存空间
                Marshal.FreeHGlobal(structPtr);
            }
        }

        /// <summary>
        /// 字符串转化为byte数组
        /// 结构如"aa5501"
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] IntStrToHexByte(string data)
        {
            // Unlike a plain pairwise read, odd lengths are rejected here rather than losing the
            // last digit. "aa5501" gives 0xAA, 0x55, 0x01, and a non-hex pair makes Convert.ToByte
            // throw.
            if (data.Length % 2 != 0)
                throw new Exception("Parameter\"data\"length error");
            byte[] Array = new byte[data.Length / 2];
            for (int i = 0; i < data.Length / 2; i++)
            {
                Array[i] = Convert.ToByte(data.Substring(i * 2, 2), 16);

            }
            return Array;
        }
        /// <summary>
        /// 返回byte数组对应的CRC字符串
        /// </summary>
        /// <param name="tmp"></param>
        /// <returns></returns>
        public string ByteArrayToCRC16(byte[] tmp)
        {
            // Starts at 0xFFFF and XORs in each byte. It then shifts right eight times, XORing in
            // 0xA001 whenever a 1 bit falls out.
            ushort crc = 0xFFFF;
            string temp;
            for (int i = 0; i < tmp.Length; i++)
            {
                crc ^= tmp[i];
                for (int j = 0; j < 8; j++)
                {
                    ushort tabVal = (ushort)(crc & 0x0001);
                    crc >>= 1;
                    if (tabVal == 1)
                        crc ^= 0xA001;
                }
            }
            // Swapping the halves puts the low byte first, which is the order in which the frame
            // builders append it. A CRC of 0x1234 returns "3412".
            temp = crc.ToString("X4");
            return temp.Substring(2, 2) + temp.Substring(0, 2);
        }
        /// <summary>
        /// 根据ModBus协议给出计算CRC码并返回的CRC数据（如aabb）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string StrToCRC16(string data)
        {
            if (data.Length % 2 != 0)
                throw new Exception("Parameter\"data\"length error");
            // The bytes come from IntStrToHexByte, which repeats the odd-length check. The rest of
            // the calculation matches ByteArrayToCRC16.
            byte[] tmp = IntStrToHexByte(data);
            ushort crc = 0xFFFF;
            string temp;
            for (int i = 0; i < tmp.Length; i++)
            {
                crc ^= tmp[i];
                for (int j = 0; j < 8; j++)
                {
                    ushort tabVal = (ushort)(crc & 0x0001);
                    crc >>= 1;
                    if (tabVal == 1)
                        crc ^= 0xA001;
                }
            }
            temp = crc.ToString("X4");
            return temp.Substring(2, 2) + temp.Substring(0, 2);
        }
        /// <summary>
        /// 检查设备返回的CRC是否正确
        /// </summary>
        /// <param name="crcData">待检测数据</param>
        /// <returns></returns>
        public bool CheckCrc16(byte[] crcData)
        {
            // Frames shorter than 8 bytes are rejected without checking. The last two bytes are
            // compared with the CRC of everything before them, low byte first, which matches how
            // the builders append it.
            if (crcData.Length >= 8)
            {
                int lenght = crcData.Length - 2;
                byte[] data = new byte[lenght];
                Array.Copy(crcData, data, lenght);
                // The CRC comes back as hex text and is turned back into two bytes, with the low
                // byte at index 0.
                byte[] crc = IntStrToHexByte(ByteArrayToCRC16(data));
                if (crc[0] == crcData[crcData.Length - 2] && crc[1] == crcData[crcData.Length - 1])
                    return true;
                return false;
            }
            return false;
        }
        /// <summary>
        /// 写多个寄存器（使用功能码16）
        /// </summary>
        /// <param name="StartAddr">起始寄存器地址</param>
        /// <param name="data">要写入的数据（类似01 AA BB）</param>
        /// <returns></returns>
        public byte[] WriteMultiRegisterEx(int StartAddr, byte[] data)
        {
            // The slave address is fixed at 1. The header is built as hex text: address, function
            // 0x10, start address and register count as four digits each, then a two-digit byte
            // count.
            ushort sid = 0x01;
            byte code = 0x10;
            StringBuilder sb = new StringBuilder();
            sb.Append(sid.ToString("X2"));
            sb.Append(code.ToString("X2"));
            // StartAddr must lie in 0..0xFFFF, because "X4" is only a minimum width and a larger
            // or negative value widens the field and shifts the frame.
            sb.Append(StartAddr.ToString("X4"));
            // Each register takes two bytes. Four data bytes with StartAddr 0x10 therefore give
            // the header 01 10 00 10 00 02 04, followed by the data and then the CRC.
            int regCount = data.Length / 2;
            sb.Append(regCount.ToString("X4"));
            int byteCount = regCount * 2;
            sb.Append(byteCount.ToString("X2"));
            byte[] tmp = IntStrToHexByte(sb.ToString());
            byte[] tmp2 = ArrayCombine(tmp, data);
            // The CRC covers the header and data together and is appended last, low byte first.
            string crc = ByteArrayToCRC16(tmp2);
            return ArrayCombine(tmp2, IntStrToHexByte(crc));
        }
        /// <summary>
        /// 读取多个寄存器
        /// </summary>
        /// <param name="StartAddr">起始寄存器地址</param>
        /// <param name="RegCount">要读取的寄存器的个数，要连续</param>
        /// <returns></returns>
        public byte[] ReadMultiRegisterEx(int StartAddr, int RegCount)
        {
            // Builds an 8-byte read request: address 1, function 0x03, then the start address and
            // register count as two bytes each, high byte first, then the CRC. StartAddr 0 and
            // RegCount 2 give 01 03 00 00 00 02 followed by the two CRC bytes.
            ushort sid = 0x01;
            byte code = 0x03;
            StringBuilder sb = new StringBuilder();
            sb.Append(sid.ToString("X2"));
            sb.Append(code.ToString("X2"));
            sb.Append(StartAddr.ToString("X4"));
            sb.Append(RegCount.ToString("X4"));
            byte[] tmp = IntStrToHexByte(sb.ToString());
            string crc = ByteArrayToCRC16(tmp);
            return ArrayCombine(tmp, IntStrToHexByte(crc));
        }
        /// <summary>
        /// Flash
        /// </summary>
        /// <param name="Cmd">命令只有0x10 0x11 0x12 0x13</param>
        /// <param name="Address">地址</param>
        /// <param name="Len">长度</param>
        /// <returns></returns>
        public byte[] FlashProtocol(int Cmd, int Address, int Len)
        {
            // When the values fit their widths, the result is 8 bytes with no CRC: the command
            // byte, a zero reserved byte, a four-byte address and a two-byte length, each high
            // byte first. Cmd 0x10, Address 0x1000 and Len 0x100 give 10 00 00 00 10 00 01 00.
            StringBuilder sb = new StringBuilder();
            int reserved = 0;
            sb.Append(Cmd.ToString("X2"));
            sb.Append(reserved.ToString("X2"));
            sb.Append(Address.ToString("X8"));
            sb.Append(Len.ToString("X4"));
            return IntStrToHexByte(sb.ToString());
        }

        /// <summary>
        /// 自动判断是否为空,为空赋于初值0
        /// </summary>
        /// <param name="str">带判断的字符串</param>
        /// <returns></returns>
        public string TryString(string str)
        {
            // Whitespace-only text maps to "0". Any other text, including text with surrounding
            // spaces, is returned as given.
            if (str.Trim() == "")
            {
                return "0";
            }
            return str;
        }

        /// <summary>
        /// 默认通道名称
        /// </summary>
        /// <param name="index">序号</param>
        /// <returns></returns>
        public string DefaultChannelName(int index)
        {
            string channelname = "";
            // Looks up the name by range in CONST_RegListName on the object for "S175-RTU": index
            // 0 uses entry 0, 1–4 entry 1, 5–16 entry 2 and 17–20 entry 3. A negative index or one
            // above 20 gives an empty string.
            Cache myc = Cache.Instance("S175-RTU");
            if (index == 0)
            {
                channelname = myc.CONST_RegListName[0];
            }
            else if (index >= 1 && index <= 4)
            {
                channelname = myc.CONST_RegListName[1];
            }
            else if (index >= 5 && index <= 16)
            {
                channelname = myc.CONST_RegListName[2];
            }
            else if (index >= 17 && index <= 20)
            {
                channelname = myc.CONST_RegListName[3];
            }
            return channelname;
        }
        /// <summary>
        /// 根据寄存器地址，返回数据类型
        /// </summary>
        /// <param name="RegSeq"></param>
        /// <returns></returns>
        public string GetDataTypeByRegSeq(int RegSeq)
        {
            // deadzoom stays 0, so adding it below leaves RegSeq unchanged.
            int deadzoom = 0;//起始保证为0
            Cache myc = Cache.Instance("S175-RTU");
            string datatype = "";
            // The four checks are not chained with else, so where ranges overlap the last match
            // wins. For example, a value inside both the word and int ranges gets entry 2. A value
            // in no range gives an empty string.
            if (RegSeq >= myc.MinBool && RegSeq <= myc.MaxBool)//布尔在前
            {
                datatype = myc.CONST_SelectDataType[0];
            }

            if (RegSeq + deadzoom >= myc.MinWord && RegSeq + deadzoom <= myc.MaxWord)
            {
                datatype = myc.CONST_SelectDataType[1];
            }
            if (RegSeq + deadzoom >= myc.MinInt && RegSeq + deadzoom <= myc.MaxInt)
            {
                datatype = myc.CONST_SelectDataType[2];
            }
            if (RegSeq + deadzoom >= myc.MinDouble && RegSeq + deadzoom <= myc.MaxDouble)
            {
                datatype = myc.CONST_SelectDataType[3];
            }
            return datatype;
        }
        /// <summary>
        /// 根据源头类型返回数据类型
        /// </summary>
        /// <param name="SrcType"></param>
        /// <returns></returns>
        public string GetDataTypeBySrcType(int SrcType)
        {
            Cache myc = Cache.Instance("S175-RTU");

            string datatype = "";
            // Source types 0 to 3 index CONST_SelectDataType directly, and any other value falls
            // back to entry 0.
            if (SrcType >= 0 && SrcType <= 3)//布尔在前
            {
                datatype = myc.CONST_SelectDataType[SrcType];
            }
            else
            {
                datatype = myc.CONST_SelectDataType[0];
            }
            return datatype;
        }
        /// <summary>
        /// 根据数据类型获取序号
        /// </summary>
        /// <param name="datatype">数据类型常量的值</param>
        /// <returns></returns>
        public int GetDataTypeIndex(string datatype)
        {
            int index = 0;
            Cache myc = Cache.Instance("S175-RTU");

            // A linear search for an exact, case-sensitive match. A type that is not found also
            // returns 0, the same result as a match on the first entry.
            for (int i = 0; !(i > myc.CONST_SelectDataType.Length - 1); i++)
            {
                if (myc.CONST_SelectDataType[i] == datatype)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        #region binary,int
        /// <summary>
        ///  把数字转化为二进制，str默认长度是8位(不足8位补零）
        /// </summary>
        /// <param name="i"></param>
        /// <param name="len">字符串长度
        /// 如i=2,默认为'00000010'，但是如果len=16则变成0000000000000010
        /// </param>
        public string IntToBin(int i, byte len = 8)
        {
            // Zero gives len zeros.
            if (i == 0)
                return new string('0', len);
            // For i = 2, bin is "10" and the loop adds len - 2 zeros, so len 8 yields "00000010".
            // A binary form longer than len is returned whole, and a negative i gives its full
            // 32-bit two's-complement form.
            string bin = Convert.ToString(i, 2);
            string bin0 = String.Empty;
            if (bin.Length != len)
            {
                for (int index = 1; !(index > len - bin.Length); index++)
                {
                    bin0 += "0";
                }
            }
            return bin0 + bin;
        }
        //BINARY换算成INT
        public int BinToInt(string bin)
        {
            // A 32-digit string starting with 1 comes back as a negative number. Non-binary
            // characters or more than 32 digits throw.
            return Convert.ToInt32(bin, 2);
        }
        #endregion
        /// <summary>
        /// 字节中设置位，IDLE 1对应IDLE-1
        /// </summary>
        /// <param name="value">原字节值</param>
        /// <param name="pos">待设置的位序号</param>
        /// <param name="flag">1开启 0关闭 其他返回原值</param>
        /// <returns></returns>
        public byte SetBit(byte value, byte pos, byte flag)
        {
            if (flag == 1)
            {
                // pos counts from 1, so pos 1 is bit 0. Value 0x00 with pos 3 and flag 1 gives
                // 0x04, and 0xFF with pos 3 and flag 0 gives 0xFB. The meaningful positions are 1
                // to 8.
                value |= (byte)(1 << (pos - 1));
            }
            else if (flag == 0)
            {
                value &= (byte)~(1 << (pos - 1));
            }
            return value;
        }
        /// <summary>
        /// 数组转换为字符串,去掉首尾的\0
        /// </summary>
        /// <param name="by">不为空的情况下</param>
        public string ByteArrayToString(byte[] by)
        {
            if (by == null)
            {
                return "";
            }
            // Encoding.Default depends on the runtime and system settings, so the same bytes may
            // decode differently on another machine. Only leading and trailing NULs are removed,
            // and NULs inside the text stay.
            return Encoding.Default.GetString(by).Trim('\0');
        }
        public byte[] StringToByteArray(string str, int len)
        {
            // The result is exactly len bytes. A longer encoding is cut to len, which may split a
            // multi-byte character, and a shorter one is zero-padded through SizeofArray.
            Byte[] by1 = new byte[len];
            Byte[] by = Encoding.Default.GetBytes(str);
            if (by.Length > len)
            {
                for (int index = 0; index <= len - 1; index++)
                {
                    by1[index] = by[index];
                }
                return by1;
            }
            return SizeofArray(by, len);

        }

        /// <summary>
        /// 布尔转换为字符串
        /// </summary>
        public string BooleanToString(bool b)
        {
            if (b == true)
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// 字符串转化为布尔型
        /// </summary>
        public bool StringToBoolean(string str)
        {
            bool b = false;
            // Only the exact strings "1" and "True" give true. "true", " 1", whitespace-only text
            // and any other text give false.
            if (str.Trim() == "" || str == "0" || str == "False")
            {
                b = false;
            }
            else if (str == "1" || str == "True")
            {
                b = true;
            }
            return b;
        }
        /// <summary>
        /// 字符串数组转字符串
        /// </summary>
        public string ArrayStringToString(string[] arr)
        {
            // Joins the items without separators. An empty array gives "", and a null element adds
            // nothing.
            string mystr = "";
            foreach (string item in arr)
            {
                mystr += item;
            }
            return mystr;
        }
        /// <summary>
        /// 字符串转字符串数组
        /// </summary>
        /// <param name="sub">分割间距</param>
        /// <param name="str">2n</param>
        public string[] StringToArrayString(string str, int sub = 2)
        {
            // The even-length check ignores sub, but the chunking uses it. "AABBCC" with sub 2
            // gives "AA", "BB", "CC", while with sub 4 it gives only "AABB" and the trailing "CC"
            // is not included.
            if (str.Length % 2 != 0)
            {
                throw new Exception("Data length error");
            }

            List<string> li = new List<string>();
            for (int i = 0; i <= str.Length - 1; i++)
            {
                // A chunk is stored wherever i + 1 is a multiple of sub, and it copies the sub
                // characters ending at i.
                if ((i + 1) % sub == 0)
                {
                    string bigstr = string.Empty;
                    for (int bigindex = i - sub + 1; (bigindex <= i); bigindex++)
                    {
                        bigstr += str[bigindex];
                    }
                    li.Add(bigstr);
                }
            }
            string[] reg = new string[li.Count];
            for (int j = 0; j <= li.Count - 1; j++)
            {
                reg[j] = li[j];
            }
            return reg;
        }
        /// <summary>
        /// boolean to byte
        /// 0为假，1为真
        /// </summary>
        public byte BooleanToByte(bool b)
        {
            if (b)
            {
                return 1;
            }
            return 0;
        }
        public bool ByteToBoolean(byte by)
        {
            bool a = false;
            // Only 1 maps to true; 0 and every value from 2 upward give false.
            if (by == 0)
            {
                a = false;
            }
            else if (by == 1)
            {
                a = true;
            }
            return a;
        }
        /// <summary>
        /// 扩大或缩小数组长度
        /// </summary>
        /// <param name="by"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private byte[] SizeofArray(byte[] by, int len = 8)
        {
            byte[] by1 = null;
            // An array already of length len is returned as the same instance, not a copy.
            if (by.Length == len)
            {
                return by;
            }
            // A shorter array is followed by len - by.Length zero bytes, so a 4-byte array with
            // len 8 becomes its 4 bytes plus 4 zeros.
            if (by.Length < len)
            {
                by1 = new byte[len - by.Length];
            }
            if (by.Length > len)
            {
                by1 = new byte[len];
                for (int i = 0; i <= len - 1; i++)
                {
                    by1[i] = by[i];
                }
            }
            return ArrayCombine(by, by1);
        }

        public byte[] DoubleToByteArray(double d)
        {
            // BitConverter already gives 8 bytes for a double, so SizeofArray returns them
            // unchanged. The byte order follows the machine's endianness.
            return SizeofArray(BitConverter.GetBytes(d));
        }
        public double ByteArrayToDouble(byte[] b)
        {
            // Reads the first 8 bytes. Fewer bytes throw, and extra bytes are ignored.
            return BitConverter.ToDouble(b, 0);
        }
        /// <summary>
        /// 单精度浮点数换算成BYTE[]
        /// </summary>
        public byte[] FloatToByteArray(float f)
        {
            // The 4 float bytes are followed by 4 zeros to make 8. ByteArrayToFloat reads only the
            // first 4, so the padded array reads back to the same value.
            return SizeofArray(BitConverter.GetBytes(f), 8);
        }
        /// <summary>
        /// BYTE[]换算成单精度浮点数
        /// </summary>
        public float ByteArrayToFloat(byte[] b)
        {
            return BitConverter.ToSingle(b, 0);
        }

        public int ByteArrayToInt32(byte[] b)
        {
            // Reads only the first 4 bytes, so the 8-byte output of Int32ToByteArray round-trips.
            return BitConverter.ToInt32(b, 0);
        }
        public byte[] Int32ToByteArray(int i)
        {
            return SizeofArray(BitConverter.GetBytes(i), 8);
        }
        public UInt32 ByteArrayToUInt32(byte[] b)
        {
            return BitConverter.ToUInt32(b, 0);
        }
        public byte[] UInt32ToByteArray(UInt32 i)
        {
            return SizeofArray(BitConverter.GetBytes(i), 8);
        }


        public Int16 ByteArrayToInt16(byte[] b)
        {
            return BitConverter.ToInt16(b, 0);
        }
        public byte[] Int16ToByteArray(Int16 i)
        {
            // The 2 bytes of the value are followed by 6 zeros.
            return SizeofArray(BitConverter.GetBytes(i), 8);
        }
        public UInt16 ByteArrayToUInt16(byte[] b)
        {
            return BitConverter.ToUInt16(b, 0);
        }
        public byte[] UInt16ToByteArray(UInt16 i)
        {
            return SizeofArray(BitConverter.GetBytes(i), 8);
        }


        public UInt64 ByteArrayToUInt64(byte[] b)
        {
            return BitConverter.ToUInt64(b, 0);
        }
        public byte[] UInt64ToByteArray(UInt64 i)
        {
            return SizeofArray(BitConverter.GetBytes(i), 8);
        }
        public Int64 ByteArrayToInt64(byte[] b)
        {
            return BitConverter.ToInt64(b, 0);
        }
        /// <summary>
        /// 字符串换成整型
        /// </summary>
        public int StrToInt(string str)
        {
            // Parsing follows the current culture and throws on text that is not an integer or
            // does not fit in an int.
            return int.Parse(str);
        }
        /// <summary>
        /// 整型换算成字符串
        /// </summary>
        public string IntToStr(int i)
        {
            return i.ToString();
        }
        public string DoubleToString(double d)
        {
            // Both this formatting and StringToDouble use the current culture, so the decimal
            // separator can differ between machines. Text made under one culture may not parse
            // under another.
            return d.ToString();
        }
        public double StringToDouble(string str)
        {
            return double.Parse(str);
        }
        #region FLOAT到INT整型之间的转换
        /// <summary>
        /// 复制数组（FitArray）
        /// </summary>
        public byte[] FitArray(byte[] by)
        {
            // Makes a separate array of the same length, so later changes to the result leave by
            // untouched.
            byte[] by1 = new byte[by.Length];
            for (int i = 0; i <= by1.Length - 1; i++)
            {
                by1[i] = by[i];
            }
            return by1;
        }

        /// <summary> 
        /// 转换为指定长度的十六进制字符串，不足前面补0
        /// </summary>
        public static string toHexString(int data, int length)
        {
            string str = "";
            // Values of 0 or below leave str empty and come back as length zeros. 255 with length
            // 2 gives "FF", and 10 with length 4 gives "000A". Longer results are not cut to
            // length.
            if (data > 0)
                str = Convert.ToString(data, 16).ToUpper();
            if (str.Length < length)
            {
                StringBuilder sb = new StringBuilder(0);
                sb.Length = 0;
                sb.Append(str);
                while (sb.Length < length)
                {
                    sb.Insert(0, "0");
                }
                str = sb.ToString();
            }
            return str;

        }

        /// <summary>
        ///  float类型转换为Int类型的字符串表示
        /// </summary>
        public static string FloatToIntString(float data)
        {
            // Prepending each byte reverses their order, so on a little-endian machine the text is
            // the IEEE bit pattern, most significant byte first. For example, 1.0f has bytes 00 00
            // 80 3F and gives "3F800000".
            byte[] fdata = BitConverter.GetBytes(data);
            StringBuilder resultStr = new StringBuilder(0);
            for (int a = 0; a < fdata.Length; a++)
            {
                // The & 0xff keeps the value in 0..255, so each byte gives exactly two digits.
                resultStr.Insert(0, toHexString((fdata[a] & 0xff), 2));
            }

            return resultStr.ToString();

        }

        /// <summary>
        ///  按照仪表的格式转换为float类型
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static float StringToFloat(string data)
        {
            // Any length other than 8 returns 0 rather than throwing, but a non-hex pair still
            // throws.
            if (data.Length < 8 || data.Length > 8)
                return 0;

            byte[] fdata = new byte[4];
            for (int a = 0; a < 4; a++)
            {
                // Pairs are read from the end, so the last pair becomes byte 0. "3F800000" fills
                // 00 00 80 3F and reads back as 1.0f on a little-endian machine, undoing
                // FloatToIntString.
                int offset = (3 - a) * 2;
                fdata[a] = Convert.ToByte(data.Substring(offset, 2), 16);
            }
            return BitConverter.ToSingle(fdata, 0);
        }
        /// <summary>
        /// 返回与原数组等长、全部为填充数的数组
        /// </summary>
        public byte[] FillChar(byte[] src, byte fill = 0x00)
        {
            // Only the length of src is used; its contents are not copied.
            byte[] mybyte = new byte[src.Length];
            for (int i = 0; !(i > src.Length - 1); i++)
            {
                mybyte[i] = fill;
            }
            return mybyte;
        }

        /// <summary>
        /// 按字交换后的数组转换为浮点数
        /// </summary>
        /// <param name="bResponse"></param>
        /// <returns></returns>
        public static float ByteToFloat(byte[] bResponse)
        {
            // Inputs of any length other than 4 return 0.
            if (bResponse.Length < 4 || bResponse.Length > 4)
                return 0;
            byte[] b = new byte[4];
            // Bytes are swapped inside each 16-bit word while the word order stays the same. Input
            // 00 00 3F 80 becomes 00 00 80 3F, which is 1.0f on a little-endian machine.
            b[0] = bResponse[1];
            b[1] = bResponse[0];
            b[2] = bResponse[3];
            b[3] = bResponse[2];
            return BitConverter.ToSingle(b, 0);
        }
        public static float BytetoFloatByPoint(byte[] bResponse)
        {
            // Each byte pair is read high byte first, with the first pair as the low word and the
            // second as the high word. So 00 00 3F 80 forms 0x3F800000, giving 1.0f. Building a
            // uint and converting it back on the same machine makes the result independent of byte
            // order. Fewer than 4 bytes throw.
            uint data = (uint)(bResponse[0] * 0x100 + bResponse[1] + 0x10000 * (bResponse[2] * 0x100 + bResponse[3]));
            return BitConverter.ToSingle(BitConverter.GetBytes(data), 0);
        }
        #endregion
        #region 寄存器相关花样

        /// <summary>
        /// 根据写入值，获取序号
        /// </summary>
        /// <param name="value"></param>
        public int WriteRegSeq(int value)
        {
            int regSeq = 0;
            Cache myc = Cache.Instance("S175-RTU");
            // The else-if chain means the first matching range wins. GetArraySuffix runs on that
            // range's Diff array, and its result indexes the matching Type array. A value in no
            // range returns 0.
            if (value >= myc.MinBool && value <= myc.MaxBool)
            {
                regSeq = myc.TypeBool[myc.GetArraySuffix(myc.DiffBool, value)];
            }
            else if (value >= myc.MinWord && value <= myc.MaxWord)
            {
                regSeq = myc.TypeWord[myc.GetArraySuffix(myc.DiffWord, value)];
            }
            else if (value >= myc.MinInt && value <= myc.MaxInt)
            {
                regSeq = myc.TypeInt[myc.GetArraySuffix(myc.DiffInt, value)];
            }
            else if (value >= myc.MinDouble && value <= myc.MaxDouble)
            {
                regSeq = myc.TypeDouble[myc.GetArraySuffix(myc.DiffDouble, value)];
            }
            return regSeq;
        }

        /// <summary>
        /// 根据寄存器编号，通过0，64，192，256的分段
        /// 得到对应的序号
        /// </summary>
        public int ReadRegSeq(int value)
        {
            int regSeq = 0;
            Cache myc = Cache.Instance("S175-RTU");
            // The fixed bands 0–63, 64–191, 192–255 and 256–319 choose the table pair, the reverse
            // of WriteRegSeq. Here GetArraySuffix runs on the Type array and its result indexes
            // the Diff array. Values outside 0–319 return 0.
            if (value >= 0 && value <= 63)
            {
                regSeq = myc.DiffBool[myc.GetArraySuffix(myc.TypeBool, value)];
            }
            else if (value >= 64 && value <= 191)
            {
                regSeq = myc.DiffWord[myc.GetArraySuffix(myc.TypeWord, value)];
            }
            else if (value >= 192 && value <= 255)
            {
                regSeq = myc.DiffInt[myc.GetArraySuffix(myc.TypeInt, value)];
            }
            else if (value >= 256 && value <= 319)
            {
                regSeq = myc.DiffDouble[myc.GetArraySuffix(myc.TypeDouble, value)];
            }
            return regSeq;
        }
        #endregion
    }
}
