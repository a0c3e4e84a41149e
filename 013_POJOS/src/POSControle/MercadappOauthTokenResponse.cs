/*
 * Holds one OAuth token reply and updates it in place. Patch copies only the fields a newer reply
 * set, Logout blanks them all, and expired reads the timestamps.
 */
using System;

namespace POSControle
{
    public class MercadappOauthTokenResponse
    {
        /// <summary>
        /// Expiry is created_at plus expires_in, counted in seconds from the Unix epoch and
        /// compared with UtcNow. For example, 1000 + 3600 expires 4600 seconds past the epoch. If
        /// either value is 0, as after Logout, the token never reports expired.
        /// </summary>
        public bool expired
        {
            get
            {
                if (created_at > 0 && expires_in > 0)
                    return DateTime.UtcNow > new DateTime(1970, 1, 1).AddSeconds(created_at + expires_in);

                return false;
            }
        }

        public string access_token { get; set; }
        public int created_at { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }

        public MercadappOauthTokenResponse Logout()
        {
            access_token = null;
            created_at = 0;
            expires_in = 0;
            refresh_token = null;
            scope = null;
            token_type = null;

            return this;
        }

        /// <summary>
        /// A null string or a non-positive number in data keeps the current value. For example, a
        /// reply without refresh_token keeps the stored one.
        /// </summary>
        public MercadappOauthTokenResponse Patch(MercadappOauthTokenResponse data)
        {
            if (data.access_token != null)
                access_token = data.access_token;

            if (data.created_at > 0)
                created_at = data.created_at;

            if (data.expires_in > 0)
                expires_in = data.expires_in;

            if (data.refresh_token != null)
                refresh_token = data.refresh_token;

            if (data.scope != null)
                scope = data.scope;

            if (data.token_type != null)
                token_type = data.token_type;

            return this;
        }
    }
}
