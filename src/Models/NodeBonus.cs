/*
 * Records a bonus entry: its list position, a BonusClass kind and a quantity, all supplied to the
 * constructor.
 */
using Java.Lang;

namespace PelteLin.Models
{
    public class NodeBonus : Object
    {
        public int position { get; set; }

        public BonusClass bonusClass { get; set; }

        public int qty { get; set; }

        public NodeBonus(int pPosition, BonusClass pBonusClass, int pQty)
        {
            position = pPosition;
            bonusClass = pBonusClass;
            qty = pQty;
        }
        public enum BonusClass
        {
            BILL,
            COIN,
            COUNT
        }
    }
}
