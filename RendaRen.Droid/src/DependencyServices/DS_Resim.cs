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

            float xxx = 0;
            float yyy = 0;

            int height = originalImage.Height;
            int width = originalImage.Width;

            if (height > width)
            {
                yyy = EnYuksek;
                float oran = height / EnYuksek;
                xxx = width / oran;
            }
            else
            {
                xxx = EnYuksek;
                float oran = width / EnYuksek;
                yyy = height / oran;
            }

            var resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)xxx, (int)yyy, true);

            originalImage.Recycle();

            using (var ms = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 30, ms);
                resizedImage.Recycle();
                return ms.ToArray();
            }
        }
    }
}
