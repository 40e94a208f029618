// Stands in for the game's servers: the recharge web under Define.RECHARGEREGISTER_WEB that SDKManager posts to.
// It registers an order for a goods of the goods table (the order's ID goes to the billing SDK) and takes the
// client's report of the payment. Only the billing's own callback could mark an order paid, and the billing here
// never takes a payment (stubs/UnityEngine/Android.cs): nothing is ever credited.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class RechargeWeb
    {
        public const string Root = "/recharge";

        readonly Store m_store;
        int m_lastOrder;

        public RechargeWeb(Store store)
        {
            m_store = store;
        }

        /// <summary>code 0 (SDKResult.SUCCEED) with the order's ID, or 1 for an unknown player or goods.</summary>
        public JsonObject Handle(string path, Dictionary<string, string> form)
        {
            string value;
            if (path == Root + "/pay/result")
            {
                System.Console.WriteLine("payment report for order " + (form.TryGetValue("ID", out value) ? value : "?") + ": " + (form.TryGetValue("code", out value) ? value : "?"));
                return new JsonObject { ["code"] = 0 };
            }
            int uid, goods;
            if (path != Root || !form.TryGetValue("uid", out value) || !int.TryParse(value, out uid) || m_store.GetPlayer(uid) == null
                || !form.TryGetValue("goodsId", out value) || !int.TryParse(value, out goods) || Tables.Row("goods", goods) == null)
                return new JsonObject { ["code"] = 1 };
            return new JsonObject { ["code"] = 0, ["ID"] = ++m_lastOrder };
        }
    }
}
