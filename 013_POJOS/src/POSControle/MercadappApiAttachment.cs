namespace POSControle
{
    // From: "attachment" object (child of ""batch")
    public class MercadappApiAttachment
    {
        /// <summary>
        /// Address of the attached CSV file.
        /// </summary>
        public string url { get; set; }
    }
}
