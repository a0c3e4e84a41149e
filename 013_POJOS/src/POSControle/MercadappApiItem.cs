namespace POSControle
{
    // From: "items[]" array (child of order data)
    public class MercadappApiItem
    {
        // Barcode configured by the merchant in step 3 of the API
        // configuration (see Integrating with Mercadapp PDV API).
        public string market_system_code { get; set; }
        // Product or service unit.
        public string unit { get; set; }
        // Product unit when sold by small measures.
        // Example:
        // If 'unit' = 'grama', then 'selling_unit' = '1g';
        // If 'unit' = 'dose', then 'selling_unit' = 'shot';
        // Either they'll both have the same value or selling_unit will
        // be blank most of the time.
        public string selling_unit { get; set; }
        /// <summary>
        /// Numeric values below are strings, so the caller must parse them.
        /// </summary>
        public string product_description { get; set; }
        // Barcode (the real one).
        public string bar_code { get; set; }
        // Item amount. Usually an integer; but may be float (if,
        // for example, the item is being sold by weight).
        public string amount { get; set; }
        // Item price before promotional or proportional discounts.
        public string gross_price { get; set; }
        // Same as 'gross_price' before promotional or proportional discounts.
        // Otherwise same as 'unitary_price_with_discount'.
        public string price { get; set; }
        // Item unitary price after promotional or proportional discounts.
        public string unitary_price_with_discount { get; set; }
        // 'amount' times 'unitary_price_with_discount'
        public string total_price { get; set; }
        // Same as 'unitary_price_with_discount'
        public string new_unitary_price_with_discount { get; set; }
        /// <summary>
        /// Sent as strings, like the other price fields.
        /// </summary>
        public string promotional_relative_discount { get; set; }
        public string total_discount { get; set; }
    }
}
