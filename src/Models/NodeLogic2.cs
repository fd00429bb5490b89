/*
 * Groups the condition rows and the action rows that make up one logic step for a controller, with
 * the step's sequence, comparison type, title and use flag. DeepCopy duplicates the header and
 * every row, giving a copy whose lists can be edited without touching the original.
 */
using System.Collections.Generic;
using static PelteLin.Const;
using static PelteLin.Common.FuncMath;
using System.ComponentModel;

namespace PelteLin.Models
{
    public class NodeLogic2 : Java.Lang.Object
    {
        /// <summary>
        /// Callers fill these lists; the constructors leave both empty.
        /// </summary>
        public List<NodeLogic> listLogicCondition = new List<NodeLogic>();
        public List<NodeLogic> listLogicAction = new List<NodeLogic>();

        public int position;

        [DefaultValue("0")]
        public string macAddress { get; set; }
        public int seq;
        public int step;
        public int stepInequalities;
        public bool isUse;


        [DefaultValue("")]
        public string title = string.Empty;
        /// <summary>
        /// The same int-backed enum view as in NodeLogic: each read parses stepInequalities, and
        /// each write stores the int.
        /// </summary>
        public eLogicInequalities eStepInequalities
        {
            get { return ExternalMethod.ParseEnum<eLogicInequalities>(this.stepInequalities); }
            set { this.stepInequalities = (int)value; }
        }
        public NodeLogic2()
        {

        }
        public NodeLogic2
            (
            string pMacAddress,
            int pSeq,
            int pStep,
            int pStepInequalities,
            string pTitle,
            bool pUse
            )
        {
            try
            {
                macAddress = pMacAddress;
                seq = pSeq;
                step = pStep;
                stepInequalities = pStepInequalities;
                title = pTitle;
                isUse = pUse;
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Each row goes through NodeLogic.DeepCopy, so its units are looked up again. position is
        /// not copied.
        /// </summary>
        public NodeLogic2 DeepCopy()
        {
            NodeLogic2 node = new NodeLogic2(
                    macAddress,
                    seq,
                    step,
                    stepInequalities,
                    title,
                    isUse
                );

            node.listLogicAction = listLogicAction.ConvertAll(n => n.DeepCopy());
            node.listLogicCondition = listLogicCondition.ConvertAll(n => n.DeepCopy());
            return node;
        }

    }
}
