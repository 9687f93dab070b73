/*
 * Pairs an image name and its URL under a numeric id.
 */
namespace sydeNo.Mobile.Models
{
    public class CatalogImagesDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
    }
}
