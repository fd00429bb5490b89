/*
 * Four ArrayAdapter subclasses draw spinner rows for gateway controllers, node codes with an
 * image, plain strings and stores. In each one, GetView (the closed spinner) and GetDropDownView
 * (the open list) both call a private GetCustomView. That method inflates a layout only when no
 * recycled convertView is given, then fills its text views from the item at the position. Each
 * constructor passes items.ToArray() to the base adapter, so GetItem reads from that array. Any
 * exception while filling a row is logged through FuncLog, and the view is returned as it stands.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using System;
using System.Collections.Generic;

namespace PelteLin.Adapters
{
    /// <summary>
    /// Adapter cho spin Controller
    /// </summary>
    class SpinnerControllerAdapter : ArrayAdapter
    {
        /// <summary>
        /// The base adapter gets its own array built from items, so GetItem reads that array, not
        /// the list. The activity is kept only for its LayoutInflater.
        /// </summary>
        public SpinnerControllerAdapter(Activity activity, Context context, int textViewResourceId, List<NodeGateway> items) : base(context, textViewResourceId, items.ToArray())
        {
            _activity = activity;
            _lstController = items;
        }

        #region Khai bao bien
        private Activity _activity;
        private List<NodeGateway> _lstController;
        #endregion

        #region Ham xu ly
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, true);
        }
        private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            // The cast happens outside the try, so a bad position or a non-NodeGateway item
            // reaches the caller instead of being logged.
            NodeGateway nodeGateway = (NodeGateway)GetItem(position);
            View view = convertView;
            try
            {
                // A recycled convertView is reused as is and only its texts are overwritten.
                // Inflating with a null root means the parent's layout params are not applied to
                // the new view.
                if (view == null)
                {
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.spinner_gateway_item, null);
                }
                // For a numeric addr, "#0" prints at least one digit with no grouping, so 5 gives
                // "5  " and 0 gives "0  ". The two trailing spaces keep it apart from the name.
                view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvAddr).Text = string.Format("{0:#0}  ", nodeGateway.addr);
                view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvName).Text = string.Format("{0}", nodeGateway.controllerName);
            }
            catch (Exception ex)
            {
                // After a failure the returned view may still show a recycled row's old texts, or
                // be null if inflation threw.
                FuncLog.LogWrite(ex);
            }
            return view;
        }
        #endregion
    } // End of class SpinnerControllerAdapter

    /// <summary>
    /// Adapter cho Spinner Image
    /// </summary>
    class SpinnerImageAdapter : ArrayAdapter
    {
        public SpinnerImageAdapter(Context context, int textViewResourceId, List<NodeCode> items) : base(context, textViewResourceId, items.ToArray())
        {
            mContext = context;
            nodeImages = items;
        }

        private Context mContext;
        private List<NodeCode> nodeImages = null;
        
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, true);
        }

        /// <summary>
        /// Count reads the stored list, while GetItem reads the array taken in the constructor. The
        /// list must therefore keep its size after construction, or GetItem is asked for positions
        /// past the array.
        /// </summary>
        public override int Count => nodeImages.Count;

        private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            NodeCode nodeCode = (NodeCode)GetItem(position);
            View view = convertView;
            try
            {
                if (view == null)
                {
                    // Without an Activity, the inflater is fetched as a system service of the
                    // context.
                    LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.spinner_image_item, null);
                }
                // Populate image getting our resource identifier via the name string
                string uri = string.Format("@drawable/{0}", nodeCode.codeValue);
                // GetIdentifier looks up the drawable named by codeValue in package
                // BeanFactory.PackageName and returns 0 when there is no such drawable.
                var imageResource = mContext.Resources.GetIdentifier(uri, "drawable", BeanFactory.PackageName);
                // With an id of 0 the image is not set, so a recycled row keeps the image it had
                // before.
                if (imageResource > 0)
                {
                    view.FindViewById<ImageView>(Resource.Id.img_SpinnerImage).SetImageResource(imageResource);
                }
                view.FindViewById<TextView>(Resource.Id.text1_SpinnerImage).Text = string.Format("{0}", nodeCode.Key);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return view;
        }  // End of GetCustomView
    } // End of class SpinnerImageAdapter

    /// <summary>
    /// Adapter cho spin StoreName
    /// </summary>
    class SpinnerStringAdapter : ArrayAdapter
    {
        // Contruct

        public SpinnerStringAdapter(Activity activity, Context context, int textViewResourceId, List<string> items, float pTextSize = 18, GravityFlags pGravityFlag = GravityFlags.Center) : base(context, textViewResourceId, items.ToArray())
        {
            // If the caller omits them, text size defaults to 18 and gravity to Center. These
            // apply to every row.
            mActivity = activity;
            mListController = items;
            mTxtSize = pTextSize;
            mGravityFlags = pGravityFlag;
        }

        #region Khai bao bien
        private Activity mActivity;
        private List<string> mListController;
        private float mTxtSize = 18;
        private GravityFlags mGravityFlags = GravityFlags.Center;
        #endregion

        #region Ham xu ly
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, true);
        }

        private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            View view = convertView;
            try
            {
                // Here the cast sits inside the try, so a non-string item is logged instead of
                // thrown.
                string storeName = (string)GetItem(position);
                if (view == null)
                {
                    view = mActivity.LayoutInflater.Inflate(Resource.Layout.custom_simple_spinner_item, null);
                }
                TextView tvName = view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvName);
                tvName.Text = storeName;
                // TextView.TextSize takes the value in scaled pixels (sp).
                tvName.TextSize = mTxtSize;
                tvName.Gravity = mGravityFlags;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return view;
        }  // End of GetCustomView

        #endregion
    } // End of class SpinnerStringAdapter

    /// <summary>
    /// Adapter cho spin StoreName
    /// </summary>
    class SpinnerStoreAdapter : ArrayAdapter
    {
        public SpinnerStoreAdapter(Activity activity, Context context, int textViewResourceId, List<NodeStore> items) : base(context, textViewResourceId, items.ToArray())
        {
            mActivity = activity;
            mListStore = items;
        }

        #region Khai bao bien
        private Activity mActivity;
        private List<NodeStore> mListStore;
        #endregion

        #region Ham xu ly
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, true);
        }

        private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            // Like the controller adapter, this reuses spinner_gateway_item with the same address
            // and name views.
            NodeStore nodeStore = (NodeStore)GetItem(position);
            View view = convertView;
            try
            {
                if (view == null)
                {
                    view = mActivity.LayoutInflater.Inflate(Resource.Layout.spinner_gateway_item, null);
                }
                // A null store_addr is not equal to string.Empty, so it takes this branch and
                // formats as "  ".
                if(nodeStore.store_addr != string.Empty)
                {
                    // store_addr is a string, and "#0" has no effect on strings, so "A1" becomes
                    // "A1  ".
                    view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvAddr).Text = string.Format("{0:#0}  ", nodeStore.store_addr);
                    view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvName).Text = string.Format("{0}", nodeStore.store_name);
                } else
                {
                    // The address view is cleared explicitly so a recycled row does not keep the
                    // previous store's address.
                    view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvAddr).Text = "";
                    view.FindViewById<TextView>(Resource.Id.spinner_gateway_tvName).Text = string.Format("{0}", nodeStore.store_name);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return view;
        }  // End of GetCustomView
        #endregion
    } // End of class SpinnerStoreAdapter
} // End of PelteLin.Adapters
