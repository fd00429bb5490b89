/*
 * Drives a RecyclerView of CCTV cards, each playing one NodeCCTV stream in a LibVLC VideoView with
 * direction, zoom and full-screen buttons. Binding fills a card, shows each direction or zoom
 * button only when its command is not empty, and queues a stop-then-play for card 0, for card
 * currentPoistion, or for every card while currentPoistion is -1; other cards are only stopped.
 * Each created holder is appended to mListViewHolder, which the CCTVPlay and CCTVStop overloads
 * walk or index. Starts and teardowns run later on the main looper, 300 ms and 10 ms out, and
 * player events hide the progress bars of card 0 and card currentPoistion.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.SubActivity.CCTV;

using LibVLCSharp.Platforms.Android;
using LibVLCSharp.Shared;

using static AndroidX.RecyclerView.Widget.RecyclerView;
using static PelteLin.Const;

using AlertDialog = Android.App.AlertDialog;
using Display = PelteLin.SubActivity.CCTV.Display;
using Media = LibVLCSharp.Shared.Media;
using VideoView = LibVLCSharp.Platforms.Android.VideoView;
using View = Android.Views.View;
namespace PelteLin.Adapters
{
    public class ListCCTVAdaper : Adapter
    {
        #region 변수
        public readonly MainActivity root;
        /// <summary>
        /// Backing list of the cards. ItemCount, GetItem, binding and the player event handlers all
        /// read it directly.
        /// </summary>
        public List<PelteLin.Models.NodeCCTV> mListCCTV = new List<PelteLin.Models.NodeCCTV>();
        /// <summary>
        /// Gets every holder OnCreateViewHolder makes, in creation order, and nothing here removes
        /// them. Its index therefore counts holder creations, which RecyclerView decides.
        /// GetViewHolder, CCTVPlay(int) and CCTVStop(int) use that index, not a position in
        /// mListCCTV.
        /// </summary>
        public List<ListCCTVAdaper.DeviceViewHolder> mListViewHolder = new List<ListCCTVAdaper.DeviceViewHolder>();


        /// <summary>
        /// -1 means no selected card: binding then plays every bound card, and the player handlers
        /// hide only card 0's progress bar. Any other value is used directly as an index into
        /// mListCCTV by the handlers.
        /// </summary>
        public int currentPoistion = -1;
        public Const.eWorkMode eWorkMode;

        #endregion
        /// <summary>
        /// Keeps the given list itself, not a copy, so later changes the caller makes to it show up
        /// in ItemCount and binding. A null list leaves ItemCount at 0.
        /// </summary>
        public ListCCTVAdaper(List<PelteLin.Models.NodeCCTV> items)
        {
            try
            {
                mListCCTV = items;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        public bool positionChange = false;

        // Create new views (invoked by the layout manager)
        #region 재정의 함수
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                // The card is inflated from multi_cctv_item without attaching it to parent,
                // because RecyclerView attaches the returned holder's view itself.
                View itemView = Android.Views.LayoutInflater.From(parent.Context).
                           Inflate(Resource.Layout.multi_cctv_item, parent, false);

                ListCCTVAdaper.DeviceViewHolder vh = new ListCCTVAdaper.DeviceViewHolder(itemView);
                // The holder is recorded before it is returned so the play and stop methods can
                // reach it later. If inflation throws, nothing is recorded and null is returned.
                mListViewHolder.Add(vh);
                return vh;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return null;
        }

        // Replace the contents of a view (invoked by the layout manager)
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // A holder can be rebound to another position, so node and holder are linked both
                // ways on every bind. The node's viewHolder lets the player event handlers find
                // this card's progress bar, and NodeItem gives the button handlers this node's
                // commands.
                ListCCTVAdaper.DeviceViewHolder vh = holder as ListCCTVAdaper.DeviceViewHolder;
                PelteLin.Models.NodeCCTV cctvNode = mListCCTV[position];
                cctvNode.viewHolder = vh;

                vh.NodeItem = cctvNode;

                vh.btnFull.Visibility = ViewStates.Gone;


                vh.txtCCTVTitle.Text = cctvNode.cctvName;
                // The full-screen button and the double click read the node back from this Tag.
                vh.videoView.Tag = cctvNode;

                // Each of the six direction and zoom buttons is shown only when its command string
                // is not empty. For example, a camera with empty zoom commands gets no zoom
                // buttons.
                if (cctvNode.commandDown != string.Empty)
                {
                    vh.btnDown.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnDown.Visibility = ViewStates.Gone;
                }

                if (cctvNode.commandUp != string.Empty)
                {
                    vh.btnUp.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnUp.Visibility = ViewStates.Gone;
                }

                if (cctvNode.commandLeft != string.Empty)
                {
                    vh.btnLeft.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnLeft.Visibility = ViewStates.Gone;
                }

                if (cctvNode.commandRight != string.Empty)
                {
                    vh.btnRight.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnRight.Visibility = ViewStates.Gone;
                }

                if (cctvNode.commandZoomIn != string.Empty)
                {
                    vh.btnZoomIn.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnZoomIn.Visibility = ViewStates.Gone;
                }

                if (cctvNode.commandZoomOut != string.Empty)
                {
                    vh.btnZoomOut.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnZoomOut.Visibility = ViewStates.Gone;
                }

                // Shown only after the button setup above completes; an exception there leaves it
                // hidden, since the catch only logs.
                vh.btnFull.Visibility = ViewStates.Visible;

                // The page label is one-based: position 2 in a list of 5 shows "3/5".
                vh.txtPage.Text = $"{((position + 1)).ToString()}/{mListCCTV.Count.ToString()}";
                // With currentPoistion at 3, positions 0 and 3 restart their stream and every
                // other position is only stopped. With -1, every card that gets bound restarts.
                if (currentPoistion == -1 || position == 0 || position == currentPoistion)
                {
                    // The stop is queued 10 ms out and the play 300 ms out on the main looper. The
                    // old player is therefore torn down before the new one is built, even though
                    // neither await waits for that work.
                    await CCTVStopSub(vh);
                    await CCTVPlaySub(vh);
                }
                else
                {
                    await CCTVStopSub(vh);
                }


                // Raised after the stream work is queued, with the node as sender and the position
                // as argument.
                OnViewHolderBind?.Invoke(cctvNode, position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }



        /// <summary>
        /// Holds one card's views and its LibVLC objects. The adapter's CCTVPlaySub and CCTVStopSub
        /// replace or null videoView, media and mLibVLC, so these can be null after a stop.
        /// </summary>
        public class DeviceViewHolder : RecyclerView.ViewHolder
        {
            public AndroidX.CardView.Widget.CardView cardView { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public TextView txtCCTVTitle { get; private set; }
            /// <summary>
            /// Settable because CCTVStopSub disposes and nulls it, and CCTVPlaySub looks it up
            /// again from ItemView.
            /// </summary>
            public VideoView videoView { get; set; }
            public ProgressBar progressBar { get; set; }
            public Media media { get; set; }
            public TextView txtPage { get; private set; }
            public ImageView btnLeft { get; private set; }
            public ImageView btnRight { get; private set; }
            public ImageView btnUp { get; private set; }
            public ImageView btnDown { get; private set; }
            public ImageView btnZoomIn { get; private set; }
            public ImageView btnZoomOut { get; private set; }
            public ImageView btnFull { get; private set; }
            public ImageView imgActionDelete { get; private set; }
            public PelteLin.Models.NodeCCTV NodeItem { get; set; }

            public View mItemView { get; set; }

            /// <summary>
            /// Each holder starts with its own LibVLC instance. CCTVPlaySub creates a new one on
            /// every play, and CCTVStopSub disposes it.
            /// </summary>
            public LibVLC mLibVLC = new LibVLC();
            /// <summary>
            /// Set by CCTVPlaySub to the same player it attaches to videoView.
            /// </summary>
            public MediaPlayer mMediaPlayer;
            /// <summary>
            /// Looks up every view of the card, sets the button icons and wires the handlers. If a
            /// view is missing, the later calls on it throw, the catch only logs, and the rest of
            /// the card stays unwired.
            /// </summary>
            public DeviceViewHolder(View itemView) : base(itemView)
            {
                try
                {
                    mItemView = itemView;
                    cardView = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.card_view);
                    layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                    videoView = itemView.FindViewById<VideoView>(Resource.Id.cctv_Video_view);
                    txtCCTVTitle = itemView.FindViewById<TextView>(Resource.Id.txtCCTVTitle);
                    progressBar = itemView.FindViewById<ProgressBar>(Resource.Id.cctv_progressbar);
                    imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.imgActionDelete);
                    txtPage = itemView.FindViewById<TextView>(Resource.Id.txtPage);
                    btnLeft = itemView.FindViewById<ImageView>(Resource.Id.btnDirectionLeft);
                    btnRight = itemView.FindViewById<ImageView>(Resource.Id.btnDirectionRight);
                    btnUp = itemView.FindViewById<ImageView>(Resource.Id.btnDirectionUp);
                    btnDown = itemView.FindViewById<ImageView>(Resource.Id.btnDirectionDown);
                    btnZoomIn = itemView.FindViewById<ImageView>(Resource.Id.btn_zoom_in);
                    btnZoomOut = itemView.FindViewById<ImageView>(Resource.Id.btn_zoom_out);

                    btnFull = itemView.FindViewById<ImageView>(Resource.Id.cctvfull);

                    btnLeft.SetImageResource(Resource.Drawable.ic_left);
                    btnRight.SetImageResource(Resource.Drawable.ic_right);
                    btnUp.SetImageResource(Resource.Drawable.ic_up);
                    btnDown.SetImageResource(Resource.Drawable.ic_down);
                    btnZoomIn.SetImageResource(Resource.Drawable.ic_zoom_in);
                    btnZoomOut.SetImageResource(Resource.Drawable.ic_zoom_out);
                    btnFull.SetImageResource(Resource.Drawable.ic_click);

                    // 150 on the 0–255 scale this SetAlpha overload takes, so the buttons stay
                    // partly see-through over the video.
                    btnLeft.SetAlpha(150);
                    btnRight.SetAlpha(150);
                    btnUp.SetAlpha(150);
                    btnDown.SetAlpha(150);
                    btnZoomIn.SetAlpha(150);
                    btnZoomOut.SetAlpha(150);
                    btnFull.SetAlpha(150);

                    // The direction, zoom and full-screen buttons use raw Touch so that press and
                    // release can be handled separately. The video surface uses Click for
                    // double-click detection.
                    btnLeft.Touch += BtnLeft_Touch;
                    btnRight.Touch += BtnRight_Touch;
                    btnUp.Touch += BtnUp_Touch;
                    btnDown.Touch += BtnDown_Touch;
                    btnZoomIn.Touch += BtnZoomIn_Touch;
                    btnZoomOut.Touch += BtnZoomOut_Touch;
                    btnFull.Touch += BtnFull_Touch;
                    videoView.Click += VideoView_Click;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }
            /// <summary>
            /// Vibrates on press. On release it publishes the card's node through
            /// BeanFactory.Current.nodeCCTV and opens Display2 for result with request code 0,
            /// passing the node's position as "cctv_position".
            /// </summary>
            private void BtnFull_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        PelteLin.BeanFactory.Current.nodeCCTV = (PelteLin.Models.NodeCCTV)videoView.Tag;
                        Intent intent = new Intent(PelteLin.BeanFactory.Current.MainActivity, typeof(PelteLin.SubActivity.CCTV.Display2));
                        intent.PutExtra("cctv_position", NodeItem.position);
                        PelteLin.BeanFactory.Current.MainActivity.StartActivityForResult(intent, 0);

                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Opens Display when two clicks come close together, that is, when the last click's
            /// stamp plus 1000 is still ahead of now. With mClickPressed at 0, the first click only
            /// records its stamp. The stamp is refreshed on every click, so a third quick click
            /// opens Display again.
            /// </summary>
            private void VideoView_Click(object sender, EventArgs e)
            {
                try
                {
                    if (mClickPressed + 1000 > FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now))
                    {
                        PelteLin.BeanFactory.Current.nodeCCTV = (PelteLin.Models.NodeCCTV)videoView.Tag;
                        Intent intent = new Intent(PelteLin.BeanFactory.Current.MainActivity, typeof(PelteLin.SubActivity.CCTV.Display));
                        PelteLin.BeanFactory.Current.MainActivity.StartActivityForResult(intent, 0);
                    }
                    mClickPressed = FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now);
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Each direction and zoom button follows this pattern. A press vibrates and sends the
            /// button's command through FuncCCTV.CCTVPtz, and a release sends commandStop, so the
            /// camera moves only while the button is held. Other touch actions, such as Move or
            /// Cancel, send nothing.
            /// </summary>
            private void BtnZoomOut_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandZoomOut);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandStop);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            private void BtnZoomIn_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandZoomIn);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandStop);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }
            /// <summary>
            /// Stamp of the last video click, from
            /// FuncDateTime.DateTimeToUnixTimeStamp1000milisecond. It stays 0 until the first
            /// click.
            /// </summary>
            long mClickPressed;
            private void VideoView_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {

                        if (mClickPressed + 500 > FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now))
                        {
                            PelteLin.BeanFactory.Current.nodeCCTV = (PelteLin.Models.NodeCCTV)videoView.Tag;
                            Intent intent = new Intent(PelteLin.BeanFactory.Current.MainActivity, typeof(PelteLin.SubActivity.CCTV.Display));
                            PelteLin.BeanFactory.Current.MainActivity.StartActivityForResult(intent, 0);
                        }
                        mClickPressed = FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            private void BtnDown_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandDown);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandStop);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            private void BtnUp_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandUp);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandStop);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Unlike the other buttons, release here first sends commandRightStop through
            /// FuncHttpUtilManager.GetWebRequst with 3000 as its second argument, and then the
            /// shared commandStop.
            /// </summary>
            private void BtnRight_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandRight);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        FuncHttpUtilManager.GetWebRequst(NodeItem.commandRightStop, 3000);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandStop);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            private void BtnLeft_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context);
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandLeft);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        FuncCCTV.CCTVPtz(NodeItem, NodeItem.commandStop);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }
            public void OnItemSelected()
            {
            }
            public void OnItemClear()
            {
            }
        }

        #endregion


        #region 전역 이벤트
        /// <summary>
        /// Raised at the end of each successful bind with the bound node and its position.
        /// </summary>
        public event EventHandler<int> OnViewHolderBind;
        #endregion

        #region public method
        /// <summary>
        /// pPosition indexes mListViewHolder, which follows holder creation order, not mListCCTV.
        /// An index past the holders created so far throws ArgumentOutOfRangeException, and this
        /// method does not catch it.
        /// </summary>
        public DeviceViewHolder GetViewHolder(int pPosition)
        {
            return mListViewHolder[pPosition];
        }
        /// <summary>
        /// Only notifies RecyclerView; mListCCTV is not changed here.
        /// </summary>
        public void OnItemDismiss(int position)
        {
            try
            {
                NotifyItemRemoved(position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Always reports the move as accepted, without reordering anything.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// The CCTVStopSub calls are not awaited, but each one only queues its teardown 10 ms out,
        /// so the loop ends before any player stops. A null holder list is skipped.
        /// </summary>
        public async Task CCTVStop()
        {
            try
            {
                if (mListViewHolder != null)
                {
                    foreach (ListCCTVAdaper.DeviceViewHolder vh in mListViewHolder)
                    {
                        CCTVStopSub(vh);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Each holder's start is queued 300 ms out and each await returns at once, so all cards
        /// begin starting at about the same time.
        /// </summary>
        public async Task CCTVPlay()
        {
            try
            {
                foreach (ListCCTVAdaper.DeviceViewHolder vh in mListViewHolder)
                {
                    await CCTVPlaySub(vh);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// pos indexes mListViewHolder. An out-of-range pos throws, and the catch only logs it.
        /// </summary>
        public async Task CCTVStop(int pos)
        {
            try
            {
                await CCTVStopSub(mListViewHolder[pos]);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        public async Task CCTVPlay(int pos)
        {
            try
            {
                await CCTVPlaySub(mListViewHolder[pos]);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Only re-shows the first holder's video surface and progress bar, looking the view up
        /// again in case a stop nulled it. It does not start playback.
        /// </summary>
        public async Task CCTVExistCheck()
        {
            try
            {
                if (mListViewHolder.Count > 0)
                {
                    ListCCTVAdaper.DeviceViewHolder vh = mListViewHolder[0];
                    PelteLin.Models.NodeCCTV it = vh.NodeItem;
                    vh.videoView = vh.ItemView.FindViewById<VideoView>(Resource.Id.cctv_Video_view);
                    vh.videoView.Visibility = ViewStates.Visible;
                    vh.progressBar.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion
        #region Item Count
        /// <summary>
        /// 0 when the adapter was built with null, otherwise the list's current count.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (mListCCTV != null)
                    return mListCCTV.Count;
                else
                    return 0;
            }
        }
        #endregion
        #region Item Id
        public override long GetItemId(int position)
        {
            return base.GetItemId(position);
        }
        #endregion
        #region Single Item Read
        /// <summary>
        /// Returns null for a null list or for a position at or past the end.
        /// </summary>
        public PelteLin.Models.NodeCCTV GetItem(int pPosition)
        {
            if (mListCCTV != null)
                if (mListCCTV.Count > pPosition)
                    return mListCCTV[pPosition];
                else
                    return null;
            else
                return null;
        }

        /// <summary>
        /// Unlike GetItem, an out-of-range position throws ArgumentOutOfRangeException here.
        /// </summary>
        public PelteLin.Models.NodeCCTV ItemNode(int position)
        {
            return mListCCTV[position];
        }
        #endregion
        #region private method
        /// <summary>
        /// Does nothing unless the holder, its videoView and that view's player all exist. The
        /// teardown is posted to the main looper 10 ms later and the method returns first, so
        /// awaiting it does not wait for the player to stop. Errors inside the posted action are
        /// outside this try.
        /// </summary>
        private async Task CCTVStopSub(ListCCTVAdaper.DeviceViewHolder vh)
        {
            try
            {
                if (vh != null && vh.videoView != null && vh.videoView.MediaPlayer != null)
                {
                    Handler _handler = new Handler(Looper.MainLooper);
                    Action runnable = () => {
                        // Checked again because a second queued stop can run after the first has
                        // already nulled videoView.
                        if (vh.videoView != null)
                        {
                            // 1. 재생 중지 및 리소스 해제
                            if (vh.videoView.MediaPlayer.IsPlaying)
                            {
                                vh.videoView.MediaPlayer.Stop();
                            }

                            // 2. LibVLC 객체 해제
                            if (vh.mLibVLC != null)
                            {
                                // Disposed before the player that was built on it; the player is
                                // detached and disposed afterwards.
                                vh.mLibVLC.Dispose();
                            }

                            if (vh.media != null)
                            {
                                vh.media.Dispose();
                            }

                            if (vh.videoView.MediaPlayer != null)
                            {
                                // MediaPlayer의 이벤트 핸들러 해제 및 Dispose
                                vh.videoView.MediaPlayer.PositionChanged -= MediaPlayer_PositionChanged;
                                vh.videoView.MediaPlayer.Pause();

                                // MediaPlayer 객체 해제
                                var toDispose = vh.videoView.MediaPlayer;
                                // The player is detached from the view right away and disposed on
                                // the thread pool, so its release runs off the main thread.
                                vh.videoView.MediaPlayer = null; // 즉시 null로 설정하여 참조 제거
                                Task.Run(() =>
                                {
                                    toDispose?.Dispose();
                                });
                            }

                            if (vh.videoView != null)
                            {
                                // The view object itself is disposed, which is why CCTVPlaySub and
                                // CCTVExistCheck look it up again with FindViewById before using
                                // it.
                                vh.videoView.Dispose();
                            }

                            // 5. 참조 제거
                            vh.mLibVLC = null;
                            vh.media = null;
                            vh.videoView.MediaPlayer = null;
                            vh.videoView = null;
                        }
                    };

                    // 10ms 후 Runnable실행
                    _handler.PostDelayed(runnable, 10);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Queues the start of the holder's NodeItem stream on the main looper 300 ms out, and does
        /// nothing for a null holder. Errors inside the queued action are outside this method's
        /// try.
        /// </summary>
        private async Task CCTVPlaySub(ListCCTVAdaper.DeviceViewHolder vh)
        {
            try
            {
                if (vh != null)
                {
                    Handler _handler = new Handler(Looper.MainLooper);
                    Action runnable = () => {
                        var it = vh.NodeItem;

                        // Looked up again because CCTVStopSub disposes and nulls videoView. The
                        // progress bar stays visible until a Playing or EncounteredError event
                        // hides it.
                        vh.videoView = vh.ItemView.FindViewById<VideoView>(Resource.Id.cctv_Video_view);
                        vh.videoView.Visibility = ViewStates.Visible;
                        vh.progressBar.Visibility = ViewStates.Visible;
                        // A player still attached from an earlier start of this holder is released
                        // before the new one is created.
                        if (vh.videoView.MediaPlayer != null)
                        {
                            // The old references are taken before the view is detached, so the
                            // background task disposes the old objects and not the replacements
                            // created next.
                            var oldPlayer = vh.videoView.MediaPlayer;
                            var oldMedia = vh.media;
                            var oldLibVLC = vh.mLibVLC;
                            if (oldPlayer.IsPlaying)
                            {
                                oldPlayer.Stop();
                            }
                            vh.videoView.MediaPlayer = null;
                            Task.Run(() =>
                            {
                                oldPlayer.Dispose();
                                oldMedia?.Dispose();
                                oldLibVLC?.Dispose();
                            });
                        }
                        // Initialize LibVLC
                        vh.mLibVLC = new LibVLC();
                        // The new player is kept in mMediaPlayer and attached to the view before
                        // the media is built.
                        vh.mMediaPlayer = new MediaPlayer(vh.mLibVLC);
                        vh.videoView.MediaPlayer = vh.mMediaPlayer;
                        // The stream URL is cctvAddressSub of the bound node. Each play creates
                        // its own LibVLC, player and media, and this holder owns all three until
                        // CCTVStopSub or the next play of this holder releases them.
                        vh.media = new Media(vh.mLibVLC, it.cctvAddressSub, FromType.FromLocation);

                        if (it.cctvTypeNode.groupKey != "NOAUDIO")
                        {
                            vh.media.AddOption(":no-audio");
                        }

                        // The credentials come from cctvUserID and cctvUserPassword and are passed
                        // as media options.
                        vh.media.AddOption($":rtsp-user={it.cctvUserID}");
                        vh.media.AddOption($":rtsp-pwd={it.cctvUserPassword}");
                        vh.media.AddOption(":quiet");
                        vh.media.AddOption(":rtsp-tcp"); //RTP 프로토콜을 지정합니다. UDP(기본값)과 TCP("RTP over RTSP")가 있습니다.
                        vh.media.AddOption(":rtsp-frame-buffer-size=250000"); //(기본값 100000)수신할 수 있는 패킷 파일의 최대 크기를 정의합니다. 
                        vh.media.AddOption(":network-caching=1000"); //네트워크 캐싱을 밀리 초 단위로 정의하십시오.
                        vh.media.AddOption(":configuration"); //지연 시간 최우선 순위라면 다음 옵션을 사용 할 수 있습니다. (지연 시간을 줄이는 옵션)
                        vh.media.AddOption(":file-caching=500");
                        vh.media.AddOption(":clock-jitter=40");
                        vh.media.AddOption(":rtsp-timeout=1");
                        vh.media.AddOption(":ipv4-timeout=1000");
                        vh.media.AddOption(":sout-x264-tune=zerolatency");

                        vh.videoView.MediaPlayer.Play(vh.media);
                        vh.videoView.MediaPlayer.Mute = true;
                        // Each handler is removed before it is added so a player never holds it
                        // twice. Because every play builds a new player, each player gets exactly
                        // one subscription of each handler.
                        vh.videoView.MediaPlayer.Playing -= MediaPlayer_Playing;
                        vh.videoView.MediaPlayer.Playing += MediaPlayer_Playing;
                        vh.videoView.MediaPlayer.EncounteredError -= MediaPlayer_EncounteredError;
                        vh.videoView.MediaPlayer.EncounteredError += MediaPlayer_EncounteredError;
                    };

                    // 300ms 후 Runnable실행
                    _handler.PostDelayed(runnable, 300);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Hides progress bars 200 ms later on the main looper without looking at which player
        /// raised the error. It clears card 0's bar and, when currentPoistion is set, that card's
        /// bar too; nodes whose viewHolder is null are skipped. For example, with currentPoistion
        /// at 4, the bars of cards 0 and 4 are hidden.
        /// </summary>
        private void MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            Handler _handler = new Handler(Looper.MainLooper);
            Action runnable = async () => {
                if (currentPoistion == -1)
                {
                    if (mListCCTV[0].viewHolder != null)
                        mListCCTV[0].viewHolder.progressBar.Visibility = ViewStates.Gone;
                }
                else
                {
                    if (mListCCTV[0].viewHolder != null)
                        mListCCTV[0].viewHolder.progressBar.Visibility = ViewStates.Gone;

                    if (mListCCTV[currentPoistion].viewHolder != null)
                        mListCCTV[currentPoistion].viewHolder.progressBar.Visibility = ViewStates.Gone;
                }
            };

            // 200ms 후 Runnable실행
            _handler.PostDelayed(runnable, 200);
        }

        /// <summary>
        /// Follows the same rule as the error handler: a Playing event from any player hides the
        /// bars of card 0 and of card currentPoistion 200 ms later.
        /// </summary>
        private void MediaPlayer_Playing(object sender, EventArgs e)
        {
            Handler _handler = new Handler(Looper.MainLooper);
            Action runnable = async () =>{
                if (currentPoistion == -1)
                {
                    if (mListCCTV[0].viewHolder != null)
                        mListCCTV[0].viewHolder.progressBar.Visibility = ViewStates.Gone;
                }
                else
                {
                    if (mListCCTV[0].viewHolder != null)
                        mListCCTV[0].viewHolder.progressBar.Visibility = ViewStates.Gone;

                    if (mListCCTV[currentPoistion].viewHolder != null)
                        mListCCTV[currentPoistion].viewHolder.progressBar.Visibility = ViewStates.Gone;
                }
            };

            // 200ms 후 Runnable실행
            _handler.PostDelayed(runnable, 200);
        }
        /// <summary>
        /// Hides one bar 200 ms later: card 0's when currentPoistion is -1, otherwise only that
        /// card's. CCTVStopSub removes this handler from a player before releasing it.
        /// </summary>
        private void MediaPlayer_PositionChanged(object sender, MediaPlayerPositionChangedEventArgs e)
        {
            Handler _handler = new Handler(Looper.MainLooper);
            Action runnable = async () => {
                if (currentPoistion == -1)
                    mListCCTV[0].viewHolder.progressBar.Visibility = ViewStates.Gone;
                else
                    mListCCTV[currentPoistion].viewHolder.progressBar.Visibility = ViewStates.Gone;
            };

            // 200ms 후 Runnable실행
            _handler.PostDelayed(runnable, 200);
        }
        #endregion

    }
}
