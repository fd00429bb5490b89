/*
 * Card-view models for the user permission screen. NodeUserAuth carries a user's profile, role
 * flags and lists of store and group permissions. NodeUserAuthStore and NodeUserAuthGroup each
 * hold one entry, with view and manage flags parsed from strings by FuncMath.ValBool. The full
 * NodeUserAuth constructor forwards to DataNodeUserAuth, which turns the delegate code into the
 * Manager and Operation flags.
 */
using PelteLin.Common;
using System.Collections.Generic;

namespace PelteLin.Models
{
    public class NodeUserAuth : Java.Lang.Object
    {
        /// <summary>
        /// 사용자 권한 변경 카드뷰
        /// </summary>
        public int position;                               // 순번 
        public string userID = string.Empty;
        public string NickName = string.Empty;
        public string Email = string.Empty;
        public string phone = string.Empty;
        public bool selected;                              // 사용자 선택될시 T/F
        public bool Manager;                               // BooleanM / BooleanMo
        public bool Operation = false;                     // Boolean0
        public string Key = string.Empty;
        /// <summary>
        /// Both permission lists stay null unless the full constructor assigns them.
        /// </summary>
        public List<NodeUserAuthStore> lstNodeStoreAuth { get; set; }   // 사용자 권한이 있는 상가 주소 정보
        public List<NodeUserAuthGroup> lstNodeGroupAuth { get; set; }   // 사용자 권한이 있는 상가하부 그룹
        
        /// <summary>
        /// CCTV 영상 보기 여부
        /// </summary>
        public bool settingCCTVView = true;
        public bool IsAutoAlarm = true;
        public bool IsSiren = true;

        //상점 정보
        public Const.eCardViewState eCardViewState;         //카드뷰 상태

        /// <summary>
        /// The Android view bound to this card. No constructor here sets it.
        /// </summary>
        public Android.Views.View view;

        /// <summary>
        /// Leaves the lists null and the flags at their initializer values: settingCCTVView,
        /// IsAutoAlarm and IsSiren true, and Manager, Operation and selected false.
        /// </summary>
        public NodeUserAuth() { }

        /// <summary>
        /// A card-only entry that sets just the view state and position, which is 9999 when no
        /// position is given. Profile strings stay empty and the lists stay null.
        /// </summary>
        public NodeUserAuth(Const.eCardViewState pCardViewState, int pPosition = 9999)
        {
            this.eCardViewState = pCardViewState;
            this.position = pPosition;
        }

        /// <summary>
        /// 전체 사용자 권한
        /// </summary>
        public NodeUserAuth(int pPostion,
                             string pUserID,
                             string pNickName,
                             string pEmail,
                             string pPhone,
                             string pDelegate,
                             string pSettingCCTV,
                             string pIsAutoAlarm,
                             string pIsAlarmAlarm,
                             string pIsSiren,
                             List<NodeUserAuthStore> pLstNodeUserStoreAuth,
                             List<NodeUserAuthGroup> pLstNodeUserAuthGroup)
        {
            DataNodeUserAuth(pPostion, pUserID, pNickName, pEmail, pPhone, pDelegate, pSettingCCTV, pIsAutoAlarm, pIsAlarmAlarm, pIsSiren, pLstNodeUserStoreAuth, pLstNodeUserAuthGroup);
        }


        private void DataNodeUserAuth(int pPostion,
                                             string pUserID,
                                             string pNickName,
                                             string pEmail,
                                             string pPhone,
                                             string pDelegate,
                                             string pSettingCCTV,
                                             string pIsAutoAlarm,
                                             string pIsAlarmAlarm,
                                             string pIsSiren,
                                             List<NodeUserAuthStore> pLstNodeUserStoreAuth,
                                             List<NodeUserAuthGroup> pLstNodeUserAuthGroup)
        {
            position = pPostion;
            userID = pUserID;
            NickName = pNickName;
            Email = pEmail;
            phone = pPhone;
            Key = pDelegate;

            // These overwrite the true defaults with whatever ValBool returns for each string.
            settingCCTVView = FuncMath.ValBool(pSettingCCTV);
            IsAutoAlarm = FuncMath.ValBool(pIsAutoAlarm);
            IsSiren = FuncMath.ValBool(pIsSiren);

            // The delegate code sets the role. "Y" sets Manager and Operation, "M" sets Operation
            // only, and any other value, including null, clears both. The raw code is also kept in
            // Key.
            if (pDelegate == "Y")
            {
                Manager = true;
                Operation = true;
            }
            else if (pDelegate == "M")
            {
                Manager = false;
                Operation = true;
            }
            else
            {
                Manager = false;
                Operation = false;
            }

            // The caller's lists are stored by reference, so later changes the caller makes to
            // them also show up here.
            lstNodeStoreAuth = pLstNodeUserStoreAuth;
            lstNodeGroupAuth = pLstNodeUserAuthGroup;
        }
    }

    public class NodeUserAuthGroup : Java.Lang.Object
    {
        /// <summary>
        /// 배전반 사용자 정보
        /// </summary>
        public string userID { get; set; }          // 사용자 닉네임
        public string phone { get; set; }         // 사용자 전화번호
        public string group_addr { get; set; }      // 상가 하부 그룹 주소
        public string group_id { get; set; }        // 상가 하부 그룹 ID
        public string group_name { get; set; }      // 상가 하부 그룹 명
        public bool groupAuthView { get; set; }     // 볼 수 있음
        public bool groupAuthManager { get; set; }  // 관리 모드 사용 가능

        /// <summary>
        /// This five-argument form leaves userID and phone null. The seven-argument form below also
        /// records the user and phone that the group permission belongs to.
        /// </summary>
        public NodeUserAuthGroup(string pAddr, string pGroupID, string pGroupName, string pGroupAuthView, string pGroupAuthManager)
        {
            group_addr = pAddr;
            group_id = pGroupID;
            group_name = pGroupName;
            groupAuthView = FuncMath.ValBool(pGroupAuthView);
            groupAuthManager = FuncMath.ValBool(pGroupAuthManager);
        }

        public NodeUserAuthGroup(string pUserID, string pPhone, string pAddr, string pGroupID, string pGroupName,  string pGroupAuthView, string pGroupAuthManager)
        {
            userID = pUserID;
            phone = pPhone;
            group_addr = pAddr;
            group_id = pGroupID;
            group_name = pGroupName;
            groupAuthView = FuncMath.ValBool(pGroupAuthView);
            groupAuthManager = FuncMath.ValBool(pGroupAuthManager);
        }
    }
    /// <summary>
    /// One store permission entry. Unlike the group entry, it carries no user ID or phone.
    /// </summary>
    public class NodeUserAuthStore : Java.Lang.Object
    {
        /// <summary>
        /// 배전반 사용자 정보
        /// </summary>
        public string store_addr { get; set; }          // 상가 하부 그룹 주소
        public string store_id { get; set; }        // 상가 하부 그룹 ID
        public string store_name { get; set; }      // 상가 하부 그룹 명
        public bool storeAuthView { get; set; }     // 볼 수 있음
        public bool storeAuthManager { get; set; }  // 관리 모드 사용 가능

        public NodeUserAuthStore(string pAddr, string pStoreID, string pStoreName, string pStoreAuthView, string pStoreAuthManager)
        {
            store_addr = pAddr;
            store_id = pStoreID;
            store_name = pStoreName;
            storeAuthView = FuncMath.ValBool(pStoreAuthView);
            storeAuthManager = FuncMath.ValBool(pStoreAuthManager);
        }
    }
}
