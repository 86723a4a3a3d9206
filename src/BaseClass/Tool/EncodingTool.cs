/*
 * Static and instance helpers convert between strings, byte arrays and hex text, marshal structs
 * to and from bytes, and pack IPv4 addresses into 32-bit integers. Several hex parsers share one
 * normalisation: spaces are removed, and an odd-length string gets a '0' inserted before its last
 * digit, so "ABC" becomes "AB0C". The encodings differ from method to method (UTF-16, UTF-8,
 * ASCII, Encoding.Default), so round trips only hold between matching pairs. SerializationUnit
 * wraps BinaryFormatter, and DeserializeObject only builds the types listed in its private binder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Globalization;

namespace D224.BaseClass.Tool
{
    public class EncodingTool 
    {
        /// <summary>
        ///ASCII编码
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static byte[] EncodingASCII(string buf)
        {
            // Encoding.Unicode is UTF-16 little-endian, so every char becomes two bytes: "A" gives
            // 41 00.
            byte[] bt = Encoding.Unicode.GetBytes(buf);
            return bt;
        }

        /// <summary>
        /// ASCII解码
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        public String DecodingASCII(byte[] bt) 
        {
            // Pairs with EncodingASCII: the bytes are read as UTF-16 little-endian, so 41 00 gives
            // "A".
            string ss = Encoding.Unicode.GetString(bt);
            return ss;
        }


        /// <summary>
        /// UTF-8编码
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static byte[] EncodingUTF_8(string buf)
        {
            // ASCII chars take one byte and others two to four: "é" gives C3 A9.
            byte[] bt = Encoding.UTF8.GetBytes(buf);
            return bt;
        }

     

        /// <summary>
        /// UTF-8解码
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        public static String DecodingUTF_8(byte[] bt)
        {
            // Encoding.UTF8 decodes invalid sequences to U+FFFD instead of throwing.
            string ss = Encoding.UTF8.GetString(bt);
            return ss;
        }

        //str 转换到 byte
        public byte[] StringToByte(string str)
        {
            //转换到 byte[]   
            byte[] bt = Encoding.Default.GetBytes(str);
            return bt;
        }

        /// <summary>
        /// Reverses StringToByte with the same Encoding.Default. That encoding is the system ANSI
        /// code page on .NET Framework and UTF-8 on .NET Core, so both results depend on the
        /// platform.
        /// </summary>
        public string ByteToString(byte[] byteArray)
        {
            //把byte[]转化为string   
            string str = System.Text.Encoding.Default.GetString(byteArray);
            return str;
        }


        /// <summary>
        /// 将字符串转化为16进制数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] StringTobyte(string str)
        {
            // Encoding.ASCII maps every char above 0x7F to '?' (3F), so "ab" gives 61 62 but "é"
            // gives 3F. The result holds raw character codes, not hex text.
            byte[] nByte = Encoding.ASCII.GetBytes(str);
            return nByte;
        }

        /// <summary>     
        /// 把一个字符串，转换为 它本身编码的16进制表示     
        /// 如   把    abc 转换为 61 62 63     
        /// </summary>     
        /// <param name="mStr">要转换的字符串</param>  
        /// <returns></returns>       
        public static string StrToHex(string mStr)
        {
            // BitConverter.ToString writes dash-separated uppercase pairs, and the dashes become
            // spaces: "abc" gives "61 62 63". The bytes come from Encoding.Default.
            return BitConverter.ToString(Encoding.Default.GetBytes(mStr)).Replace("-", " ");
        }

        /// <summary>     
        /// 把一个 hex 字符串去掉空格，补齐为偶数位，并转为大写的 hex 字符串         
        /// 如         63 62 6a        
        /// 返回        63626A
        /// </summary>     
        /// <param name="mHex">要转换的字符串</param>  
        /// <returns></returns>       
        public static string HexToStr(string mHex)
        {
            // The hex is round-tripped through bytes to check and uppercase it. Any pair that
            // TryParse rejects becomes "00". For example, "6g 1" loses its space to "6g1", is
            // padded to "6g01", and comes back as "0001".
            mHex = mHex.Replace(" ", "");
            if (mHex.Length <= 0) return "";
            if (mHex.Length % 2 != 0)//奇数，尾巴添加0
            {
                string s = mHex.Substring(0, mHex.Length - 1);
                string s1 = mHex.Substring(mHex.Length - 1, 1);
                s1 = "0" + s1;
                mHex = s + s1;
            }
            byte[] vBytes = new byte[mHex.Length / 2];
            for (int i = 0; i < mHex.Length; i += 2)
            {
                if (!byte.TryParse(mHex.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out vBytes[i / 2]))
                    vBytes[i / 2] = 0;
            }
            return BitConverter.ToString(vBytes).Replace("-", "");
        }




        public static string HexToASCII(string mHex)
        {
            // The chars are not read as hex pairs. After padding they pass through ASCIIEncoding
            // and back unchanged, except that any non-ASCII char turns into '?', and spaces are
            // kept. So "414" returns "4104".
            if (mHex.Length <= 0) return "";
            if (mHex.Length % 2 != 0)//奇数，尾巴添加0
            {
                string s = mHex.Substring(0, mHex.Length - 1);
                string s1 = mHex.Substring(mHex.Length - 1, 1);
                s1 = "0" + s1;
                mHex = s + s1;
            }

            char[] cBuff = mHex.ToArray();
            //自定义编码  
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            //将16进制转为字节数组  
            byte[] buff = asciiEncoding.GetBytes(cBuff);

            mHex = asciiEncoding.GetString(buff);
            return mHex;
        }

        public static string HexstrToAscii(string hs, System.Text.Encoding encode)
        {
            string stmp = "";
            hs = hs.Replace(" ", "");
            if (hs.Length % 2 != 0)//奇数，尾巴添加0
            {
                string s = hs.Substring(0, hs.Length - 1);
                string s1 = hs.Substring(hs.Length - 1, 1);
                s1 = "0" + s1;
                hs = s + s1;
            }
            byte[] vBytes = new byte[hs.Length / 2];
            for (int i = 0; i < hs.Length; i += 2)
            {
                // An invalid pair becomes a 0 byte; the bytes are then decoded with encode, so
                // "41 42" gives "AB".
                if (!byte.TryParse(hs.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out vBytes[i / 2]))
                    vBytes[i / 2] = 0;
            }
            // Unlike HexToStr, the parsed bytes are decoded with the caller's encoding rather than
            // reformatted. The odd-length padding still applies, so "414" decodes the bytes 41 04.
            hs = encode.GetString(vBytes);

            return hs;

        }

        public static string AsciiToHexstr(string str)
        {
            // Same output as StrToHex: the Encoding.Default bytes as space-separated uppercase
            // pairs.
            return BitConverter.ToString(Encoding.Default.GetBytes(str)).Replace("-", " "); 
        }

        public static string str2hex(string s)
        {
            // Works on UTF-16 code units, not encoded bytes. Each char is written with at least
            // two hex digits, and groups are separated by single spaces: "A" gives "41", and "A中"
            // gives "41 4E2D".
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append(((ushort)s[i]).ToString("X2"));
            }
            return sb.ToString();
        }


        public static string hex2str(string s)
        {
            // Expects two hex digits per char, each group followed by one space or the end of the
            // text; "41 42" gives "AB". A double space, a trailing lone digit, or any non-hex char
            // throws. Four-digit groups from str2hex also throw, because the third char is not a
            // space. Empty input returns an empty string.
            string ss = s.ToUpper();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < ss.Length; i += 3)
            {
                int hv = "0123456789ABCDEF".IndexOf(ss[i]);
                if (hv == -1) throw new Exception("格式错");
                if (i + 1 == ss.Length) throw new Exception("格式错");
                int lv = "0123456789ABCDEF".IndexOf(ss[i + 1]);
                if (lv == -1) throw new Exception("格式错");
                if (i + 2 < ss.Length && ss[i + 2] != ' ') throw new Exception("格式错");
                char c = (char)((hv << 4) + lv);
                sb.Append(c);
            }
            return sb.ToString();
        }


        /// <summary>
        /// 判断字符串是否是16进制数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsHexadecimal(string str)
        {
            // Needs at least one char and nothing but hex digits, so spaces, an "0x" prefix and
            // empty input all fail. The .NET "$" also matches before a final "\n", so "AB\n"
            // passes.
            return Regex.IsMatch(str, "^[A-Fa-f0-9]+$");
        }


        /// <summary>
        /// 16进制字符串转ASCII字符串
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static string HexToAscii(string hexString)
        {
            // Parses pairs with strToToHexByte, writes each byte as a decimal number, splits the
            // numbers again, and turns each into the char with that code. The result is one char
            // per byte, so "41 E9" gives "Aé". Empty input makes strToToHexByte return null, and
            // bytes.Length then throws.
            byte[] bytes = strToToHexByte(hexString);
            string asciiStr = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                asciiStr = asciiStr + bytes[i] + " ";
            }
            string[] str = asciiStr.Trim().Split(' ');    //用空格拆分成字符串数组.  
            char[] charstr = new char[str.Length];         //实例化字符数组为字符串数组的长度.      
            for (int i = 0; i < charstr.Length; i++)        //通过循环把字符串数组的值赋到字符数组
            {
                int code = Convert.ToInt32(str[i]);    //进行强制类型转换由字符串到int类型. 
                charstr[i] = Convert.ToChar(code);     //由int类型转换到char类型     
            }
            return new string(charstr);    //例化string类型并返回
        }

        /// <summary>
        /// 二进制数组转换成字符串
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public string charToString(char[] byteArray)
        {
            string str = new string(byteArray);
            return str;
        }

        /// <summary>
        /// 二进制数组ASSII转换成字符串
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public string byteToString(byte[] byteArray)
        {
            // Encoding.ASCII turns every byte above 0x7F into '?'.
            string str = Encoding.ASCII.GetString(byteArray);
            return str;
        }
        /// <summary>
        /// 将字节数组转换成16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string ToHexString1(byte[] bytes)
        {
            // Null input yields an empty string; otherwise the bytes become uppercase pairs with
            // no separator: {0x0A, 0xFF} gives "0AFF".
            string byteStr = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    strB.Append(bytes[i].ToString("X2"));
                }
                byteStr = strB.ToString();
            }
            return byteStr;
        }

        /// <summary>
        /// 将字节数组转换成16进制字符串带空格分开
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string ToHexString2(byte[] bytes)
        {
            // Every pair is followed by a space, the last one included: {0x0A, 0xFF} gives "0A FF
            // ".
            string byteStr = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    strB.Append(bytes[i].ToString("X2") + " ");
                }
                byteStr = strB.ToString();
            }
            return byteStr;
        }


        /// <summary>
        /// 将byte[]数组转换成字符串，便于查看返回值是否正确
        /// </summary>
        /// <param name="m_receiveData"></param>
        /// <returns></returns>
        public string GetByteString(byte[] m_receiveData)
        {
            //byte转string    可以用Encoding.ASCII.GetString()方法
            string hexReceive = BitConverter.ToString(m_receiveData);//将byte[]数组转换成字符串

            // BitConverter.ToString keeps the dashes: {0x0A, 0xFF} gives "0A-FF". Unlike
            // ToHexString1, a null array throws ArgumentNullException.
            return hexReceive;
        }

        /// <summary>
        /// 将字节数组转换成16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public string byteToHexStr(byte[] bytes)
        {
            // Gives the same result as ToHexString1, built by string concatenation.
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 字符串转16进制字节数组
        /// </summary>
        /// <param name="hexString">字符串</param>
        /// <returns></returns>
        public static byte[] strToToHexByte(string hexString)
        {
            // Returns null for input that is empty once spaces are removed. Convert.ToByte with
            // base 16 throws FormatException on a non-hex pair, where HexToStr would zero it
            // instead. For example, "1 A3" becomes "1A3", is padded to "1A03", and gives 1A 03.
            hexString = hexString.Replace(" ", "");
            if (hexString.Length <= 0) return null;
            if (hexString.Length % 2 != 0)//奇数，尾巴添加0
            {
                string s = hexString.Substring(0, hexString.Length - 1);
                string s1 = hexString.Substring(hexString.Length - 1, 1);
                s1 = "0" + s1;
                hexString = s + s1;
            }
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2),16);
            return returnBytes;
        }

        public static byte[] strToToHexByte1(string hexString)
        {
            // No hex is parsed here. The method returns the Encoding.Default bytes of the text
            // with spaces removed, so "41 42" gives the four bytes 34 31 34 32.
            hexString = hexString.Replace(" ", "");
            return Encoding.Default.GetBytes(hexString);
        }


        /// <summary>
        /// 针对串口中求出长度的部分
        /// 对16进制字符串固定长度处理
        /// </summary>
        /// <param name="s"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static char[] GetFixLengthChar(string s, int length)
        {
            // PadRight fills with '\0' up to length, and Array.Copy takes only the first length
            // chars, so longer input is cut. ("ABC", 5) gives A B C \0 \0, and ("ABCDEF", 3) gives
            // A B C.
            char[] chs = new char[length];
            string newS = s;
            Array.Copy(
               newS.PadRight(length, '\0').ToCharArray(),
               chs,
               length);
            return chs;
        }

        public static byte[] GetFixLengthByte(string s, int length)
        {
            // Fits the text bytes from strToToHexByte1 to exactly length, padding with zero bytes
            // or truncating: ("41", 3) gives 34 31 00.
            byte[] bytes = new byte[length];
            byte[] ss =strToToHexByte1(s);
            for (int i = 0; i < length; i++)
            {
                if (i < ss.Length)
                {
                    bytes[i] = ss[i];
                }
                else
                {
                    bytes[i] = 0;
                }
            }
            return bytes;
        }

        public string GetFixLengStringForByte(string hexString)
        {
            // Applies only the odd-length padding of the hex parsers. Spaces are kept and nothing
            // is validated, so "7" gives "07".
            if (hexString.Length <= 0) return string.Empty;
            if (hexString.Length % 2 != 0)//奇数，尾巴添加0
            {
                string s = hexString.Substring(0, hexString.Length - 1);
                string s1 = hexString.Substring(hexString.Length - 1, 1);
                s1 = "0" + s1;
                hexString = s + s1;
            }
            return hexString;
        }


        public static byte[] GetFixLengthByte16(string hexString, int length)
        {
            // Fits to length like GetFixLengthByte, but the bytes are parsed hex: ("1A03", 4)
            // gives 1A 03 00 00. Empty hex makes strToToHexByte return null, and ss.Length then
            // throws.
            byte[] bytes = new byte[length];
            byte[] ss = strToToHexByte(hexString);
            for (int i = 0; i < length; i++)
            {
                if (i < ss.Length)
                {
                    bytes[i] = ss[i];
                }
                else
                {
                    bytes[i] = 0;
                }
            }
            return bytes;
        }

        /// <summary>
        /// 将结构体对象结构转化为字符串
        /// </summary>
        /// <param name="structObj">结构</param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static byte[] StructToBytes(object structObj, int size = 0)
        {
            // A size of 0 means the full marshaled size of structObj; a smaller size keeps only
            // the leading bytes.
            if (size == 0)
            {
                size = Marshal.SizeOf(structObj);
            }
            //在托管内存中分配内存
            byte[] vBytes = new byte[size];
            IntPtr vStructPtr = Marshal.AllocHGlobal(Marshal.SizeOf(structObj));
            try
            {
                 // fDeleteOld is false because the block is freshly allocated and holds no earlier
                 // structure to release.
                 Marshal.StructureToPtr(structObj, vStructPtr, false);
                //复制数据
                Marshal.Copy(vStructPtr, vBytes, 0, size);
                return vBytes;
            }
            catch (Exception e)
            {
                // Any marshaling failure returns null instead of throwing, and the finally still
                // frees the unmanaged block.
                return null;
            }
            finally
            {
                Marshal.FreeHGlobal(vStructPtr);
            }
        }

        /// <summary>
        /// 字节结构体转换成结构体
        /// </summary>
        /// <param name="bytes">字节</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            //定义默认值
            object vResult = null;
            //长度和结构体不符合
            int size = Marshal.SizeOf(type);
            // Fewer bytes than the marshaled size of type return null; extra trailing bytes are
            // ignored.
            if (size > bytes.Length)
            {
                return null;
            }
            IntPtr vPtr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, vPtr, size);
                vResult = Marshal.PtrToStructure(vPtr, type);
            }
            catch (Exception e)
            {
                // vResult is only assigned after PtrToStructure succeeds, so it is still null on
                // this path.
                return vResult;
            }
            finally
            {
                Marshal.FreeHGlobal(vPtr);
            }
            return vResult;
        }


        #region 字符转Unicode 方式三

        /// <summary>  
        /// 将二进制的文本转为可供UNESCAPE编码使用的字符串  
        /// </summary>  
        /// <param name="hex">网页源代码[HEX形式]</param>  
        /// <returns>用于unescape()函数的字符串</returns>  
        public string UnHex(string hex, string charset)
        {
            if (hex == null)
                throw new ArgumentNullException("hex");
            // Commas, newlines, backslashes and spaces are stripped first, so "41,42" and "41
            // 42\n" parse alike.
            hex = hex.Replace(",", "");
            hex = hex.Replace("\n", "");
            hex = hex.Replace("\\", "");
            hex = hex.Replace(" ", "");
            if (hex.Length % 2 != 0)
            {
                // Appending two chars leaves the length odd, and the integer division below drops
                // the final char. So "414" becomes "41420" and parses as 41 42, the lone digit
                // pairing with the '2'.
                hex += "20";//空格  
            }
            // 需要将 hex 转换成 byte 数组。  
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                try
                {
                    // 每两个字符是一个 byte。  
                    bytes[i] = byte.Parse(hex.Substring(i * 2, 2),
                    System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    // Rethrow an exception with custom message.  
                    throw new ArgumentException("hex is not a valid hex number!", "hex");
                }
            }
            // Encoding.GetEncoding throws for an unknown charset name; invalid byte sequences
            // follow that encoding's own fallback.
            System.Text.Encoding chs = System.Text.Encoding.GetEncoding(charset);
            string str = chs.GetString(bytes);
            return str;
        }

        #endregion 字符转Unicode 方式三

        // Converts a UINT32 value to an IP address
        public string Int32ToIP(uint ipCode)
        {
            var byte1 = (byte)((ipCode & 0xff000000) >> 24);
            var byte2 = (byte)((ipCode & 0x00ff0000) >> 16);
            var byte3 = (byte)((ipCode & 0x0000ff00) >> 8);
            var byte4 = (byte)(ipCode & 0x000000ff);
            var ipStr = String.Format("{0}.{1}.{2}.{3}", byte1, byte2, byte3, byte4);
            return ipStr;
        }

        public uint IPToUInt32(string ipStr)
        {
            // Converts an IP address to UINT32 value
            string[] ipArray = ipStr.Split('.');
            uint ipCode = (0xffffff00 | byte.Parse(ipArray[3]));
            ipCode = (ipCode & 0xffff00ff) | ((uint.Parse(ipArray[2]) << 8));
            ipCode = (ipCode & 0xff00ffff) | ((uint.Parse(ipArray[1]) << 16));
            ipCode = (ipCode & 0x00ffffff) | ((uint.Parse(ipArray[0]) << 24));

            return ipCode;
        }


        /// <summary>
        /// 对输入的字符反序
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public string ReverseWords(string input)
        {
            // Reverses the whole string char by char, not word by word: "ab cd" gives "dc ba".
            char[] charArray = input.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// 判读输入的字符为数字方式一
        /// </summary>
        /// <param name="message"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool isNumberic(string message, out int result)
        {
            Regex rex = new System.Text.RegularExpressions.Regex(@"^\d+$");
            // result stays -1 whenever false is returned; a sign, spaces or empty input fail the
            // regex.
            result = -1;
            // \d also matches other scripts' digits; int.TryParse refuses those and values past int.
            int value;
            if (rex.IsMatch(message) && int.TryParse(message, out value)){
                result = value;
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// 与序列化相关
    /// </summary>
    public class SerializationUnit
    {
        /// <summary>
        /// 序列化Object对象 
        /// 凡是使用 [System.Serializable]标记的类,结构,类的变量都可以进行序列化
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns>返回字节数组</returns>
        public static byte[] SerializeObject(object obj)
        {
            // Null input gives null rather than an empty array.
            if (obj == null)
                return null;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(ms, obj);
            ms.Position = 0;
            byte[] bytes = ms.ToArray();
            // ToArray has already copied the whole stream regardless of Position, so this Read
            // only refills the array with the same bytes.
            ms.Read(bytes, 0, bytes.Length);
            ms.Close();
            return bytes;
        }

        /// <summary>
        /// 反序列化object 类
        /// </summary>
        /// <param name="bytes">字节类型变量</param>
        /// <returns></returns>
        public static object DeserializeObject(byte[] bytes)
        {
            object obj = null;
            if (bytes == null)
                return obj;
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
            ms.Position = 0;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // 只还原消息的类型，其它类型抛出 SerializationException (only a message's types are built)
            formatter.Binder = new MessageBinder();
            obj = formatter.Deserialize(ms);
            ms.Close();
            return obj;
        }

        /// <summary>
        /// 消息里的类型 (the types that a message holds: UdpPacket, Msg and the address in them)
        /// </summary>
        private class MessageBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Lists the five types a message graph may contain. Any other type in the stream makes
            /// BindToType throw, which aborts Deserialize.
            /// </summary>
            private static readonly Type[] m_Types = { typeof(UDPDataPack.UdpPacket), typeof(UDPDataPack.Msg),
                typeof(System.Net.IPEndPoint), typeof(System.Net.IPAddress), typeof(System.Net.Sockets.AddressFamily) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in m_Types)
                {
                    // Matches on full type name and simple assembly name only, so a different
                    // assembly version or culture still binds.
                    if (type.FullName == typeName && type.Assembly.GetName().Name == new System.Reflection.AssemblyName(assemblyName).Name)
                        return type;
                }
                throw new System.Runtime.Serialization.SerializationException(typeName);
            }
        }

        /// <summary>
        /// 序列化泛型类型的Dictionary类型
        /// </summary>
        /// <param name="dic">要序列化的对象</param>
        /// <returns>返回字节数组</returns>
        public static byte[] SerializeDic(Dictionary<string, object> dic)
        {
            // An empty dictionary gives null, which DeserializeDic turns back into null rather
            // than an empty dictionary. A null dic throws on Count.
            if (dic.Count == 0)
                return null;
            MemoryStream ms = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(ms, dic);
            ms.Position = 0;
            // Reading ms.Length bytes from position 0 takes the whole serialized stream.
            byte[] bytes = new byte[ms.Length];
            ms.Read(bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// 反序列化Dictionary字典泛型类型
        /// </summary>
        /// <param name="bytes">字节类型变量</param>
        /// <returns></returns>
        public static Dictionary<string, object> DeserializeDic(byte[] bytes)
        {
            Dictionary<string, object> dic = null;
            if (bytes == null)
                return dic;
            MemoryStream ms = new MemoryStream(bytes);
            ms.Position = 0;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The cast throws InvalidCastException if the stream holds any other type.
            dic = (Dictionary<string, object>)formatter.Deserialize(ms);
            return dic;
        }
    }
}
