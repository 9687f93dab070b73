/*
 * Id and name pair for a category entry.
 */
namespace sydeNo.Mobile.Models
{
    public class CategoryList
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
