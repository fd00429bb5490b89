/*
 * Holds a user's ID, nickname, phone, memo and manager flag for list adapters. ToString decides
 * which of these appears as the row text.
 */
using Android.Provider;
using System;

namespace PelteLin.Models
{
    /// <summary>
    /// 간단 유저 정보
    /// </summary>
    public class NodeUser : Java.Lang.Object
    {
        public int position { get; set; }
        public string userID { get; set; }
        public string nick { get; set; }
        public string phone { get; set; }
        public string memo { get; set; }
        public string manager { get; set; }

        public NodeUser() { }
        public NodeUser(int pPosition, string pUserID) 
        {
            position = pPosition;
            userID = pUserID;
        }

        public NodeUser(int pPosition, string pUserID, string pNickName)
        {
            position = pPosition;
            userID = pUserID;
            nick = pNickName;
        }

        public NodeUser(int pPosition, string pUserID, string pNickName, string pPhone, string pMemo, string pManager)
        {
            position = pPosition;
            userID = pUserID;
            nick = pNickName;
            phone = pPhone;
            memo = pMemo;
            manager = pManager;
        }

        /// <summary>
        /// 어댑터 리스트에 나타낼 문구
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {           
            // A manager ("Y") shows as userID(memo), or as userID(nick) only when memo is exactly
            // empty. A null memo still takes the memo branch and gives "userID()". Users built
            // with the shorter constructors have a null manager and take the else path.
            if (manager == "Y")
            {
                if (memo != string.Empty)
                {
                    return string.Format("{0}({1})", userID, memo);
                }
                else
                {
                    return string.Format("{0}({1})", userID, nick);
                }
            }
            else
            {
                // A non-manager shows the nickname only when userID is exactly empty. Otherwise
                // userID is returned as is, even when it is null.
                if (userID == "")
                {
                    return nick;
                }
                else
                {
                    return userID;
                }
            }
            
        }
    }
}
