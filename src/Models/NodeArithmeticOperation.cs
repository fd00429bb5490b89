/*
 * Pairs an arithmetic-operation enum value with its display text; ToString returns that text, or
 * an empty string when it is null.
 */
using Java.Lang;

using static PelteLin.Const;

namespace PelteLin.Models
{
    public class NodeArithmeticOperation : Object
    {
        public eArithmeticOperation eArithmeticOperation;
        public string Description = string.Empty;

        /// <summary>
        /// Leaves the enum at its default value and Description empty.
        /// </summary>
        public NodeArithmeticOperation()
        {

        }

        public NodeArithmeticOperation(eArithmeticOperation peArithmeticOperation, string pDescription)
        {
            eArithmeticOperation = peArithmeticOperation;
            Description = pDescription;
        }

        public override string ToString()
        {
            if (Description != null)
                return Description;
            else
                return "";
        }
    }
}
