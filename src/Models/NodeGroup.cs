/*
 * Describes one device group for list display: its ID, name, creation time and a list of
 * device-type counts, with ToString returning the name for adapters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static PelteLin.Common.FuncMath;
using static PelteLin.Common.FuncLog;
using static PelteLin.Const;

namespace PelteLin.Models
{
    public class NodeGroup : Java.Lang.Object
    {
        public int position;
        public bool selected;
        public int cctvCurrentPosition;
        public eCardViewState eCardViewState;

        [DefaultValue("")]
        public string createTime = "";

        [DefaultValue("")]
        public string groupID = "";

        [DefaultValue("0")]
        public string groupName = "";

        /// <summary>
        /// Pairs of a key string and a count; no constructor here fills it, so it starts empty.
        /// </summary>
        public List<KeyValuePair<string, int>> listDeviceType = new List<KeyValuePair<string, int>>();

        public NodeGroup()
        {

        }

        
        /// <summary>
        /// Builds a placeholder card with no group data; position defaults to 9999.
        /// </summary>
        public NodeGroup(eCardViewState pCardViewState, int pPosition = 9999)
        {
            eCardViewState = pCardViewState;
            position = pPosition;
        }




        /// <summary>
        /// Fills only the stored text fields; selected, cctvCurrentPosition and listDeviceType keep
        /// their defaults.
        /// </summary>
        public NodeGroup(int pPosition, string pCreatreTime, string pGroupID, string pListAddr, string pGroupName)
        {
            position = pPosition;
            createTime = pCreatreTime;
            groupID = pGroupID;
            groupName = pGroupName;
        }

        public override string ToString()
        {
            return groupName;
        }

    }
}
