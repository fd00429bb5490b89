using System;
using System.Collections.Generic;

using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.SubActivity.Relay
{
    /// <summary>
    /// One card per relay, with its three toggles (not used / on / off) over the shared list.
    /// </summary>
    public class ScheduleRelayDataAdapter2 : RecyclerView.Adapter
    {
        private List<NodeScheduleRelay> mListRelayData;
        readonly ScheduleData myParent;

        public ScheduleRelayDataAdapter2(List<NodeScheduleRelay> items, ScheduleData pList)
        {
            mListRelayData = items;
            myParent = pList;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.schedule_relay_data_list_row, parent, false);

            return new ScheduleRelayDataAdapter2ViewHolder2(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ScheduleRelayDataAdapter2ViewHolder2 vh = holder as ScheduleRelayDataAdapter2ViewHolder2;
            try
            {
                NodeScheduleRelay item = mListRelayData[position];
                vh.txtCtrlName.Text = item.ControllerName;
                vh.txtUnitName.Text = string.Format("{0}. {1}", item.RelaySeq, item.RelayName);

                // The Tags are cleared before Checked is set, so the toggles' handlers leave the
                // item as it is while binding; from the Tags on, a toggle changes this item.
                vh.toggleNotUse.Tag = null;
                vh.toggleOn.Tag = null;
                vh.toggleOff.Tag = null;
                vh.toggleNotUse.Checked = (item.ScheduleRelayUseFlag == false);
                vh.toggleOn.Checked = (item.ScheduleRelayUseFlag == true && item.PowerMode == true);
                vh.toggleOff.Checked = (item.ScheduleRelayUseFlag == true && item.PowerMode == false);
                vh.toggleNotUse.Enabled = vh.toggleOn.Enabled = vh.toggleOff.Enabled = myParent.mEditRelay;

                vh.NodeItem = item;
                vh.toggleNotUse.Tag = item;
                vh.toggleOn.Tag = item;
                vh.toggleOff.Tag = item;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public override int ItemCount
        {
            get { return mListRelayData.Count; }
        }
    }
}
