/*
 * Static helpers that write to the Android log under one fixed tag and show messages to the user
 * as toasts, modal alert dialogs and a single shared progress dialog. The exception and message
 * loggers write to the log first. When given a context, they repeat the text as a long toast.
 * SavetoSd writes the text to a timestamped file under external storage. The Async alert helpers
 * return a TaskCompletionSource task that a button handler completes, so callers can await the
 * user's choice. The progress helpers keep their dialog and label in static fields: AlertProgress
 * or AlertProgressAsync creates or updates the dialog, and AlertProgressEnd dismisses it and
 * clears the field. Each helper wraps its body in a try/catch that logs any exception instead of
 * rethrowing it.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using ZXing;

using Java.IO;

using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Widget;
using PelteLin.Common;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ZXing.Common;
using ZXing.QrCode;

namespace PelteLin.Common
{
    class FuncLog
    {
        /// <summary>
        /// Shared progress dialog. When it is non-null and showing, AlertProgress only updates its
        /// label. AlertProgressEnd sets it back to null after dismissing it.
        /// </summary>
        public static AlertDialog mAlert;

        /// <summary>
        /// Label inside mAlert. It is recreated with each new progress dialog and rewritten when
        /// AlertProgress is called while that dialog is still showing.
        /// </summary>
        public static TextView mTextView;

        /// <summary>
        /// Logs the exception message and stack trace at error level. With a context, it also shows
        /// them in a long toast prefixed by R#. A null exception makes the interpolation throw, and
        /// the catch then logs that failure at error level instead.
        /// </summary>
        public static void LogWrite(Exception pEx, Context pContext = null)
        {
            try
            {
                Android.Util.Log.Error("RemoteShop2", $"{pEx.Message} - {pEx.StackTrace}");

                if (pContext != null)
                    ToastLong(pContext, $"R# {pEx.Message}\r\n{pEx.StackTrace}");
            }
            catch (Exception exELog)
            {
                string sMsgELog = $"{exELog.Message} - {exELog.StackTrace}";
                Android.Util.Log.Error("RemoteShop2", sMsgELog);
            }
        }

        /// <summary>
        /// Follows the same steps as the exception overload of LogWrite: an error-level log entry,
        /// then a long toast only when a context is given.
        /// </summary>
        public static void LogWriteError(Exception pEx, Context pContext = null)
        {
            try
            {
                Android.Util.Log.Error("RemoteShop2", $"{pEx.Message} - {pEx.StackTrace}");

                if (pContext != null)
                    ToastLong(pContext, $"R# {pEx.Message}\r\n{pEx.StackTrace}");
            }
            catch (Exception exELog)
            {
                string sMsgELog = $"{exELog.Message} - {exELog.StackTrace}";
                Android.Util.Log.Error("RemoteShop2", sMsgELog);
            }
        }

        /// <summary>
        /// Writes err to a new file in a folder under the external storage root, named from the
        /// current time to the second. Any failure goes to LogWrite without a context, so it
        /// reaches only the log and never a toast.
        /// </summary>
        public static void SavetoSd(string err)
        {
            try
            {
                Java.IO.File sdcard = Android.OS.Environment.ExternalStorageDirectory;
                var dir = new Java.IO.File(sdcard.AbsolutePath + "/LogRemoteShop2");

                // Mkdirs creates the folder and any missing parents, and returns false when the
                // folder already exists, which does not stop the write.
                dir.Mkdirs();

                // The pattern yyMMddHHmmss gives twelve digits, two each for year, month, day,
                // hour, minute and second. Two calls in the same second share one name;
                // CreateNewFile then returns false and the FileWriter replaces the earlier
                // contents.
                var file = new Java.IO.File(dir, string.Format("{0}.txt", DateTime.Now.ToString("yyMMddHHmmss")));
                file.CreateNewFile();
                var writer = new FileWriter(file);
                writer.Write(err);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                LogWrite(ex);
            }
        }

        /// <summary>
        /// Message overload: logs at info level rather than error level, and the optional toast
        /// shows the text without the R# prefix.
        /// </summary>
        public static void LogWrite(string pMessage, Context pContext = null)
        {
            try
            {
                Android.Util.Log.Info("RemoteShop2", pMessage);

                if (pContext != null)
                    ToastLong(pContext, $"{pMessage}");
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Error("RemoteShop2", $"{exELog.Message} - {exELog.StackTrace}");
            }
        }

        /// <summary>
        /// Writes a warning-level log entry only; there is no context parameter, so no toast is
        /// shown.
        /// </summary>
        public static void LogWriteWarn(string pMessage)
        {
            try
            {
                Android.Util.Log.Warn("RemoteShop2", pMessage);
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Error("RemoteShop2", $"{exELog.Message} - {exELog.StackTrace}");
            }
        }

        /// <summary>
        /// Posts the toast to the application's synchronization context, so it can be called from a
        /// background thread. The log entry is written inside the posted callback, when the toast
        /// is about to show. A null context skips both. The catch covers only the scheduling step,
        /// not the work that runs later on the UI thread.
        /// </summary>
        public static void ToastShort(Context pContext, string pMessage)
        {
            try
            {
                if (pContext != null)
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        Android.Util.Log.Info("RemoteShop2", pMessage);
                        Android.Widget.Toast.MakeText(pContext, pMessage, ToastLength.Short).Show();
                    }, null);
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }

        /// <summary>
        /// Same as ToastShort but with the long display duration. Both LogWrite overloads and
        /// LogWriteError use it for their on-screen echo.
        /// </summary>
        public static void ToastLong(Context pContext, string pMessage)
        {
            try
            {
                if (pContext != null)
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        Android.Util.Log.Info("RemoteShop2", pMessage);
                        Android.Widget.Toast.MakeText(pContext, pMessage, ToastLength.Long).Show();
                    }, null);
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }

        /// <summary>
        /// Shows a modal dialog with the message and one positive button that only closes it.
        /// Unlike the toasts, it is not posted to another thread, so it runs on the calling thread.
        /// The caller gets no signal when the user closes the dialog.
        /// </summary>
        public static void Alert(Context pContext, string pMessage)
        {
            try
            {
                if (pContext != null)
                {
                    Android.Util.Log.Info("RemoteShop2", pMessage);

                    {
                        // Display the alert dialog
                        Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(pContext);
                        alert.SetMessage(pMessage);
                        // The handler is empty; the dialog closes itself when the button is
                        // pressed.
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                        });

                        alert.SetMessage(pMessage);
                        alert.Create();
                        alert.Show();
                    }
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }


        /// <summary>
        /// Like Alert, but adds a title and places a caller-supplied TextView in a horizontal
        /// layout below the message. The TextView becomes a child of a new LinearLayout, so it must
        /// not already have a parent. Android throws in that case, and the catch only logs it.
        /// </summary>
        public static void Alert2(Context pContext, string pTitle, string pMessage, TextView pTextView)
        {
            try
            {
                if (pContext != null)
                {
                    Android.Util.Log.Info("RemoteShop2", pMessage);

                    {
                        // Display the alert dialog
                        Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(pContext);
                        alert.SetTitle(pTitle);
                        alert.SetMessage(pMessage);

                        LinearLayout linear = new LinearLayout(pContext);
                        // Applies the layout helper with the values 100, 50, 100, 50; the progress
                        // dialog uses 150, 50, 150, 50 instead.
                        FuncWidgets.LinearLayoutHorizental(ref linear, 100, 50, 100, 50);

                        linear.AddView(pTextView);

                        alert.SetView(linear);

                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                        });

                        alert.Create();
                        alert.Show();
                    }
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }


        /// <summary>
        /// Shows a titled dialog with one positive button and returns a task that becomes true when
        /// that button is pressed. Only that handler completes the task. When setup throws, the
        /// catch logs the error and the same incomplete task is returned.
        /// </summary>
        public static Task<bool> AlertAsync(Context pContext, string pTitle, string pMessage)
        {
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                using (Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(pContext))
                {
                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);
                    alert.SetPositiveButton("확인", (sender, args) =>
                    {
                        tcs.TrySetResult(true);
                    });

                    alert.Create();
                    alert.Show();
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
            return tcs.Task;
        }


        /// <summary>
        /// Two-button variant: the positive button resolves the task with true and the negative
        /// button with false. The labels default to the confirm and cancel strings. TrySetResult
        /// prevents a second completion attempt from throwing.
        /// </summary>
        public static Task<bool> AlertSelectAsync(Context pContext, string pTitle, string pMessage, string pPositiveMessage = "확인", string pNegativeMessage = "취소")
        {
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                using (Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(pContext))
                {
                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);
                    alert.SetPositiveButton(pPositiveMessage, (sender, args) =>
                    {
                        tcs.TrySetResult(true);
                    });
                    alert.SetNegativeButton(pNegativeMessage, (sender, args) =>
                    {
                        tcs.TrySetResult(false);
                    });

                    alert.Create();
                    alert.Show();
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
            return tcs.Task;
        }


        /// <summary>
        /// Prompts for a number and returns the typed text, not a parsed value. The negative button
        /// returns an empty string, so a caller cannot tell cancelling apart from confirming an
        /// empty field. FuncMath.Vali and Val both map such an empty string to 0.
        /// </summary>
        public static Task<string> AlertNumberAsync(Context pContext, string pTitle, string pMessage, string pHint)
        {
            var tcs = new TaskCompletionSource<string>();

            try
            {
                using (Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(pContext))
                {
                    var edtManualInput = new EditText(pContext);
                    InputMethodManager imm = (InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    // ClassNumber shows a numeric keyboard and limits entry to digits, so decimal
                    // points and minus signs cannot be typed.
                    edtManualInput.InputType = Android.Text.InputTypes.ClassNumber;
                    edtManualInput.Gravity = Android.Views.GravityFlags.Center;
                    edtManualInput.Hint = pHint;

                    alert.SetView(edtManualInput);
                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);
                    alert.SetPositiveButton("확인", (sender, args) =>
                    {
                        var sInput = edtManualInput.Text;
                        tcs.TrySetResult(sInput);
                    });
                    alert.SetNegativeButton("취소", (sender, args) =>
                    {
                        tcs.TrySetResult("");
                    });

                    alert.Create();
                    alert.Show();

                    // Focus and the forced soft keyboard are requested after Show, when the field
                    // is already part of the visible dialog.
                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
            return tcs.Task;
        }


        /// <summary>
        /// Free-text prompt pre-filled with pString. It returns the edited text on confirm and an
        /// empty string on cancel, as AlertNumberAsync does.
        /// </summary>
        public static Task<string> AlertStringAsync(Context pContext, string pTitle, string pMessage, string pString , string pHint)
        {
            var tcs = new TaskCompletionSource<string>();

            try
            {
                using (Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(pContext))
                {
                    var edtManualInput = new EditText(pContext);
                    InputMethodManager imm = (InputMethodManager)pContext.GetSystemService(Context.InputMethodService);

                    edtManualInput.Gravity = Android.Views.GravityFlags.Center;
                    edtManualInput.Text =  pString;
                    edtManualInput.Hint = pHint;
                    // Select-all on focus lets the first keystroke replace the pre-filled text
                    // instead of adding to it.
                    edtManualInput.SetSelectAllOnFocus(true);
                    edtManualInput.SetSingleLine(true);
                    // The all-caps filter is installed after the text is set, so the pre-filled
                    // value keeps its case while anything typed afterwards is upper-cased.
                    edtManualInput.SetFilters(new IInputFilter[] { new Android.Text.InputFilterAllCaps() });

                    alert.SetView(edtManualInput);
                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);
                    alert.SetPositiveButton("확인", (sender, args) =>
                    {
                        var sInput = edtManualInput.Text;
                        tcs.TrySetResult(sInput);
                    });
                    alert.SetNegativeButton("취소", (sender, args) =>
                    {
                        tcs.TrySetResult("");
                    });

                    alert.Create();
                    alert.Show();

                    edtManualInput.FocusableInTouchMode = true;
                    edtManualInput.RequestFocus();
                    imm.ShowSoftInput(edtManualInput, Android.Views.InputMethods.ShowFlags.Forced);
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Shows or refreshes the shared progress dialog. If mAlert is already showing, only the
        /// label text changes and pContext is ignored. Otherwise a new dialog and label replace the
        /// shared fields.
        /// </summary>
        public static void AlertProgress(Context pContext, string pMessage)
        {
            try
            {
                if (pContext != null)
                {
                    if ((mAlert != null) && mAlert.IsShowing)
                    {
                        mTextView.Text = pMessage;
                        return;
                    }

                    {
                        // Display the alert dialog
                        mAlert = new Android.App.AlertDialog.Builder(pContext).Create();

                        ProgressBar bar = new ProgressBar(pContext);

                        mTextView = new TextView(pContext);

                        LinearLayout linear = new LinearLayout(pContext);

                        FuncWidgets.LinearLayoutHorizental(ref linear, 150, 50, 150, 50);

                        FuncWidgets.TextViewMessage(ref mTextView, GravityFlags.CenterVertical | GravityFlags.Left, 150, 50, 0, 0, 0);

                        // A non-empty message places the spinner and label side by side. Only the
                        // exact empty string takes the spinner-only branch, so a null message gets
                        // a label with no text.
                        if (pMessage != string.Empty)
                        {
                            bar.SetForegroundGravity(GravityFlags.CenterVertical | GravityFlags.Left);

                            linear.AddView(bar);

                            mTextView.Text = pMessage;
                            linear.AddView(mTextView);
                            mAlert.SetView(linear);
                        }
                        else
                        {
                            // MatchParent on both axes lets the lone spinner fill the whole
                            // layout.
                            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                            bar.LayoutParameters = lp;
                            linear.AddView(bar);
                            mAlert.SetView(linear);
                        }

                        mAlert.Create();
                        mAlert.Show();
                    }
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }


        /// <summary>
        /// Same body as AlertProgress. It contains no await, so it runs to completion
        /// synchronously. Being async void, it gives callers nothing to await. Its exceptions are
        /// still caught inside.
        /// </summary>
        public static async void AlertProgressAsync(Context pContext, string pMessage)
        {
            try
            {
                if (pContext != null)
                {
                    if ((mAlert != null) && mAlert.IsShowing)
                    {
                        mTextView.Text = pMessage;
                        return;
                    }

                    {
                        // Display the alert dialog
                        mAlert = new Android.App.AlertDialog.Builder(pContext).Create();

                        ProgressBar bar = new ProgressBar(pContext);

                        mTextView = new TextView(pContext);

                        LinearLayout linear = new LinearLayout(pContext);

                        FuncWidgets.LinearLayoutHorizental(ref linear, 150, 50, 150, 50);

                        FuncWidgets.TextViewMessage(ref mTextView, GravityFlags.CenterVertical | GravityFlags.Left, 150, 50, 0, 0, 0);

                        if (pMessage != string.Empty)
                        {
                            bar.SetForegroundGravity(GravityFlags.CenterVertical | GravityFlags.Left);

                            linear.AddView(bar);

                            mTextView.Text = pMessage;
                            linear.AddView(mTextView);
                            mAlert.SetView(linear);
                        }
                        else
                        {
                            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                            bar.LayoutParameters = lp;
                            linear.AddView(bar);
                            mAlert.SetView(linear);
                        }

                        mAlert.Create();
                        mAlert.Show();
                    }
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }

        /// <summary>
        /// Dismisses, cancels and disposes the shared progress dialog, then clears mAlert so the
        /// next AlertProgress call builds a fresh one. A dialog that exists but is not showing
        /// stays in the field until the next AlertProgress call replaces it.
        /// </summary>
        public static void AlertProgressEnd(string pMessage)
        {
            try
            {
                if ((mAlert != null) && mAlert.IsShowing)
                {
                    mAlert.Dismiss();
                    mAlert.Cancel();
                    mAlert.Dispose();
                    mAlert = null;
                }
            }
            catch (Exception exELog)
            {
                Android.Util.Log.Debug(exELog.Message, exELog.StackTrace);
            }
        }
    }
}
