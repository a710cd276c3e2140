/*
 * Tracks one pending purchase and one pending restore. It forwards requests to SDKManager and
 * turns the platform's later reports into callbacks. A new Pay or ResetPay replaces the stored
 * callback, so only the latest request of each kind is answered.
 */
using System;

namespace MimeZa
{
    public class PayManager : Singleton<PayManager>
    {
        /// <summary>
        /// Receives a success flag and a code: 1 on success, otherwise the parsed failure code.
        /// </summary>
        private Action<bool, int> payCallBack;
        private Action<bool, string[]> restoreCallBack;
        private string productId;

        /// <summary>
        /// 开始Pay
        /// </summary>
        /// <param name="productID">IAP产品ID</param>
        /// <param name="goods">传给服务器的商品code</param>
        /// <param name="price">价格</param>
        /// <param name="callback"></param>
        /// <param name="order">订单ID</param>
        public void Pay(string productID, string goods, string price, Action<bool, int> callback,string order="")
        {
            payCallBack = callback;
            productId = productID;
            // Passes SDKManager.UserId as the buyer; SDKManager.Init or the UserId setter must
            // have filled it.
            SDKManager.Instance.Pay(SDKManager.Instance.UserId, productID, goods, price, order);
        }

        public void ResetPay(Action<bool, string[]> callback, string order = "")
        {
            restoreCallBack = callback;
            SDKManager.Instance.ResetPay(order);
        }

        public void PayResult(string pId, bool result, string failResult = "0")
        {
            if (result)
            {
                // A success for any product other than the last one requested is ignored. Failures
                // below are reported whatever pId is.
                if (pId == productId && payCallBack != null)
                {
                    payCallBack(result, 1);
                }
            }
            else
            {
                if (payCallBack != null)
                {
                    int czResult;
                    // If failResult does not parse, czResult stays 0. For example "abc" gives
                    // (false, 0) and "3" gives (false, 3).
                    int.TryParse(failResult, out czResult);
                    payCallBack(result, czResult);
                }
            }
        }

        public void PayRestore(string pids, bool result)
        {
            if (result)
            {
                if (restoreCallBack != null)
                {
                    // Product ids arrive comma separated, for example "a,b" yields [a, b]; an
                    // empty string yields one empty id.
                    string[] idArr = pids.Split(',');
                    restoreCallBack(true, idArr);
                }
            }
            else
            {
                if (restoreCallBack != null)
                {
                    // A failed restore passes null instead of an empty array.
                    restoreCallBack(false, null);
                }
            }
        }
    }
}
