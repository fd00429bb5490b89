/*
 * Flattens lists of model objects into lists of string-to-string dictionaries, one dictionary per
 * emitted item, with fixed snake_case keys ready for JSON serialization. Each overload handles one
 * node type and picks its own keys. Most overloads skip items whose eCardViewState is not normal,
 * or honor a pSelected filter, or both. Some write a running index instead of the stored position
 * when pSelected is false. Every overload catches any exception, logs it through FuncLog.LogWrite
 * and returns null instead of a partial list, so callers must tell null (failure) apart from an
 * empty list (nothing matched).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PelteLin.Models;


namespace PelteLin.Common
{
    /// <summary>
    /// The type parameter T is used only by the reflection-based GetJSON; every other member is a
    /// static overload for a concrete node type.
    /// </summary>
    public class FuncDictionary<T>
    {
        /// <summary>
        /// Reflection fallback that reads instance fields of T and keeps only values whose runtime
        /// type name matches Int or String. When T is one of the concrete node types below, C#
        /// overload resolution prefers the overload with the non-generic List parameter, so this
        /// one runs only for other types.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<T> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (T item in para)
                {
                    Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                    Type t = typeof(T);

                    // Public and non-public instance fields are both read, which includes
                    // compiler-generated backing fields of auto-properties; private fields
                    // declared on base types are not returned.
                    FieldInfo[] fields = t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

                    for (int i = 0; i < fields.Length; i++)
                    {
                        object o = fields[i].GetValue(item);

                        // Null fields are omitted rather than written as empty strings, so
                        // dictionaries for the same type can have different key sets.
                        if (o == null)
                        {
                            continue;
                        }

                        // This is a case-sensitive substring test on the runtime type's full name,
                        // not a type check, so any type whose full name contains Int takes this
                        // branch and is passed to Convert.ToInt32.
                        if (o.GetType().FullName.IndexOf("Int") >= 0)
                        {
                            // int
                            int val = Convert.ToInt32(o);

                            jsonItem.Add(fields[i].Name, val.ToString());
                        }
                        else if (o.GetType().FullName.IndexOf("String") >= 0)
                        {
                            // string
                            string val = (string)o;

                            // The key is the raw field name, so a backing field appears under its
                            // compiler-generated name rather than the property name.
                            jsonItem.Add(fields[i].Name, val);
                        }
                    }

                    jsonArray.Add(jsonItem);
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                // Any failure, including a null para making the foreach throw, is logged and
                // turned into a null result.
                FuncLog.LogWrite(ex);

                return null;
            }
        }


        public static List<Dictionary<string, string>> GetJSON(List<NodeGroup> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeGroup item in para)
                {
                    // Groups whose card view state is anything other than normal are left out of
                    // the output entirely.
                    if(item.eCardViewState == CmComm.eCardViewState.normal)
                    {
                        // With pSelected false every item passes; with pSelected true only items
                        // whose selected flag is true pass. For example, three normal groups with
                        // only the second selected yield three dictionaries or one dictionary.
                        if ((pSelected && item.selected == true) || (!pSelected))
                        {
                            Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                            jsonItem.Add("group_id", item.groupID);
                            jsonItem.Add("create_time", item.createTime);
                            jsonItem.Add("position", item.position.ToString());
                            jsonItem.Add("group_name", item.groupName);

                            jsonArray.Add(jsonItem);
                        }
                    }

                    
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Converts every item with no state or selection filter, and takes no pSelected parameter.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeUserAuthGroup> para)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeUserAuthGroup item in para)
                {
                    Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                    jsonItem.Add("group_phone", item.phone);
                    jsonItem.Add("group_id", item.group_id);
                    // Both authority flags are converted through ExternalMethod.ToStringYN rather
                    // than bool.ToString.
                    jsonItem.Add("group_auth_view", ExternalMethod.ToStringYN(item.groupAuthView));
                    jsonItem.Add("group_auth_manaer", ExternalMethod.ToStringYN(item.groupAuthManager));

                    jsonArray.Add(jsonItem);
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Gateways get the same normal-state and pSelected filtering as groups, but each
        /// dictionary holds only the MAC address and stored position.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeGateway> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeGateway item in para)
                {
                    if (item.eCardViewState == CmComm.eCardViewState.normal)
                    {
                        if ((pSelected && item.selected == true) || (!pSelected))
                        {
                            Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                            jsonItem.Add("mac_address", item.mac_address);
                            jsonItem.Add("position", item.position.ToString());
                            

                            jsonArray.Add(jsonItem);
                        }
                    }
                    
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Filters on card view state only; there is no pSelected parameter, so selected flags are
        /// ignored.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeGroupUnit> para)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeGroupUnit item in para)
                {
                    if(item.eCardViewState == CmComm.eCardViewState.normal)
                    {
                        Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                        // A null macAddress or unitName makes ToString throw here, and the whole
                        // call then returns null.
                        jsonItem.Add("mac_address", item.macAddress.ToString());
                        jsonItem.Add("group_id", item.groupID);
                        jsonItem.Add("position", item.position.ToString());
                        jsonItem.Add("device_name", item.unitName.ToString());
                        jsonItem.Add("device_id", item.unitID);
                        // The device group and unit type are written through ToString, unlike
                        // GetJSON2, which casts its codes to int first.
                        jsonItem.Add("device_group", item.eDeviceGroup.ToString());
                        jsonItem.Add("unit_type", item.eUnitType.ToString());
                        jsonItem.Add("create_time", item.createTime);

                        jsonArray.Add(jsonItem);
                    }   
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// CCTV entries have no card view state check, only the pSelected filter.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeCCTV> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                int index = 0;

                foreach (NodeCCTV item in para)
                {
                    if ((pSelected && item.selected == true) || (!pSelected))
                    {
                        Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                        // Calling ToString on a null cctvName throws NullReferenceException, which
                        // turns the whole result into null.
                        jsonItem.Add("cr_time", item.cctvCRTime.ToString());
                        jsonItem.Add("group_id", item.groupID);
                        jsonItem.Add("cctv_seq", item.cctvSEQ.ToString());
                        jsonItem.Add("cctv_name", item.cctvName.ToString());

                        // The addr value is the stored position for a selection export, or else a
                        // running zero-based index. For example, three CCTV entries exported with
                        // pSelected false get addr 0, 1 and 2 whatever their stored positions are.
                        if(pSelected)
                        {
                            jsonItem.Add("addr", item.position.ToString());
                        }
                        else
                        {
                            jsonItem.Add("addr", index.ToString());
                        }
                        

                        jsonArray.Add(jsonItem);

                        // The index advances only for emitted items, so the numbering stays
                        // contiguous.
                        index++;
                    }                        
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Unit export with the same pSelected filter and the same position-or-index rule as the
        /// CCTV export, under the key position.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeUnit> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                int index = 0;

                foreach (NodeUnit item in para)
                {
                    if((pSelected && item.selected == true) || (!pSelected))
                    {
                        Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                        // The mac_address and unit_name fields are converted with ToString, so
                        // either being null fails the whole call.
                        jsonItem.Add("mac_address", item.mac_address.ToString());
                        jsonItem.Add("group_id", item.group_id);

                        if (pSelected)
                        {
                            jsonItem.Add("position", item.position.ToString());
                        }
                        else
                        {
                            jsonItem.Add("position", index.ToString());
                        }
                        
                        jsonItem.Add("device_name", item.unit_name.ToString());
                        jsonItem.Add("device_id", item.unit_id);
                        jsonItem.Add("unit_type", item.unit_type);
                        jsonItem.Add("create_time", item.create_time);
                        jsonItem.Add("func", item.function.ToString());
                        jsonItem.Add("reg_addr", item.req_start_address.ToString());
                        jsonItem.Add("ir_code", item.ir_code.ToString());


                        // Written inline as Y or N; with pSelected true every emitted item carries
                        // Y, because only selected items pass the filter.
                        jsonItem.Add("selected", (item.selected ? "Y" : "N"));

                        jsonArray.Add(jsonItem);

                        index++;
                    }                    
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// User authorizations always use the stored position, even when pSelected is false.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeUserAuth> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeUserAuth item in para)
                {
                    if ((pSelected && item.selected == true) || (!pSelected))
                    {
                        Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                        jsonItem.Add("user_id", item.userID);
                        jsonItem.Add("phone", item.phone);
                        jsonItem.Add("position", item.position.ToString());

                        jsonArray.Add(jsonItem);
                    }                    
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Enter-auth export with the pSelected filter; as in the CCTV and unit exports, position
        /// is the stored value for a selection and a running index otherwise.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeEnterAuth> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                int index = 0;

                foreach (NodeEnterAuth item in para)
                {
                    if ((pSelected && item.selected == true) || (!pSelected))
                    {
                        Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                        jsonItem.Add("mac_address", item.macAddress);
                        jsonItem.Add("create_time", item.createDTTM);

                        if(pSelected)
                        {
                            jsonItem.Add("position", item.position.ToString());
                        }
                        else
                        {
                            jsonItem.Add("position", index.ToString());
                        }
                        // Incremented after the position is written, so the first emitted item
                        // gets 0.
                        index++;

                        jsonArray.Add(jsonItem);
                    }                    
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Each schedule becomes a dictionary holding only its position, which identifies the
        /// chosen schedules.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeSchedule> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeSchedule item in para)
                {
                    if ((pSelected && item.selected == true) || (!pSelected))
                    {
                        Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                        jsonItem.Add("position", item.position.ToString());

                        jsonArray.Add(jsonItem);
                    }                    
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Every item is emitted; there is no state or selection filter on this path.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeScheduleUnit485> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                foreach (NodeScheduleUnit485 item in para)
                {
                    Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                    jsonItem.Add("schedule_key", item.ScheduleKey);
                    jsonItem.Add("mac_address", item.macAddress);
                    // This overload writes the position under pos and the unit address under addr,
                    // a different key pair from the other exports.
                    jsonItem.Add("pos", item.position.ToString());
                    jsonItem.Add("addr", item.unitAddress.ToString());
                    jsonItem.Add("func", item.unitFunc.ToString());
                    jsonItem.Add("req_reg_addr", item.unitReqRegAddr.ToString());
                    jsonItem.Add("reg_addr", item.unitRegAddr.ToString());
                    jsonItem.Add("reg_val", item.unitRegVal.ToString());
                    jsonItem.Add("ref_mac", item.RefMac);
                    jsonItem.Add("ref_mac_need_state", item.refMacNeedState);
                    // The comments key is always written with an empty string, so the key exists
                    // in every item.
                    jsonItem.Add("comments", "");

                    jsonArray.Add(jsonItem);
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }

        /// <summary>
        /// Short mode-setting export with identity and use fields only; there is no filter, and
        /// pSelected only chooses between stored position and running index.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON(List<NodeModeSetting> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                int index = 0;

                foreach (NodeModeSetting item in para)
                {
                    Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                    jsonItem.Add("mac_address", item.macAddress);
                    jsonItem.Add("schedule_key", item.eventKey.ToString());
                    jsonItem.Add("event_group_id", item.eventGroupID.ToString());                    
                    // Boolean flags here go through the ToStringYN extension rather than
                    // bool.ToString.
                    jsonItem.Add("use_flag", item.isUse.ToStringYN());

                    if (pSelected)
                    {
                        jsonItem.Add("position", item.position.ToString());
                    }
                    else
                    {
                        jsonItem.Add("position", index.ToString());
                    }
                    index++;

                    jsonArray.Add(jsonItem);
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }


        /// <summary>
        /// Full mode-setting export: same filtering and position rule as GetJSON for
        /// NodeModeSetting, plus the whole condition (order_*) and action (action_*) definition of
        /// each entry.
        /// </summary>
        public static List<Dictionary<string, string>> GetJSON2(List<NodeModeSetting> para, bool pSelected = false)
        {
            try
            {
                List<Dictionary<string, string>> jsonArray = new List<Dictionary<string, string>>();

                int index = 0;

                foreach (NodeModeSetting item in para)
                {
                    Dictionary<string, string> jsonItem = new Dictionary<string, string>();

                    jsonItem.Add("mac_address", item.macAddress);
                    jsonItem.Add("schedule_key", item.eventKey.ToString());
                    jsonItem.Add("use_flag", item.isUse.ToStringYN());
                    jsonItem.Add("alarm_flag", item.isAlarm.ToStringYN());
                    jsonItem.Add("siren_flag", item.isSiren.ToStringYN());
                    jsonItem.Add("action_name", item.actionName);
                    jsonItem.Add("start_time", item.startTime);
                    jsonItem.Add("end_time", item.endTime);
                    jsonItem.Add("day_of_week", item.dayOfWeek.ToString());
                    jsonItem.Add("cycle_min", item.cycleMinute.ToString());

                    // The int casts write numeric codes for the condition type, comparison sign
                    // and action type, not member names.
                    jsonItem.Add("order_type", ((int)item.eConditionType).ToString());
                    jsonItem.Add("order_num", item.orderNum.ToString());
                    jsonItem.Add("order_value", item.orderValue.ToString());
                    jsonItem.Add("order_value2", item.orderValue2.ToString());
                    jsonItem.Add("order_reg_addr", item.orderRegAddr2Byte.ToString());
                    jsonItem.Add("order_reg_len", item.newOrderRegLength.ToString());
                    jsonItem.Add("order_reg_val", item.newOrderRegValue.ToString());
                    jsonItem.Add("order_over", ((int)item.inequaltySign).ToString());
                    jsonItem.Add("order_keep_sec", item.orderKeepSecond.ToString());

                    jsonItem.Add("action_type", ((int)item.eActionType).ToString());
                    jsonItem.Add("action_num", item.actionNum.ToString());
                    jsonItem.Add("action_value", item.actionValue.ToString());
                    jsonItem.Add("action_value2", item.actionValue2.ToString());
                    jsonItem.Add("action_reg_addr", item.actionRegAddr2Byte.ToString());
                    jsonItem.Add("action_reg_len", item.newActionRegLength.ToString());
                    jsonItem.Add("action_reg_val", item.actionRegValue2Byte.ToString());

                    // ToString on the ToStringYN result adds nothing beyond what the other flags
                    // produce.
                    jsonItem.Add("alarm_only", item.isAlarmOnly.ToStringYN().ToString());
                    jsonItem.Add("comment", item.comment);
                    jsonItem.Add("manager", item.isManager.ToStringYN());
                    jsonItem.Add("setup", item.isSetup.ToStringYN());
                    // group_id, cctv_id and alarm_target are copied as-is, and a null value is
                    // stored as a null entry instead of throwing.
                    jsonItem.Add("group_id", item.groupID);
                    jsonItem.Add("cctv_id", item.cctvID);
                    jsonItem.Add("alarm_target", item.alarmTarget);

                    jsonItem.Add("event_group_id", item.eventGroupID.ToString());
                    jsonItem.Add("event_group_section", item.eventGroupSection);

                    // Index 0, 1, 2 follows input order, because every item is emitted.
                    if (pSelected)
                    {
                        jsonItem.Add("position", item.position.ToString());
                    }
                    else
                    {
                        jsonItem.Add("position", index.ToString());
                    }
                    index++;

                    jsonArray.Add(jsonItem);
                }

                return jsonArray;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                return null;
            }
        }
    }
}
