/*
 * Supplies device details and a store-opening action to shared Xamarin.Forms code, which resolves
 * this class as its DS_CihazBilgileri implementation through the Dependency attribute. The device
 * lookups go through MainActivity.GlobalContextimiz, so that context must be set before any of
 * them is called. Each getter catches every exception and returns a fixed fallback instead of
 * throwing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

[assembly: Xamarin.Forms.Dependency(typeof(RendaRen.Droid.DS_CihazBilgi))]
namespace RendaRen.Droid
{
    class DS_CihazBilgi : DS_CihazBilgileri
    {
        public string GetIMEI()
        {
            try
            {
                Android.Telephony.TelephonyManager mgr = (Android.Telephony.TelephonyManager)MainActivity.GlobalContextimiz.GetSystemService(Context.TelephonyService);

                // When DeviceId is null, the SIM serial number is returned instead. Any exception,
                // such as one from a missing permission, lands in the catch and yields "0".
                if (mgr.DeviceId == null)
                {
                    return mgr.SimSerialNumber;
                }
                else
                {
                    return mgr.DeviceId;
                }
            }
            catch
            {
                return "0";
            }
        }
        public string GetTlfNo()
        {
            try
            {
                // Returns the constant "0" on every call.
                return "0";
            }
            catch
            {
                return "0";
            }            
        }
        public string GetMarkaModel()
        {
            try
            {
                // Joins the manufacturer and model with one space, so a manufacturer "X" and a
                // model "Y" give "X Y". An exception gives an empty string.
                return Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
            }
            catch
            {
                return "";
            }
        }
        public void OpenStore()
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=" + "com.RendaRen");
            Intent intent = new Intent(Intent.ActionView, uri);
            // NewDocument with MultipleTask opens the store page as a separate task, and NoHistory
            // keeps it off the back stack once the user leaves it.
            intent.AddFlags(ActivityFlags.NewDocument | ActivityFlags.MultipleTask | ActivityFlags.NoHistory);
            try
            {
                MainActivity.GlobalContextimiz.StartActivity(intent);
            }
            catch // Play Store is not installed
            {
                // Uses the same package id in a web URL so that the listing opens in a browser
                // instead.
                MainActivity.GlobalContextimiz.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + "com.RendaRen")));
            }
        }
    }
}
