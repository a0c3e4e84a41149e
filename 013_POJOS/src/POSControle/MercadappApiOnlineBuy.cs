namespace POSControle
{
    // From: "online_buy" object (child of order data)
    public class MercadappApiOnlineBuy
    {
        /// <summary>
        /// Card payment details, present when the order is an online buy.
        /// </summary>
        public string nsu { get; set; }
        public string brand { get; set; }
        public string authorization_code { get; set; }
    }
}
