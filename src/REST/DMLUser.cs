/*
 * Wraps the server's USER/ endpoints as static calls for login, passwords, authorized users, CCTV
 * cameras, settings and history. A request method first calls Initdic to reset the two shared
 * static dictionaries to device, app and session fields, adds its own fields, and encodes them
 * with http_build_query (or, in SetUserList, as JSON through mListDic). It then posts to a
 * relative USER/ path and checks the "status" field of the JSON reply. Successful replies become a
 * bool, a Const.Result, model nodes or lists, while failures and exceptions are logged and turned
 * into false, empty results or null. The login methods store the returned session_id in
 * BeanFactory, where Initdic reads it for every later request. Because the dictionaries are
 * shared, a request must be fully built before another method calls Initdic again.
 */
using Android.Locations;
using Android.Webkit;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Threading.Tasks;

namespace PelteLin.REST
{
    /// <summary>
    /// All members are static and share the two dictionaries below, so the class keeps no per-call
    /// state apart from them.
    /// </summary>
    public class DMLUser
    {
        /// <summary>
        /// Form fields of the request being built. Initdic clears and refills it with device and
        /// session fields, and each method then adds its own keys. Adding a key that Initdic
        /// already set throws ArgumentException, so methods that change user_id overwrite it
        /// through the indexer instead of calling Add.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Outer object used only when a request goes as JSON. Initdic puts mDicPara under "auth",
        /// and SetUserList adds "data", giving a body shaped like {"auth": {...}, "data": [...]}.
        /// It holds a reference to mDicPara, so fields added to mDicPara after Initdic also appear
        /// under "auth".
        /// </summary>
        static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// Resets both shared dictionaries, so it must run first in each request or keys from the
        /// previous call would be sent again. Values are read from BeanFactory at call time:
        /// session_id is whatever the last successful login stored, and user_id is empty after a
        /// successful logout.
        /// </summary>
        static void Initdic()
        {
            mDicPara.Clear();
            // Dictionary.Add throws on a duplicate key, but after the Clear above each key here is
            // new.
            mDicPara.Add("phone_number", BeanFactory.PhoneInfo.PhoneNumber);
            mDicPara.Add("phone_manufacturer", BeanFactory.PhoneInfo.Manufacturer);
            mDicPara.Add("phone_model", BeanFactory.PhoneInfo.Model);
            mDicPara.Add("imei", BeanFactory.PhoneInfo.IMEI);
            mDicPara.Add("ver", BeanFactory.AppInfo.VersionName);
            // This is the signed-in user's ID. Methods that act on a different user replace it
            // through the indexer.
            mDicPara.Add("user_id", BeanFactory.User.UserID);
            mDicPara.Add("session_id", BeanFactory.SessionID);
            mDicPara.Add("package_name", BeanFactory.PackageName);
            mDicPara.Add("phone_sdk_level", BeanFactory.PhoneInfo.OSVersion);
            mDicPara.Add("phone_os_version", BeanFactory.PhoneInfo.SDKLevel);

            // Clearing mListDic also drops any "data" entry left behind by an earlier SetUserList
            // call.
            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }

