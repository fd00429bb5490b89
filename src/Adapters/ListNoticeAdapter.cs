/*
 * Drives an Android expandable list in which each notice is one group with exactly one child. The
 * group row shows the notice's title, its date and an arrow. The child row loads the notice's URL
 * into a WebView or starts an outside player for it. Expanding a group stores its position in a
 * shared set, and the next child build for that group removes it. That makes OnGroupExpanded and
 * GetChildView work as a pair, limiting the player to one launch per expansion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json;

namespace PelteLin.Adapters
{
    public class ListNoticeAdapter : BaseExpandableListAdapter
    {
        LayoutInflater _inflater;

        private readonly Activity Context;
        private List<NodeNotice> _groupList { get; set; }
        /// <summary>
        /// Group positions that were expanded and have not yet had their child built.
        /// OnGroupExpanded adds to it and GetChildView removes from it. Expanding an already
        /// pending position adds nothing new.
        /// </summary>
        private readonly HashSet<int> _pendingLaunch = new HashSet<int>();

        public ListNoticeAdapter(Activity newContext, List<NodeNotice> pGroupList)
        {
            Context = newContext;
            _groupList = pGroupList;
        }


        /// <summary>
        /// Returns the notice itself, so NodeNotice has to be a Java object for this to compile.
        /// </summary>
        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return _groupList[groupPosition];
        }

        public override int GroupCount
        {
            get
            {
                return _groupList.Count;
            }
        }

        /// <summary>
        /// The id is the group's position, so it follows the slot in the list rather than the
        /// notice.
        /// </summary>
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override void OnGroupExpanded(int groupPosition)
        {
            base.OnGroupExpanded(groupPosition);
            // Runs after the base call so that the child view built for this expansion finds the
            // flag.
            _pendingLaunch.Add(groupPosition);
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            View row = convertView;
            try
            {
                // Inflates only when there is no recycled row; a reused row is refilled below.
                if (row == null)
                {
                    row = Context.LayoutInflater.Inflate(Resource.Layout.list_notice_group, null);
                }
                ImageView imgarrow = row.FindViewById<ImageView>(Resource.Id.imgArrow);
                TextView tvTitle = row.FindViewById<TextView>(Resource.Id.tvTitle);
                TextView tvDateTime = row.FindViewById<TextView>(Resource.Id.tvDateTime);

                // Read notices are shown in black and unread ones in red.
                if (_groupList[groupPosition].readYN == true)
                {
                    tvTitle.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
                }
                else
                {
                    tvTitle.SetTextColor(Android.Graphics.Color.ParseColor("#FF0000"));
                }

                tvTitle.Text = _groupList[groupPosition].title;
                // Shows only month and day, for example 03/05.
                tvDateTime.Text = FuncDateTime.getDateTime(_groupList[groupPosition].noticeDTTM).ToString("MM/dd");

                int drawableId = 0;
                // The arrow points down while the group is open and right while it is closed.
                if (isExpanded)
                {
                    drawableId = Resource.Drawable.ic_arrow_bottom;
                }
                else
                {
                    drawableId = Resource.Drawable.ic_arrow_right;
                }

                imgarrow.SetImageResource(drawableId);
            }
            catch (Exception pException)
            {
                // On failure the error is logged and the row is returned as far as it got.
                FuncLog.LogWrite(pException, null);
            }
            return row;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The single child carries the same notice as its group.
            return _groupList[groupPosition];
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Every group has exactly one child, so childPosition is always 0 in the methods
            // below.
            return 1;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView,
                ViewGroup parent)
        {
            View row = convertView;


            try
            {
                if (row == null)
                {
                    row = Context.LayoutInflater.Inflate(Resource.Layout.list_notice_child, null);
                }
                WebView wb = row.FindViewById<WebView>(Resource.Id.wbcontent);
                // Setting a WebViewClient keeps link loads inside this WebView instead of opening
                // a browser.
                wb.SetWebViewClient(new WebViewClient());

                // A URL containing "rtsp" anywhere, not only as its scheme, is handed to an
                // outside player instead of the WebView. The player is launched once per expansion
                // of the group, not on every rebuild of the child view.
                if (_groupList[groupPosition].url.Contains("rtsp"))
                {
                    // Remove both checks and clears the flag, so later rebuilds of the same open
                    // child skip the launch.
                    if (_pendingLaunch.Remove(groupPosition))
                    {
                        var uri = Android.Net.Uri.Parse(_groupList[groupPosition].url);
                        var intent = new Intent(Intent.ActionView, uri);
                        Context.StartActivityForResult(intent, 0);
                    }
                }
                else
                {
                    // Other URLs are reloaded on every build of the child view.
                    wb.LoadUrl(_groupList[groupPosition].url);
                }
            }
            catch (Exception pException)
            {
                FuncLog.LogWrite(pException, null);
            }
            return row;
        }


        public override bool HasStableIds
        {
            // True even though ids are positions, as set in GetGroupId and GetChildId.
            get { return true; }
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }
}
