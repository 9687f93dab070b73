/*
 * Id and name pair for a quantity entry.
 */
namespace sydeNo.Mobile.Models
{
    public class QuantityList
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
