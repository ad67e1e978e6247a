/*
 * Page that shows an image built from a byte array inside a pinch-to-zoom container; each time the
 * image loads it, the factory opens a new MemoryStream over the same array.
 */
namespace RendaRen
{
    using System.IO;
    using Xamarin.Forms;

    public class ResimGoruntule_Byte : ContentPage
    {
        public ResimGoruntule_Byte(byte[] gelenbyte)
        {
            Image imgPinch = new Image { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            imgPinch.Source = ImageSource.FromStream(() => { return new MemoryStream(gelenbyte); });

            this.Content = new PinchToZoomContainer
            {
                Content = imgPinch
            };
        }
    }
}
