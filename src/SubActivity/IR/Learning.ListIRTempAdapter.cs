/*
 * Builds the adapter that lists learned IR signals for Learning, passing the list and row layout
 * to ArrayAdapter and keeping the list and the owning activity for later use.
 */
using System.Collections.Generic;
using Android.Widget;
using PelteLin.Models;

namespace PelteLin.SubActivity.IR
{
    public partial class Learning
    {
        private partial class ListIRTempAdapter : ArrayAdapter
        {
            /// <summary>
            /// 학습된 IR 신호 목록 어댑터 생성
            /// </summary>
            public ListIRTempAdapter(List<NodeIRTemporarily> pListIRTemp, int pLayoutId, Learning pLearning) : base(pLearning, pLayoutId, pListIRTemp)
            {
                mListIRTemp = pListIRTemp;
                myLearning = pLearning;
            }
        }
    }
}
