/*
 * Plain settings holder for a WooCommerce API address, consumer key and consumer secret.
 */
namespace SoluzioniWS
{
    public class WooCommerceLoginApi
    {
        public virtual string ApiUrl { get; set; }
        public virtual string ConsumerKey { get; set; }
        public virtual string ConsumerSecret { get; set; }
    }
}
