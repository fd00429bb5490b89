/*
 * Fills Android Spinner and ListView widgets with choices and sets which row starts out selected.
 * Most methods get a list first: code-dictionary entries from DMLInfo or FuncDictionary, gateways,
 * users, stores, firmware or IR records, or numeric and time ranges built in a loop. They wrap the
 * list in an ArrayAdapter or SpinnerImageAdapter, assign it, and then choose a row by key, value,
 * default flag or row index. Generated lists go through the nested Spinner<T>.ListValue helper
 * first, and the caller's own SetSelection then overrides the row that helper picked. Errors are
 * passed to FuncLog.LogWrite and the method returns false, null or the list as far as it was
 * built; SwitchSelected instead throws the exception again.
 */
namespace PelteLin.Common
{

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Android.Content;
    using Android.Graphics.Drawables;
    using Android.Widget;

    using PelteLin.Models;
    using PelteLin.REST;
    using PelteLin.Adapters;

    using static PelteLin.Common.FuncControl;

    /// <summary>
    /// Static helpers with no fields of their own. The only shared state they touch is
    /// BeanFactory.Current.listGateway, which SpinnerGatewayList reads and may fill, and
    /// BeanFactory.User.UserID, which SpinnerStore reads.
    /// </summary>
    class FuncControl
    {
          #region SpinnerCode

