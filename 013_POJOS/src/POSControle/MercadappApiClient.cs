namespace POSControle
{
    // From: "client" object (child of order data)
    public class MercadappApiClient
    {
        /// <summary>
        /// JSON field names are used as property names, so changing the case breaks the mapping.
        /// </summary>
        public int id { get; set; }
        public string phone_number { get; set; }
        /// <summary>
        /// These fields are typed object, so any JSON value is accepted.
        /// </summary>
        public object second_phone_number { get; set; }
        public string email { get; set; }
        public string preferences { get; set; }
        public object state_registration { get; set; }
        public bool exempted_from_state_registration { get; set; }
        public string visitor_identifier { get; set; }
        public bool club_member { get; set; }
        public string name { get; set; }
        // Brazilian taxpayer ID number from CPF (individuals; 11 digits)
        // or CNPJ (companies; 14 digits).
        public string cpf { get; set; }
        // true if "cpf" points to CNPJ, false if it points to CPF.
        public bool is_cnpj { get; set; }
        public MercadappApiAddress address { get; set; }
    }
}
