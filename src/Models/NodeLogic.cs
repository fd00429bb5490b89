/*
 * Models one row of an automation rule for a controller identified by MAC, either a condition to
 * test or an action to run. Numeric columns are stored as ints, and the enum-typed properties read
 * and write those same ints, so one field can be seen through either a condition enum or an action
 * enum. The full constructor parses a row of strings, then finds the referenced unit by searching
 * BeanFactory.Current.listNodeUnit, so that list must be loaded first. DeepCopy rebuilds the row
 * through that constructor and repeats the lookup.
 */
using static PelteLin.Const;
using static PelteLin.Common.FuncMath;
using static PelteLin.Common.FuncLog;
using System.ComponentModel;

namespace PelteLin.Models
{
    public class NodeLogic : Java.Lang.Object
    {
        public int position;

        
        public int seq;
        public int step;
        public int stepInequalities;
        public int conditionInequalities;
        public int logicClassification;
        public int sortIndex;
        /// <summary>
        /// unitType and valueType each back two enum views below, and which view is meaningful
        /// depends on logicClassification.
        /// </summary>
        public int unitType;
        public int address;
        public int regAddress;
        public int actionFunction;
        public int valueType;
        public int valueAddressCondtion;
        public int value;
        public bool isUse;
        public bool isSeqUse;

        
        /// <summary>
        /// The units the row refers to. Either one can be null after the full constructor, when no
        /// list entry matches or the branch leaves it unassigned.
        /// </summary>
        public NodeUnit nodeUnitCondition;
        public NodeUnit nodeUnitAction;


        [DefaultValue("0")]
        public string update_time { get; set; }

        [DefaultValue("0")]
        public string macAddress { get; set; }

        [DefaultValue("")]
        public string title = string.Empty;


        [DefaultValue("")]
        public string comment = string.Empty;

        /// <summary>
        /// Starts as a fresh empty gateway, and no constructor here replaces it.
        /// </summary>
        public NodeGateway nodeGateway = new NodeGateway();
        public eLogicInequalities eStepInequalities
        {
            // ParseEnum converts the stored int on every read, so a direct change to
            // stepInequalities shows up here at once.
            get { return ExternalMethod.ParseEnum<eLogicInequalities>(this.stepInequalities); }
            set { this.stepInequalities = (int)value; }
        }
        public eLogicInequalities eCondtionInequalities
        {
            get { return ExternalMethod.ParseEnum<eLogicInequalities>(this.conditionInequalities); }
            set { this.conditionInequalities = (int)value; }
        }

        public eLogicClassification eLogicClassification
        {
            get { return ExternalMethod.ParseEnum<eLogicClassification>(this.logicClassification); }
            set { this.logicClassification = (int)value; }
        }

        /// <summary>
        /// Condition and action types share unitType, so assigning eUnitTypeAction also changes
        /// what this property returns.
        /// </summary>
        public eLogicTypeCondition eUnitTypeCondition
        {
            get { return ExternalMethod.ParseEnum<eLogicTypeCondition>(this.unitType); }
            set { this.unitType = (int)value; }
        }

        public eLogicTypeAction eUnitTypeAction
        {
            get { return ExternalMethod.ParseEnum<eLogicTypeAction>(this.unitType); }
            set { this.unitType = (int)value; }
        }

        public eLogicValueTypeAction eValueTypeAction
        {
            get { return ExternalMethod.ParseEnum<eLogicValueTypeAction>(this.valueType); }
            set { this.valueType = (int)value; }
        }

        /// <summary>
        /// Shares valueType with eValueTypeAction, so writing either one changes both.
        /// </summary>
        public eLogicTypeCondition eValueTypeCondition
        {
            get { return ExternalMethod.ParseEnum<eLogicTypeCondition>(this.valueType); }
            set { this.valueType = (int)value; }
        }

        /// <summary>
        /// Only this constructor creates both units up front. The full constructor does not chain
        /// to it, so its unit fields start null unless a branch sets them.
        /// </summary>
        public NodeLogic()
        {
            nodeUnitCondition = new NodeUnit();
            nodeUnitAction = new NodeUnit();
        }