        /// <summary>
        /// Loads the entries for pCodeType from DMLInfo.CodeDictionary with its second argument
        /// false. It binds them using the platform's simple spinner item and drop-down layouts,
        /// then selects the row given by a matching entry's stored position field rather than by a
        /// search of the adapter rows. The result is false only if an exception was caught. An
        /// unmatched key or a missing default entry still returns true and keeps whatever row the
        /// Spinner chose for its new adapter.
        /// </summary>
        public static bool SpinnerCode(string pCodeType, ref Spinner pSpinner, Context pContext, string pCodeKey = "", bool pAll = false, Const.eAlignH pAlignH = Const.eAlignH.Left)
        {
            try
            {
                List<NodeCode> lstCode = new List<NodeCode>();
                lstCode = DMLInfo.CodeDictionary(pCodeType, false);

                if (pAll)
                {
                    // Inserting "전체" at index 0 does not renumber the other entries, so the
                    // selection below adds one to their stored position values.
                    lstCode.Insert(0, new NodeCode("", "", "전체"));
                }

                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, lstCode);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                pSpinner.Adapter = adapter;

                // An empty key means the entry flagged defaultSet is used. Find returns the first
                // match, so if several entries carry the flag, the earliest one in the list wins.
                if (pCodeKey == string.Empty)
                {
                    NodeCode nodeCode = lstCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        // Worked case: with pAll, a default entry whose stored position is 2 sits
                        // at row 3 after the insert, so SetSelection receives 2 + 1 = 3.
                        pSpinner.SetSelection(nodeCode.position + (pAll ? 1 : 0));
                    }
                }
                else
                {
                    // Key comparison uses ordinal, case-sensitive string equality, so "a01" does
                    // not match "A01".
                    NodeCode nodeCode = lstCode.Find((n) => { return n.Key == pCodeKey; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position + (pAll ? 1 : 0));
                    }
                }
            }
            catch (Exception ex)
            {
                // The adapter may already be assigned when an exception is caught here. The
                // spinner can therefore show the new list with no chosen selection, and the method
                // reports false.
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the enum's name as the code type to the string overload. That overload catches
        /// its own exceptions, so its bool result is ignored here and this overload returns true
        /// unless the call itself throws.
        /// </summary>
        public static bool SpinnerCode(Const.eCodeType pCodeType, ref Spinner pSpinner, Context pContext, string pCodeKey = "", bool pAll = false, Const.eAlignH pAlignH = Const.eAlignH.Left)
        {
            try
            {
                SpinnerCode(pCodeType.ToString(), ref pSpinner, pContext, pCodeKey, pAll, pAlignH);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        // cbo 셋팅
        public static bool SpinnerCode_DefaultKey(Const.eCodeType pCodeType, ref Spinner cbo, Context pContext, string pCodeKey = "", Const.eAlignH pAlignH = Const.eAlignH.Left,
            System.Boolean AllSeleted = false)
        {
            // Gets its entries from FuncDictionary.InfoCodeList, which receives AllSeleted,
            // instead of from DMLInfo. It locates the row by walking the adapter rather than by
            // trusting stored position values, so the index it selects is always the real row.
            try
            {
                List<NodeCode> mListKey = new List<NodeCode>();
                mListKey = FuncDictionary.InfoCodeList(pCodeType, AllSeleted);

                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, mListKey);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                cbo.Adapter = adapter;

                // The loop stops at the first row that matches. If no row matches, the spinner
                // keeps the selection it gave the new adapter.
                for (int i = 0; i < cbo.Adapter.Count; i++)
                {
                    // pCodeKey does not change inside the loop. The branch is the same for every
                    // row: an empty key looks for defaultSet, and any other key looks for an equal
                    // Key.
                    if (pCodeKey == string.Empty)
                    {
                        if (((NodeCode)cbo.Adapter.GetItem(i)).defaultSet)
                        {
                            cbo.SetSelection(i);
                            break;
                        }
                    }
                    else
                    {
                        if (((NodeCode)cbo.Adapter.GetItem(i)).Key == pCodeKey)
                        {
                            cbo.SetSelection(i);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        // cbo 셋팅
        public static bool SpinnerCodeImage(Const.eCodeType pCodeType, ref Spinner pSpinner, Context pContext, string pCodeKey = "", Const.eAlignH pAlignH = Const.eAlignH.Left,
            System.Boolean AllSeleted = false)
        {
            try
            {
                // Gets its entries from DMLInfo.CodeDictionary with AllSeleted as the second
                // argument and binds them through SpinnerImageAdapter with the app's
                // spinnerimageitem layout. No drop-down resource is set here.
                List<NodeCode> lstCode = new List<NodeCode>();
                lstCode = DMLInfo.CodeDictionary(pCodeType, AllSeleted);

                SpinnerImageAdapter adapter = new SpinnerImageAdapter(pContext, Resource.Layout.spinnerimageitem, lstCode);
                pSpinner.Adapter = adapter;

                if (pCodeKey == string.Empty)
                {
                    NodeCode nodeCode = lstCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        // The stored position is used exactly as it is, with no offset for
                        // AllSeleted. Unlike the string SpinnerCode overload, no row is inserted
                        // in this method.
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
                else
                {
                    NodeCode nodeCode = lstCode.Find((n) => { return n.Key == pCodeKey; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        // Spinner 셋팅
        public static List<NodeCode> SpinnerCode_DefaultValue(Const.eCodeType pCodeType, ref Spinner pSpinner, Context pContext, string pCodeValue = "", Const.eAlignH pAlignH = Const.eAlignH.Left,
            System.Boolean AllSeleted = false)
        {
            // Returns the bound list so the caller can map a later selection back to its NodeCode.
            // The catch path returns null instead of this list.
            List<NodeCode> lstCode = new List<NodeCode>();
            try
            {
                lstCode = DMLInfo.CodeDictionary(pCodeType, AllSeleted);

                // The closed view uses the app's own spinneritem layout, while the drop-down rows
                // use the platform layout.
                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Resource.Layout.spinneritem, lstCode);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                pSpinner.Adapter = adapter;

                // Unlike the Key-based methods, a non-empty argument here is compared with each
                // entry's codeValue.
                if (pCodeValue == string.Empty)
                {
                    NodeCode nodeCode = lstCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
                else
                {
                    NodeCode nodeCode = lstCode.Find((n) => { return n.codeValue == pCodeValue; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return null;
            }

            return lstCode;
        }

        /// <summary>
        /// Binds a list supplied by the caller. When pRePosition is true, it first rewrites each
        /// NodeCode's position field, which changes the caller's objects. A key match takes
        /// priority over a subKey match, and a stored position is used only when it is less than
        /// the adapter's row count.
        /// </summary>
        public static bool SpinnerCode(List<NodeCode> pLstNodeCode, ref Spinner pSpinner, Context pContext, bool pRePosition = false, string pCodeKey = "", string pCodeSubKey = "", Const.eAlignH pAlignH = Const.eAlignH.Left)
        {
            try
            {
                // Renumbering makes the stored position equal to the list index. For example,
                // entries with positions 5, 7 and 9 become 0, 1 and 2, so the selections below
                // pick the right rows.
                if (pRePosition)
                {
                    int position = 0;
                    foreach (NodeCode nodeCode in pLstNodeCode)
                    {
                        nodeCode.position = position;
                        position++;
                    }
                }

                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, pLstNodeCode);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                pSpinner.Adapter = adapter;

                if (pCodeKey == string.Empty && pCodeSubKey == string.Empty)
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        // A stale position is skipped rather than passed on. For example, a
                        // default entry with position 4 in a three-row adapter leaves the
                        // selection unchanged.
                        if (pSpinner.Adapter.Count > nodeCode.position)
                        {
                            pSpinner.SetSelection(nodeCode.position);
                        }
                    }
                    else
                    {
                        // When no entry is flagged as default, the first row is selected
                        // explicitly, but only if the list has any rows.
                        if (pSpinner.Adapter.Count > 0)
                        {
                            pSpinner.SetSelection(0);
                        }
                    }
                }
                else
                {
                    // When both pCodeKey and pCodeSubKey are given, only pCodeKey is used for the
                    // search.
                    NodeCode nodeCode = null;
                    if (pCodeKey != string.Empty)
                    {
                        nodeCode = pLstNodeCode.Find((n) => { return n.Key == pCodeKey; });
                    }
                    else if (pCodeSubKey != string.Empty)
                    {
                        nodeCode = pLstNodeCode.Find((n) => { return n.subKey == pCodeSubKey; });
                    }
                    if (nodeCode != null)
                    {
                        if (pSpinner.Adapter.Count > nodeCode.position)
                        {
                            pSpinner.SetSelection(nodeCode.position);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        /// <summary>
        /// Works like the list-based SpinnerCode, but takes the list by ref and matches only on
        /// Key. pLstNodeCode is never reassigned, so the caller's variable still refers to the same
        /// list afterwards. The positions are not checked against the adapter's row count before
        /// they are selected.
        /// </summary>
        public static bool SpinnerCodeRef(ref List<NodeCode> pLstNodeCode, ref Spinner pSpinner, Context pContext,
            bool pRePosition = false, string pCodeKey = "", Const.eAlignH pAlignH = Const.eAlignH.Left)
        {
            try
            {
                if (pRePosition)
                {
                    int position = 0;
                    foreach (NodeCode nodeCode in pLstNodeCode)
                    {
                        nodeCode.position = position;
                        position++;
                    }
                }

                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, pLstNodeCode);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                pSpinner.Adapter = adapter;

                if (pCodeKey == string.Empty)
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                    else
                    {
                        // With no default entry, row 0 is selected whether or not the list has any
                        // rows.
                        pSpinner.SetSelection(0);
                    }
                }
                else
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.Key == pCodeKey; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        /// <summary>
        /// Always renumbers positions before selecting, so each stored position equals its row
        /// index. It then selects by defaultSet, or by codeValue when pCodeValue is not empty. The
        /// renumbering writes into the caller's NodeCode objects.
        /// </summary>
        public static bool SpinnerCodeValue(List<NodeCode> pLstNodeCode, ref Spinner pSpinner, Context pContext, string pCodeValue = "", Const.eAlignH pAlignH = Const.eAlignH.Left)
        {
            try
            {
                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, pLstNodeCode);

                for (int position = 0; position < pLstNodeCode.Count; position++)
                {
                    pLstNodeCode[position].position = position;
                }

                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                pSpinner.Adapter = adapter;

                if (pCodeValue == string.Empty)
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
                else
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.codeValue == pCodeValue; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        /// <summary>
        /// Same steps as SpinnerCodeValue, except a non-empty argument is compared with each
        /// entry's codeValue2.
        /// </summary>
        public static bool SpinnerCodeValue2(List<NodeCode> pLstNodeCode, ref Spinner pSpinner, Context pContext, string pCodeValue2 = "", Const.eAlignH pAlignH = Const.eAlignH.Left)
        {
            try
            {
                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, pLstNodeCode);

                for (int position = 0; position < pLstNodeCode.Count; position++)
                {
                    pLstNodeCode[position].position = position;
                }

                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                pSpinner.Adapter = adapter;

                if (pCodeValue2 == string.Empty)
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.defaultSet; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
                else
                {
                    NodeCode nodeCode = pLstNodeCode.Find((n) => { return n.codeValue2 == pCodeValue2; });
                    if (nodeCode != null)
                    {
                        pSpinner.SetSelection(nodeCode.position);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null); return false;
            }
            return true;
        }

        /// <summary>
        /// The generic Spinner&lt;T&gt; differs in arity from Android.Widget.Spinner. That is why a
        /// plain Spinner in the signatures below still means the widget, and
        /// Spinner&lt;X&gt;.ListValue means this helper.
        /// </summary>
        public class Spinner<T>
        {
            /// <summary>
            /// Chosen when the fourth argument is an int, or the literal 0 as in SpinnerIRSignal,
            /// because List&lt;T&gt; and int are exact matches. It selects pPosition if that row
            /// exists and row 0 otherwise. For example, three items with pPosition 5 give row 0,
            /// and an empty list gets no selection.
            /// </summary>
            public static bool ListValue(List<T> para, ref Spinner pSpinner, Context pContext, int pPosition = 0, Const.eAlignH pAlignH = Const.eAlignH.Left)
            {
                try
                {
                    ArrayAdapter<T> adapter = new ArrayAdapter<T>(pContext, Android.Resource.Layout.SimpleSpinnerItem, para);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    pSpinner.Adapter = adapter;

                    if (para.Count > 0)
                    {
                        if (para.Count > pPosition)
                        {
                            pSpinner.SetSelection(pPosition);
                        }
                        else
                        {
                            pSpinner.SetSelection(0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex, null); return false;
                }
                return true;
            }
            /// <summary>
            /// Chosen by the calls in this file that pass a Const.eAlignH value as the fourth
            /// argument. It selects pSelected, which is row 0 by default, only when that row
            /// exists; otherwise it leaves the spinner's own choice unchanged.
            /// </summary>
            public static bool ListValue(IList<T> para, ref Spinner pSpinner, Context pContext, Const.eAlignH pAlignH = Const.eAlignH.Left, int pSelected = 0)
            {
                try
                {
                    ArrayAdapter<T> adapter = new ArrayAdapter<T>(pContext, Android.Resource.Layout.SimpleSpinnerItem, para);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    pSpinner.Adapter = adapter;

                    if (para.Count > pSelected)
                    {
                        pSpinner.SetSelection(pSelected);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex, null); return false;
                }
                return true;
            }
            /// <summary>
            /// Its element type is fixed to WiFiNetwork whatever T is. An empty SSID selects row 0
            /// when there are any rows. Otherwise FindIndex finds the first network with an equal
            /// SSID, and if none matches (-1), the selection is not touched.
            /// </summary>
            public static bool ListValue(List<WiFiNetwork> para, ref Spinner pSpinner, Context pContext, string pSSID = "")
            {
                try
                {
                    ArrayAdapter<WiFiNetwork> adapter = new ArrayAdapter<WiFiNetwork>(pContext, Android.Resource.Layout.SimpleSpinnerItem, para);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    pSpinner.Adapter = adapter;

                    if (pSSID == string.Empty)
                    {
                        if (para.Count > 0)
                        {
                            pSpinner.SetSelection(0);
                        }
                    }
                    else
                    {
                        int stackIndex = para.FindIndex((n) => { return n.SSID == pSSID; });

                        if (stackIndex >= 0 && para.Count > stackIndex)
                        {
                            pSpinner.SetSelection(stackIndex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex, null); return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Like Spinner&lt;T&gt;, this generic class differs in arity from the widget class, which
        /// is why the parameter below names Android.Widget.ListView in full.
        /// </summary>
        public class ListView<T>
        {
            /// <summary>
            /// Binds the items using the platform's single-line list item layout and moves the list
            /// to the first row when there are any rows.
            /// </summary>
            public static bool ListValue(IList<T> para, ref Android.Widget.ListView pListview, Context pContext)
            {
                try
                {
                    ArrayAdapter<T> adapter = new ArrayAdapter<T>(pContext, Android.Resource.Layout.SimpleSpinnerItem, para);
                    adapter = new ArrayAdapter<T>(pContext, Android.Resource.Layout.SimpleListItem1, para);
                    pListview.Adapter = adapter;

                    if (para.Count > 0)
                    {
                        pListview.SetSelection(0);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex, null); return false;
                }
                return true;
            }

            /// <summary>
            /// Binds the items using the platform's single-choice dialog row layout and moves to
            /// row 0 when there are any rows. SetSelection sets the list position; it does not set
            /// a checked item.
            /// </summary>
            public static bool ListValueSingleChoice(IList<T> para, ref Android.Widget.ListView pListview, Context pContext)
            {
                try
                {
                    ArrayAdapter<T> adapter = new ArrayAdapter<T>(pContext, Android.Resource.Layout.SelectDialogSingleChoice, para);
                    adapter = new ArrayAdapter<T>(pContext, Android.Resource.Layout.SelectDialogSingleChoice, para);
                    pListview.Adapter = adapter;

                    if (para.Count > 0)
                    {
                        pListview.SetSelection(0);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex, null); return false;
                }
                return true;
            }
        }
        /// <summary>
        /// A null node selects row 0 if the adapter has any rows and returns true. A node whose
        /// stored position is above 0 is selected and returns true. A node at position 0 or below
        /// returns false and changes nothing, and so does an exception.
        /// </summary>
        public static bool SpinnerSelected(NodeCode pNodeCode, ref Spinner pSpinner)
        {
            try
            {
                if (pNodeCode != null)
                {
                    if (pNodeCode.position > 0)
                    {
                        pSpinner.SetSelection(pNodeCode.position);
                        return true;
                    }
                }
                else
                {
                    if (pSpinner.Adapter.Count > 0)
                    {
                        pSpinner.SetSelection(0);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            return false;
        }

        // 입구 숫자
        public static void SpinnerNumeric(ref Spinner cboAddr, Context pContext, int pSelected = 0, int pMin = 1, int pMax = 254)
        {
            // Builds the strings pMin through pMax inclusive, so the defaults give 254 rows, "1"
            // to "254". pSelected is a row index, not a value: 0 selects "1", and 9 selects "10".
            try
            {
                List<string> lstData = new List<string>();

                for (int i = pMin; i <= pMax; i++)
                {
                    lstData.Add(i.ToString());
                }

                // Because the fourth argument is an eAlignH, the IList overload is used, which
                // first selects row 0; the line below then overrides that.
                Spinner<string>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < pMax) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinnerKeepSecond(ref Spinner cboAddr, Context pContext, int pSelected = 0)
        {
            try
            {
                List<NodeCode> lstData = new List<NodeCode>();
                // Row 0 is "즉시" with key "0". Rows 1 to 59 are seconds, then 60 to 900 seconds in
                // steps of 60 are shown as 1 to 15 minutes, making 75 rows in all. The keys are in
                // seconds and pSelected is a row index. For example, 60 seconds is row 60 and 120
                // seconds is row 61.
                lstData.Add(new NodeCode("0", "0", "즉시"));
                for (int i = 1; i < 60; i++)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (i).ToString() + "" + "초 유지"));
                }

                for (int i = 60; i <= 900; i += 60)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (i / 60).ToString() + "" + "분 유지"));
                }
                Spinner<NodeCode>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < lstData.Count) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        // 입구 시간 
        public static void SpinnerActionKeepSecond485(ref Spinner cboAddr, Context pContext, int pSelected = 0, int pMin = 1, int pMax = 25)
        {
            try
            {
                // Row 0 is "유지" with key "0", followed by pMin through pMax inclusive, labelled in
                // seconds. The defaults give 26 rows, and with pMin 1 a row's index equals its
                // key.
                List<NodeCode> lstData = new List<NodeCode>();
                lstData.Add(new NodeCode("0", "0", "유지"));
                for (int i = pMin; i <= pMax; i++)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (i).ToString() + "" + "초"));
                }
                Spinner<NodeCode>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < lstData.Count) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }
        public static void SpinnerActionKeepMiliSecond485(ref Spinner cboAddr, Context pContext, int pSelected = 0, int pMin = 1, int pMax = 20)
        {
            try
            {
                // The upper bound is exclusive here. The defaults give row 0 "유지" plus keys 1 to
                // 19, labelled "10ms" to "190ms" because "0ms" is appended to the key. So a key
                // counts tens of milliseconds, and the 20 row indexes equal the keys.
                List<NodeCode> lstData = new List<NodeCode>();
                lstData.Add(new NodeCode("0", "0", "유지"));
                for (int i = pMin; i < pMax; i++)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (i).ToString() + "0ms"));
                }
                Spinner<NodeCode>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < lstData.Count) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }
        public static void SpinnerActionKeepSecond(ref Spinner cboAddr, Context pContext, int pSelected = 0)
        {
            try
            {
                // Row 0 is "즉시", then 100 to 900 ms in steps of 100, making 10 rows. The key is
                // the millisecond value, so row index = key / 100. For example, 300 ms is row 3.
                List<NodeCode> lstData = new List<NodeCode>();
                lstData.Add(new NodeCode("0", "0", "즉시"));
                for (int i = 100; i < 1000; i += 100)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), i.ToString() + "" + "ms 유지"));

                }
                Spinner<NodeCode>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < lstData.Count) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }


        // 입구 숫자와 문자
        public static void SpinnerNumericText(ref Spinner cboAddr, Context pContext, int pSelected = 0, int pMin = 1, int pMax = 999, int pStep = 1, string pStartText = "", string pAddText = "")
        {
            try
            {
                // The optional pStartText row has key "0". After it come values from pMin up to
                // pMax exclusive in steps of pStep, each followed by pAddText. For example, pMin
                // 5, pMax 30, pStep 5 with a start text gives six rows: start, 5, 10, 15, 20, 25.
                // A pStep of 0 or less with pMin below pMax never ends the loop.
                List<NodeCode> lstData = new List<NodeCode>();

                if (pStartText != string.Empty)
                {
                    lstData.Add(new NodeCode("0", "0", pStartText));
                }

                for (int i = pMin; i < pMax; i += pStep)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (i).ToString() + "" + pAddText));
                }

                Spinner<NodeCode>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                // pSelected is treated as a row index. When a start text is present, row 0 is that
                // text rather than pMin.
                if (pSelected >= 0 && pSelected < pMax) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        // 입구 숫자와 문자
        public static void SpinnerCycleMinute(ref Spinner cboAddr, Context pContext, int pSelected = 0)
        {
            try
            {
                // Row 0 is "항상" with key "0". Rows 1 to 59 are minutes, then 60 to 360 minutes in
                // steps of 15 are shown as hours and minutes, making 81 rows. Keys are always in
                // minutes.
                List<NodeCode> lstData = new List<NodeCode>();
                lstData.Add(new NodeCode("0", "0", "항상"));

                for (int i = 1; i < 60; i++)
                {
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (i).ToString() + "분"));
                }

                for (int i = 60; i <= 360; i += 15)
                {
                    int hour = i / 60;
                    // Because of the 15-minute step, minute is only ever 0, 15, 30 or 45. For
                    // example, 75 gives hour 1 and minute 15, shown as "1시간 15분", while 120 gives
                    // just "2시간".
                    int minute = i % 60;
                    if (minute > 0)
                    {
                        lstData.Add(new NodeCode(i.ToString(), i.ToString(), string.Format("{0}시간 {1}분", hour, minute)));
                    }
                    else
                    {
                        lstData.Add(new NodeCode(i.ToString(), i.ToString(), string.Format("{0}시간", hour)));
                    }
                }

                Spinner<NodeCode>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < lstData.Count) cboAddr.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }


        // 입구 숫자와 글 문자
        public static void SpinnerNodeCodeText(ref Spinner cbo, Context pContext, int pSelected = 0, params string[] pContent)
        {
            try
            {
                // Each argument string becomes one row whose key and value are its index as a
                // string. An empty pContent leaves an empty spinner with no selection.
                List<NodeCode> lstData = new List<NodeCode>();

                for (int i = 0; i < pContent.Length; i++)
                {
                    // A null element throws here, before the adapter is bound. The exception is
                    // logged and the spinner keeps its previous adapter.
                    lstData.Add(new NodeCode(i.ToString(), i.ToString(), (pContent[i]).ToString()));
                }

                Spinner<NodeCode>.ListValue(lstData, ref cbo, pContext, Const.eAlignH.Center);

                if (pSelected >= 0 && pSelected < pContent.Length) cbo.SetSelection(pSelected);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }


        // 입구 485
        public static void Spinner485Addr(List<NodeUnit485> pListnodeUnit485, ref Android.Widget.Spinner cboAddr, Context pContext, int pSelectedAddr = 0, int pMin = 1, int pMax = 255, bool isNull = true)
        {
            try
            {
                // position stays 0 in registration mode (pSelectedAddr of 0 or less) and is set
                // only in edit mode. In registration mode, pListnodeUnit485 is read only when
                // isNull is true; a null list there throws and is logged.
                int position = 0;

                List<NodeUnit485> lstData = new List<NodeUnit485>();
                for (int i = pMin; i <= pMax; i++)
                {
                    if (pSelectedAddr <= 0)
                    {
                        //pSelectedAddr는 수정화면일때만 값이 전달되기 때문에 0이면 등록화면이라는 의미로
                        //기 등록된 485 목록(pListnodeUnit485)을 반복문으로 돌아가면서
                        //nodeUnit485.addr와 i.ToString()의 매치되는 것이 없을때만 i값으로 
                        //lstData에 NodeUnit485(i.ToString())를 add 한다.

                        if (isNull)
                        {
                            // Addresses are compared as decimal strings built from i. A stored
                            // addr of "010" therefore does not count as address 10, and that
                            // address is still offered.
                            if (pListnodeUnit485.Find((n) => { return n.addr == i.ToString(); }) == null)
                            {
                                lstData.Add(new NodeUnit485(i.ToString()));
                            }
                        }
                        else
                        {
                            lstData.Add(new NodeUnit485(i.ToString()));
                        }
                    }
                    else
                    {
                        //등록정보라서 pListnodeUnit485는 값이 없지만 pSelectedAddr값이 있기 때문에 
                        //수정화면이라는 의미로 lstData에 NodeUnit485(i.ToString())를 add하지만 position 값을 찾고자하는 목록에 
                        //해당nodeUnit485.addr값과 pSelectedAddr의 값이 똑같으면 position 값을 add(NodeUnit485(i.ToString())에 들어간 갯수 -1)
                        lstData.Add(new NodeUnit485(i.ToString()));
                        if (pSelectedAddr == i)
                        {
                            // Worked case: with pMin 1 and pSelectedAddr 10, ten rows exist at
                            // that point, so position is 9, which is the row showing "10".
                            position = lstData.Count - 1;
                        }
                    }
                }

                FuncControl.Spinner<NodeUnit485>.ListValue(lstData, ref cboAddr, pContext, Const.eAlignH.Center);

                if (position >= 0 && position < pMax) cboAddr.SetSelection(position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }
        public static void SpinnerDecimalPoint(ref Spinner cboList, Context pContext, int pSelected = 0, int pMin = 0, int pMax = 2)
        {
            try
            {
                // Each row displays a number of decimal places, while its key and value hold the
                // matching divisor. pSelected is matched against the divisor, and a value that
                // matches nothing leaves position at 0.
                int position = 0;

                List<NodeCode> lstData = new List<NodeCode>();
                for (int i = pMin; i <= pMax; i++)
                {
                    // PadRight extends "1" to i + 1 characters with zeros. So 0 gives "1", 1 gives
                    // "10" and 2 gives "100", and pSelected 100 sets position to 2.
                    string strDisCodeMokey = "1".PadRight(i + 1, '0');
                    lstData.Add(new NodeCode(strDisCodeMokey, strDisCodeMokey, i.ToString()));

                    if (strDisCodeMokey == pSelected.ToString())
                    {
                        // position takes the loop value i, which equals the row index when pMin is
                        // 0, as it is by default.
                        position = i;
                    }
                }

                FuncControl.Spinner<NodeCode>.ListValue(lstData, ref cboList, pContext, Const.eAlignH.Center);

                if (position >= 0 && position <= pMax) cboList.SetSelection(position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }
        // 입구 글자
        public static void SpinnerFontSize(ref Spinner cbo, Context pContext, int pSelected = 13)
        {
            try
            {
                // Offers font sizes 10 to 29, making 20 rows. pSelected is a size, and its row is
                // size minus 10, so the default 13 selects row 3. A size outside the range keeps
                // row 0, which ListValue selected.
                List<string> lstData = new List<string>();

                for (int i = 10; i < 30; i++)
                {
                    lstData.Add(i.ToString());
                }

                Spinner<string>.ListValue(lstData, ref cbo, pContext, Const.eAlignH.Center);

                if (pSelected >= 10 && pSelected < 30) cbo.SetSelection(pSelected - 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinnerFirmwareVersion(ref Spinner cbo, Context pContext, string pFirmwareType = "0", int pSelected = 0)
        {
            try
            {
                List<NodeFirmwareVersion> lstNodeFirmwareVersion = new List<NodeFirmwareVersion>();
                // Loads the firmware list for pFirmwareType from DMLGateway and adds 20 pixels of
                // padding on the left and right. ListValue then selects the first row, if there is
                // one.
                lstNodeFirmwareVersion = DMLGateway.GetListFirmware(pFirmwareType);
                cbo.SetPadding(20, 0, 20, 0);
                Spinner<NodeFirmwareVersion>.ListValue(lstNodeFirmwareVersion, ref cbo, pContext, Const.eAlignH.Center);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinnerRelayType(ref Spinner pCboRelayType, Context pContext, string pRelayType = "NC")
        {
            try
            {
                // Fixed order: NO is row 0 and NC is row 1. Any pRelayType other than the name of
                // Const.eRelayType.NC selects NO, including an empty string.
                List<NodeCode> lstNodeCode = new List<NodeCode>();
                lstNodeCode.Add(new NodeCode("NO", "NO", "NO"));
                lstNodeCode.Add(new NodeCode("NC", "NC", "NC"));

                Spinner<NodeCode>.ListValue(lstNodeCode, ref pCboRelayType, pContext, Const.eAlignH.Center);

                if (pRelayType == Const.eRelayType.NC.ToString())
                {
                    pCboRelayType.SetSelection(1);
                }
                else
                {
                    pCboRelayType.SetSelection(0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinnerRelayType2(ref Spinner pCboRelayType, Context pContext, string pRelayType = "NO")
        {
            try
            {
                // Same keys and order as SpinnerRelayType, with different display labels. A non-NC
                // value again selects row 0.
                List<NodeCode> lstNodeCode = new List<NodeCode>();
                lstNodeCode.Add(new NodeCode("NO", "NO", "ON 강조"));
                lstNodeCode.Add(new NodeCode("NC", "NC", "OFF 강조"));

                Spinner<NodeCode>.ListValue(lstNodeCode, ref pCboRelayType, pContext, Const.eAlignH.Center);

                if (pRelayType == Const.eRelayType.NC.ToString())
                {
                    pCboRelayType.SetSelection(1);
                }
                else
                {
                    pCboRelayType.SetSelection(0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinnerManagerMode(ref Spinner pCbo, Context pContext, Const.eManageMode eManageMode = Const.eManageMode.NONE)
        {
            try
            {
                // The rows are the two enum names in a fixed order. Any other eManageMode value
                // keeps row 0, which ListValue selected.
                List<string> tempLstMode = new List<string>();
                tempLstMode.Add(Const.eManageMode.NONE.ToString());
                tempLstMode.Add(Const.eManageMode.LOGIC_CONTROL.ToString());

                Spinner<string>.ListValue(tempLstMode, ref pCbo, pContext, Const.eAlignH.Center);

                if (eManageMode == Const.eManageMode.NONE)
                {
                    pCbo.SetSelection(0);
                }
                else if (eManageMode == Const.eManageMode.LOGIC_CONTROL)
                {
                    pCbo.SetSelection(1);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }
        public static void SpinnerArithmeticOperationType(ref Spinner pCbo, Context pContext, Const.eArithmeticOperation eArithmeticOperation = Const.eArithmeticOperation.None)
        {
            try
            {
                // Five fixed operations, with None at row 0. Row 0 is selected first so that a
                // value not in the list still leaves a defined selection.
                List<NodeArithmeticOperation> lstNode = new List<NodeArithmeticOperation>();
                lstNode.Add(new NodeArithmeticOperation(Const.eArithmeticOperation.None, "None"));
                lstNode.Add(new NodeArithmeticOperation(Const.eArithmeticOperation.Division, "÷"));
                lstNode.Add(new NodeArithmeticOperation(Const.eArithmeticOperation.Subtraction, "－"));
                lstNode.Add(new NodeArithmeticOperation(Const.eArithmeticOperation.Addition, "＋"));
                lstNode.Add(new NodeArithmeticOperation(Const.eArithmeticOperation.Multiplication, "×"));

                Spinner<NodeArithmeticOperation>.ListValue(lstNode, ref pCbo, pContext, Const.eAlignH.Center);
                pCbo.SetSelection(0);

                // The scan does not stop at a match, so the last match would win. Each enum value
                // appears only once here, so at most one row matches.
                for (int i = 0; i < lstNode.Count; i++)
                {
                    if (lstNode[i].eArithmeticOperation == eArithmeticOperation)
                    {
                        pCbo.SetSelection(i);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinneIRMaker(ref Spinner cbo, Context pContext, NodeIR nodePowerControllerIR)
        {
            try
            {
                // A null argument is replaced with a new NodeIR, so its field values drive both
                // the filter and the selection below.
                if (nodePowerControllerIR == null)
                {
                    nodePowerControllerIR = new NodeIR();
                }

                List<NodeCode> listAll = new List<NodeCode>();
                listAll = FuncDictionary.InfoCodeList(Const.eCodeType.IR_MAKER, true);
                // Keeps entries with an empty groupType, or whose groupType contains
                // ir_product_value as a substring; for example, "TV|AC" contains "AC". A null
                // ir_product_value makes IndexOf throw on the first non-empty groupType. That
                // exception is logged and no adapter is bound.
                List<NodeCode> listFilter = listAll.Where((n) => { return n.groupType == "" || n.groupType.IndexOf(nodePowerControllerIR.ir_product_value) >= 0; }).ToList();

                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, listFilter);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                cbo.Adapter = adapter;

                for (int i = 0; i < cbo.Adapter.Count; i++)
                {
                    // A blank ir_maker means the entry flagged defaultSet is used. Otherwise the
                    // row whose Key equals ir_maker is selected, and the first match stops the
                    // loop.
                    if (nodePowerControllerIR.ir_maker == string.Empty)
                    {
                        if (((NodeCode)cbo.Adapter.GetItem(i)).defaultSet)
                        {
                            cbo.SetSelection(i);
                            break;
                        }
                    }
                    else
                    {
                        if (((NodeCode)cbo.Adapter.GetItem(i)).Key == nodePowerControllerIR.ir_maker)
                        {
                            cbo.SetSelection(i);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }
        public static void SpinneIRRemocon(ref Spinner cbo, Context pContext, NodeIR nodePowerControllerIR)
        {
            try
            {
                if (nodePowerControllerIR == null)
                {
                    nodePowerControllerIR = new NodeIR();
                }

                List<NodeCode> listAll = new List<NodeCode>();
                // Filters in the same way as the maker list, adding a second substring check of
                // groupKey against ir_maker_value. Both conditions must hold, and an empty field
                // counts as a match.
                listAll = FuncDictionary.InfoCodeList(Const.eCodeType.IR_REMOCON, false);
                List<NodeCode> listFilter = listAll.Where((n) => { return (n.groupType == "" || n.groupType.IndexOf(nodePowerControllerIR.ir_product_value) >= 0) && (n.groupKey == "" || n.groupKey.IndexOf(nodePowerControllerIR.ir_maker_value) >= 0); }).ToList();

                ArrayAdapter<NodeCode> adapter = new ArrayAdapter<NodeCode>(pContext, Android.Resource.Layout.SimpleSpinnerItem, listFilter);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                cbo.Adapter = adapter;

                for (int i = 0; i < cbo.Adapter.Count; i++)
                {
                    if (nodePowerControllerIR.ir_remocon == string.Empty)
                    {
                        if (((NodeCode)cbo.Adapter.GetItem(i)).defaultSet)
                        {
                            cbo.SetSelection(i);
                            break;
                        }
                    }
                    else
                    {
                        if (((NodeCode)cbo.Adapter.GetItem(i)).Key == nodePowerControllerIR.ir_remocon)
                        {
                            cbo.SetSelection(i);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        public static void SpinnerIRSignal(ref Spinner cbo, Context pContext, NodeIR nodePowerControllerIR)
        {
            try
            {
                if (nodePowerControllerIR == null)
                {
                    nodePowerControllerIR = new NodeIR();
                }

                List<NodeIRInfo> listIRInfo = new List<NodeIRInfo>();
                // Gets the signal list for the product, maker and remote keys. The literal 0
                // passed to ListValue resolves to the List<T> overload with pPosition 0.
                listIRInfo = DMLIR.GetListIRInfo(nodePowerControllerIR.ir_product, nodePowerControllerIR.ir_maker, nodePowerControllerIR.ir_remocon);

                Spinner<NodeIRInfo>.ListValue(listIRInfo, ref cbo, pContext, 0);

                // Moves to the first row whose ir_code equals the node's. If none matches, row 0
                // stays selected.
                for (int i = 0; i < cbo.Adapter.Count; i++)
                {
                    if (((NodeIRInfo)cbo.Adapter.GetItem(i)).ir_code == nodePowerControllerIR.ir_code)
                    {
                        cbo.SetSelection(i);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        public static void SpinnerUnitLocation(ref Spinner pCboUnitLocation, Context pContext, bool pPossible485 = false, string pUnitLocation = "IN")
        {
            try
            {
                // Takes the IN entry, and the UNIT485 entry only when pPossible485 is true, from
                // the UNIT_LOCATION dictionary. SpinnerCodeValue then rewrites their position
                // fields to 0 and 1.
                List<NodeCode> lstNodeCode = new List<NodeCode>();
                List<NodeCode> temp = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_LOCATION);
                NodeCode node_temp_in = temp.Find((n) => { return n.Key == Const.eUnitLocation.IN.ToString(); });
                NodeCode node_temp_485 = temp.Find((n) => { return n.Key == Const.eUnitLocation.UNIT485.ToString(); });

                lstNodeCode.Add(node_temp_in);
                if (pPossible485)
                {
                    lstNodeCode.Add(node_temp_485);
                }

                SpinnerCodeValue(lstNodeCode, ref pCboUnitLocation, pContext, "", Const.eAlignH.Center);

                if (pUnitLocation == Const.eUnitLocation.IN.ToString())
                {
                    pCboUnitLocation.SetSelection(0);
                }
                else
                {
                    // Count is the number of rows the spinner shows, so row 1 is chosen only when
                    // the 485 entry was added. A non-IN value with pPossible485 false stays on row
                    // 0.
                    if (pCboUnitLocation.Count > 1)
                    {
                        pCboUnitLocation.SetSelection(1);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static void SpinnerNetworkType(ref Spinner pCboNetworkType, Context pContext, string pNetworkType = "W")
        {
            try
            {
                // Row 0 matches the name of Const.eNetworkType.W; any other pNetworkType selects
                // row 1.
                List<string> tempLstNetworkType = new List<string>();
                tempLstNetworkType.Add("무선");
                tempLstNetworkType.Add("유선");

                Spinner<string>.ListValue(tempLstNetworkType, ref pCboNetworkType, pContext, Const.eAlignH.Center);

                if (pNetworkType == Const.eNetworkType.W.ToString())
                {
                    pCboNetworkType.SetSelection(0);
                }
                else
                {
                    pCboNetworkType.SetSelection(1);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        public static List<NodeGateway> SpinnerGatewayList(ref Spinner cboController, Context pContext, bool pAll = false, string pMacAddress = "")
        {
            // Delegates to the main overload with an empty pUserID and no blank row.
            return SpinnerGatewayList("" , ref cboController, pContext, pAll, pMacAddress);
        }

        public static List<NodeUser> SpinnerUserIDList(ref Spinner cboUserID, Context pContext, string pUserId, bool pAll = false)
        {
            // Thin public wrapper around the private SpinnerUserID.
            return SpinnerUserID(ref cboUserID, pContext, pUserId, pAll);
        }

        public static List<NodeGateway> SpinnerGatewayList(string pUserID, ref Spinner cboController, Context pContext, bool pAll = false, string pMacAddress = "", bool pBlank = false)
        {
            List<NodeGateway> lstController = new List<NodeGateway>();
            try
            {
                // The shared gateway cache is refilled from DMLGateway only when it is null or
                // empty. A non-empty cache is reused as it is, even if it is out of date.
                if (BeanFactory.Current.listGateway == null || BeanFactory.Current.listGateway.Count <= 0)
                {
                    BeanFactory.Current.listGateway = DMLGateway.GetList();
                }

                // ToList makes a new list, so the rows inserted below never enter the cache. The
                // NodeGateway objects themselves are still shared with the cache.
                lstController = BeanFactory.Current.listGateway.ToList();
                
                // 전체
                if (pAll)
                {
                    lstController.Insert(0, new NodeGateway("전체", true));
                }

                // The blank row is inserted after "전체", also at index 0. With both flags set, row
                // 0 is blank, row 1 is "전체", and the gateways start at row 2.
                if (pBlank)
                {
                    lstController.Insert(0, new NodeGateway("", true));
                }

                if (lstController != null)
                {
                    Spinner<NodeGateway>.ListValue(lstController, ref cboController, pContext, 0, Const.eAlignH.Left);

                    if (pMacAddress != null && pMacAddress != string.Empty)
                    {
                        if (pMacAddress != null && pMacAddress != string.Empty)
                        {
                            // The returned list includes the inserted rows, so its indexes match
                            // the spinner rows. The scan does not stop, so if two gateways share
                            // an address, the later one ends up selected.
                            for (int i = 0; i < lstController.Count; i++)
                            {
                                if (lstController[i].mac_address == pMacAddress)
                                {
                                    cboController.SetSelection(i);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }

            return lstController;
        }

        /// <summary>
        /// Works on the caller's list directly. With pAll, "전체" is inserted into that list object,
        /// so calling twice on the same list adds it twice.
        /// </summary>
        public static List<NodeGateway> SpinnerGatewayList(ref Spinner cboController, Context pContext, List<NodeGateway> lstNodesController, bool pAll = false, string pMacAddress = "")
        {
            try
            {
                if (pAll)
                {
                    lstNodesController.Insert(0, new NodeGateway("전체", true));
                }
               
                if (lstNodesController != null)
                {
                    // With no extra arguments, the List<T> overload is chosen, which selects row 0
                    // before the address scan.
                    Spinner<NodeGateway>.ListValue(lstNodesController, ref cboController, pContext);
                    if (pMacAddress != null && pMacAddress != string.Empty)
                    {
                        for (int i = 0; i < lstNodesController.Count; i++)
                        {
                            if (lstNodesController[i].mac_address == pMacAddress)
                            {
                                cboController.SetSelection(i);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }

            return lstNodesController;
        }


        /// <summary>
        /// Always fetches a fresh list from DMLGateway without using the cache. It then prefixes
        /// each controllerName with a tag built from the MAC address before adding the optional
        /// "전체" and blank rows.
        /// </summary>
        public static List<NodeGateway> SpinnerGatewayList_Mark(string pUserID, ref Spinner cboController, Context pContext, bool pAll = false, string pMacAddress = "", bool pBlank = false)
        {
            List<NodeGateway> lstController = new List<NodeGateway>();
            try
            {
                lstController = DMLGateway.GetList();

                foreach (NodeGateway nodeCon in lstController)
                {
                    // The tag is the first two characters of FuncCRC8.Md5Hash applied to
                    // ExternalMethod.Right of the dot-free address with length 8, upper-cased,
                    // followed by that same Right result upper-cased. A null mac_address throws
                    // here; the list is then returned with only the earlier gateways renamed and
                    // no spinner binding.
                    string crcData = FuncCRC8.Md5Hash(ExternalMethod.Right(nodeCon.mac_address.Replace(".", ""), 8).ToUpper()).Substring(0,2).ToUpper() + ExternalMethod.Right(nodeCon.mac_address.Replace(".", ""), 8).ToUpper();
                    string resultData = crcData;

                    // This changes controllerName on the objects DMLGateway returned, and the
                    // renamed text is what the spinner rows display.
                    nodeCon.controllerName = resultData + " - " + nodeCon.controllerName;
                }

                if (pAll)
                {
                    lstController.Insert(0, new NodeGateway("전체", true));
                }

                if (pBlank)
                {
                    lstController.Insert(0, new NodeGateway("", true));
                }

                if (lstController != null)
                {
                    Spinner<NodeGateway>.ListValue(lstController, ref cboController, pContext, 0, Const.eAlignH.Left);

                    if (pMacAddress != null && pMacAddress != string.Empty)
                    {
                        if (pMacAddress != null && pMacAddress != string.Empty)
                        {
                            for (int i = 0; i < lstController.Count; i++)
                            {
                                if (lstController[i].mac_address == pMacAddress)
                                {
                                    cboController.SetSelection(i);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }

            return lstController;
        }

        public static void SpinnerStore(ref Spinner cboStore, Context pContext, string pStoreID)
        {
            try
            {
                List<NodeStore> lstNodeStore = new List<NodeStore>();
                // Lists the stores for the signed-in user from BeanFactory.User.UserID. A null
                // result leaves the spinner unchanged.
                lstNodeStore = DMLStore.GetList(BeanFactory.User.UserID);
                if (lstNodeStore != null)
                {

                    Spinner<NodeStore>.ListValue(lstNodeStore, ref cboStore, pContext, Const.eAlignH.Left);
                    NodeStore nodeStore = lstNodeStore.Find((n) => { return n.store_id == pStoreID; });
                    if (nodeStore != null)
                    {
                        // Stored store positions are treated as one-based. For example, a store
                        // with position 3 selects row 2, and a position of 0 or less keeps row 0
                        // from ListValue.
                        if (nodeStore.position > 0)
                            cboStore.SetSelection(nodeStore.position - 1);
                    }

                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }
        }

        static List<NodeUser> SpinnerUserID(ref Spinner cboUserID, Context pContext, string pUserID, bool pAll = false)
        {

            try
            {

                List<NodeUser> lstNodeUser = new List<NodeUser>();
                // Users come from DMLUser.GetListUserFromPhone. The optional "전체" row is inserted
                // at index 0 before binding.
                lstNodeUser = DMLUser.GetListUserFromPhone();

                // 전체
                if (pAll)
                {
                    lstNodeUser.Insert(0, new NodeUser(0, "", "전체"));
                }

                Spinner<NodeUser>.ListValue(lstNodeUser, ref cboUserID, pContext, Const.eAlignH.Left);
                NodeUser nodeUser = lstNodeUser.Find((n) => { return n.userID == pUserID; });
                if (nodeUser != null)
                {
                    // A user whose stored position is 0 or less is never selected explicitly. With
                    // pAll, the row is shifted by one. For example, position 2 becomes
                    // SetSelection(3).
                    if (nodeUser.position > 0)
                    {
                        if (pAll)
                        {
                            cboUserID.SetSelection(nodeUser.position + 1);
                        }
                        else
                        {
                            cboUserID.SetSelection(nodeUser.position);
                        }
                    }
                }

                return lstNodeUser;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            // Reached only after an exception was logged, so callers get null rather than a
            // partial list.
            return null;
        }
        /// <summary>
        /// Sets the switch from a loosely typed value. An int, long, float or double is converted
        /// to Int32 and checks the switch only when the result is 1. A bool is used directly, and
        /// anything else, including null, strings and decimal, leaves it unchecked. Unlike the
        /// spinner helpers, this method does not log exceptions and throws them again.
        /// </summary>
        public static void SwitchSelected(ref Switch pSwitch, object pValue)
        {
            //스위치 on/off
            try
            {
                bool switchBoolValue = false; // default value
                if (pValue != null)
                {
                    if (pValue is int || pValue is long || pValue is float || pValue is double || pValue is float)
                    {
                        // Convert.ToInt32 rounds fractional values, so 0.7 and 1.4 both count as 1
                        // and check the switch, while 1.6 becomes 2 and does not. A long outside
                        // the Int32 range throws OverflowException, which is thrown again below.
                        if (Convert.ToInt32(pValue) == 1)
                        {
                            switchBoolValue = true;
                        }
                    }
                    else if (pValue is bool)
                    {
                        switchBoolValue = (bool)pValue;
                    }
                }
                pSwitch.Checked = switchBoolValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A null list is returned unchanged with no binding. Otherwise the list is bound with row
        /// 0 selected, and then the row whose groupID equals pGroupID is selected. If several rows
        /// match, the last one wins because the scan does not stop.
        /// </summary>
        public static List<NodeGroup> SpinnerGroupList(ref Spinner cboController, Context pContext, List<NodeGroup> lstNode, string pGroupID = "")
        {
            try
            {
                if (lstNode != null)
                {
                    Spinner<NodeGroup>.ListValue(lstNode, ref cboController, pContext, 0, Const.eAlignH.Left);

                    if (pGroupID != null && pGroupID != string.Empty)
                    {
                        if (pGroupID != null && pGroupID != string.Empty)
                        {
                            for (int i = 0; i < lstNode.Count; i++)
                            {
                                if (lstNode[i].groupID == pGroupID)
                                {
                                    cboController.SetSelection(i);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, pContext);
            }

            return lstNode;
        }
        #endregion

    }
}
