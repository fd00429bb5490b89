using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PelteLin.Common
{
    public class FuncByte
    {
        /// <summary>
        /// 헥스 문자열을 바이트 배열로 변환 반환
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static byte[] HexToByte(string msg)
        {
            // Spaces and dashes are removed so BitConverter.ToString output such as "01-AB"
            // converts back. With an odd length the last character is dropped; non-hex characters
            // throw FormatException.
            msg = msg.Replace(" ", "");
            msg = msg.Replace("-", "");
            byte[] comByte = new byte[msg.Length / 2];
            for (int i = 0; i < msg.Length; i += 2)
            {
                try
                {
                    comByte[i / 2] = (byte)Convert.ToByte(msg.Substring(i, 2), 16);
                }
                catch (ArgumentOutOfRangeException ex)
                {

                }

            }
            return comByte;
        }

        /// <summary>
        /// 인티져를 헥스 문자열로 변경해 반환
        /// </summary>
        /// <param name="pDec"></param>
        /// <returns></returns>
        public static string dec2hex(int pDec) //dec means decimalism
        {
            // At least two upper-case digits: 10 gives "0A", 300 gives "12C".
            return pDec.ToString("X2");
        }

        /// <summary>
        /// 헥스 문자열을 인티져로 변환해 반환
        /// </summary>
        /// <param name="pHex"></param>
        /// <returns></returns>
        public static int hex2Dec(string pHex)
        {
            // No "0x" prefix is accepted; "FFFFFFFF" parses to -1.
            return int.Parse(pHex, NumberStyles.HexNumber);
        }

        /// <summary>
        /// 바이트 배열을 인티저 16비트 형태로 반환
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pStartPos"></param>
        /// <returns></returns>
        public static Int16 GetInt16(ref byte[] pData, int pStartPos)
        {
            byte[] temp = new byte[2];

            // Throws if fewer than two bytes remain from pStartPos.
            Array.Copy(pData, pStartPos, temp, 0, 2);

            // Uses the platform byte order, little-endian on usual Android devices: bytes 01 02
            // give 0x0201, 513.
            return BitConverter.ToInt16(temp, 0);
        }

        /// <summary>
        /// 바이트 배열을 뒤집어 정방향으로 인티저 16비트 형태로 반환
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pStartPos"></param>
        /// <returns></returns>
        public static Int16 GetInt16Reserve(ref byte[] pData, int pStartPos)
        {
            byte[] temp = new byte[2];

            Array.Copy(pData, pStartPos, temp, 0, 2);
            // Reversing first reads the two bytes high byte first: 01 02 give 0x0102, 258.
            Array.Reverse(temp);

            return BitConverter.ToInt16(temp, 0);
        }
        
        /// <summary>
        /// 바이트 배열을 문자열 2헥스 값으로 반환
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pStartPos"></param>
        /// <param name="pLength"></param>
        /// <returns></returns>
        public static string GetByte2Hex(ref byte[] pData, int pStartPos, int pLength)
        {
            byte[] temp = new byte[pLength];

            Array.Copy(pData, pStartPos, temp, 0, pLength);

            // Output is dash-separated, e.g. "01-AB".
            return BitConverter.ToString(temp);
        }

        /// <summary>
        /// 바이트 배열을 바이트로 반환
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pStartPos"></param>
        /// <param name="pLength"></param>
        /// <returns></returns>
        public static byte[] GetByte(ref byte[] pData, int pStartPos, int pLength)
        {
            byte[] temp = new byte[pLength];

            Array.Copy(pData, pStartPos, temp, 0, pLength);

            return temp;
        }

        /// <summary>
        /// 문자열을 바이트 배열로 반환
        /// </summary>
        /// <param name="byteData"></param>
        /// <param name="pFixedlength"></param>
        /// <returns></returns>
        public static byte[] GetByte(string byteData, int pFixedlength = 0)
        {
            byte[] temp = Encoding.Default.GetBytes(byteData);

            if (pFixedlength > 0)
            {
                // Resize cuts off extra bytes or pads with zeros; a multi-byte character can be
                // cut in half.
                Array.Resize(ref temp, pFixedlength);
            }


            return temp;
        }
        /// <summary>
        /// 문자열을 2자리 헥스값으로 변환해 반환
        /// </summary>
        /// <param name="byteData"></param>
        /// <param name="pFixedlength"></param>
        /// <returns></returns>
        public static string GetString2Hex(string byteData, int pFixedlength = 0)
        {
            byte[] temp = Encoding.Default.GetBytes(byteData);

            if (pFixedlength > 0)
            {
                Array.Resize(ref temp, pFixedlength);
            }


            return BitConverter.ToString(temp);
        }

        /// <summary>
        /// 문자열을 후겐 형식 바이트 값으로 변환해 반환
        /// </summary>
        /// <param name="pHexString"></param>
        /// <param name="pDataLength"></param>
        /// <returns></returns>
        public static List<byte> MakeSyvedorMessage(string pHexString, int pDataLength = 0)
        {

            try
            {

                // Frame: 06 02 00, length, 01, payload, checksum, 03. The length byte is payload +
                // 7, the whole frame size: a 3-byte payload gives 10. Payloads over 248 bytes
                // overflow the length byte and, like any other failure, return null.
                byte[] arrayTemp = FuncByte.HexToByte(pHexString);
                byte checkSum = 0;
                List<byte> lstOrder = new List<byte>();

                //데이터 길이
                lstOrder.Add((byte)0x06);

                //버전
                lstOrder.Add((byte)0x02);
                lstOrder.Add((byte)0x00);

                //패킷 길이
                lstOrder.Add(System.Convert.ToByte(arrayTemp.Length + 7));

                //요청 코드 시작
                lstOrder.Add((byte)0x01);

                //패킷 본문
                lstOrder.AddRange(arrayTemp);

                // The checksum covers every byte added so far, header and length included, so it
                // must be computed before the end code, which it does not cover.
                checkSum = FuncCRC8.ComputeChecksumByte(lstOrder.ToArray());
                lstOrder.Add(checkSum);

                //패킷 종료 코드
                lstOrder.Add((byte)0x03);
                return lstOrder;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return null;
        }


    }
}
