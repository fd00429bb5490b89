using System;
using System.Security.Cryptography;
using System.Text;


namespace PelteLin.Common
{
    public class FuncCRC8
    {
        /// <summary>
        /// CRC-8 polynomial x^8 + x^2 + x + 1 (0x07), initial value 0, no reflection.
        /// </summary>
        const byte POLY = 0x07;

        public static byte ComputeChecksumByte(byte[] pBytes)
        {
            byte crc = 0;
            if (pBytes == null) return crc;
            foreach (byte b in pBytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ POLY) : (byte)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Lower-case hex of the MD5 of the UTF-8 text (32 characters).
        /// </summary>
        public static string Md5Hash(string pText)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(pText ?? string.Empty))).ToLowerInvariant();
            }
        }
    }
}
