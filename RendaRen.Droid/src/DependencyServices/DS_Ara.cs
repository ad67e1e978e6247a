/*
 * Opens the phone's dialer, email client and SMS app for shared code, and is registered through
 * the Dependency attribute as the DS_AraEpostaMesaj implementation. Each method builds an implicit
 * intent and starts it from Forms.Context. On any exception, it shows Kelimeler.HataOlustu in an
 * alert on the current main page instead of throwing.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(RendaRen.Droid.DependencyServices.DS_Ara))]
namespace RendaRen.Droid.DependencyServices
{
    public class DS_Ara : DS_AraEpostaMesaj
    {
        public void Ara(string TelefonNo)
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("tel:" + TelefonNo);
                // ActionDial only fills in the number in the dialer, so the user still places the
                // call and no call permission is needed.
                Intent intent = new Intent(Intent.ActionDial, uri);
                Forms.Context.StartActivity(intent);
            }
            catch
            {
                // DisplayAlert is not awaited, so the method returns before the alert is closed.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
            }
        }
        public void Eposta(string EPosta)
        {
            try
            {
                var email = new Intent(Android.Content.Intent.ActionSend);
                // ExtraEmail expects an array of recipients, so the single address is wrapped in
                // one.
                email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { EPosta });
                email.PutExtra(Android.Content.Intent.ExtraSubject, "Hello Email");
                email.PutExtra(Android.Content.Intent.ExtraText, "Hello from Xamarin.Android");
                // The message/rfc822 type limits the app chooser to apps that handle email.
                email.SetType("message/rfc822");
                Forms.Context.StartActivity(email);
            }
            catch
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
            }
        }
        public void Mesaj(string TelefonNo)
        {
            try
            {
                var uri = Android.Net.Uri.Parse("smsto:" + TelefonNo);
                // The smsto scheme with ActionSendto targets messaging apps, and the "sms_body"
                // extra prefills the message text.
                var sms = new Intent(Intent.ActionSendto, uri);
                sms.PutExtra("sms_body", "Hello from Xamarin.Android");
                Forms.Context.StartActivity(sms);
            }
            catch
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
            }
        }
    }
}