        /// <summary>
        /// Changes the signed-in user's password. Both values pass through SHA256Hash before they
        /// are sent, so the server only receives hashes. The method returns true only for status
        /// "ok"; any other status, a missing status or an exception gives false.
        /// </summary>
        public static bool UpdateUserPassword(string pCurrentPassword, string pChangePassword)
        {
            try
            {
                Initdic();
                mDicPara["current_password"] = FuncCryptography.SHA256Hash(pCurrentPassword);
                mDicPara.Add("change_password", FuncCryptography.SHA256Hash(pChangePassword));
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                // A null reply, or one without a "status" property, makes the token.ToString call
                // below throw. The catch then logs it and the method returns false.
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_PASSWORD/", str_value, 3000);
                JToken token = jarry["status"];

                // The comparison is exact and case-sensitive, so a status of "OK" counts as
                // failure here and in every method below.
                if (token.ToString() == "ok")
                {
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller only sees the false returned
                // after the catch.
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Sets a new password for pUserID, backed by pAuthCode; GetAuthCode requests a code with
        /// the action "RESET_PASSWORD". user_id is overwritten because Initdic filled it with the
        /// current BeanFactory user. On failure the Result message is the server's description;
        /// after an exception it is empty.
        /// </summary>
        public static Const.Result ResetUserPassword(string pUserID, string pChangePassword, string pAuthCode)
        {
            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                mDicPara.Add("change_password", FuncCryptography.SHA256Hash(pChangePassword));
                mDicPara.Add("auth_code", pAuthCode);
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/RESET_PASSWORD/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else
                {
                    // If the reply has no "description", this line throws, and the catch turns it
                    // into a failed Result with an empty message.
                    return new Const.Result(false, jarry["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return new Const.Result(false, "");
        }

        /// <summary>
        /// Checks a user ID and password with the server. The password is hashed with SHA256Hash
        /// first, and the result is true only for status "ok". Nothing in BeanFactory is changed,
        /// unlike the login methods.
        /// </summary>
        public static bool GetUserPasswordInfo(string pUserID, string pPassword)
        {
            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                mDicPara.Add("user_password", FuncCryptography.SHA256Hash(pPassword));
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/PASSWORD_INFO/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }



        /// <summary>
        /// Logs in synchronously. On "ok" it stores the returned session_id in
        /// BeanFactory.SessionID, which Initdic sends with every later request, and sets four user
        /// flags from Y/N fields of result[0]. The password is sent as passed in; this method
        /// applies no SHA256Hash. BeanFactory.User.Token goes along as "token".
        /// </summary>
        public static bool GetUserLogin(string pUserID, string pPassword, bool pKeepLogin)
        {
            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                mDicPara.Add("user_password", pPassword);
                // keep_login is sent as "Y" or "N", the same convention the flags read back below
                // use.
                mDicPara.Add("keep_login", pKeepLogin ? ("Y") : ("N"));
                mDicPara.Add("token", BeanFactory.User.Token);
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LOGIN/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];
                    // Only the first element of result is read. If session_id or a flag field is
                    // missing, ToString throws and the method returns false, but anything already
                    // assigned, such as SessionID, keeps its new value.
                    BeanFactory.SessionID = token[0]["session_id"].ToString();

                    // As in the async login below, "setup" maps to Setup and "development" to
                    // Developer.
                    if (token[0]["setup"].ToString() == "Y")
                    {
                        BeanFactory.User.Setup = true;
                    }
                    else
                    {
                        BeanFactory.User.Setup = false;
                    }
                    if (token[0]["development"].ToString() == "Y")
                    {
                        BeanFactory.User.Developer = true;
                    }
                    else
                    {
                        BeanFactory.User.Developer = false;
                    }
                    // Any value other than exactly "Y", including "y" or an empty string, sets the
                    // flag to false.
                    if (token[0]["login"].ToString() == "Y")
                    {
                        BeanFactory.User.Login = true;
                    }
                    else
                    {
                        BeanFactory.User.Login = false;
                    }
                    if (token[0]["test"].ToString() == "Y")
                    {
                        BeanFactory.User.Test = true;
                    }
                    else
                    {
                        BeanFactory.User.Test = false;
                    }
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Performs the same login as GetUserLogin, but posts asynchronously and adds the device's
        /// location and address. The whole form is built before the only await, so the shared
        /// dictionaries are no longer read while the request is in flight. On "ok" it sets the same
        /// BeanFactory session and flags as the synchronous version.
        /// </summary>
        public static async Task<bool> GetUserLoginAsync(string pUserID, string pPassword, bool pKeepLogin)
        {
            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                mDicPara.Add("user_password", pPassword);
                mDicPara.Add("keep_login", pKeepLogin ? ("Y") : ("N"));
                mDicPara.Add("token", BeanFactory.User.Token);

                // FuncGPS.CurrentLocation fills this through the ref argument. It stays empty if
                // that call leaves it unchanged.
                string install_address = string.Empty;

                Location location = null;

                // The location lookup takes an activity: MainActivity when it is set, otherwise
                // LoadingActivity, so the lookup still has an activity while MainActivity is null.
                if (BeanFactory.Current.MainActivity != null)
                {
                    location = FuncGPS.CurrentLocation(BeanFactory.Current.MainActivity, ref install_address);
                }
                else
                {
                    location = FuncGPS.CurrentLocation(BeanFactory.Current.LoadingActivity, ref install_address);
                }

                // Newlines are removed so the address goes as a single-line form value.
                mDicPara.Add("install_address", install_address.Replace("\n", ""));
                // If CurrentLocation returns null, reading Latitude throws and the catch returns
                // false, so this login cannot succeed without a location. double.ToString uses the
                // current culture, so a locale with a comma decimal separator sends values such as
                // "37,5".
                mDicPara.Add("install_latitude", location.Latitude.ToString());
                mDicPara.Add("install_longitude", location.Longitude.ToString());

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("USER/LOGIN/", str_value, 3000, false);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];
                    // The mapping is the same as in GetUserLogin: SessionID first, then the four
                    // Y/N flags from result[0].
                    BeanFactory.SessionID = token[0]["session_id"].ToString();

                    if (token[0]["setup"].ToString() == "Y")
                    {
                        BeanFactory.User.Setup = true;
                    }
                    else
                    {
                        BeanFactory.User.Setup = false;
                    }

                    if (token[0]["development"].ToString() == "Y")
                    {
                        BeanFactory.User.Developer = true;
                    }
                    else
                    {
                        BeanFactory.User.Developer = false;
                    }

                    if (token[0]["login"].ToString() == "Y")
                    {
                        BeanFactory.User.Login = true;
                    }
                    else
                    {
                        BeanFactory.User.Login = false;
                    }
                    if (token[0]["test"].ToString() == "Y")
                    {
                        BeanFactory.User.Test = true;
                    }
                    else
                    {
                        BeanFactory.User.Test = false;
                    }
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Ends the session on the server, using the session_id and user_id from Initdic. On "ok"
        /// only BeanFactory.User.UserID is cleared; SessionID and the user flags keep their values.
        /// Later requests therefore send an empty user_id with the old session_id.
        /// </summary>
        public static bool GetUserLogout()
        {
            try
            {
                Initdic();
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LOGOUT/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    BeanFactory.User.UserID = string.Empty;
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Requests an authorization code for pUserID with the action "RESET_PASSWORD". On "ok" the
        /// code itself is returned as the Result message. Otherwise the message is the server's
        /// description, or empty after an exception.
        /// </summary>
        public static Const.Result GetAuthCode(string pUserID)
        {
            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                mDicPara.Add("action", "RESET_PASSWORD");
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/GET_AUTH_CODE/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    // If the reply has no auth_code, this throws and the catch returns a failed
                    // Result with an empty message.
                    return new Const.Result(true, jarry["auth_code"].ToString());
                }
                else
                {
                    return new Const.Result(false, jarry["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return new Const.Result(false, "");
        }

        /// <summary>
        /// Registers a new account. user_id replaces the value from Initdic, and the other fields
        /// are added as new keys. The password goes as passed in, with no hash applied here. Unlike
        /// the login and password methods, the catch returns the exception text from ex.ToString()
        /// as the Result message.
        /// </summary>
        public static Const.Result SignUp(string pUserID, string pPassword, string pNick, string pEmail, string pAgencyCode, string pAddress)
        {
            try
            {
                Initdic();

                mDicPara["user_id"] = pUserID;
                mDicPara.Add("password", pPassword);
                mDicPara.Add("nick", pNick);
                mDicPara.Add("email", pEmail);
                mDicPara.Add("agency_code", pAgencyCode);
                mDicPara.Add("address", pAddress);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/SIGNUP/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Lists the users authorized under pUserID, which defaults to the signed-in user. Each
        /// result row becomes a NodeUserAuth keyed by its row index, with nick, phone and delegate
        /// filled and with email, settings and store and group lists left empty. The returned list
        /// is never null; after an exception it may hold the rows added before the throw.
        /// </summary>
        public static List<NodeUserAuth> GetListAuthFromUserID(string pUserID = "")
        {
            List<NodeUserAuth> lstNodeUserAuth = new List<NodeUserAuth>();

            try
            {
                Initdic();
                // For an empty pUserID, this writes back the same BeanFactory.User.UserID that
                // Initdic already set. A null pUserID does not match the check and replaces
                // user_id with null.
                if (pUserID == string.Empty)
                {
                    pUserID = BeanFactory.User.UserID;
                }

                mDicPara["user_id"] = pUserID;
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_AUTH/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    // token.Count() is the number of rows in result. If result is missing, token
                    // is null, Count() throws ArgumentNullException, and the list comes back
                    // empty.
                    for (int i = 0; i < token.Count(); i++)
                    {
                        lstNodeUserAuth.Add(new NodeUserAuth(i, pUserID, token[i]["nick"].ToString(), string.Empty, token[i]["phone"].ToString(), token[i]["delegate"].ToString(),
                            string.Empty, string.Empty, string.Empty, string.Empty, new List<NodeUserAuthStore>(), new List<NodeUserAuthGroup>()));
                    }

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodeUserAuth;
        }

        /// <summary>
        /// Asynchronous form of GetListAuthFromUserID, with the same defaulting and row mapping.
        /// The form is built before the await.
        /// </summary>
        public static async Task<List<NodeUserAuth>> GetListAuthFromUserIDAsync(string pUserID = "")
        {
            List<NodeUserAuth> lstNodeUserAuth = new List<NodeUserAuth>();

            try
            {
                Initdic();
                if (pUserID == string.Empty)
                {
                    pUserID = BeanFactory.User.UserID;
                }

                mDicPara["user_id"] = pUserID;
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("USER/LIST_AUTH/", str_value, 3000, false);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    for (int i = 0; i < token.Count(); i++)
                    {
                        lstNodeUserAuth.Add(new NodeUserAuth(i, pUserID, token[i]["nick"].ToString(), string.Empty, token[i]["phone"].ToString(), token[i]["delegate"].ToString(),
                            string.Empty, string.Empty, string.Empty, string.Empty, new List<NodeUserAuthStore>(), new List<NodeUserAuthGroup>()));
                    }

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodeUserAuth;
        }

        /// <summary>
        /// Turns a flat list of user and store rows into one NodeUserAuth per authorized phone,
        /// each carrying the stores from its rows. A row is grouped by comparing its phone with the
        /// previous row's phone, so rows for one phone must arrive next to each other; a phone that
        /// reappears later becomes a second entry. Keys run 0, 1, 2 in output order.
        /// </summary>
        public static List<NodeUserAuth> GetListAuthStoreFromUserID(string pUserID)
        {
            string phone = string.Empty;
            List<NodeUserAuth> lstNodeUserAuth = new List<NodeUserAuth>();
            List<NodeUserAuthStore> lstNodeUserStoreAuth = new List<NodeUserAuthStore>();

            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_AUTH_STORE/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    // Counts the blocks written so far and becomes each new entry's key.
                    int m_auth_tree_key = 0;

                    for (int i = 0; i < token.Count(); i++)
                    {
                        // Example with phones A, A, B: rows 0 and 1 collect two stores. At row 2
                        // the phone changes, so an entry with key 0 is built from row 1's user
                        // fields and both stores, and row 2 starts a new list. After the loop, the
                        // last block becomes key 1 with one store. The empty-phone check skips the
                        // flush on the first row, and it also makes a row that follows an empty
                        // phone field join that row's group.
                        if (phone != "")
                        {
                            if (phone != token[i]["phone"].ToString())
                            {
                                if (lstNodeUserStoreAuth.Count > 0)
                                {
                                    // When the last row of the block has delegate "Y", the
                                    // collected stores are dropped and the entry gets an empty
                                    // store list.
                                    if (token[i - 1]["delegate"].ToString() == "Y")
                                    {
                                        lstNodeUserStoreAuth = new List<NodeUserAuthStore>();
                                    }

                                    // User fields come from row i - 1, the last row of the
                                    // finished block. i is at least 1 here because phone becomes
                                    // non-empty only after a row has been processed.
                                    lstNodeUserAuth.Add(new NodeUserAuth(m_auth_tree_key, token[i - 1]["user_id"].ToString(), token[i - 1]["nick"].ToString(), string.Empty, token[i - 1]["phone"].ToString(), token[i - 1]["delegate"].ToString(),
                                        string.Empty, string.Empty, string.Empty, string.Empty, lstNodeUserStoreAuth, new List<NodeUserAuthGroup>()));
                                    m_auth_tree_key++;
                                    // A new list is needed because the previous one now belongs to
                                    // the entry just added.
                                    lstNodeUserStoreAuth = new List<NodeUserAuthStore>();
                                }
                            }
                        }


                        NodeUserAuthStore nodeUserStoreAuth = new NodeUserAuthStore(token[i]["addr"].ToString(), token[i]["store_id"].ToString(), token[i]["store_name"].ToString(),
                            token[i]["store_auth_view"].ToString(), token[i]["store_auth_manager"].ToString());
                        // Each row adds exactly one store to the current block. At a phone change
                        // this happens after the flush above, so the row opens the new block.
                        lstNodeUserStoreAuth.Add(nodeUserStoreAuth);

                        // Kept for the comparison on the next row.
                        phone = token[i]["phone"].ToString();
                    }

                    //마지막은 이쪽에서 추가한다
                    if (lstNodeUserStoreAuth.Count > 0)
                    {
                        // The final block has no following row to trigger a flush, so it is built
                        // here from the last row. The delegate rule is the same as inside the
                        // loop.
                        if (token[token.Count() - 1]["delegate"].ToString() == "Y")
                        {
                            lstNodeUserStoreAuth = new List<NodeUserAuthStore>();
                        }

                        lstNodeUserAuth.Add(new NodeUserAuth(m_auth_tree_key, token[token.Count() - 1]["user_id"].ToString(), token[token.Count() - 1]["nick"].ToString(), string.Empty, token[token.Count() - 1]["phone"].ToString(), token[token.Count() - 1]["delegate"].ToString(),
                            string.Empty, string.Empty, string.Empty, string.Empty, lstNodeUserStoreAuth, new List<NodeUserAuthGroup>()));
                        lstNodeUserStoreAuth = new List<NodeUserAuthStore>();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodeUserAuth;
        }

        /// <summary>
        /// Uses the same adjacent-phone grouping as GetListAuthStoreFromUserID, but over group
        /// rows. Each entry gets NodeUserAuthGroup items and an empty store list.
        /// </summary>
        public static List<NodeUserAuth> GetListAuthGroupFromUserID(string pUserID)
        {
            string phone = string.Empty;
            List<NodeUserAuth> lstNodeUserAuth = new List<NodeUserAuth>();
            List<NodeUserAuthGroup> lstNodeUserGroupAuth = new List<NodeUserAuthGroup>();

            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_AUTH_GROUP/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    int m_auth_tree_key = 0;

                    for (int i = 0; i < token.Count(); i++)
                    {
                        if (phone != "")
                        {
                            if (phone != token[i]["phone"].ToString())
                            {
                                if (lstNodeUserGroupAuth.Count > 0)
                                {
                                    // Delegate "Y" on the last row of the block again empties that
                                    // entry's group list.
                                    if (token[i - 1]["delegate"].ToString() == "Y")
                                    {
                                        lstNodeUserGroupAuth = new List<NodeUserAuthGroup>();
                                    }
                                    lstNodeUserAuth.Add(new NodeUserAuth(m_auth_tree_key, token[i - 1]["user_id"].ToString(), token[i - 1]["nick"].ToString(), string.Empty, token[i - 1]["phone"].ToString(), token[i - 1]["delegate"].ToString(),
                                        string.Empty, string.Empty, string.Empty, string.Empty, new List<NodeUserAuthStore>(), lstNodeUserGroupAuth));
                                    m_auth_tree_key++;
                                    lstNodeUserGroupAuth = new List<NodeUserAuthGroup>();
                                }
                            }
                        }


                        // Group rows are read from list_addr, where the store version reads addr.
                        NodeUserAuthGroup nodeUserGroupAuth = new NodeUserAuthGroup(token[i]["list_addr"].ToString(), token[i]["group_id"].ToString(), token[i]["group_name"].ToString(),
                            token[i]["group_auth_view"].ToString(), token[i]["group_auth_manager"].ToString());
                        lstNodeUserGroupAuth.Add(nodeUserGroupAuth);

                        phone = token[i]["phone"].ToString();
                    }

                    //마지막은 이쪽에서 추가한다
                    if (lstNodeUserGroupAuth.Count > 0)
                    {
                        if (token[token.Count() - 1]["delegate"].ToString() == "Y")
                        {
                            lstNodeUserGroupAuth = new List<NodeUserAuthGroup>();
                        }
                        lstNodeUserAuth.Add(new NodeUserAuth(m_auth_tree_key, token[token.Count() - 1]["user_id"].ToString(), token[token.Count() - 1]["nick"].ToString(), string.Empty, token[token.Count() - 1]["phone"].ToString(), token[token.Count() - 1]["delegate"].ToString(),
                            string.Empty, string.Empty, string.Empty, string.Empty, new List<NodeUserAuthStore>(), lstNodeUserGroupAuth));
                        lstNodeUserGroupAuth = new List<NodeUserAuthGroup>();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodeUserAuth;
        }

        /// <summary>
        /// Loads a single user's entry. Each row's store goes into one list, and the user fields,
        /// including email and the setting, alarm and siren values, are taken from the last row.
        /// The key is always 0. When the call fails or returns no rows, the result is the object
        /// made by NodeUserAuth's parameterless constructor, not null.
        /// </summary>
        public static NodeUserAuth GetListAuthStoreFromUserIDPhone(string pUserID)
        {
            string phone = string.Empty;
            NodeUserAuth lstNodeUserAuth = new NodeUserAuth();
            List<NodeUserAuthStore> lstNodeUserStoreAuth = new List<NodeUserAuthStore>();

            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_AUTH_PHONE/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    int m_auth_tree_key = 0;

                    for (int i = 0; i < token.Count(); i++)
                    {
                        NodeUserAuthStore nodeUserStoreAuth = new NodeUserAuthStore(token[i]["addr"].ToString(), token[i]["store_id"].ToString(), token[i]["store_name"].ToString(),
                            token[i]["store_auth_view"].ToString(), token[i]["store_auth_manager"].ToString());
                        // Each row adds one store, and no phone comparison is made here.
                        lstNodeUserStoreAuth.Add(nodeUserStoreAuth);
                    }

                    //마지막은 이쪽에서 추가한다
                    if (lstNodeUserStoreAuth.Count > 0)
                    {


                        // The last row's user fields are used for the whole list, whatever the
                        // earlier rows contain.
                        lstNodeUserAuth = new NodeUserAuth(m_auth_tree_key, token[token.Count() - 1]["user_id"].ToString(), token[token.Count() - 1]["nick"].ToString(), token[token.Count() - 1]["user_email"].ToString(), token[token.Count() - 1]["phone"].ToString(), token[token.Count() - 1]["delegate"].ToString(),
                            token[token.Count() - 1]["setting_cctv"].ToString(), token[token.Count() - 1]["is_auto_alarm"].ToString(), token[token.Count() - 1]["is_alarm_alarm"].ToString(), token[token.Count() - 1]["is_siren"].ToString(), lstNodeUserStoreAuth, new List<NodeUserAuthGroup>());
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodeUserAuth;
        }

        /// <summary>
        /// Asynchronous version of GetListAuthStoreFromUserIDPhone with the same mapping, except
        /// that it returns null, not a default NodeUserAuth, when the call fails or no rows come
        /// back. Callers switching between the two must handle that difference.
        /// </summary>
        public static async Task<NodeUserAuth> GetListAuthStoreFromUserIDPhoneAsync(string pUserID)
        {
            string phone = string.Empty;
            NodeUserAuth userAuth = null;
            List<NodeUserAuthStore> lstNodeUserStoreAuth = new List<NodeUserAuthStore>();

            try
            {
                Initdic();
                mDicPara["user_id"] = pUserID;
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("USER/LIST_AUTH_PHONE/", str_value, 3000, false);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    int m_auth_tree_key = 0;

                    for (int i = 0; i < token.Count(); i++)
                    {
                        NodeUserAuthStore nodeUserStoreAuth = new NodeUserAuthStore(token[i]["addr"].ToString(), token[i]["store_id"].ToString(), token[i]["store_name"].ToString(),
                            token[i]["store_auth_view"].ToString(), token[i]["store_auth_manager"].ToString());
                        lstNodeUserStoreAuth.Add(nodeUserStoreAuth);
                    }

                    //마지막은 이쪽에서 추가한다
                    if (lstNodeUserStoreAuth.Count > 0)
                    {


                        userAuth = new NodeUserAuth(m_auth_tree_key, token[token.Count() - 1]["user_id"].ToString(), token[token.Count() - 1]["nick"].ToString(), token[token.Count() - 1]["user_email"].ToString(), token[token.Count() - 1]["phone"].ToString(), token[token.Count() - 1]["delegate"].ToString(),
                            token[token.Count() - 1]["setting_cctv"].ToString(), token[token.Count() - 1]["is_auto_alarm"].ToString(), token[token.Count() - 1]["is_alarm_alarm"].ToString(), token[token.Count() - 1]["is_siren"].ToString(), lstNodeUserStoreAuth, new List<NodeUserAuthGroup>());
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return userAuth;
        }

        /// <summary>
        /// Removes the authorization for pAuthPhone under the account given by Initdic's user_id
        /// and session_id. The Result message is empty on "ok", the server's description otherwise,
        /// or the exception text if anything throws, including a missing description.
        /// </summary>
        public static Const.Result DeleteUserAuth(string pAuthPhone)
        {
            try
            {
                Initdic();
                mDicPara.Add("auth_phone", pAuthPhone);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/DELETE_AUTH/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Adds pAuthPhone as an authorized user with the nickname pNick. It uses the same Result
        /// convention as DeleteUserAuth.
        /// </summary>
        public static Const.Result InsertUserAuth(string pAuthPhone, string pNick)
        {
            try
            {
                Initdic();
                mDicPara.Add("auth_phone", pAuthPhone);
                mDicPara.Add("nick", pNick);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/INSERT_AUTH/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends the whole edited user list in one JSON request. A trailing entry in the ADD state
        /// is first removed from the caller's list. The list is then converted with
        /// FuncDictionary.GetJSON, placed under "data" next to "auth", and serialized.
        /// </summary>
        public static async Task<bool> SetUserList(List<NodeUserAuth> pListNodeUserAuth)
        {
            try
            {
                Initdic();

                // The list must not be empty, since reading the last element of an empty list
                // throws. That throw is caught below and the method returns false.
                NodeUserAuth nodeUserAuth = pListNodeUserAuth[pListNodeUserAuth.Count - 1];
                // Only the last entry is checked; an ADD entry anywhere else in the list is sent.
                if (nodeUserAuth.eCardViewState == Const.eCardViewState.ADD)
                {
                    // Remove changes pListNodeUserAuth itself, so the caller sees the shorter list
                    // after this call.
                    pListNodeUserAuth.Remove(nodeUserAuth);
                }


                List<Dictionary<string, string>> lstResult = new List<Dictionary<string, string>>();
                lstResult = FuncDictionary<NodeUserAuth>.GetJSON(pListNodeUserAuth, false);
                // Initdic cleared mListDic, so "data" cannot already be present and this Add does
                // not throw.
                mListDic.Add("data", lstResult);

                // Indented formatting only adds whitespace; the JSON content is the same.
                string str_value = JsonConvert.SerializeObject(mListDic, Formatting.Indented);

                // This post uses a timeout value of 20000 instead of the 3000 used by most methods
                // here.
                JObject jarry = await FuncHttpUtilManager.PostWebRequstJSONAsync("USER/SET_USER_LIST/", str_value, 20000, false);
                JToken token = jarry["status"];

                // Only "ok" returns true. "ng", any other status and a caught exception all
                // return false.
                if (token.ToString() == "ok")
                {
                    token = jarry["result"];
                    return true;
                }
                else if (token.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Grants pAuthPhone view rights, manager rights, or both on one store. The two flags go as
        /// "Y" or "N", and the Result convention is the same as in DeleteUserAuth.
        /// </summary>
        public static Const.Result InsertUserAuthStore(string pAuthPhone, string pStoreID, bool pStoreAuthView, bool pStoreAuthManager)
        {
            try
            {
                Initdic();
                mDicPara.Add("auth_phone", pAuthPhone);
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("store_auth_view", pStoreAuthView ? ("Y") : ("N"));
                mDicPara.Add("store_auth_manager", pStoreAuthManager ? ("Y") : ("N"));

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/INSERT_AUTH_STORE/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends auth_phone and nick to USER/INSERT_AUTH/, the same request InsertUserAuth makes,
        /// with the same Result convention.
        /// </summary>
        public static Const.Result InsertUserAuth2(string pAuthPhone, string pNick, List<NodeUserAuthStore> plstUserAuth2Store)
        {
            try
            {
                Initdic();
                mDicPara.Add("auth_phone", pAuthPhone);
                mDicPara.Add("nick", pNick);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/INSERT_AUTH/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends a new nick for pAuthPhone to USER/UPDATE_AUTH/. Result message: empty on "ok",
        /// otherwise the description or the exception text.
        /// </summary>
        public static Const.Result UpdateUserAuth(string pAuthPhone, string pNick)
        {
            try
            {
                Initdic();
                mDicPara.Add("auth_phone", pAuthPhone);
                mDicPara.Add("nick", pNick);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_AUTH/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sets the delegate value for pAuthPhone. It defaults to "Y" and is sent as given; the
        /// list methods above treat only "Y" as delegate.
        /// </summary>
        public static Const.Result UpdateUserAuthDelegate(string pAuthPhone, string pDelegate = "Y")
        {
            try
            {
                Initdic();
                mDicPara.Add("auth_phone", pAuthPhone);
                mDicPara.Add("delegate", pDelegate);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_AUTH_DELEGATE/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Lists accounts linked to this device. The request carries only Initdic's fields, so
        /// phone_number and imei are the only device data sent. Each row becomes a NodeUser keyed
        /// by its row index, and the list is empty on failure.
        /// </summary>
        public static List<NodeUser> GetListUserFromPhone()
        {
            List<NodeUser> lstNodes = new List<NodeUser>();

            try
            {
                Initdic();
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_FROM_PHONE/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    for (int i = 0; i < token.Count(); i++)
                    {
                        // Keys are row indexes, so they restart at 0 on each call.
                        lstNodes.Add(new NodeUser(i, token[i]["user_id"].ToString(), token[i]["nick"].ToString(), token[i]["phone"].ToString(), token[i]["memo"].ToString(), token[i]["manager"].ToString()));
                    }

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodes;
        }

        /// <summary>
        /// Asynchronous form of GetListUserFromPhone, with the same rows and mapping.
        /// </summary>
        public static async Task<List<NodeUser>> GetListUserFromPhoneAsync()
        {
            List<NodeUser> lstNodes = new List<NodeUser>();

            try
            {
                Initdic();
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("USER/LIST_FROM_PHONE/", str_value, 3000, false);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    for (int i = 0; i < token.Count(); i++)
                    {
                        lstNodes.Add(new NodeUser(i, token[i]["user_id"].ToString(), token[i]["nick"].ToString(), token[i]["phone"].ToString(), token[i]["memo"].ToString(), token[i]["manager"].ToString()));
                    }

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodes;
        }

        /// <summary>
        /// Sends pMacAddress as mac_address and keeps only user_id from each row, through
        /// NodeUser's two-argument constructor. The list is empty on failure.
        /// </summary>
        public static async Task<List<NodeUser>> GetListUserFromGatewayAsync(string pMacAddress)
        {
            List<NodeUser> lstNodes = new List<NodeUser>();

            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("USER/LIST_FROM_GATEWAY/", str_value, 3000, false);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    for (int i = 0; i < token.Count(); i++)
                    {
                        lstNodes.Add(new NodeUser(i, token[i]["user_id"].ToString()));
                    }

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodes;
        }

        /// <summary>
        /// Saves three on/off settings as "Y" or "N". On failure the Result message is the server's
        /// description or the exception text.
        /// </summary>
        public static Const.Result Setting(bool pSettingCCTVView, bool pIsAlarm, bool pIsSiren)
        {
            try
            {
                Initdic();
                mDicPara.Add("setting_cctv_view", pSettingCCTVView ? ("Y") : ("N"));
                mDicPara.Add("setting_is_alarm", pIsAlarm ? ("Y") : ("N"));
                mDicPara.Add("setting_is_siren", pIsSiren ? ("Y") : ("N"));

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/SETTING/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else { return new Const.Result(false, jarry["description"].ToString()); }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Const.Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends the new nickname under nick_name, a different key from the "nick" used by the
        /// authorized-user methods. Returns true only for status "ok".
        /// </summary>
        public static bool UpdateUserNickName(string pNickName)
        {
            try
            {
                Initdic();
                mDicPara.Add("nick_name", pNickName);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_NICK_NAME/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Sends two memo fields and an address, with the address under the key signup_address.
        /// </summary>
        public static bool UpdateUserMemo(string pMemo, string pMemo2, string pAddress)
        {
            try
            {
                Initdic();
                mDicPara.Add("memo", pMemo);
                mDicPara.Add("memo2", pMemo2);
                mDicPara.Add("signup_address", pAddress);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_MEMO/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Sends the new email address. Returns true only for status "ok"; a failure or exception
        /// gives false.
        /// </summary>
        public static bool UpdateUserEmail(string pEmail)
        {
            try
            {
                Initdic();
                mDicPara.Add("email", pEmail);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_EMAIL/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Reads CCTV entries, optionally narrowed by group_id and cr_time. The return value has
        /// three cases: the filled list on "ok", an empty list on "ng", and null for any other
        /// status or an exception.
        /// </summary>
        public static List<NodeCCTV> GetListCCTV(string pGroupID = "", string pCRTime = "")
        {
            List<NodeCCTV> lstIndoorCCTV = new List<NodeCCTV>();
            try
            {
                Initdic();
                // Both filters are always added, as empty form values when not given.
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("cr_time", pCRTime);


                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_CCTV/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    for (int i = 0; i < token.Count(); i++)
                    {
                        // Each row maps to NodeCCTV by position, so the order of these reads must
                        // match the constructor's parameter order.
                        lstIndoorCCTV.Add(new NodeCCTV(token[i]["addr"].ToString(), token[i]["group_id"].ToString(), token[i]["cctv_seq"].ToString(), token[i]["cr_time"].ToString(), token[i]["cctv_url"].ToString(), token[i]["cctv_url_ref"].ToString(),
                            token[i]["cctv_address"].ToString(), token[i]["cctv_address2"].ToString(), token[i]["cctv_type"].ToString(), token[i]["cctv_channel"].ToString(),
                            token[i]["cctv_id"].ToString(), token[i]["cctv_password"].ToString(), token[i]["cctv_name"].ToString(), token[i]["comments"].ToString(), token[i]["command_url"].ToString(), token[i]["command_address"].ToString(),
                            token[i]["command_left"].ToString(), token[i]["command_right"].ToString(), token[i]["command_up"].ToString(), token[i]["command_down"].ToString(), token[i]["command_stop"].ToString(), token[i]["command_stop"].ToString(), token[i]["command_stop"].ToString(), token[i]["command_stop"].ToString(),
                                token[i]["command_zoom_in"].ToString(), token[i]["command_zoom_out"].ToString()));
                    }


                    return lstIndoorCCTV;
                }
                else if (token.ToString() == "ng")
                {
                    // An "ng" status is treated as "no cameras", not as an error.
                    return lstIndoorCCTV;

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // This is reached for any status other than "ok" or "ng" and after an exception, so
            // callers must check for null.
            return null;
        }

        /// <summary>
        /// Finds one camera by its cr_time: it calls GetListCCTV with an empty group filter and
        /// returns the first entry. It returns null when nothing matches, when the status is "ng",
        /// or when GetListCCTV returns null; in that last case reading Count throws and the catch
        /// below handles it.
        /// </summary>
        public static NodeCCTV GetCCTV(string pCRTime)
        {
            List<NodeCCTV> lstIndoorCCTV = new List<NodeCCTV>();
            try
            {
                // GetListCCTV catches and logs its own failures, so the catch here only sees
                // errors from the lines that follow.
                lstIndoorCCTV = GetListCCTV("", pCRTime);

                if (lstIndoorCCTV.Count > 0)
                {
                    return lstIndoorCCTV[0];
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return null;
        }

        /// <summary>
        /// Registers a camera with its stream URLs, login, name and the movement and zoom command
        /// strings, all sent as form fields. When the status is not "ok", the raw reply is written
        /// to the console and false is returned.
        /// </summary>
        public static bool AddCCTV(string pAddr, string pCCTVType, string pChannel, string pCCTVURL, string pCCTVURLRef,
            string pCCTVAddress, string pCCTVAddress2, string pCommandURL, string pCommandAddress,
            string pCCTVUserID, string pCCTVPassword, string pCCTVName, string pCommandLeft, string pCommandRight, string pCommandUp, string pCommandDown, string pCommandStop, string pCommandZoomIn, string pCommandZoomOut)
        {
            try
            {
                Initdic();
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("cctv_type", pCCTVType);
                mDicPara.Add("cctv_channel", pChannel);
                mDicPara.Add("cctv_url", pCCTVURL);
                mDicPara.Add("cctv_url_ref", pCCTVURLRef);
                mDicPara.Add("cctv_address", pCCTVAddress);
                mDicPara.Add("cctv_address2", pCCTVAddress2);
                mDicPara.Add("command_url", pCommandURL);
                mDicPara.Add("command_address", pCommandAddress);

                mDicPara.Add("cctv_id", pCCTVUserID);
                mDicPara.Add("cctv_password", pCCTVPassword);
                mDicPara.Add("cctv_name", pCCTVName);
                mDicPara.Add("command_left", pCommandLeft);
                mDicPara.Add("command_right", pCommandRight);
                mDicPara.Add("command_up", pCommandUp);
                mDicPara.Add("command_down", pCommandDown);
                mDicPara.Add("command_stop", pCommandStop);
                mDicPara.Add("command_zoom_in", pCommandZoomIn);
                mDicPara.Add("command_zoom_out", pCommandZoomOut);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/ADD_CCTV/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }
                Console.Write(jarry.ToString());
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Sends the same fields as AddCCTV plus cr_time, which selects the camera. GetListCCTV
        /// returns that cr_time with each entry.
        /// </summary>
        public static bool UpdateCCTV(string pCCTVCRTime, string pAddr, string pCCTVType, string pChannel, string pCCTVURL, string pCCTVURLRef,
            string pCCTVAddress, string pCCTVAddress2, string pCommandURL, string pCommandAddress,
            string pCCTVUserID, string pCCTVPassword, string pCCTVName, string pCommandLeft, string pCommandRight, string pCommandUp, string pCommandDown, string pCommandStop, string pCommandZoomIn, string pCommandZoomOut)
        {
            try
            {
                Initdic();

                mDicPara.Add("cr_time", pCCTVCRTime);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("cctv_type", pCCTVType);
                mDicPara.Add("cctv_channel", pChannel);
                mDicPara.Add("cctv_url", pCCTVURL);
                mDicPara.Add("cctv_url_ref", pCCTVURLRef);
                mDicPara.Add("cctv_address", pCCTVAddress);
                mDicPara.Add("cctv_address2", pCCTVAddress2);
                mDicPara.Add("command_url", pCommandURL);
                mDicPara.Add("command_address", pCommandAddress);
                mDicPara.Add("cctv_id", pCCTVUserID);
                mDicPara.Add("cctv_password", pCCTVPassword);
                mDicPara.Add("cctv_name", pCCTVName);
                mDicPara.Add("command_left", pCommandLeft);
                mDicPara.Add("command_right", pCommandRight);
                mDicPara.Add("command_up", pCommandUp);
                mDicPara.Add("command_down", pCommandDown);
                mDicPara.Add("command_stop", pCommandStop);
                mDicPara.Add("command_zoom_in", pCommandZoomIn);
                mDicPara.Add("command_zoom_out", pCommandZoomOut);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/UPDATE_CCTV/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Deletes the camera whose cr_time matches pCCTVCRTime. True only for status "ok".
        /// </summary>
        public static bool DeleteCCTV(string pCCTVCRTime)
        {
            try
            {
                Initdic();
                mDicPara.Add("cr_time", pCCTVCRTime);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSON("USER/DELETE_CCTV/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Fetches history rows for search_user_id between pFrom and pTo, which are sent as given
        /// without a format check here. search_user_id is a separate key, so the signed-in user's
        /// user_id from Initdic is still sent. It uses a 20000 timeout value, and the list is empty
        /// on failure.
        /// </summary>
        public static List<NodeAppHistory> GetListAppHistory(string pUserID, string pFrom, string pTo)
        {
            List<NodeAppHistory> lstAppHistory = new List<NodeAppHistory>();

            try
            {
                Initdic();
                mDicPara.Add("search_user_id", pUserID);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/LIST_APP_HISTORY/", str_value, 20000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];

                    for (int i = 0; i < token.Count(); i++)
                    {
                        // Each row maps by position to NodeAppHistory's ten arguments.
                        lstAppHistory.Add(new NodeAppHistory(token[i]["txn_time"].ToString(), token[i]["phone"].ToString(), token[i]["user_id"].ToString(), token[i]["action1"].ToString(), token[i]["action2"].ToString(), token[i]["action3"].ToString(),
                            token[i]["action4"].ToString(), token[i]["data"].ToString(), token[i]["result"].ToString(), token[i]["ver"].ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstAppHistory;
        }

        /// <summary>
        /// Returns the fields of the first result object as name and value strings. Nested objects
        /// or arrays become their JSON text through ToString. If result is empty or result[0] is
        /// not an object, the indexing or the JProperty cast throws, and the dictionary is returned
        /// with whatever was added before the throw.
        /// </summary>
        public static Dictionary<string, string> GetInfomation()
        {
            Dictionary<string, string> dicInfo = new Dictionary<string, string>();

            try
            {
                Initdic();

                string str_value = FuncHttpUtilManager.http_build_query(mDicPara);  // POST 방식으로 호출
                JObject jarry = FuncHttpUtilManager.PostWebRequstJSONConfirm("USER/INFO/", str_value, 3000);
                JToken token = jarry["status"];

                if (token.ToString() == "ok")
                {
                    token = jarry["result"];
                    // Only result[0] is read; any further elements are ignored.
                    foreach (JToken item in token[0])
                    {
                        JProperty prop = (JProperty)item;
                        // Dictionary.Add would throw on a repeated name, but a JObject holds each
                        // property name only once.
                        dicInfo.Add(prop.Name, prop.Value.ToString());
                    }

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return dicInfo;
        }
    }
}
