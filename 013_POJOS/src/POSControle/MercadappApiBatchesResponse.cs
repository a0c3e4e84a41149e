/*
 * Maps the reply to a batch-creation request: the batch's identity, kind, progress, status and
 * timestamps. Among the timestamps, only started_at and finished_at are nullable.
 */
using System;

namespace POSControle
{
    // From: POST /open_api/v2/batches/create
    public class MercadappApiBatchesResponse
    {
        // Batch ID
        public int id { get; set; }
        public int market_id { get; set; }
        public int user_id { get; set; }
        public bool success { get; set; }
        // Either "csv_catalog" (for catalog batches) or "csv_stock"
        // (for stock batches)
        public string kind { get; set; }
        public string stamp { get; set; }
        public MercadappApiAttachment attachment { get; set; }
        public DateTime? started_at { get; set; }
        public DateTime? finished_at { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        /// <summary>
        /// Typed as object, so these accept whatever value the reply carries, with no fixed shape.
        /// </summary>
        public object extras { get; set; }
        public string error_messages { get; set; }
        // Either "waiting", "in_progress"...
        public string status { get; set; }
        // 0, 25, 50, 75 or 100
        public int progress_percentage { get; set; }
        public object emergency { get; set; }
        public object lines { get; set; }
        public object io_message_id { get; set; }
    }
}
