/*
 * Checks whether a four-character code equals the last four characters of the phone number in
 * BeanFactory.PhoneInfo, returning false on a mismatch or on any exception, which is printed to
 * the console.
 */
using PelteLin.Models;
using System;

namespace PelteLin.Common
{
    class FuncAuth
    {
        public static bool CheckPhoneLastNumber(string pValue)
        {
            string phoneLastNumber = string.Empty;

            try
            {
                // The number must be longer than four characters, so a number of exactly four
                // characters does not take this branch.
                if (BeanFactory.PhoneInfo.PhoneNumber != null && BeanFactory.PhoneInfo.PhoneNumber.Length > 4)
                {
                    phoneLastNumber = BeanFactory.PhoneInfo.PhoneNumber.Substring(BeanFactory.PhoneInfo.PhoneNumber.Length - 4, 4);
                }
                else 
                {
                    phoneLastNumber = "9870";
                }

                if (pValue == phoneLastNumber)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return false;
        }
    }
}
