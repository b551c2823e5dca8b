/*
 * Wraps the telecom SDK as an AndroidSDKBase of type TelecomSDK. It creates its own SDKTool when
 * constructed and adds nothing when initialized.
 */
using UnityEngine;
using LorvaTo.SDK.SDKHelper;

namespace LorvaTo.SDK.TelecomSDK
{
    public class DXSDK : AndroidSDKBase
    {
        private SDKTool androidTool;

        #region Constructors
        public DXSDK()
            : base(SDKType.TelecomSDK)
        {
            androidTool = new SDKTool();
        }
        #endregion


        #region 实现SDKBase.Initialize抽象方法
        protected override void OnInitialize()
        {
           
        }
        #endregion
    }
}
