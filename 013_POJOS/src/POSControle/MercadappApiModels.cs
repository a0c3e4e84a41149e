using Newtonsoft.Json;

namespace POSControle
{
    /// <summary>
    /// Request body is send_number_order with order.pdv_number inside.
    /// </summary>
    public class Order
    {
        // Defines the PDV number that was completed, also, a specific PDV number can only have one ticket sent
        public string pdv_number { get; set; }
    }
    /// <summary>
    /// Lower-case name matches the JSON wrapper shape.
    /// </summary>
    public class send_number_order
    {
        public Order order { get; set; }
    }


}
