/*
 * Builds a black page that pages horizontally through up to five pictures of one listing. Each
 * non-empty name among Resim1 to Resim5 becomes an FFImage, in that order, whose source is
 * App.StorageAdres, the name and App.StorageAdresSon joined together. Null or empty names are
 * skipped, so the list may have fewer than five items or none. A carousel bound to that list then
 * opens at GelenSira.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace RendaRen
{
    //-------------- Resim Göster Class ------------
    public class Ilan_Detay_Resim : ContentPage
    {

        ModelObject_Urunler G_Ilan;
        
        /// <summary>
        /// GelenSira is the carousel index to open at, 0 by default. It counts only the pictures
        /// that were added: with Resim1 and Resim3 set and Resim2 empty, Resim3 sits at index 1.
        /// </summary>
        public Ilan_Detay_Resim(ModelObject_Urunler GelenIlan, int GelenSira = 0)
        {
            G_Ilan = GelenIlan;
            BackgroundColor = Color.Black;
            Title = Kelimeler.Baslik_IlanResmi;

            ObservableCollection<FFImage> urlList = new ObservableCollection<FFImage>();

            if (!string.IsNullOrEmpty(G_Ilan.Resim1))
            {
                FFImage Resim = new FFImage()
                {
                    Source = App.StorageAdres + G_Ilan.Resim1 + App.StorageAdresSon,
                    Aspect = Aspect.AspectFit
                };
                urlList.Add(Resim);
            }
            if (!string.IsNullOrEmpty(G_Ilan.Resim2))
            {
                FFImage Resim = new FFImage()
                {
                    Source = App.StorageAdres + G_Ilan.Resim2 + App.StorageAdresSon,
                    Aspect = Aspect.AspectFit
                };
                urlList.Add(Resim);
            }
            if (!string.IsNullOrEmpty(G_Ilan.Resim3))
            {
                FFImage Resim = new FFImage()
                {
                    Source = App.StorageAdres + G_Ilan.Resim3 + App.StorageAdresSon,
                    Aspect = Aspect.AspectFit
                };
                urlList.Add(Resim);
            }
            if (!string.IsNullOrEmpty(G_Ilan.Resim4))
            {
                FFImage Resim = new FFImage()
                {
                    Source = App.StorageAdres + G_Ilan.Resim4 + App.StorageAdresSon,
                    Aspect = Aspect.AspectFit
                };
                urlList.Add(Resim);
            }
            if (!string.IsNullOrEmpty(G_Ilan.Resim5))
            {
                FFImage Resim = new FFImage()
                {
                    Source = App.StorageAdres + G_Ilan.Resim5 + App.StorageAdresSon,
                    Aspect = Aspect.AspectFit
                };
                urlList.Add(Resim);
            }


            var Carousel = new CarouselView.FormsPlugin.Abstractions.CarouselViewControl
            {
                Position = 0,
                InterPageSpacing = 10,
                Orientation = CarouselView.FormsPlugin.Abstractions.CarouselViewOrientation.Horizontal,
                ItemsSource = urlList,
                ShowIndicators = true,
                ItemTemplate = new DataTemplate(typeof(Image)),
            };
            // This replaces the initializer's 0 with GelenSira. The index is passed on without a
            // check against the number of pictures added.
            Carousel.Position = GelenSira;
            Content = Carousel;
        }

    }
}
