/*
 * Unicom SDK wrapper: it passes SDKType.UnicomSDK to the Android SDK base and does nothing further
 * when initialized.
 */
using UnityEngine;

namespace LorvaTo.SDK.UnicomSDK
{
    public class LTSDK : AndroidSDKBase
    {
        #region Constructors
        public LTSDK()
            : base(SDKType.UnicomSDK)
        {
        }
        #endregion


        #region implementation of base SDK class
        protected override void OnInitialize()
        {

        }
        #endregion
    }
}
