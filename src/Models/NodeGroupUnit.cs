/*
 * Represents one unit placed in a group: its name, type, group category, MAC, unit ID and icon
 * strings, plus the parsed enums and a location derived from the group. The full constructor
 * parses the type and group names into enums and maps the group to a unit location. The shorter
 * constructors build placeholder cards for a group or for a unit type. The view field can hold an
 * Android View tied to this unit, but no constructor here assigns it.
 */
using Android.Content;
using Android.Views;
using System;
using System.ComponentModel;
using static PelteLin.Common.FuncMath;
using static PelteLin.Const;
using static PelteLin.Common.FuncLog;

namespace PelteLin.Models
{
    public class NodeGroupUnit : Java.Lang.Object
    {
        public int position;
        public int listAddr;
        
        public int nUnitID;


        [DefaultValue("")]
        public string createTime = string.Empty;

        [DefaultValue("0")]
        public string groupID = string.Empty;

        [DefaultValue("W")]
        public string unitName = string.Empty;

        [DefaultValue("N")]
        public string unitGroup = string.Empty;

        [DefaultValue("N")]
        public string unitType = string.Empty;

        [DefaultValue("W")]
        public string macAddress = string.Empty;

        public string unitID = string.Empty;

        [DefaultValue(Const.eUnitGroup.NONE)]
        public eUnitGroup eDeviceGroup = Const.eUnitGroup.NONE;

        [DefaultValue(Const.eUnitType.NONE)]
        public eUnitType eUnitType = Const.eUnitType.NONE;

        public eUnitLocation eUnitLocation;

        [DefaultValue(0)]
        public int resouceDrawable;

        public string unitIcon = string.Empty;

        public string drawable = string.Empty;

        public eCardViewState eCardViewState;

        public View view;

        public NodeGroupUnit()
        {

        }

        /// <summary>
        /// Builds a placeholder card that belongs to a group but carries no unit data.
        /// </summary>
        public NodeGroupUnit(string pGroupID, eCardViewState pCardViewState, int pPosition = 9999)
        {
            groupID = pGroupID;
            eCardViewState = pCardViewState;
            position = pPosition;
        }

        /// <summary>
        /// Sets both the enum and its name string, so unitType and eUnitType agree.
        /// </summary>
        public NodeGroupUnit(eCardViewState pCardViewState, eUnitType pUnitType, string pUnitName, int pPosition = 9999)
        {
            eCardViewState = pCardViewState;
            eUnitType = pUnitType;
            unitType = pUnitType.ToString();
            unitName = pUnitName;
            position = pPosition;
        }


        public NodeGroupUnit(int pPosition, string pCreatreTime, string pGroupID, string pListAddr, string pUnitName, string pUnitGroup, string pUnitType,
            string pMacAddress, string pUnitID, string pUnitIcon, string pDrawable)
        {
            // Parsing runs inside one try block, so a failure is logged and the fields after it
            // keep their defaults.
            try
            {
                position = pPosition;
                createTime = pCreatreTime;
                groupID = pGroupID;
                listAddr = Vali(pListAddr);
                unitName = pUnitName;
                unitGroup = pUnitGroup;
                unitType = pUnitType;
                // Enum.Parse needs an exact, case-sensitive member name or a numeric string, and a
                // null or unknown name throws. Because the type is parsed first, a bad type also
                // leaves eDeviceGroup, macAddress, unitID, the icon fields and eUnitLocation
                // unset.
                eUnitType = (eUnitType)Enum.Parse(typeof(eUnitType), unitType);
                eDeviceGroup = (eUnitGroup)Enum.Parse(typeof(eUnitGroup), unitGroup);
                macAddress = pMacAddress;
                unitID = pUnitID;
                nUnitID = Vali(unitID);
                unitIcon = pUnitIcon;
                drawable = pDrawable;

                // 485 units get their own location, while IR, NONE and SENSOR groups are all
                // placed IN. Any other group leaves eUnitLocation at the enum's default value.
                if (eDeviceGroup == Const.eUnitGroup.UNIT485)
                {
                    eUnitLocation = Const.eUnitLocation.UNIT485;
                }
                else if (eDeviceGroup == Const.eUnitGroup.IR)
                {
                    eUnitLocation = Const.eUnitLocation.IN;
                }
                else if (eDeviceGroup == Const.eUnitGroup.NONE)
                {
                    eUnitLocation = Const.eUnitLocation.IN;
                }
                else if (eDeviceGroup == Const.eUnitGroup.SENSOR)
                {
                    eUnitLocation = Const.eUnitLocation.IN;
                }
            }
            catch(Exception ex)
            {
                LogWrite(ex);
            }

        }
        public override string ToString()
        {
            return unitName;
        }


    }
}
