/*
 * Collects the IP addressing choice for one setup wizard page, either DHCP or manual addresses.
 * OnCreate restores the URL and page number from the fragment arguments. OnCreateView inflates the
 * layout, and Init wires two radio buttons that switch between the DHCP and manual panels and
 * prefills the manual fields from saved preferences. The next button writes the choice into the
 * shared BeanFactory.APConnect object, saves manual values for the next visit, and asks the host's
 * add2 to show the following page. The previous button asks add2 for the preceding page, so both
 * moves are relative to mCurrentPage.
 */
using AndroidX.Fragment.App;

using Android.Widget;
using Android.OS;
using Android.Views;
using PelteLin.Common;
using Android.Content;
using Android.Media;
using Java.Util;
using System;
using System.Threading;
using System.Net;
using static PelteLin.Const;
using PelteLin.REST;

namespace PelteLin.SubActivity.Fragments
{
    public class AddIPSetting2 : Fragment
    {
        View mView;

        LinearLayout layProgressBar;
        TextView txtProgressBar;

        LinearLayout layDHCP;
        LinearLayout layManual;

        RadioButton radDHCP;
        RadioButton radManual;

        TextView txtTitle;
        TextView txtTitleSub;
        EditText edtIPAddress;
        EditText edtSubnetMask;
        EditText edtGateway;
        EditText edtDNSServer;

        Button btn_next;
        Button btn_prev;

        private string mURL = string.Empty;
        /// <summary>
        /// This fragment's position in the host's pager; next moves to mCurrentPage + 1 and
        /// previous moves to mCurrentPage - 1.
        /// </summary>
        private int mCurrentPage = 1;

        /// <summary>
        /// Overwritten by every OnCreateView, so it holds the instance whose view was created last.
        /// </summary>
        private static AddIPSetting2 mThisActivity;
        private Thread mThread;

        private bool isSetupBoard = false;

        /// <summary>
        /// The framework needs a parameterless constructor to recreate the fragment; the URL and
        /// page then come back through Arguments in OnCreate.
        /// </summary>
        public AddIPSetting2()
        {
        }

        public AddIPSetting2(string pURL, int pPage)
        {
            this.mURL = pURL;
            this.mCurrentPage = pPage;
            // Putting the values in the arguments Bundle lets them survive recreation, where only
            // the parameterless constructor runs.
            Bundle args = new Bundle();
            args.PutString("url", pURL);
            args.PutInt("page", pPage);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments is null when the parameterless constructor was used without arguments; the
            // fields then keep an empty URL and page 1.
            if (Arguments != null)
            {
                mURL = Arguments.GetString("url", string.Empty);
                mCurrentPage = Arguments.GetInt("page", 1);
            }
        }

    
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var view = inflater.Inflate(Resource.Layout.ADD_IP_SETTING2, container, false);
            mView = view;
            
            mThisActivity = this;

            // Any exception from Init is logged and swallowed, so the view is still returned even
            // if wiring stopped partway.
            try
            {
                Init();

                var devicesCount = BeanFactory.APConnect.lstWifiResult.Count;

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return view;
        }

