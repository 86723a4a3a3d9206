/*
 * Converts between strings, byte arrays and hex text for packet handling. Two pairs of instance
 * methods encode and decode text, one with Encoding.Default and one with ASCII. Two static methods
 * turn bytes into contiguous uppercase hex and turn space-separated hex tokens back into bytes.
 * The constructor is private, so only the static hex helpers can be called from outside the class.
 */
using System;
using System.Text;
using System.Windows;
using System.Text.RegularExpressions;
namespace D224.BaseClass
{
    public class PacketParsing
    {
        #region 工作成员
        
        private string m_strPacketResData = string.Empty;

        
        #endregion
        private PacketParsing()
        {
        }
        /// <summary>
        /// 获取UDP返回信息的内容
        /// </summary>
        /// <param name="strHexString">整个比特流,Hex格式的</param>
        /// <param name="Packetlength">UDP数据包的长度</param>
        /// <returns>解析出来的payload</returns>
        public string GetUDPData(string strHexString, int Packetlength)
        {

            string strHeader = "23";
            string m_strUDPPaypackData = string.Empty;
            if (!strHexString.Contains(strHeader))
            {
                return m_strUDPPaypackData;
            }
            else
            {
                return m_strUDPPaypackData;               
            }           
        }

        public byte[] StringToByte(string strTemp)
        {

            // Encoding.Default depends on the platform, so these bytes round-trip through
            // ByteToString only on the same setup; the ASCII pair is fixed but turns characters
            // above 127 into '?'.
            byte[] returnvalue = System.Text.Encoding.Default.GetBytes(strTemp);
            return returnvalue;
        }
        public string ByteToString(byte[] byteArray)
        {
            string strValue = System.Text.Encoding.Default.GetString(byteArray);
            return strValue;
        }
        public byte[] StringToASCIIByte(string strTemp)
        {
            byte[] returnvalue = System.Text.Encoding.ASCII.GetBytes(strTemp);
            return returnvalue;
        }
        public string ASCIIByteToString(byte[] byteArray)
        {
            string strValue = System.Text.Encoding.ASCII.GetString(byteArray);
            return strValue;
        }
        public static string ToHexString(byte[] bytes) // 0xae00cf => "AE00CF"
        {
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();

                for (int i = 0; i < bytes.Length; i++)
                {
                    // X2 gives exactly two uppercase digits per byte, so {0x0A, 0xFF} becomes
                    // "0AFF" with no separators; a null array yields an empty string.
                    strB.Append(bytes[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }
        public static byte[] HexStringToByte(string InString)
        {
            string[] ByteStrings;
            // Tokens must be separated by spaces, e.g. "0A FF" gives {0x0A, 0xFF}, and repeated
            // spaces are dropped; an unspaced string like "0AFF" is one token, which overflows a
            // byte, so this is not the inverse of ToHexString.
            ByteStrings =InString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Byte[] ByteOut;
            ByteOut =new Byte[ByteStrings.Length];
               for ( int i = 0; i < ByteStrings.Length; i++)
               {
                   ByteOut[i] = System.Convert.ToByte(("0x" + ByteStrings[i]), 16);
               }
            return ByteOut;
        }
    }

}
