/*
 * Shrinks encoded image bytes so that the longer side equals EnYuksek, keeps the aspect ratio, and
 * re-encodes the result as JPEG at quality 30.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Android.Graphics;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(RendaRen.Droid.DependencyServices.DS_Resim))]
namespace RendaRen.Droid.DependencyServices
{
    public class DS_Resim : DS_ResimResize
    {
        public byte[] ResizeImage(byte[] imageData, float EnYuksek)
        {
            // Load the bitmap
            var options = new BitmapFactory.Options();
            options.InPurgeable = true;
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);

            float newWidth = 0;
            float newHeight = 0;

            int height = originalImage.Height;
            int width = originalImage.Width;

            // Example: a 3000x2000 image with EnYuksek 1000 takes the else branch. oran is 3.0, so
            // the width becomes 1000 and the height 666.67, which the int cast truncates to 666. A
            // square image also takes the else branch, and an image smaller than EnYuksek is
            // scaled up.
            if (height > width)
            {
                newHeight = EnYuksek;
                float oran = height / EnYuksek;
                newWidth = width / oran;
            }
            else
            {
                newWidth = EnYuksek;
                float oran = width / EnYuksek;
                newHeight = height / oran;
            }

            var resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, true);

            // The original bitmap is recycled right after scaling, which frees its pixel memory
            // before compression runs.
            originalImage.Recycle();

            using (var ms = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 30, ms);
                // Recycling here comes after Compress, so the encoded bytes are already in the
                // stream.
                resizedImage.Recycle();
                return ms.ToArray();
            }
        }
    }
}
