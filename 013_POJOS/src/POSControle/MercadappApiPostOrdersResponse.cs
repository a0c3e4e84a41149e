/*
 * Maps the orders reply: a list of key-to-order-data dictionaries that starts empty, not null.
 */
using System.Collections.Generic;

namespace POSControle
{
    // From: POST /open_api/v3/orders
    public class MercadappApiPostOrdersResponse
    {
        public List<Dictionary<string, MercadappApiOrderData>> orders { get; set; } = new List<Dictionary<string, MercadappApiOrderData>>();
    }
}
