namespace POSControle
{
    // From: "address" object (child of "client")
    public class MercadappApiAddress
    {
        // Brazilian ZIP code (also called CEP) (5 digits, hyphen, 3 digits)
        public string cep { get; set; }
        /// <summary>
        /// All address fields are kept as the strings sent.
        /// </summary>
        public string street { get; set; }
        public string number { get; set; }
        public string complement { get; set; }
        public string neighborhood { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string reference_spot { get; set; }
    }
}
