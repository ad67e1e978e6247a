/*
 * Plain holder pairing a map Position with a Radius value; it declares no behaviour and no unit
 * for the radius.
 */
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Net.Http;
using Newtonsoft.Json;
using FFImageLoading.Forms;
using DLToolkit.Forms.Controls;
using Syncfusion.SfAutoComplete.XForms;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using Firebase;
using Plugin.PushNotification;
using Xamarin.Forms.Maps;

namespace RendaRen
{
    public class CustomCircle
    {
        public Position Position { get; set; }

        public double Radius { get; set; }
    }
}
