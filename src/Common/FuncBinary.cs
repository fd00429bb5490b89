using System;

namespace PelteLin.Common
{
    public class FuncBinary
    {
        /// <summary>
        /// 해당 자리 번호를 전달해 값을 전달 받음
        /// </summary>
        /// <param name="pSeq"></param>
        /// <param name="pLength"></param>
        /// <returns></returns>
        public static int IntFromBinSeq(int pSeq, int pLength = 12)
        {
            string returnValue = "";

            for (int i = 1; i <= pLength; i++)
            {
                if (i == pSeq)
                {
                    // Prepending puts position 1 at the right end.
                    returnValue = "1"+returnValue;
                }
                else
                {
                    returnValue = "0" + returnValue;
                }
                
            }

            return IntFromBin(returnValue);

        }

        /// <summary>
        /// 인티져에서 해당 자리의 숫자만 전달 받음
        /// </summary>
        /// <param name="pInt"></param>
        /// <param name="pSeq"></param>
        /// <returns></returns>
        public static int IntFromIntSeq(int pInt, int pSeq)
        {
            // pSeq counts from the left of the padded string, the opposite of IntFromBinSeq.
            // Example: pInt 4 gives "000000000100" and pSeq 10 returns 1. Values wider than 12
            // bits give a longer string, shifting every position.
            string binValue = FuncBinary.BinFromInt(pInt);

            return FuncMath.Vali(binValue.Substring(pSeq-1,1));
        }

        /// <summary>
        /// 인티져 값을 전달해 역순 정렬된 바이너리 값 전달
        /// </summary>
        /// <param name="pInt"></param>
        /// <returns></returns>
        public static string BinReserveFromInt(int pInt, int pLength = 12)
        {
            string value = FuncBinary.BinFromInt(pInt, pLength);
            return FuncBinary.BinReserve(value);
        }

        /// <summary>
        /// 인티져를 전달해 12비트 바이너리로 반환 문자열로 받음
        /// </summary>
        /// <param name="pInt"></param>
        /// <returns></returns>
        public static string BinFromInt(int pInt, int pLength = 12)
        {
            // PadLeft never truncates; a negative pInt gives 32 two's complement digits.
            return Convert.ToString(pInt, 2).PadLeft(pLength, '0');
        }

        /// <summary>
        /// 바이너리 형식을 문자열로 전달해 인티져로 반환
        /// </summary>
        /// <param name="pBinary"></param>
        /// <returns></returns>
        public static int IntFromBin(string pBinary)
        {
            try
            {
                string TempValue = Convert.ToInt16(pBinary, 2).ToString();
            }
            catch (Exception ex)
            {

            }
            // Throws for text that is not binary or longer than 16 digits; 16 digits starting with
            // 1 come out negative.
            return Convert.ToInt16(pBinary, 2);
        }

        /// <summary>
        /// 바이너리 형식을 문자 배열로 전달해 인티져로 반환
        /// </summary>
        /// <param name="pBin"></param>
        /// <returns></returns>
        public static int IntFromBin(char[] pBin)
        {
            // Any failure returns 0 rather than throwing.
            try
            {
                string WorkString = new string(pBin);
                return Convert.ToInt16(WorkString, 2);
            }
            catch (Exception ex)
            {

            }
            return 0;
        }
        


        /// <summary>
        /// 바이너리를 문자열로 전달해 역순하여 재반환
        /// </summary>
        /// <param name="pBin"></param>
        /// <returns></returns>
        public static string BinReserve(string pBin)
        {
            // Works on a copy; the argument is unchanged.
            char[] charArray = pBin.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
        
        /// <summary>
        /// 바이너리를 배열 값으로 전달해 역순 배열 재반환
        /// </summary>
        /// <param name="pBin"></param>
        /// <returns></returns>
        public static string BinReserve(char[] pBin)
        {

            // Reverses the caller's array in place, so the argument itself is changed.
            System.Array.Reverse(pBin);
            return new string(pBin);
        }
    }
}
