/*
 * Converts arbitrary objects to numbers and booleans without throwing, and provides rounding,
 * binary-string, 16-bit sign and screen-density helpers. The Val family checks the boxed runtime
 * type first and converts known numeric types directly. Val, Vali and ValShort strip commas from
 * strings before parsing. Each returns 0 or false when conversion throws. ValDecimal and ValRound
 * build on ValDouble, ValBool falls back to Vali, Vali and ValShort use Round, and the reversed
 * binary helpers reverse the output or input of the plain ones.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;

namespace PelteLin.Common
{
    class FuncMath
    {
        /// <summary>
        /// Fractional types go through Convert.ToInt64, which rounds ties to even: 2.5 gives 2 and
        /// 3.5 gives 4. Other values are turned into text with commas removed, so "1,234" gives
        /// 1234. "12.5" fails to parse and gives 0, as do null, empty and out-of-range values.
        /// </summary>
        public static long Val(object Value)
        {
            try
            {
                if (Value == null) { return 0; }

                if (Value is int) { return Convert.ToInt64(Value); }
                if (Value is long) { return Convert.ToInt64(Value); }
                if (Value is double) { return Convert.ToInt64(Value); }
                if (Value is float) { return Convert.ToInt64(Value); }
                if (Value is decimal) { return Convert.ToInt64(Value); }
                if ((Value as String) == "") { return 0; }

                Value = Value.ToString().Replace(",", "");
                return Convert.ToInt64(Value?.ToString());

            }
            catch { return 0; }
        }

        /// <summary>
        /// Doubles and floats are first converted by Convert.ToInt32, which rounds ties to even, so
        /// Round receives a whole number: 2.5 gives 2 and 3.5 gives 4. Longs above the int range
        /// throw and give 0.
        /// </summary>
        public static int Vali(object Value)
        {
            try
            {
                if (Value == null) { return 0; }

                if (Value is int) { return Convert.ToInt32(Value); }
                if (Value is long) { return Convert.ToInt32(Value); }

                if (Value is double) { return Round(Convert.ToInt32(Value)); }
                if (Value is float) { return Round(Convert.ToInt32(Value)); }
                if (Value is string)
                {
                    if ((String)Value == "") { return 0; }
                    Value = Value.ToString().Replace(",", "");
                    return Convert.ToInt32(Value.ToString());
                }
                else
                {
                    // Other types, such as decimal, are parsed from their ToString text. A decimal
                    // such as 2.5 prints with a separator and gives 0.
                    return Convert.ToInt32(Value.ToString());
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Follows the same path as Vali. Any value outside -32768 to 32767 throws in
        /// Convert.ToInt16 and yields 0, so 40000 gives 0.
        /// </summary>
        public static Int16 ValShort(object Value)
        {
            try
            {
                if (Value == null) { return 0; }

                if (Value is int) { return Convert.ToInt16(Value); }
                if (Value is long) { return Convert.ToInt16(Value); }

                if (Value is double) { return Convert.ToInt16(Round(Convert.ToInt16(Value))); }
                if (Value is float) { return Convert.ToInt16(Round(Convert.ToInt16(Value))); }
                if (Value is string)
                {
                    if ((String)Value == "") { return 0; }
                    Value = Value.ToString().Replace(",", "");
                    return Convert.ToInt16(Value.ToString());
                }
                else
                {
                    return Convert.ToInt16(Value.ToString());
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Goes through ValDouble, so it uses that method's parsing and carries only double
        /// precision into the decimal.
        /// </summary>
        public static decimal ValDecimal(object Value)
        {
            try
            {
                return Convert.ToDecimal(ValDouble(Value));
            }
            catch
            {
                return Convert.ToDecimal(0);
            }
        }

        /// <summary>
        /// A Byte is returned unchanged. Anything else goes to Convert.ToByte on the original
        /// value, so 300, -1 or non-numeric text throw and give 0, while 2.5 gives 2.
        /// </summary>
        public static Byte ValB(object Value)
        {
            try
            {
                if (Value is Byte) { return (Byte)Value; }
                int val = Vali(Value);
                return Convert.ToByte(Value);
            }
            catch
            {
                return Convert.ToByte(0);
            }
        }

        /// <summary>
        /// A string is true only for "TRUE" or "Y" in any case, or exactly "1"; any other string,
        /// such as "yes" or " 1", is false. Other values go through Vali and are true only when
        /// positive, so -1, 0, null and unparsable values are false.
        /// </summary>
        public static bool ValBool(object Value)
        {
            try
            {
                if (Value is bool) { return (bool)Value; }
                if (Value is string)
                {
                    if (((string)Value).ToUpper() == "TRUE") { return true; }
                    if ((string)Value == "1") { return true; }
                    if (((string)Value).ToUpper() == "Y") { return true; }
                    return false;
                }
                int val = Vali(Value);
                if (val > 0) { return true; }
                return false;
            }
            catch
            {
                return false;
            }
        }


        public static double ValDouble(object Value)
        {
            try
            {
                if (Value == null) { return 0; }

                if (Value is int) { return Convert.ToDouble(Value); }
                if (Value is double) { return (double)Value; }
                if (Value is decimal) { return Convert.ToDouble(Value); }
                if (Value.GetType() == typeof(string)) { return Convert.ToDouble(Value); }

                Value = Value.ToString().Replace(",", "");
                return Convert.ToDouble(Value?.ToString());

            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Strings are parsed as double and then narrowed to float, so values beyond the float
        /// range become infinity rather than 0.
        /// </summary>
        public static float ValFloat(object Value)
        {
            try
            {
                if (Value == null) { return 0; }

                if (Value is int) { return Convert.ToSingle(Value); }
                if (Value is double) { return Convert.ToSingle((double)Value); }
                if (Value is decimal) { return Convert.ToSingle(Convert.ToDouble(Value)); }
                if (Value is float) { return Convert.ToSingle(Convert.ToDouble(Value)); }

                if (Value is string) { return Convert.ToSingle(Convert.ToDouble(Value)); }
                if ((Value as String) == "") { return 0; }

                Value = Value.ToString().Replace(",", "");
                return Convert.ToSingle(Convert.ToDouble(Value?.ToString()));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Rounds halves away from zero: Round(2.5, 0) is 3 and Round(-1.25, 1) is -1.3. A decimals
        /// value outside 0 to 15 makes Math.Round throw and gives 0.0.
        /// </summary>
        public static double Round(double Value, int decimals)
        {
            try
            {
                return Math.Round(Value, decimals, MidpointRounding.AwayFromZero);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Applies ValDouble, then rounds halves away from zero, so ValRound(2.5, 0) gives 3.
        /// </summary>
        public static double ValRound(object Value, int decimals)
        {
            try
            {
                return Math.Round(ValDouble(Value), decimals, MidpointRounding.AwayFromZero);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3. NaN and results outside the
        /// int range throw in Convert.ToInt32 and give 0.
        /// </summary>
        public static int Round(double Value)
        {
            try
            {
                return Convert.ToInt32(Math.Round((Double)Value, 0, MidpointRounding.AwayFromZero));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Long counterpart of Round(double), with the same tie rule and 0 for NaN or out-of-range
        /// input.
        /// </summary>
        public static long RoundL(double Value)
        {
            try
            {
                return Convert.ToInt64(Math.Round((Double)Value, 0, MidpointRounding.AwayFromZero));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Pads the base-2 text with zeros on the left to defLength: (5, 8) gives 00000101. Longer
        /// results are not cut, and a negative int yields its 32-bit two's-complement form.
        /// </summary>
        public static string getBinFromInt(int pInt, int defLength)
        {
            string sBin = Convert.ToString(pInt, 2).PadLeft(defLength, '0');
            return sBin;
        }

        /// <summary>
        /// Reverses the padded bit string so the least significant bit comes first: 5 with length 8
        /// gives 10100000.
        /// </summary>
        public static string getBinFromIntReverse(int pInt, int defLength)
        {
            string sBin = getBinFromInt(pInt, defLength);

            char[] chars = sBin.ToCharArray();
            Array.Reverse(chars);
            string sBinReverse = new String(chars).PadRight(defLength, '0');
            return sBinReverse;
        }


        /// <summary>
        /// Parses base-2 text as a 16-bit value, so 16 digits with a leading 1 give a negative
        /// result: 1000000000000000 gives -32768. Invalid text or more than 16 digits gives 0.
        /// </summary>
        public static int getIntFromBin(string pBinary, int defLength)
        {
            try
            {
                return Convert.ToInt16(pBinary, 2);
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Reads a least-significant-first string in a 16-bit width: it pads the string on the
        /// right to 16 digits, reverses it and parses it. Example: 101 becomes 1010000000000000,
        /// reversed 0000000000000101, giving 5.
        /// </summary>
        public static int getIntFromBinReverse(string pBinaryReverse, int defLength)
        {
            try
            {
                string sBinReverse = pBinaryReverse.PadRight(16, '0');

                char[] chars = sBinReverse.ToCharArray();
                Array.Reverse(chars);
                sBinReverse = new String(chars);

                return Convert.ToInt16(sBinReverse, 2);
            }
            catch
            {
            }
            // Reached only when the first parse threw. It parses the input unreversed, and gives 0
            // if that also fails.
            try
            {
                return Convert.ToInt16(pBinaryReverse, 2);
            }
            catch
            {
            }
            return 0;

        }

        /// <summary>
        /// Keeps only the low 16 bits as unsigned: -1 gives 65535 and 70000 gives 4464.
        /// </summary>
        public static int getUnsigned(int pValue)
        {
            try
            {
                ushort uV = (ushort)pValue;
                return Convert.ToInt32(uV);
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Converts the double with Convert.ToInt32, which rounds ties to even, then keeps its low
        /// 16 bits as in the int overload.
        /// </summary>
        public static int getUnsigned(double pValue)
        {
            try
            {
                int ptValue = Convert.ToInt32(pValue);
                ushort uV = (ushort)ptValue;
                return Convert.ToInt32(uV);
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Keeps only the low 16 bits as signed: 65535 gives -1 and 32768 gives -32768.
        /// </summary>
        public static int getSigned(int pValue)
        {
            try
            {
                short uV = (short)pValue;
                return uV;
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Scales by density relative to 160 dpi: at 480 dpi, 10 dp is 30 px.
        /// </summary>
        public static float convertDpToPixel(float dp, Context context)
        {
            var resources = context.Resources;
            var metrics = resources.DisplayMetrics;
            float px = dp * ((float)metrics.DensityDpi / 160f);
            return px;
        }

        /// <summary>
        /// Divides by the same factor and truncates toward zero: at 480 dpi, 31 px gives 10 dp.
        /// </summary>
        public static int convertPixelsToDp(float px, Context context)
        {
            int value = (int)(px / ((float)context.Resources.DisplayMetrics.DensityDpi / 160f));
            return value;
        }
    }
}
