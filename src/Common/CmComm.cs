namespace PelteLin.Common
{
    /// <summary>
    /// Common names used by FuncDictionary: a card in the "normal" view state is a data card
    /// (Const.eCardViewState.DATA), not an add, delete or blank placeholder.
    /// </summary>
    public static class CmComm
    {
        public static class eCardViewState
        {
            public const Const.eCardViewState normal = Const.eCardViewState.DATA;
        }
    }
}
