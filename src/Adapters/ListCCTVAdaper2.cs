/*
 * Shows a pageable list of CCTV cameras, one live LibVLC stream per row, with on-screen pan, tilt
 * and zoom controls. The adapter inflates a DeviceViewHolder for each row and records every holder
 * it creates in mListViewHolder. Binding links the NodeCCTV and its holder in both directions,
 * shows only the PTZ buttons whose command is set, and then restarts or stops the row's stream
 * according to currentPoistion. Starting and stopping a stream are posted to the Android main
 * looper: stop work runs after 10 ms and play work after 300 ms, so a stop scheduled just before a
 * play is carried out first. The player's Playing and EncounteredError events hide the loading
 * spinner of the row at index 0 and the row at currentPoistion, which they find through
 * NodeCCTV.viewHolder2.
 */
using Android.Views;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using AndroidX.ViewPager2.Adapter;
using Android.Content;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using LibVLCSharp.Shared;
using Android.OS;
using LibVLCSharp.Platforms.Android;
using System.Threading.Tasks;

using static PelteLin.Const;
using Android.App;
using ProgressBar = Android.Widget.ProgressBar;
using VideoView = LibVLCSharp.Platforms.Android.VideoView;
using PelteLin.SubActivity.CCTV;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.Adapters
{
    /// <summary>
    /// RecyclerView adapter for CCTV rows. Each NodeCCTV in mListCCTV is one page, and the
    /// DeviceViewHolder bound to it owns that row's LibVLC, Media and MediaPlayer objects.
    /// </summary>
    public class ListCCTVAdaper2 : RecyclerView.Adapter
    {
        /// <summary>
        /// The constructor replaces this default with the caller's list itself, so later changes
        /// the caller makes to that list are what ItemCount and binding see.
        /// </summary>
        public List<NodeCCTV> mListCCTV = new List<NodeCCTV>();
        public readonly MainActivity root;
        /// <summary>
        /// Raised at the end of every bind, with the bound NodeCCTV as sender and its adapter
        /// position as argument.
        /// </summary>
        public event EventHandler<int> OnViewHolderBind;
        /// <summary>
        /// Raised when a row's minimize button is released, with that row's NodeCCTV as sender and
        /// its position as argument.
        /// </summary>
        public event EventHandler<int> OnMinimizeClick;

        /// <summary>
        /// -1 means no page is selected, and then binding starts a stream on every row it binds.
        /// Any other value must be a valid index into mListCCTV, because the player event handlers
        /// index the list with it.
        /// </summary>
        public int currentPoistion = -1;
        /// <summary>
        /// Every holder the adapter creates is appended here and none is ever removed. The order is
        /// the order in which RecyclerView asked for holders, not adapter position, and the
        /// index-based play and stop methods rely on this list.
        /// </summary>
        public List<DeviceViewHolder> mListViewHolder = new List<DeviceViewHolder>();
        public bool positionChange;
        public eWorkMode eWorkMode;

        /// <summary>
        /// Keeps the caller's list as the data source, without copying it.
        /// </summary>
        public ListCCTVAdaper2(List<NodeCCTV> items)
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

        /// <summary>
        /// Inflates the list_cctv layout without attaching it to the parent, because RecyclerView
        /// attaches the row itself. OnMinimize is handed to the holder so that a minimize tap is
        /// reported back to this adapter. If anything throws, the exception is logged and null is
        /// returned.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_cctv, parent, false);

                var viewHolder = new DeviceViewHolder(itemView, OnMinimize);
                mListViewHolder.Add(viewHolder);

                return viewHolder;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }



            return null;
        }

        /// <summary>
        /// This is async void, so RecyclerView does not wait for it. Every exception is caught and
        /// logged here, because an escaping one could not be observed by the caller.
        /// </summary>
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as DeviceViewHolder;
                var nodeCCTV = mListCCTV[position];

                // The NodeCCTV to holder link is what the player event handlers use to reach a
                // row's progress bar, and the holder to node link is what the PTZ touch handlers
                // use to read commands.
                nodeCCTV.viewHolder2 = vh;
                vh.NodeItem = nodeCCTV;

                vh.txtCCTVTitle.Text = nodeCCTV.cctvName;

                // The node is stored on the video view so that code holding only the view can
                // recover the camera it belongs to.
                vh.videoView.Tag = nodeCCTV;
                
                // A PTZ button is shown only when the node carries its command. A null command
                // does not equal string.Empty, so it also leaves the button visible.
                if(nodeCCTV.commandDown != string.Empty)
                {
                    vh.btnDown.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnDown.Visibility = ViewStates.Gone;
                }
                    
                if(nodeCCTV.commandUp != string.Empty)
                {
                    vh.btnUp.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnUp.Visibility = ViewStates.Gone;
                }
                    
                if(nodeCCTV.commandLeft != string.Empty)
                {
                    vh.btnLeft.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnLeft.Visibility = ViewStates.Gone;
                }
                    
                if(nodeCCTV.commandRight != string.Empty)
                {
                    vh.btnRight.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnRight.Visibility = ViewStates.Gone;
                }
                    
                if(nodeCCTV.commandZoomIn != string.Empty)
                {
                    vh.btnZoomIn.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnZoomIn.Visibility = ViewStates.Gone;
                }
                    
                if(nodeCCTV.commandZoomOut != string.Empty)
                {
                    vh.btnZoomOut.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.btnZoomOut.Visibility = ViewStates.Gone;
                }
                    

                vh.btnMinimize.Visibility = ViewStates.Visible;
                // One-based page label. For example, position 2 in a list of 5 cameras gives
                // "3/5".
                vh.txtPage.Text = string.Format("{0}/{1}", position + 1, mListCCTV.Count);


                // Chooses whether to restart or only stop the stream. With currentPoistion = -1,
                // every bound row is stopped and then played. With currentPoistion = 3, rows 0 and
                // 3 restart, while a row bound at position 1 is only stopped.
                if(currentPoistion == -1)
                {
                    // Awaiting these calls only waits for the work to be posted, and the posting
                    // is synchronous. The stop runs 10 ms later and the play 300 ms later on the
                    // main looper, so the old player is torn down before the new one is built.
                    await CCTVStopSub(vh);
                    await CCTVPlaySub(vh);
                }
                else if(position == 0 || position == currentPoistion)
                {
                    await CCTVStopSub(vh);
                    await CCTVPlaySub(vh);
                }
                else
                {
                    await CCTVStopSub(vh);
                }
                

                // Fires once playback has been scheduled. The stream may not have started yet.
                OnViewHolderBind?.Invoke(nodeCCTV, position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// pPosition indexes holders in creation order rather than adapter position. A value at or
        /// beyond the number of holders created throws.
        /// </summary>
        public DeviceViewHolder GetViewHolder(int pPosition)
        {
            return mListViewHolder[pPosition];
        }

        /// <summary>
        /// Only notifies RecyclerView. The item must already have been removed from mListCCTV so
        /// that ItemCount matches the notification.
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
        /// Reports the move as accepted without reordering mListCCTV.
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
        /// Schedules a stop for every holder ever created. The returned tasks are discarded, and
        /// the method completes as soon as all stops are posted.
        /// </summary>
        public async Task CCTVStop()
        {
            try
            {
                if (mListViewHolder != null)
                {
                    foreach (var mViewHolder in mListViewHolder)
                    {
                        _ = CCTVStopSub(mViewHolder);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Awaits each holder in turn, but each call only posts its work. As a result, all streams
        /// start about 300 ms later, close together.
        /// </summary>
        public async Task CCTVPlay()
        {
            try
            {
                foreach (DeviceViewHolder mViewHolder in mListViewHolder)
                {
                    await CCTVPlaySub(mViewHolder);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// pos indexes mListViewHolder in creation order. An out-of-range pos is caught and logged.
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

        /// <summary>
        /// Same creation-order indexing as CCTVStop(int). This schedules a fresh player for that
        /// holder.
        /// </summary>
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
        /// 존재하는 CCTV 노드를 체크한다.
        /// </summary>
        public async Task CCTVExistCheck()
        {
            // Makes the first created holder's video view and spinner visible again without
            // starting playback. If no holder has been created yet, nothing happens.
            try
            {
                if (mListViewHolder.Count > 0)
                {
                    var viewHolder = mListViewHolder[0];
                    var nodeCCTV = viewHolder.NodeItem;

                    // The view is looked up again because CCTVStopSub sets videoView to null after
                    // disposing it.
                    viewHolder.videoView = viewHolder.ItemView.FindViewById<VideoView>(Resource.Id.videoView);
                    viewHolder.videoView.Visibility = ViewStates.Visible;
                    viewHolder.progressBar.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Does nothing unless the holder, its video view and an attached player all exist.
        /// Otherwise it posts the teardown to the main looper, where it runs 10 ms later.
        /// </summary>
        private async Task CCTVStopSub(DeviceViewHolder vh)
        {
            try
            {
                if (vh != null)
                {
                    if (vh.videoView != null)
                    {
                        if (vh.videoView.MediaPlayer != null)
                        {
                            // The view and the player are touched on the main thread, so the
                            // teardown is posted there.
                            Android.OS.Handler handler = new Android.OS.Handler(Looper.MainLooper);
                            Action myAction = () =>
                            {
                                if (vh.videoView != null)
                                {
                                    if (vh.videoView != null)
                                    {
                                        // Playback is stopped before the LibVLC instance and the
                                        // media are disposed.
                                        if (vh.videoView.MediaPlayer.IsPlaying)
                                        {
                                            vh.videoView.MediaPlayer.Stop();
                                        }

                                        if (vh.mLibVLC != null)
                                        {
                                            vh.mLibVLC.Dispose();
                                        }

                                        if (vh.media != null)
                                        {
                                            vh.media.Dispose();
                                        }

                                        if (vh.videoView.MediaPlayer != null)
                                        {
                                            // Detaches the handler so that the disposed player no
                                            // longer calls back into this adapter.
                                            vh.videoView.MediaPlayer.PositionChanged -= MediaPlayer_PositionChanged;

                                            // PAUSE THE VIDEO-VIEW
                                            vh.videoView.MediaPlayer.Pause();

                                            // DELETE THE VIDEO-VIEW, DUPOSE IN A BACKGROUND THREAD
                                            LibVLCSharp.Shared.MediaPlayer toDispose = vh.videoView.MediaPlayer;
                                            // The player is detached from the view first, and then
                                            // disposed on a thread-pool thread so that the main
                                            // thread does not wait for it.
                                            vh.videoView.MediaPlayer = null;
                                            Task.Run(() => toDispose?.Dispose());
                                        }

                                        if (vh.videoView != null)
                                        {
                                            vh.videoView.Dispose();
                                        }

                                        vh.mLibVLC = null;
                                        vh.media = null;
                                        vh.videoView.MediaPlayer = null;
                                        // Both the view reference and the media references are
                                        // cleared. The next play or exist check looks the view up
                                        // again with FindViewById.
                                        vh.videoView = null;
                                    }
                                }
                            }; 
                            handler.PostDelayed(myAction, 10);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Builds a new LibVLC instance, player and media for the holder's node and starts playing
        /// them. The work is posted to the main looper 300 ms after the call.
        /// </summary>
        private async Task CCTVPlaySub(DeviceViewHolder vh)
        {
            try
            {
                if (vh != null)
                {
                    Android.OS.Handler handler = new Android.OS.Handler(Looper.MainLooper);
                    Action myAction = () =>
                    {
                        var nodeCCTV = vh.NodeItem;

                        // The view is looked up again because a previous stop may have set
                        // videoView to null. The spinner stays visible until a player event hides
                        // it.
                        vh.videoView = vh.ItemView.FindViewById<VideoView>(Resource.Id.videoView);
                        vh.videoView.Visibility = ViewStates.Visible;
                        vh.progressBar.Visibility = ViewStates.Visible;

                        // Any player still attached is detached and disposed off the main thread,
                        // and the previous media and LibVLC are disposed before new ones are
                        // created.
                        var oldPlayer = vh.videoView.MediaPlayer;
                        if (oldPlayer != null)
                        {
                            vh.videoView.MediaPlayer = null;
                            Task.Run(() => oldPlayer.Dispose());
                        }
                        vh.media?.Dispose();
                        vh.media = null;
                        vh.mLibVLC?.Dispose();

                        // Each play gets its own LibVLC instance, which replaces the one created
                        // in the holder's field initializer or by an earlier play.
                        vh.mLibVLC = new LibVLC();
                        vh.mMediaPlayer = new MediaPlayer(vh.mLibVLC);
                        vh.videoView.MediaPlayer = vh.mMediaPlayer;

                        // The main stream address takes priority. The sub address is used only
                        // when the main one is empty. When both are empty, vh.media stays null
                        // and nothing is played.
                        if (nodeCCTV.cctvAddressMain == string.Empty)
                        {
                            if (nodeCCTV.cctvAddressSub != string.Empty)
                            {
                                vh.media = new Media(vh.mLibVLC, nodeCCTV.cctvAddressSub, FromType.FromLocation);
                            }
                        }
                        else
                        {
                            vh.media = new Media(vh.mLibVLC, nodeCCTV.cctvAddressMain, FromType.FromLocation);
                        }

                        if (vh.media == null)
                        {
                            // With no address, the new player stays attached but idle, and the
                            // spinner is left visible.
                            return;
                        }

                        var conf = new MediaConfiguration();
                        conf.EnableHardwareDecoding = true;
                        conf.NetworkCaching = 333;

                        if (nodeCCTV.cctvTypeNode.groupKey != "NOAUDIO")
                        {
                            vh.media.AddOption(":no-audio");
                        }

                        // The camera's RTSP credentials are passed as per-media options, so each
                        // stream authenticates with its own node's user ID and password.
                        vh.media.AddOption($":rtsp-user={nodeCCTV.cctvUserID}");
                        vh.media.AddOption($":rtsp-pwd={nodeCCTV.cctvUserPassword}");
                        vh.media.AddOption(":quiet");
                        // Requests RTSP over TCP instead of UDP.
                        vh.media.AddOption(":rtsp-tcp");
                        vh.media.AddOption(":rtsp-frame-buffer-size=250000");
                        // Sets network caching to 1000 ms on this media, alongside the frame
                        // buffer, file caching and clock jitter options.
                        vh.media.AddOption(":network-caching=1000");
                        vh.media.AddOption(":configuration");
                        vh.media.AddOption(":file-caching=500");
                        vh.media.AddOption(":clock-jitter=40");
                        vh.media.AddOption(":rtsp-timeout=1");
                        vh.media.AddOption(":ipv4-timeout=1000");
                        vh.media.AddOption(":sout-x264-tune=zerolatency");

                        // Playback starts before the handlers are attached. Removing each handler
                        // before adding it keeps exactly one subscription per player.
                        vh.videoView.MediaPlayer.Play(vh.media);

                        vh.videoView.MediaPlayer.Playing -= MediaPlayer_Playing;
                        vh.videoView.MediaPlayer.Playing += MediaPlayer_Playing;

                        vh.videoView.MediaPlayer.EncounteredError -= MediaPlayer_EncounteredError;
                        vh.videoView.MediaPlayer.EncounteredError += MediaPlayer_EncounteredError;
                    };
                    handler.PostDelayed(myAction, 300);
                }
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Hides the spinner when a player reports an error. The sender is not used, so whichever
        /// player failed, the spinners of row 0 and, when a page is selected, of row
        /// currentPoistion are hidden. This needs a non-empty mListCCTV, and the work runs 200 ms
        /// later on the main looper.
        /// </summary>
        private void MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            Android.OS.Handler handler = new Android.OS.Handler(Looper.MainLooper);
            Action myAction = async () =>
            {
                if(currentPoistion == -1)
                {
                    if(mListCCTV[0].viewHolder2 != null)
                    {
                        mListCCTV[0].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    if(mListCCTV[0].viewHolder2 != null)
                    {
                        mListCCTV[0].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                    }

                    if(mListCCTV[currentPoistion].viewHolder2 != null)
                    {
                        mListCCTV[currentPoistion].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                    }
                }
            };
            handler.PostDelayed(myAction, 200);
        }

        /// <summary>
        /// Hides the spinner once a player starts playing. It uses the same rows as the error
        /// handler: row 0 always, and row currentPoistion when it is not -1. It is also delayed 200
        /// ms on the main looper.
        /// </summary>
        private void MediaPlayer_Playing(object sender, EventArgs e)
        {
            Android.OS.Handler handler = new Android.OS.Handler(Looper.MainLooper);
            Action myAction = async () =>
            {
                if (currentPoistion == -1)
                {
                    if(mListCCTV[0].viewHolder2 != null)
                    {
                        mListCCTV[0].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    if(mListCCTV[0].viewHolder2 != null)
                    {
                        mListCCTV[0].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                    }

                    if(mListCCTV[currentPoistion].viewHolder2 != null)
                    {
                        mListCCTV[currentPoistion].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                    }
                }
            };
            handler.PostDelayed(myAction, 200);
        }

        private void MediaPlayer_PositionChanged(object sender, MediaPlayerPositionChangedEventArgs e)
        {
            Android.OS.Handler handler = new Android.OS.Handler(Looper.MainLooper);
            Action myAction = async () =>
            {
                if (currentPoistion == -1)
                {
                    mListCCTV[0].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                }
                else
                {
                    mListCCTV[currentPoistion].viewHolder2.progressBar.Visibility = ViewStates.Gone;
                }
            };
            handler.PostDelayed(myAction, 200);
        }


        /// <summary>
        /// A null list counts as empty, giving 0.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (mListCCTV != null)
                {
                    return mListCCTV.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Delegates to the base implementation unchanged.
        /// </summary>
        public override long GetItemId(int position)
        {
            return base.GetItemId(position);
        }

        /// <summary>
        /// Returns null when the list is null or pPosition is at or past the end. A negative
        /// pPosition still reaches the indexer and throws.
        /// </summary>
        public NodeCCTV GetItem(int pPosition)
        {

            if (mListCCTV != null)
            {

                if (mListCCTV.Count > pPosition)
                {
                    return mListCCTV[pPosition];
                }
                else
                {
                    return null;
                }

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Has no bounds check, unlike GetItem. An invalid position throws.
        /// </summary>
        public NodeCCTV ItemNode(int position)
        {
            return mListCCTV[position];
        }

        /// <summary>
        /// Looks the node up by position and raises OnMinimizeClick if anyone is subscribed.
        /// </summary>
        private void OnMinimize(int position)
        {
            if (OnMinimizeClick != null)
                OnMinimizeClick(mListCCTV[position], position);
        }

        /// <summary>
        /// Holds one row's views, its PTZ touch handlers and that row's LibVLC objects. The
        /// adapter's play and stop methods replace or clear videoView, media, mLibVLC and
        /// mMediaPlayer.
        /// </summary>
        public class DeviceViewHolder : RecyclerView.ViewHolder
        {
            public CardView cardView { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public TextView txtCCTVTitle { get; private set; }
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
            public ImageView btnMinimize { get; private set; }
            public ImageView imgActionDelete { get; private set; }
            public NodeCCTV NodeItem { get; set; }
            public View mItemView {get; set;}
            private long mClickPressed;

            private Action<int> mClickMinimizeListener;

            /// <summary>
            /// Created when the holder is constructed, then disposed and replaced on every play and
            /// cleared on stop.
            /// </summary>
            public LibVLC mLibVLC = new LibVLC();
            public MediaPlayer mMediaPlayer;
            

            /// <summary>
            /// Finds the row's views, sets the button icons and attaches the touch handlers.
            /// SetAlpha(150) on a 0–255 scale makes the buttons about 59% opaque. An exception is
            /// logged, and the holder may be left with some views unset.
            /// </summary>
            public DeviceViewHolder(View itemView, Action<int> ClickMinimizeListener) : base(itemView)
            {
                try
                {
                    mItemView = itemView;
                    cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                    layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                    videoView = itemView.FindViewById<VideoView>(Resource.Id.videoView);
                    txtCCTVTitle = itemView.FindViewById<TextView>(Resource.Id.txtCCTVTitle);
                    progressBar = itemView.FindViewById<ProgressBar>(Resource.Id.progressBar);
                    imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.imgActionDelete);
                    txtPage = itemView.FindViewById<TextView>(Resource.Id.txtPage);
                    btnLeft = itemView.FindViewById<ImageView>(Resource.Id.btnLeft);
                    btnRight = itemView.FindViewById<ImageView>(Resource.Id.btnRight);
                    btnUp = itemView.FindViewById<ImageView>(Resource.Id.btnUp);
                    btnDown = itemView.FindViewById<ImageView>(Resource.Id.btnDown);
                    btnZoomIn = itemView.FindViewById<ImageView>(Resource.Id.btnZoomIn);
                    btnZoomOut = itemView.FindViewById<ImageView>(Resource.Id.btnZoomOut);
                    btnMinimize = itemView.FindViewById<ImageView>(Resource.Id.btnMinimize);

                    btnLeft.SetImageResource(Resource.Drawable.video_left);
                    btnRight.SetImageResource(Resource.Drawable.video_right);
                    btnUp.SetImageResource(Resource.Drawable.video_up);
                    btnDown.SetImageResource(Resource.Drawable.video_down);
                    btnZoomIn.SetImageResource(Resource.Drawable.video_zoomin);
                    btnZoomOut.SetImageResource(Resource.Drawable.video_zoomout);
                    btnMinimize.SetImageResource(Resource.Drawable.video_max);
                    
                    btnLeft.SetAlpha(150);
                    btnRight.SetAlpha(150);
                    btnUp.SetAlpha(150);
                    btnDown.SetAlpha(150);
                    btnZoomIn.SetAlpha(150);
                    btnZoomOut.SetAlpha(150);
                    btnMinimize.SetAlpha(150);

                    mClickMinimizeListener = ClickMinimizeListener;

                    btnLeft.Touch += BtnLeft_Touch;
                    btnRight.Touch += BtnRight_Touch;
                    btnUp.Touch += BtnUp_Touch;
                    btnDown.Touch += BtnDown_Touch;
                    btnZoomIn.Touch += BtnZoomIn_Touch;
                    btnZoomOut.Touch += BtnZoomOut_Touch;
                    btnMinimize.Touch += BtnMinimize_Touch;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Vibrates briefly on press. On release, it reports the holder's position to the
            /// adapter's OnMinimize callback, which maps it to the node.
            /// </summary>
            private void BtnMinimize_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    try
                    {
                        if (e.Event.Action == MotionEventActions.Down)
                        {
                            FuncSystem.Vibrator(mItemView.Context, 10);
                        }
                        else if (e.Event.Action == MotionEventActions.Up)
                        {
                            mClickMinimizeListener(base.Position);
                        }
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Hold-to-zoom: pressing sends the node's zoom-out command, and releasing sends
            /// commandStop. Other touch actions send nothing.
            /// </summary>
            private void BtnZoomOut_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context, 10);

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

            /// <summary>
            /// Same press-and-release pattern as zoom out, using commandZoomIn.
            /// </summary>
            private void BtnZoomIn_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context, 10);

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


            private void VideoView_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        if (mClickPressed + 500>  FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now))
                        {
                            BeanFactory.Current.nodeCCTV = (NodeCCTV)videoView.Tag;

                            Intent myIntent = new Intent(BeanFactory.Current.MainActivity, typeof(PelteLin.SubActivity.CCTV.Display));
                            BeanFactory.Current.MainActivity.StartActivityForResult(myIntent, 0);
                        }

                        mClickPressed = FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now);

                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Tilts down while held, and sends commandStop on release.
            /// </summary>
            private void BtnDown_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context, 10);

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

            /// <summary>
            /// Tilts up while held, and sends commandStop on release.
            /// </summary>
            private void BtnUp_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context, 10);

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
            /// Pans right while held. On release it first issues commandRightStop as a web request
            /// with a 3000 timeout, and then sends the usual commandStop through CCTVPtz.
            /// </summary>
            private void BtnRight_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {

                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context, 10);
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

            /// <summary>
            /// Pans left while held, and sends commandStop on release.
            /// </summary>
            private void BtnLeft_Touch(object sender, View.TouchEventArgs e)
            {
                try
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        FuncSystem.Vibrator(mItemView.Context, 10);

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
    }
}
