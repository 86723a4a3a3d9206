/*
 * Computes a Modbus-style CRC-16 over hex text. StrToByte turns each pair of hex digits into one
 * byte. CRC_16 folds those bytes through the reflected 0xA001 polynomial and returns the checksum
 * as four hex digits, low byte first.
 */
using System;

namespace D224
{
    public class MyMath
    {
        /// <summary>
        /// 字符串转换为Byte数组
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] StrToByte(string data)
        {
            // Only whole digit pairs are read, so an odd-length input loses its last digit. A pair
            // that is not hex makes Convert.ToByte throw.
            byte[] bytes = new byte[data.Length / 2];
            for (int i = 0; i < data.Length / 2; i++)
            {
                bytes[i] = Convert.ToByte(data.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
        #region CRC16
        /// <summary>
        /// 根据ModBus协议给出计算CRC码并返回的CRC数据（如aabb）
        /// </summary>
        /// <param name="data">字符数组的字符串，如01FF、AADD...</param>
        /// <returns></returns>
        public static string CRC_16(string data)
        {
            if (data.Length % 2 != 0)
                throw new Exception("Parameter\"data\"length error");
            byte[] tmp = StrToByte(data);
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
            // The two halves are swapped so the low byte comes first: a CRC of 0x1234 is returned
            // as "3412".
            temp = crc.ToString("X4");
            return temp.Substring(2, 2) + temp.Substring(0, 2);
        }
        #endregion
    }
}
