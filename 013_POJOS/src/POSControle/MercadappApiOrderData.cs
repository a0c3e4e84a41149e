using System.Collections.Generic;

namespace POSControle
{
    // From: Order data object in keys within the data["orders"] array
    public class MercadappApiOrderData
    {
        /// <summary>
        /// created_at and the delivery fields are kept as strings and are not parsed here.
        /// </summary>
        public int id { get; set; }
        public string created_at { get; set; }
        public string delivered_at { get; set; }
        public string delivered_at_time { get; set; }
        public string payment_type_description { get; set; }
        public string custom_bag { get; set; }
        // Either "withdraw" (if the customer is picking the meal/product in the
        // store) or "delivery".
        public string delivery_type { get; set; }
        // Either "point" (if the delivery tax is calculated in respect to
        // delivery points) or "radius" (if it's calculated in respect to either some
        // set of regions or the distance from the store).
        public string delivery_tax_calculation_method { get; set; }
        // Currently used only for identifying a drive-thru order on POS integration.
        public object drivethru_method { get; set; }
        /// <summary>
        /// Counts how many times the order was sent to the PDV.
        /// </summary>
        public int number_of_times_sent_to_pdv { get; set; }
        public bool is_online_buy { get; set; }
        /// <summary>
        /// Money and parcel counts are strings; parse them with an invariant culture.
        /// </summary>
        public string payment_number_of_parcels { get; set; }
        public int payment_type_market_system_code { get; set; }
        public string service_tax { get; set; }
        public string delivery_tax { get; set; }
        public string total_taxes { get; set; }
        // Sum of all items in 'items[]'
        public string subtotal { get; set; }
        public string total_discounts { get; set; }
        public string pdv_subtotal_with_unitary_price_and_amount { get; set; }
        public string total_price_using_new_subtotal { get; set; }
        // Not including 'service_tax' (how much to profit from table tax).
        public string total_price { get; set; }
        /// <summary>
        /// Kept as the string sent, with no format applied here.
        /// </summary>
        public string order_total_difference { get; set; }
        /// <summary>
        /// May be null when the reply leaves out the object.
        /// </summary>
        public MercadappApiClient client { get; set; }
        public List<MercadappApiItem> items { get; set; }
        public MercadappApiOnlineBuy online_buy { get; set; }
    }
}
