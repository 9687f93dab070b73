/*
 * XAML markup extension that turns ResourceId into an ImageSource loaded from an embedded assembly
 * resource, or gives null when ResourceId is blank.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.MarkupExtensions
{
    [ContentProperty("ResourceId")]
    public class EmbeddedImage : IMarkupExtension
    {
        public string ResourceId { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrWhiteSpace(ResourceId))
                return null;

            return ImageSource.FromResource(ResourceId);
        }
    }
}
