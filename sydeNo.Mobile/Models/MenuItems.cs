/*
 * Id, name and icon name for a menu entry.
 */
namespace sydeNo.Mobile.Models
{
    public class MenuItems
    {
        public string Id { get; set; }
        public string ItemName { get; set; }
        public string ItemIcon { get; set; }
    }
}