        private void Init()
        {

            try
            {
                layDHCP = (LinearLayout)mView.FindViewById(Resource.Id.layDHCP);

                layManual = (LinearLayout)mView.FindViewById(Resource.Id.layManual);

                
                radDHCP = (RadioButton)mView.FindViewById(Resource.Id.radDHCP);
                radManual = (RadioButton)mView.FindViewById(Resource.Id.radManual);

                // Both handlers are attached before radDHCP.Checked is set below. That assignment
                // therefore fires RadDHCP_CheckedChange and sets the initial panel state.
                radDHCP.CheckedChange += RadDHCP_CheckedChange;
                radManual.CheckedChange += RadManual_CheckedChange;

                layProgressBar = (LinearLayout)mView.FindViewById(Resource.Id.layProgressBar);
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar = (TextView)mView.FindViewById(Resource.Id.txtProgressBar);

                // Through the handler attached above, this shows the DHCP panel and hides the
                // manual panel as the starting state.
                radDHCP.Checked = true;
                TextView txtTitle = (TextView)mView.FindViewById(Resource.Id.txtTitle);
   
                edtIPAddress = (EditText)mView.FindViewById(Resource.Id.edtIPAddress);
                edtSubnetMask = (EditText)mView.FindViewById(Resource.Id.edtSubnetMask);
                edtGateway = (EditText)mView.FindViewById(Resource.Id.edtGateway);
                edtDNSServer = (EditText)mView.FindViewById(Resource.Id.edtDNSServer);

                // Each saved value replaces the field text only when it is non-empty, so the
                // layout's own text stays when nothing has been saved yet.
                if (FuncSystem.getPreferencesString(mView.Context, eSaveKey.IP_ADDRESS.ToString()) != string.Empty)
                {
                    ((TextView)edtIPAddress).Text = FuncSystem.getPreferencesString(mView.Context, eSaveKey.IP_ADDRESS.ToString());
                }

                if (FuncSystem.getPreferencesString(mView.Context, eSaveKey.SUBNET_MASK.ToString()) != string.Empty)
                {
                    ((TextView)edtSubnetMask).Text = FuncSystem.getPreferencesString(mView.Context, eSaveKey.SUBNET_MASK.ToString());
                }

                if (FuncSystem.getPreferencesString(mView.Context, eSaveKey.GATEWAY.ToString()) != string.Empty)
                {
                    ((TextView)edtGateway).Text = FuncSystem.getPreferencesString(mView.Context, eSaveKey.GATEWAY.ToString());
                }

                if (FuncSystem.getPreferencesString(mView.Context, eSaveKey.DNS_SERVER.ToString()) != string.Empty)
                {
                    ((TextView)edtDNSServer).Text = FuncSystem.getPreferencesString(mView.Context, eSaveKey.DNS_SERVER.ToString());
                }

                btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
                btn_prev = mView.FindViewById<Button>(Resource.Id.btn_prev);

                btn_next.Click += Btn_next_Click;
                btn_prev.Click += Btn_prev_Click;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }


        }

        /// <summary>
        /// Acts only when this button becomes checked. The event for a button turning off does
        /// nothing, so the checked button alone sets both panels.
        /// </summary>
        private void RadManual_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                layManual.Visibility = ViewStates.Visible;
                layDHCP.Visibility = ViewStates.Gone;
            }
        }

        private void RadDHCP_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                layManual.Visibility = ViewStates.Gone;
                layDHCP.Visibility = ViewStates.Visible;
            }
        }

        private void Btn_next_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);

            try
            {

                // The button stays disabled during the work. It is re-enabled after the try/catch,
                // so that also happens when MovePage throws.
                btn_next.Enabled = false;

                // In manual mode the raw field text is copied into APConnect and stored under the
                // same preference keys that Init reads back.
                if (radManual.Checked)
                {
                    BeanFactory.APConnect.DHCP = false;
                    BeanFactory.APConnect.IPAddress = edtIPAddress.Text;
                    BeanFactory.APConnect.SubnetMask = edtSubnetMask.Text;
                    BeanFactory.APConnect.Gateway = edtGateway.Text;
                    BeanFactory.APConnect.DNSServer = edtDNSServer.Text;

                    // 저장
                    PelteLin.Common.FuncSystem.setPreferences(mView.Context, eSaveKey.IP_ADDRESS.ToString(), BeanFactory.APConnect.IPAddress);
                    PelteLin.Common.FuncSystem.setPreferences(mView.Context, eSaveKey.SUBNET_MASK.ToString(), BeanFactory.APConnect.SubnetMask);
                    PelteLin.Common.FuncSystem.setPreferences(mView.Context, eSaveKey.GATEWAY.ToString(), BeanFactory.APConnect.Gateway);
                    PelteLin.Common.FuncSystem.setPreferences(mView.Context, eSaveKey.DNS_SERVER.ToString(), BeanFactory.APConnect.DNSServer);
                }
                else
                {
                    // In DHCP mode only the flag is set; address values already held in APConnect
                    // are left as they are.
                    BeanFactory.APConnect.DHCP = true;
                }

      

            // For example, from page 3 this asks add2 for page 4.
            BeanFactory.Current.add2.MovePage(mCurrentPage+1);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            btn_next.Enabled = true;

        }



        /// <summary>
        /// Unlike the next button, the vibration here is inside the try block, so a failure there
        /// is logged as well.
        /// </summary>
        private void Btn_prev_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(BeanFactory.Current.add2, 30);

                BeanFactory.Current.add2.MovePage(mCurrentPage-1);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

    }
}