        public NodeLogic(string pMacAddress, string pSeq, string pStep, string pStepInequalities, string pTitle, string pLogicClassification, string pSort_idx,
                            string pUnitType, string pAddress, string pRegAddress, string pConditionInequalities, string pFunction,
                            string pValueTypeAction, string pValueAddressCondition, string pValue,
                            string pComment,
                            string pSeqUse, string pUse)
        {
            // Everything runs in one try block. An exception is logged and leaves the object
            // partly filled, possibly before the unit lookup.
            try
            {
                macAddress = pMacAddress;
                seq = ExternalMethod.ToInt(pSeq);
                step = ExternalMethod.ToInt(pStep);
                stepInequalities = ExternalMethod.ToInt(pStepInequalities);
                title = pTitle;
                logicClassification = ExternalMethod.ToInt(pLogicClassification);
                sortIndex = ExternalMethod.ToInt(pSort_idx);
                unitType = ExternalMethod.ToInt(pUnitType);
                address = ExternalMethod.ToInt(pAddress);
                regAddress = ExternalMethod.ToInt(pRegAddress);
                conditionInequalities = ExternalMethod.ToInt(pConditionInequalities);
                actionFunction = ExternalMethod.ToInt(pFunction);
                valueType = ExternalMethod.ToInt(pValueTypeAction);
                valueAddressCondtion = ExternalMethod.ToInt(pValueAddressCondition);
                value = ExternalMethod.ToInt(pValue);
                comment = pComment;
                isSeqUse = ExternalMethod.ToBool(pSeqUse);
                isUse = ExternalMethod.ToBool(pUse);


                // Condition rows set only nodeUnitCondition, except in the default case, so
                // nodeUnitAction stays null for them.
                if (eLogicClassification == eLogicClassification.Condition)
                {
                    switch (eUnitTypeCondition)
                    {
                        case eLogicTypeCondition.None:
                            nodeUnitCondition = new NodeUnit();
                            break;
                        case eLogicTypeCondition.Sensor:

                            // Sensor addresses 1, 2 and 3 map to unit IDs "81", "83" and "84", and
                            // any other address falls back to "81".
                            string unitID = "81";
                            switch (address)
                            {
                                case 1: unitID = "81"; break;
                                case 2: unitID = "83"; break;
                                case 3: unitID = "84"; break;
                            }
                            // List.Find returns null when no unit matches, and that null is
                            // stored.
                            nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitType == eUnitType.SENSOR && n.unit_id == unitID);
                            break;
                        case eLogicTypeCondition.Relay:
                            nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitType == eUnitType.RELAY && n.unit_id == address.ToString());
                            break;
                        case eLogicTypeCondition.Temperture:
                        case eLogicTypeCondition.Humidity:
                            // Temperature and humidity share one environment unit, whose ID is the
                            // address plus 90; for example, address 1 looks for unit "91".
                            nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitType == eUnitType.ENVIRONMENT_SENSOR && n.unit_id == (address + 90).ToString());
                            break;
                        case eLogicTypeCondition.Unit485:
                            // Register addresses of 256 and up are rounded down to a multiple of
                            // 256 to match a unit's start address, so 515 becomes 512. Lower
                            // values are used as they are.
                            int regAddress1 = regAddress;
                            if (regAddress1 >= 256)
                                regAddress1 = regAddress1 - (regAddress1 % 256);
                            nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitLocation == eUnitLocation.UNIT485 && n.unit_id == address.ToString() && n.req_start_address == regAddress1);
                            break;

                        default:
                            nodeUnitCondition = new NodeUnit();
                            nodeUnitAction = new NodeUnit();
                            break;


                    }
                }
                else if (eLogicClassification == eLogicClassification.Action)
                {
                    // Action rows set only nodeUnitAction, so nodeUnitCondition stays null.
                    switch (eUnitTypeAction)
                    {
                        case eLogicTypeAction.None:
                            // None stores null, while Step and the default case store an empty
                            // unit.
                            nodeUnitAction = null;
                            break;
                        case eLogicTypeAction.Step:
                            nodeUnitAction = new NodeUnit();
                            break;
                        case eLogicTypeAction.Relay:
                            nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitType == eUnitType.RELAY && n.unit_id == address.ToString());
                            break;
                        case eLogicTypeAction.Unit485:
                            int regAddressAction = regAddress;

                            // Values 600 to 607 are kept exactly. Values of 256 and up round down
                            // to a multiple of 256, so 300 gives 256. Any other non-zero value
                            // becomes 1, and 0 stays 0.
                            if (regAddressAction >= 600 && regAddressAction <= 607)
                            {

                            }
                            else if (regAddressAction >= 256)
                            {
                                regAddressAction = regAddressAction - (regAddressAction % 256);
                            }
                            else if(regAddress != 0)
                            {
                                regAddressAction = 1;
                            }

                            // Tries an exact start-address match first, then any 485 unit with the
                            // same ID, then an empty unit, so this case never leaves
                            // nodeUnitAction null.
                            nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitLocation == eUnitLocation.UNIT485 && n.unit_id == address.ToString() && n.req_start_address == regAddressAction);
                            if (nodeUnitAction == null)
                            {
                                nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitLocation == eUnitLocation.UNIT485 && n.unit_id == address.ToString());
                            }

                            if (nodeUnitAction == null)
                            {
                                nodeUnitAction = new NodeUnit();
                            }
                            break;
                        case eLogicTypeAction.IR:
                            // IR actions match on ir_code, with address holding the IR code
                            // number.
                            nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitType == eUnitType.IR && n.ir_code == address);
                            break;
                        case eLogicTypeAction.IR485:
                            // Matches by unit ID alone and ignores the register address.
                            nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n => n.mac_address == macAddress && n.eUnitLocation == eUnitLocation.UNIT485 && n.unit_id == address.ToString());
                            break;

                        default:
                            nodeUnitAction = new NodeUnit();
                            break;
                    }

                }
                else
                {
                    // Rows that are neither condition nor action get two empty units.
                    nodeUnitCondition = new NodeUnit();
                    nodeUnitAction = new NodeUnit();
                }

            }
            catch (System.Exception ex)
            {
                LogWrite(ex);
            }
        }

        /// <summary>
        /// Passes every stored column back as text, with booleans converted by ToStringYN, so the
        /// copy re-runs the parsing and the unit lookup against the current list instead of sharing
        /// units. position, update_time and nodeGateway are not passed, so the copy keeps their
        /// defaults.
        /// </summary>
        public NodeLogic DeepCopy()
        {
            NodeLogic node = new NodeLogic(
                    macAddress,
                    seq.ToString(),
                    step.ToString(),
                    stepInequalities.ToString(),
                   title,
                    logicClassification.ToString(),
                    sortIndex.ToString(),
                    unitType.ToString(),
                    address.ToString(),
                    regAddress.ToString(),
                    conditionInequalities.ToString(),
                    actionFunction.ToString(),
                    valueType.ToString(),
                    valueAddressCondtion.ToString(),
                    value.ToString(),
                    comment,
                    ExternalMethod.ToStringYN(isSeqUse),
                    ExternalMethod.ToStringYN(isUse)
                );
            return node;
        }
    }
}
