/*
 * Builds and configures Android widgets and input dialogs in code. The configuring helpers take an
 * existing view by ref, set its input type, gravity, hint, padding or layout parameters, and
 * return the same instance so calls can be chained. The row builders create a horizontal layout
 * that holds a fixed-width label beside the caller's EditText or Spinner. The dialog helpers build
 * an AlertDialog around one or two fields or a spinner and use a TaskCompletionSource to turn its
 * button callbacks into a Task, so a caller can await what was typed or chosen. Every method
 * except ConfirmButton catches any exception, passes it to FuncLog.LogWrite and returns normally.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using PelteLin.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelteLin.Common
{
    /// <summary>
    /// A static class with no fields, so each call works only on the views and context passed to
    /// it. No method assigns a new object to its ref parameter. Each one changes the object the ref
    /// points to and returns that same reference, so the caller's variable and the return value
    /// always point to the same view.
    /// </summary>
    class FuncWidgets
    {
        // 비밀번호 폰번호 위젯
        public static EditText PasswordPhoneNumber(ref EditText pEditText)
        {
            // Combining the number class with the password variation gives a digit keypad whose
            // typed characters are masked. This method sets no length filter. InputNumber is the
            // helper here that installs one.
            try
            {
                pEditText.InputType = (InputTypes.ClassNumber | InputTypes.NumberVariationPassword);
                pEditText.Gravity = GravityFlags.Center;
                pEditText.Hint = "전화번호 마지막 4자리";
            }
            catch (Exception ex)
            {
                // On failure the exception is only logged, and the partly configured EditText is
                // still returned below. The return value therefore does not show whether the setup
                // worked. The same holds for every configuring helper in this class.
                FuncLog.LogWrite(ex);
            }

            return pEditText;
        }

        // 숫자만 받는 EditText
        public static EditText InputNumber(ref EditText pEditText, string pHInt = "", int pMaxLength = 0)
        {
            // Number-only variant. The hint and the optional length limit come from the caller.
            try
            {
                pEditText.InputType = InputTypes.ClassNumber;
                // Selecting all on focus means the first keystroke replaces the current number
                // instead of being added to it.
                pEditText.SetSelectAllOnFocus(true);
                // A max length of 0 or less means no limit. For pMaxLength 4 a length filter is
                // installed, so a fifth digit is rejected. SetFilters replaces the whole filter
                // array, so any filter the caller set earlier is dropped.
                if (0 < pMaxLength) // Max Length가 존재 한다면
                {
                    pEditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(pMaxLength) });
                }

                pEditText.Gravity = GravityFlags.Center;
                pEditText.Hint = pHInt;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pEditText;
        }

        // 글만 받는 EditText
        public static EditText InputText(ref EditText pEditText, string pHInt = "")
        {
            try
            {
                // The plain text class brings up the normal text keyboard. Apart from that and the
                // missing length limit, the setup matches InputNumber.
                pEditText.InputType = InputTypes.ClassText;
                pEditText.SetSelectAllOnFocus(true);
                pEditText.Gravity = GravityFlags.Center;
                pEditText.Hint = pHInt;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pEditText;
        }

        // SpinnerList 생성
        public static Spinner SpinnerList(ref Spinner pSpinner, GravityFlags pGrivity = GravityFlags.Left, int pHeight = 300, int pLeftMargin = 0, int pTopMargin = 0, int pRightMargin = 0, int pBottomMargin = 0)
        {
            try
            {
                // The width fills the parent, and the height is the fixed pHeight in pixels, 300
                // by default. These are LinearLayout params, so the spinner is meant to sit inside
                // a LinearLayout, and the four margins are applied within that parent.
                LinearLayout.LayoutParams lpGetImei = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, pHeight);
                lpGetImei.TopMargin = pTopMargin;
                lpGetImei.BottomMargin = pBottomMargin;
                lpGetImei.LeftMargin = pLeftMargin;
                lpGetImei.RightMargin = pRightMargin;

                // 좌측 정렬 시키고 spinner 간격 조정
                pSpinner.SetGravity(pGrivity);
                pSpinner.LayoutParameters = lpGetImei;
                // The drawable resource replaces the spinner's default background, including its
                // usual dropdown look.
                pSpinner.SetBackgroundResource(Resource.Drawable.get_imei_background);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pSpinner;
        }

        /// <summary>
        /// 공통적으로 들어가는 지도에서 쓰는 UI 디자인 함수
        /// </summary>
        /// <param name="pView"></param>
        /// <param name="pMinHeight"></param>
        /// <param name="pMinWidth"></param>
        public static View ViewDesign(ref View pView, int pMinHeight = 50, int pMinWidth = 50)
        {
            try
            {
                // XMl 지도 길이 변경
                LinearLayout.LayoutParams layoutParam = new LinearLayout.LayoutParams(pMinWidth, pMinHeight);
                // The LayoutParams constructor takes the width first, so pMinWidth becomes the
                // width and pMinHeight the height. Both are exact pixel sizes, not minimums. With
                // the defaults the view becomes 50 by 50 pixels, and any params it had before are
                // replaced.
                pView.LayoutParameters = layoutParam;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pView;
        }

        // TextView 생성

        public static TextView TextViewMessage(ref TextView pTextView, GravityFlags pGrivity = GravityFlags.Left, int pHeight = 0
            , int pLeftPadding = 0, int pTopPadding = 0, int pRightPadding = 0, int pBottomPadding = 0)
        {
            try
            {
                // Padding is always applied, so the default arguments of 0 clear any padding the
                // TextView already had.
                pTextView.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
                // The foreground gravity and the text gravity both get the same value, so a single
                // argument controls how the text is aligned inside the view.
                pTextView.SetForegroundGravity(pGrivity);
                pTextView.Gravity = pGrivity;
                // A height of 0 means the height is left as it is. Any other value goes to
                // SetHeight as an exact pixel height; for example, 120 makes the view 120 pixels
                // tall whatever its text needs.
                if (pHeight != 0)
                {
                    pTextView.SetHeight(pHeight);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pTextView;
        }

        // LinearLayout 생성
        public static LinearLayout LinearLayoutVertical(ref LinearLayout pLinearlayout
            , int pLeftPadding = 0, int pTopPadding = 0, int pRightPadding = 0, int pBottomPadding = 0)
        {
            try
            {
                pLinearlayout.Orientation = Orientation.Vertical;
                // The layout fills its parent in both directions and its params ask to be centred.
                // Padding defaults to 0 and overwrites any padding already set.
                LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                layout.Gravity = GravityFlags.Center;
                pLinearlayout.LayoutParameters = layout;
                pLinearlayout.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pLinearlayout;
        }

        public static LinearLayout LinearLayoutHorizental(ref LinearLayout pLinearlayout
           , int pLeftPadding = 0, int pTopPadding = 0, int pRightPadding = 0, int pBottomPadding = 0)
        {
            try
            {
                pLinearlayout.Orientation = Orientation.Horizontal;
                // Same as LinearLayoutVertical except for the horizontal orientation and no layout
                // gravity on the params.
                LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                pLinearlayout.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
                pLinearlayout.LayoutParameters = layout;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return pLinearlayout;
        }

        // 문자+입력화면+Text Layout
        public static LinearLayout TitleInputText(Context context, string pTitle, ref EditText pEditText, string pHInt = "", int pHeight = 150
            , int pLeftPadding = 0, int pTopPadding = 0, int pRightPadding = 0, int pBottomPadding = 0)
        {
            try
            {
                // A new row is created on every call and the caller's EditText is added to it. The
                // EditText must not already have a parent: Android refuses to add a view that has
                // one, and that exception ends in the catch below.
                LinearLayout linearlayout = new LinearLayout(context);
                linearlayout.Orientation = Orientation.Horizontal;
                LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                // The row fills the parent's width, but its height is fixed at pHeight pixels, 150
                // by default.
                layout.Height = pHeight;
                linearlayout.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
                linearlayout.LayoutParameters = layout;

                TextView label = new TextView(context);
                // The same padding values go on both the row and the label. With a left padding of
                // 20, the label text therefore starts 40 pixels from the row's left edge.
                label.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
                label.SetForegroundGravity(GravityFlags.Left);
                // The fixed 300-pixel label width gives every row built by this helper the same
                // label column, whatever the length of each title.
                label.SetWidth(300);
                label.Text = pTitle;
                label.Gravity = GravityFlags.Left;

                // The label is added first, so it sits on the left with the EditText to its right.
                linearlayout.AddView(label);
                linearlayout.AddView(pEditText);

                // These input settings match InputText. They are applied after the EditText is in
                // the row, and they replace any input type the caller set earlier.
                pEditText.InputType = InputTypes.ClassText;
                pEditText.SetSelectAllOnFocus(true);
                pEditText.Gravity = GravityFlags.Center;

                // With a match-parent width inside the horizontal row, the EditText takes the
                // space left over after the 300-pixel label.
                LinearLayout.LayoutParams layoutlinearlayout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                pEditText.LayoutParameters = layoutlinearlayout;
                pEditText.Hint = pHInt;

                return linearlayout;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return new LinearLayout(context);
        }

        // 문자+Spinner+Text Layout
        public static LinearLayout TitleSpinner(Context context, string pTitle, ref Spinner pSpinner, int pHeight = 150
            , int pLeftPadding = 0, int pTopPadding = 0, int pRightPadding = 0, int pBottomPadding = 0)
        {
            try
            {
                // Same structure as TitleInputText, but only the spinner's layout params are set.
                // Its adapter, gravity and background are left as the caller configured them.
                LinearLayout linearlayout = new LinearLayout(context);
                linearlayout.Orientation = Orientation.Horizontal;
                LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                layout.Height = pHeight;
                linearlayout.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
                linearlayout.LayoutParameters = layout;

                TextView label = new TextView(context);
                label.SetPadding(pLeftPadding, pTopPadding, pRightPadding, pBottomPadding);
                label.SetForegroundGravity(GravityFlags.Left);
                label.SetWidth(300);
                label.Text = pTitle;
                label.Gravity = GravityFlags.Left;


                linearlayout.AddView(label);
                linearlayout.AddView(pSpinner);

                LinearLayout.LayoutParams layoutlinearlayout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                // These params replace any the spinner already had, so the height and margins set
                // by SpinnerList are overwritten once the spinner is placed in this row.
                pSpinner.LayoutParameters = layoutlinearlayout;

                return linearlayout;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // As in TitleInputText, a failure returns a new empty layout, and the spinner may
            // already be attached to the discarded row.
            return new LinearLayout(context);
        }

        /// <summary>
        /// AlertDialog Number
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<int> AlertNumberAsync(Context pContext, string pTitle, string pMessage, int minValue, int maxValue, int value)
        {
            // The completion source links the dialog's buttons to the returned Task. The method
            // returns right after the dialog is shown, and the task completes later, when OK is
            // pressed.
            var tcs = new TaskCompletionSource<int>();

            try
            {
                // The builder is disposed when this block ends, after Show. The button handlers
                // capture only the EditText, the InputMethodManager and the completion source, not
                // the builder.
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var edtManualInput = new EditText(pContext);
                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = InputTypes.NumberFlagDecimal;
                    edtManualInput.Gravity = GravityFlags.Center;
                    // The range appears only in the hint: minValue 1 and maxValue 99 give "1~99".
                    // No code in this method compares the entered number with that range.
                    edtManualInput.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    // The current value is filled in and selected, so typing replaces it, and
                    // pressing OK without typing returns it after the ToInt conversion.
                    edtManualInput.Text = value.ToString();
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    alert.SetView(edtManualInput);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    // Only this OK handler completes the task. The field's text is converted with
                    // the ToInt extension when the button is pressed, and then the keyboard is
                    // toggled off.
                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;

                        tcs.TrySetResult(strInputData.ToInt());

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    // Cancel only toggles the keyboard off and leaves the task uncompleted, so
                    // code awaiting the returned task does not resume after Cancel.
                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    // Builder.Show creates and shows its own dialog, so the dialog returned by
                    // Create here is not kept.
                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    // Focus is requested after Show, once the field is part of the visible dialog.
                    // ShowSoftInput then opens the keyboard for that field.
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                // If setup throws, the exception is only logged and the task is returned
                // uncompleted. AlertNumber handles the same case by completing its task with 0.
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// 숫자 입력하는 AlertDialog
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        public static async System.Threading.Tasks.Task<int> AlertNumber(Context pContext, string pTitle, string pMessage, int minValue, int maxValue, int value)
        {
            // The result holder is written inside the OK handler, which runs on a later button
            // press, and the method waits on the completion source until that handler has run.
            var ret = 0;
            // Builds the same dialog as AlertNumberAsync, but this method awaits the task itself.
            // Its caller gets a plain int once OK is pressed or the setup fails.
            var tcs = new TaskCompletionSource<int>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var edtManualInput = new EditText(pContext);
                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = InputTypes.NumberFlagDecimal;
                    edtManualInput.Gravity = GravityFlags.Center;
                    edtManualInput.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    edtManualInput.Text = value.ToString();
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    alert.SetView(edtManualInput);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;

                        // This assignment happens when OK is pressed, and completing the source
                        // hands the value to the awaiting caller.
                        ret = strInputData.ToInt();
                        tcs.TrySetResult(ret);

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // An exception during setup happens before any OK press, so ret is still 0 here
                // and the caller receives 0.
                tcs.TrySetResult(ret);
            }

            // Cancel does not complete the source in this method either, so after Cancel this
            // await does not return.
            return await tcs.Task;
        }

        /// <summary>
        /// AlertDialog Int int
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<int[]> AlertNumberAsync_Value2(Context pContext, string pTitle, string pMessage, string pTitleInput, int minValue, int maxValue, int value
            , string pTitleInput2, int minValue2, int maxValue2, int value2)
        {
            // Two-field integer variant. When OK is pressed, the result array holds the first
            // field's number at index 0 and the second field's number at index 1.
            var tcs = new TaskCompletionSource<int[]>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var llLayout = new LinearLayout(pContext);

                    ViewGroup.LayoutParams lpGetImei = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    lpGetImei.Height = 100;
                    // Reuses LinearLayoutVertical to stack the children, with 120 pixels of
                    // padding on each side and 10 at top and bottom. Any exception inside that
                    // helper is logged there and does not stop this dialog.
                    FuncWidgets.LinearLayoutVertical(ref llLayout, 120, 10, 120, 10);

                    var labelInput = new TextView(pContext);
                    var labelInput2 = new TextView(pContext);

                    labelInput.Text = pTitleInput;
                    labelInput2.Text = pTitleInput2;

                    var edtManualInput = new EditText(pContext);
                    var edtManualInput2 = new EditText(pContext);

                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = InputTypes.NumberFlagDecimal;
                    edtManualInput2.InputType = InputTypes.NumberFlagDecimal;

                    edtManualInput.Gravity = GravityFlags.Center;
                    // Each field shows its own range. For example, 0 and 100 for the first and 1
                    // and 12 for the second give the hints "0~100" and "1~12".
                    edtManualInput.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    edtManualInput.Text = value.ToString();
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    edtManualInput2.Gravity = GravityFlags.Center;
                    edtManualInput2.Hint = string.Format("{0}~{1}", minValue2, maxValue2);
                    edtManualInput2.Text = value2.ToString();
                    edtManualInput2.SetSingleLine();
                    edtManualInput2.SelectAll();

                    // The AddView order sets the vertical order: first label, first field, second
                    // label, second field.
                    llLayout.AddView(labelInput);
                    llLayout.AddView(edtManualInput);

                    llLayout.AddView(labelInput2);
                    llLayout.AddView(edtManualInput2);

                    alert.SetView(llLayout);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;
                        var strInputData2 = edtManualInput2.Text;

                        // Both fields are read and converted only when OK is pressed, and each
                        // conversion runs on its own.
                        tcs.TrySetResult(new int[] { strInputData.ToInt(), strInputData2.ToInt() });

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    // Only the first field gets focus and the keyboard. The user reaches the
                    // second field by tapping it.
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                // As in AlertNumberAsync, a setup failure is logged and the task is returned
                // uncompleted.
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// AlertDialog Double
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<double> AlertDoubleAsync(Context pContext, string pTitle, string pMessage, double minValue, double maxValue, double value)
        {
            var tcs = new TaskCompletionSource<double>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var edtManualInput = new EditText(pContext);
                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = InputTypes.NumberFlagDecimal;
                    edtManualInput.Gravity = GravityFlags.Center;
                    edtManualInput.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    // The value is filled in with ToString, so its decimal separator follows the
                    // current culture's number format.
                    edtManualInput.Text = value.ToString();
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    alert.SetView(edtManualInput);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;

                        tcs.TrySetResult(strInputData.ToDouble());

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// AlertDialog Double Double
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<double[]> AlertDoubleAsync_Value2(Context pContext, string pTitle, string pMessage, double minValue, double maxValue, double value, double value2)
        {
            // Two-field double variant without labels. Index 0 of the result comes from the first
            // field and index 1 from the second.
            var tcs = new TaskCompletionSource<double[]>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var llLayout = new LinearLayout(pContext);

                    ViewGroup.LayoutParams lpGetImei = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    lpGetImei.Height = 100;
                    FuncWidgets.LinearLayoutVertical(ref llLayout, 120, 10, 120, 10);

                    var edtManualInput = new EditText(pContext);
                    var edtManualInput2 = new EditText(pContext);

                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = InputTypes.NumberFlagDecimal;
                    edtManualInput2.InputType = InputTypes.NumberFlagDecimal;

                    edtManualInput.Gravity = GravityFlags.Center;
                    edtManualInput.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    edtManualInput.Text = value.ToString();
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    edtManualInput2.Gravity = GravityFlags.Center;
                    // The second hint uses the same minValue and maxValue as the first. Only the
                    // filled-in values differ between the two fields.
                    edtManualInput2.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    edtManualInput2.Text = value2.ToString();
                    edtManualInput2.SetSingleLine();
                    edtManualInput2.SelectAll();

                    // With no labels, the user can tell the fields apart only by their position
                    // and filled-in values. AlertDoubleAsync_Value2_ex adds a label above each
                    // field.
                    llLayout.AddView(edtManualInput);
                    llLayout.AddView(edtManualInput2);

                    alert.SetView(llLayout);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;
                        var strInputData2 = edtManualInput2.Text;

                        // Both fields are converted when OK is pressed. The first field's value
                        // goes to index 0 and the second's to index 1.
                        tcs.TrySetResult(new double[] { strInputData.ToDouble(), strInputData2.ToDouble() });

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// AlertDialog Double Ex 
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<double[]> AlertDoubleAsync_Value2_ex(Context pContext, string pTitle, string pMessage, string pTitleInput, string pTitleInput2, double minValue, double maxValue, double value, double value2)
        {
            // Same as AlertDoubleAsync_Value2, plus a TextView above each field whose text comes
            // from pTitleInput and pTitleInput2.
            var tcs = new TaskCompletionSource<double[]>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var llLayout = new LinearLayout(pContext);

                    ViewGroup.LayoutParams lpGetImei = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    lpGetImei.Height = 100;
                    FuncWidgets.LinearLayoutVertical(ref llLayout, 120, 10, 120, 10);

                    var labelInput = new TextView(pContext);
                    var labelInput2 = new TextView(pContext);

                    labelInput.Text = pTitleInput;
                    labelInput2.Text = pTitleInput2;

                    var edtManualInput = new EditText(pContext);
                    var edtManualInput2 = new EditText(pContext);

                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = InputTypes.NumberFlagDecimal;
                    edtManualInput2.InputType = InputTypes.NumberFlagDecimal;

                    edtManualInput.Gravity = GravityFlags.Center;
                    edtManualInput.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    edtManualInput.Text = value.ToString();
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    edtManualInput2.Gravity = GravityFlags.Center;
                    // As in the unlabeled variant, both hints show the same single range.
                    edtManualInput2.Hint = string.Format("{0}~{1}", minValue, maxValue);
                    edtManualInput2.Text = value2.ToString();
                    edtManualInput2.SetSingleLine();
                    edtManualInput2.SelectAll();

                    // The vertical order is label, field, label, field, so each label sits
                    // directly above the field it names.
                    llLayout.AddView(labelInput);
                    llLayout.AddView(edtManualInput);

                    llLayout.AddView(labelInput2);
                    llLayout.AddView(edtManualInput2);

                    alert.SetView(llLayout);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;
                        var strInputData2 = edtManualInput2.Text;

                        // The array order follows the fields from top to bottom: index 0 is the
                        // field under pTitleInput and index 1 the field under pTitleInput2.
                        tcs.TrySetResult(new double[] { strInputData.ToDouble(), strInputData2.ToDouble() });

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// AlertDialog String
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<string> AlertStringAsync(Context pContext, string pTitle, string pHint, string pMessage, string pText, InputTypes inputTypes)
        {
            // Text variant. The caller picks the keyboard through inputTypes, and the result is
            // the raw text with no conversion. In the parameter list pHint comes before pMessage,
            // unlike the order of the other dialogs' title and message.
            var tcs = new TaskCompletionSource<string>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var edtManualInput = new EditText(pContext);
                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.InputType = inputTypes;
                    edtManualInput.Gravity = GravityFlags.Center;
                    edtManualInput.Hint = pHint;
                    // The starting text is filled in and selected, so typing replaces it, and OK
                    // without typing returns it unchanged.
                    edtManualInput.Text = pText;
                    edtManualInput.SetSingleLine();
                    edtManualInput.SelectAll();

                    alert.SetView(edtManualInput);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var strInputData = edtManualInput.Text;

                        // The text is returned exactly as it is in the field when OK is pressed,
                        // and it can be empty.
                        tcs.TrySetResult(strInputData);

                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        // 입력 없애기
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                    });

                    alert.Create();
                    alert.Show();

                    // 포커스 테두리 주기
                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// AlertDialog NodeCode Spinner
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pTitle"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<NodeCode> AlertListNodeCodeAsync(Context pContext, string pTitle, string pMessage, List<NodeCode> lstNode, string value)
        {
            // Selection variant. The user picks an item in a spinner, and the task carries the
            // NodeCode selected when OK is pressed.
            var tcs = new TaskCompletionSource<NodeCode>();

            try
            {
                using (AlertDialog.Builder alert = new AlertDialog.Builder(pContext))
                {
                    var llLayout = new LinearLayout(pContext);
                    var spinner = new Spinner(pContext);
                    var imm = (Android.Views.InputMethods.InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    ViewGroup.LayoutParams lpGetImei = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    // The spinner is 100 pixels tall with a full-width layout, 20 pixels of
                    // padding on each side, and the same background drawable that SpinnerList
                    // uses.
                    lpGetImei.Height = 100;
                    spinner.LayoutParameters = lpGetImei;
                    spinner.SetPadding(20, 0, 20, 0);
                    spinner.SetBackgroundResource(Resource.Drawable.get_imei_background);
                    LinearLayoutVertical(ref llLayout, 120, 10, 120, 10);
                    // The spinner is added to the padded vertical layout before
                    // FuncControl.SpinnerCodeValue fills it from lstNode and value. The layout
                    // then becomes the dialog's view.
                    llLayout.AddView(spinner);

                    // NodeCode List Spinner
                    FuncControl.SpinnerCodeValue(lstNode, ref spinner, pContext, value, Const.eAlignH.Left);

                    alert.SetView(llLayout);

                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    // 입력 보이게 하기
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        // The selected item is cast to NodeCode only when OK is pressed, so the
                        // spinner's items must be NodeCode objects for the cast to succeed. This
                        // handler runs after the method has returned, so the try/catch around the
                        // setup does not cover it.
                        var strInputData = (NodeCode)spinner.SelectedItem;

                        tcs.TrySetResult(strInputData);
                    });

                    // This Cancel handler is empty and does not complete the task, so code
                    // awaiting the returned task does not resume after Cancel.
                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                    });

                    // As in the other dialogs, Show builds and displays its own dialog from the
                    // builder.
                    alert.Create();
                    alert.Show();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return tcs.Task;
        }

        // 패스워드 확인 Button 생성
        public static Button ConfirmButton(ref Button pButton)
        {
            // 버튼 크기 설정
            pButton.LayoutParameters.Width = 50;
            // These writes change the button's existing LayoutParams object, so the button must
            // already have params, for example from being added to a parent. This is the only
            // helper without a try/catch, so a missing params object makes it throw to the caller.
            // The button becomes 50 by 20 pixels.
            pButton.LayoutParameters.Height = 20;

            // 버튼 우측 하단 설정
            pButton.Gravity = GravityFlags.Right;
            // The Gravity set just above aligns the text inside the button to the right; it does
            // not move the button in its parent. The button's text is then set to a fixed string
            // with a normal buffer type.
            pButton.SetText("등록", TextView.BufferType.Normal);

            // 결과를 반환하다.
            return pButton;
        }
    }
}
