/*
 * Billing SDK wrapper. The constructor fills a price table, and OnInitialize fills a pay-code
 * table, both keyed by item name. GetItemCode returns a pay code and remembers that item name.
 * Order stores the callback and starts native billing with the pay code, count and order number.
 * The native side calls OnGotOrderSucceedAndReturnPayCode or OnOrderFailed, which report through
 * the stored callback and publish an analytics event. The success path also looks up the price of
 * the last item returned by GetItemCode.
 */
using UnityEngine;
using System.Collections.Generic;


namespace LorvaTo.SDK.MM
{
	public class YDMM: AndroidSDKBase, IBillingSDK
	{
		#region Fields
   		/// <summary>
   		/// Prices are kept as strings, for example "diamonds82" maps to "8".
   		/// </summary>
   		private Dictionary<string, string> GoodsPrice;
        /// <summary>
        /// Stays null until Initialize calls OnInitialize, and GetItemCode throws before then.
        /// </summary>
        private Dictionary<string, string> GoodsSheet;
        private SDKOrderCallback OrderCallback;
        /// <summary>
        /// Set only by GetItemCode and read by the success callback, so it names whichever item was
        /// looked up last.
        /// </summary>
        private string _itemName;
		#endregion


		#region Constructors
		public YDMM()
			: base(SDKType.MM)
		{
            GoodsPrice = new Dictionary<string, string>();
            GoodsPrice.Add("diamonds40", "4");
            GoodsPrice.Add("diamonds82", "8");
            GoodsPrice.Add("diamonds125", "12");
            GoodsPrice.Add("diamonds190", "18");
            GoodsPrice.Add("diamonds280", "25");
            GoodsPrice.Add("diamonds340", "30");
        }
		#endregion

        #region Methods
        /// <summary>
        /// Returns null for names not in the table.
        /// </summary>
        public string GetItemPrice(string itemName)
        {
            if (GoodsPrice.ContainsKey(itemName))
            {
                return GoodsPrice[itemName];
            }

            return null;
        }
        #endregion

		#region Implementation of AndroidSDKBase class

        protected override void OnInitialize()
        {
            GoodsSheet = new Dictionary<string, string>();
            GoodsSheet.Add("diamonds40", "<MM_PAYCODE_1>");
            GoodsSheet.Add("diamonds82", "<MM_PAYCODE_2>");
            GoodsSheet.Add("diamonds125", "<MM_PAYCODE_3>");
            GoodsSheet.Add("diamonds190", "<MM_PAYCODE_4>");
            GoodsSheet.Add("diamonds280", "<MM_PAYCODE_5>");
            GoodsSheet.Add("diamonds340", "<MM_PAYCODE_6>");
        }

        public string GetItemCode(string name)
        {
            if (GoodsSheet.ContainsKey(name))
            {
                _itemName = name;
                return GoodsSheet[name];
            }

            return null;
        }


		/// <summary>
		/// The price and customData arguments are not passed to native billing.
		/// </summary>
		public void Order(string paycode, int count, string price, string appOrderNumber, string customData, SDKOrderCallback callback)
		{
            this.OrderCallback = callback;
            this.Billing(paycode, count, appOrderNumber);
		}

        #endregion


        #region Calls to native android code
        public void Billing(string paycode, int productNum, string orderNO)
        {
            Context.Call("Billing", paycode, productNum, orderNO);
        }

        public void Billing(string paycode, int productNum)
        {
            Context.Call("Billing", paycode, productNum);
        }

        public void BillingCycle(string paycode, int currentMonth)
        {
            Context.Call("BillingCycle", paycode, currentMonth);
        }
        public void BillingNext(string paycode)
        {
            Context.Call("BillingNext", paycode);
        }
        public void query(string paycode, string tradeID)
        {
            Context.Call("query", paycode, tradeID);
        }
        
        public void Clean()
        {
            Context.Call("Clean");
        }
        
        public void Unsub(string paycode)
        {
            Context.Call("Unsub", paycode);
        }
        #endregion


		#region Calls from native android code
		public void OnInitFinished(string initFiniedCode)
		{

		}

		public void OnGotOrderSucceed(string resultStr)
		{

		}

		/// <summary>
		/// Does nothing when no Order has set a callback. If GetItemCode was never called,
		/// _itemName is null and the dictionary lookup throws ArgumentNullException. A missing
		/// price is only logged after the callback has already received success.
		/// </summary>
		public void OnGotOrderSucceedAndReturnPayCode(string tradeID)
		{
            if (OrderCallback != null)
            {
                SDKOrderResult result = new SDKOrderResult(true);
                result.SDKOrderNumber = tradeID;
                OrderCallback(result);

                GameAnalytics.PublishEvent("pay_sdk");
                string price = this.GetItemPrice(_itemName);
                if (string.IsNullOrEmpty(price))
                {
                    Debug.LogError("Empty item price for " + _itemName);
                }
            }
		}

		/// <summary>
		/// Passes the native failure text as Message, then publishes "pay_sdk_failed".
		/// </summary>
		public void OnOrderFailed(string failedStr)
		{
            if (OrderCallback != null)
            {
                SDKOrderResult result = new SDKOrderResult(false);
                result.Message = failedStr;
                OrderCallback(result);
                GameAnalytics.PublishEvent("pay_sdk_failed");
            }
		}

		public void onUnsubscribeFinish(string code)
		{

		}
        #endregion
	}
}
