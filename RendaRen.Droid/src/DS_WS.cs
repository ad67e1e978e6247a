/*
 * Forwards shared-code database and account calls to the WebService1453 client, and is registered
 * through the Dependency attribute as the WebServisimiz implementation. Each method puts the same
 * key string first in the call and passes its own arguments on unchanged. It then returns whatever
 * the service returns, so errors and result formats come entirely from the service.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RendaRen.Droid.WS;

[assembly: Xamarin.Forms.Dependency(typeof(RendaRen.Droid.DS_WS))]
namespace RendaRen.Droid
{
    class DS_WS : WebServisimiz
    {
        /// <summary>
        /// One client instance serves every call made through this object.
        /// </summary>
        WebService1453 ws = new WebService1453();

        /// <summary>
        /// The params array lets callers list any number of parameter values after the command, or
        /// none at all.
        /// </summary>
        public string ExecScalar_CmdKontrollu(string cmd, params string[] Parametreler)
        {
            return ws.ExecScalar_CmdKontrollu("YOUR_WS_KEY", cmd, Parametreler);
        }

        public int ExecScalar_Cmdint(string cmd, params string[] Parametreler)
        {
            return ws.ExecScalar_Cmdint("YOUR_WS_KEY", cmd, Parametreler);
        }

        public string ExecScalar_Cmdstring(string cmd, params string[] Parametreler)
        {
            return ws.ExecScalar_Cmdstring("YOUR_WS_KEY", cmd, Parametreler);
        }

        public string[] ExecScalar_CmdstringDizisi(string Komut, string TabloAdi, params string[] Parametreler)
        {
            // TabloAdi goes between the command and the parameters, matching the argument order of
            // the service method.
            return ws.ExecScalar_CmdstringDizisi("YOUR_WS_KEY", Komut, TabloAdi, Parametreler);
        }

        public string IlanResimKaydet(int IlanId, byte[] Resim1Byte, byte[] Resim2Byte, byte[] Resim3Byte, byte[] Resim4Byte, byte[] Resim5Byte)
        {
            // All five image arrays are forwarded in order, together with the single listing id.
            return ws.IlanResimKaydet("YOUR_WS_KEY", IlanId, Resim1Byte, Resim2Byte, Resim3Byte, Resim4Byte, Resim5Byte);
        }

        public string SifreUnuttumMailiGonder(string GelenEmail)
        {
            return ws.SifreUnuttumMailiGonder("YOUR_WS_KEY", GelenEmail);
        }

        public string cmd_KayitOl(string AdiSoyadi, string EPosta, string Tel, string Pass)
        {
            return ws.cmd_KayitOl("YOUR_WS_KEY", AdiSoyadi, EPosta, Tel, Pass);
        }

        public string cmd_HesapAktivasyon(string EPosta, string GelenAktivasyonKodu)
        {
            return ws.cmd_HesapAktivasyon("YOUR_WS_KEY", EPosta, GelenAktivasyonKodu);
        }

        public string cmd_OnayKoduMailiGonder(string EPosta)
        {
            // The wrapper's name differs from the service method it calls, which is
            // OnayKoduMailiGonder.
            return ws.OnayKoduMailiGonder("YOUR_WS_KEY", EPosta);
        }
    }
}
