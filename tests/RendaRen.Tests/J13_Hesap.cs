/*
 * Drives the account screens through the UI and checks each outcome in the database, the captured
 * mails, the App globals and the stored Email preference. Users come either from the registration
 * call or as rows inserted already active, and every address is recorded so Dispose can delete it.
 * Form tests type one field per step and expect the alert of the first check that still fails, so
 * the steps also fix the order of validation. Photo tests swap the media picker's question hook
 * for one that returns a generated bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using RendaRen.Hesap;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>
    /// The account jobs J0b, J13–J19: register, activate, log in / out, stay logged in, forgotten and changed
    /// password, the profile with its photo, deleting the account. Each test makes its own users (marker "i7-").
    /// </summary>
    [Collection("Uygulama")]
    public class J13_Hesap : IDisposable
    {
        /// <summary>
        /// Holds every address that YeniEposta handed out during this test, so Dispose can delete
        /// them.
        /// </summary>
        readonly List<string> epostalar = new List<string>();

        string YeniEposta()
        {
            // The i7- marker plus ten hex characters makes each address unique.
            string e = "i7-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.org";
            epostalar.Add(e);
            return e;
        }

        /// <summary>
        /// Inserts a row already marked Aktif, skipping registration and activation, and returns
        /// its new KayitId through RETURNING.
        /// </summary>
        int AktifKullanici(string eposta, string ad = "Ida Sieben", string tel = "", string pass = "geheim1") =>
            Uygulama.DbSayi("INSERT INTO tUsers (AdiSoyadi, EPosta, Tel, Pass, Durumu) VALUES (@p0, @p1, @p2, @p3, 'Aktif') RETURNING KayitId", ad, eposta, tel, pass);

        public void Dispose()
        {
            // The saved Email preference is cleared before the restart below, because a saved
            // address brings the user back logged in after a restart, as J0b shows.
            Launcher.Invoke(() => DependencyService.Get<DS_DosyaIslemleri>().SaveString("Email", ""));
            foreach (var e in epostalar)
            {
                // The log rows written by these users' logins are removed along with the users.
                Uygulama.Db("DELETE FROM tUsers WHERE EPosta = @p0", e);
                Uygulama.Db("DELETE FROM tLogMobil WHERE EPosta = @p0", e);
            }
            Surucu.Temizle();
            // The picker hook is static and outlives the test, so it is set back to answer null to
            // every question.
            Plugin.Media.MediaImplementation.DateiFragen = soru => System.Threading.Tasks.Task.FromResult<string>(null);
            Uygulama.YenidenBaslat();
        }

        static void Yaz(string placeholder, string metin) => Surucu.Yaz(Surucu.Bul<Entry>(x => x.Placeholder == placeholder), metin);

        /// <summary>Each step types one field and taps the button: its alert shows, and the button is usable again.</summary>
        static void FormKontrolleri(string buton, (string Alan, string Metin, string Uyari)[] adimlar)
        {
            // Steps build on each other, since each one types one more field over what earlier
            // steps left. In registration, for example, a filled name with an empty address gives
            // Kayit_Mail.
            foreach (var a in adimlar)
            {
                Surucu.Temizle();
                Yaz(a.Alan, a.Metin);
                Surucu.Dokun(buton);
                Assert.True(Surucu.Uyari(a.Uyari), a.Alan + " = " + a.Metin);
                // The submit control is the Frame that carries a gesture recognizer. A step ends
                // only once that Frame is enabled again, so the next tap lands on a usable
                // control.
                Assert.True(Uygulama.Bekle(() => Surucu.Bul<Frame>(f => f.GestureRecognizers.Count > 0).IsEnabled));
            }
        }

        /// <summary>
        /// The Email key holds the address of a user who chose to stay logged in; an empty string
        /// means no such user.
        /// </summary>
        static string Pref() => Launcher.Invoke(() => DependencyService.Get<DS_DosyaIslemleri>().GetString("Email"));


        /// <summary>Taps a row of the account menu (Tab_Konto's second list).</summary>
        static void MenuSatiri(string metin)
        {
            // Finds the list whose items include that text and taps the item's index, taken from
            // the same item order.
            var lv = Surucu.Bul<ListView>(l => l.ItemsSource.Cast<Tab_Konto.ListView_ModelObjectimiz>().Any(x => x.Metin == metin));
            Surucu.Satir(lv, lv.ItemsSource.Cast<Tab_Konto.ListView_ModelObjectimiz>().ToList().FindIndex(x => x.Metin == metin));
        }

        static string Resim(int w, int h, ImageFormat bicim)
        {
            // Only Png gets the .png extension; every other format is named .jpg.
            string yol = Path.Combine(Uygulama.Klasor, Guid.NewGuid().ToString("N") + (bicim.Equals(ImageFormat.Png) ? ".png" : ".jpg"));
            Directory.CreateDirectory(Uygulama.Klasor);
            // Saves a solid-colour bitmap of w by h in the given format, so the size and format of
            // the stored copy can be checked after resizing.
            using (var b = new Bitmap(w, h)) { using (var g = Graphics.FromImage(b)) g.Clear(System.Drawing.Color.SteelBlue); b.Save(yol, bicim); }
            return yol;
        }

        /// <summary>
        /// The disk path where a stored profile photo with that file name is expected.
        /// </summary>
        static string Depo(string ad) => Path.Combine(Uygulama.Klasor, "storage", "Profil", ad);

        // ---- J13 register -------------------------------------------------------------------------------------

        [Fact]
        public void J13_Register_StoresAPendingUser_MailsTheCode_AndOpensAktivasyon()
        {
            string eposta = YeniEposta();
            // Tab index 3 is Mein Konto.
            Surucu.Sekme(3);
            Surucu.Dokun("Neu bei RendaRen? Registrieren");
            Surucu.Gel<KayitOl>();
            Yaz("Name", "Ida Sieben"); Yaz("E-Mail", eposta); Yaz("Passwort", "geheim1"); Yaz("Passwort wiederholen", "geheim1");
            Surucu.Dokun("Registrieren");

            Assert.True(Surucu.Uyari(Kelimeler.AktivasyonYap));
            Surucu.Gel<Aktivasyon>();
            Assert.Equal(eposta, Surucu.Bul<Entry>(x => x.Placeholder == "E-Mail").Text);
            // The row is saved as Pasif, with the name and password as typed; the password is
            // compared as plain text.
            Assert.Equal("Pasif", Uygulama.Db("SELECT Durumu::text FROM tUsers WHERE EPosta = @p0 AND AdiSoyadi = 'Ida Sieben' AND Pass = 'geheim1'", eposta));
            // Registration sends exactly one mail, containing a six-digit code.
            Assert.Matches(@"Aktivierungscode lautet: \d{6}", Uygulama.Mailler(eposta).Single());
        }

        [Fact]
        public void Register_ChecksEachFieldInItsOrder_ThenATakenEmail()
        {
            string vergeben = YeniEposta();
            AktifKullanici(vergeben);
            Surucu.Sekme(3);
            Surucu.Dokun("Neu bei RendaRen? Registrieren");
            Surucu.Gel<KayitOl>();
            // A name of spaces only counts as empty, and an address without @ is refused. The
            // taken address passes the format check and fails only at the last step, once both
            // passwords are present and equal.
            var adimlar = new (string Alan, string Metin, string Uyari)[]
            {
                ("Name", "  ", Kelimeler.Kayit_Isim),
                ("Name", "Ida Sieben", Kelimeler.Kayit_Mail),
                ("E-Mail", "ida.example.org", Kelimeler.Kayit_Mail),
                ("E-Mail", vergeben, Kelimeler.Kayit_Sifr),
                ("Passwort", "geheim1", Kelimeler.Kayit_SifrYenile),
                ("Passwort wiederholen", "geheim2", Kelimeler.SifrelerUyusmuyor),
                ("Passwort wiederholen", "geheim1", Kelimeler.AyniEpostaMevcut),
            };
            FormKontrolleri("Registrieren", adimlar);
            Assert.IsType<KayitOl>(Surucu.Sayfa);
            // The existing user is still the only one with that address, and no mail went to it.
            Assert.Equal(1, Uygulama.DbSayi("SELECT COUNT(*) FROM tUsers WHERE EPosta = @p0", vergeben));
            Assert.Empty(Uygulama.Mailler(vergeben));
        }

        // ---- J14 activate, resend the code --------------------------------------------------------------------

        static string Kod(string eposta) => Regex.Match(Uygulama.Mailler(eposta).Last(), @"Aktivierungscode lautet: (\d+)").Groups[1].Value;

        [Fact]
        public void J14_ResendTheCode_ThenActivateWithIt_AndLogIn()
        {
            string eposta = YeniEposta();
            // Registering through the service leaves a pending user without using the form.
            Assert.Equal("Başarılı", Uygulama.WS.cmd_KayitOl("Ida Sieben", eposta, "", "geheim1"));
            Surucu.Sekme(3);
            Surucu.Ac(() => new Aktivasyon(eposta));
            Yaz("E-Mail", eposta.Replace("@", " @"));   // a space typed into the address is taken out, the rest stays
            Assert.Equal(eposta, Surucu.Bul<Entry>(x => x.Placeholder == "E-Mail").Text);
            Surucu.Dokun("Code erneut senden");
            Assert.True(Surucu.Uyari(Kelimeler.AktivasyonKoduYenidenGonderildi));
            // This is the registration mail plus the resent one.
            Assert.Equal(2, Uygulama.Mailler(eposta).Length);

            // Kod reads the newest mail, so the code from the resend is the one used.
            Yaz("Aktivierungscode", Kod(eposta));
            Surucu.Dokun("Aktivieren");
            Assert.True(Surucu.Uyari(Kelimeler.BasariylaAktifEdildi));
            Assert.Equal("Aktif", Uygulama.Db("SELECT Durumu::text FROM tUsers WHERE EPosta = @p0", eposta));
            Surucu.Gel<Tab_Konto>();
            // Logs in with stay-logged-in set, after which the account tab shows the address.
            Surucu.GirisYap(eposta, "geheim1", true);
            Assert.Equal(eposta, Surucu.Bul<Label>(l => l.Text == eposta).Text);
        }

        [Fact]
        public void Activation_EachResult_EmptyCodeWrongCodeUnknownEmailAlreadyActive()
        {
            string eposta = YeniEposta(), aktif = YeniEposta();
            Uygulama.WS.cmd_KayitOl("Ida Sieben", eposta, "", "geheim1");
            AktifKullanici(aktif);
            Surucu.Sekme(3);
            Surucu.Ac(() => new Aktivasyon(eposta));
            // Each step retypes both fields. A null code leaves the code field empty, and the
            // wrong code appends a digit. Next comes an unknown address with the right code, and
            // last an already active account, where any code gives DahaOnceAktiflestirilmis.
            var adimlar = new (string Eposta, string Kod, string Uyari)[]
            {
                (eposta, null, Kelimeler.EMailAktivasyonKoduGiriniz),
                (eposta, Kod(eposta) + "9", Kelimeler.AktivasyonKoduYanlis),
                ("niemand-" + eposta, Kod(eposta), Kelimeler.BoyleBirEmailYok),
                (aktif, "123456", Kelimeler.DahaOnceAktiflestirilmis),
            };
            foreach (var a in adimlar)
            {
                Surucu.Temizle();
                Yaz("E-Mail", a.Eposta); Yaz("Aktivierungscode", a.Kod);
                Surucu.Dokun("Aktivieren");
                Assert.True(Surucu.Uyari(a.Uyari), a.Eposta + " / " + a.Kod);
                Assert.True(Uygulama.Bekle(() => Surucu.Bul<Frame>(f => f.GestureRecognizers.Count > 0).IsEnabled));
            }
            Assert.IsType<Aktivasyon>(Surucu.Sayfa);
            // None of the refused attempts activated the pending user.
            Assert.Equal("Pasif", Uygulama.Db("SELECT Durumu::text FROM tUsers WHERE EPosta = @p0", eposta));
        }

        // ---- J15 log in / out, J0b stay logged in ---------------------------------------------------------------

        [Fact]
        public void J15_LogIn_ShowsTheMenuWithNameAndEmail_LogOut_ShowsTheLoginAndClearsThePreference()
        {
            string eposta = YeniEposta();
            int id = AktifKullanici(eposta, "Ida Sieben");
            Surucu.GirisYap(eposta, "geheim1", true);
            Surucu.Bul<Label>(l => l.Text == "Ida Sieben");
            Surucu.Bul<Label>(l => l.Text == eposta);
            // After login the user's id is in App.Global_KullaniciId, and the address is saved in
            // the preference because stay-logged-in was chosen.
            Assert.Equal(id, App.Global_KullaniciId);
            Assert.Equal(eposta, Pref());
            // Three toolbar items show while a user is logged in, and none after logout.
            Assert.Equal(3, Launcher.Invoke(() => AnaSayfa.Sayfa.ToolbarItems.Count));
            // A login writes a log row for the address, and the row is checked through
            // Uygulama.Bekle with a condition.
            Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT COUNT(*) FROM tLogMobil WHERE EPosta = @p0", eposta) > 0));

            // The answer is registered before the tap, so the logout confirmation is accepted.
            Surucu.Cevapla("Ja");
            MenuSatiri(Kelimeler.Baslik_CikisYap);
            Assert.True(Surucu.Uyari(Kelimeler.CikmakIstiyorMusunuz));
            Surucu.Bul<Label>(l => l.Text == "Einloggen");
            Assert.Equal(0, App.Global_KullaniciId);
            Assert.Equal("", Pref());
            Assert.Equal(0, Launcher.Invoke(() => AnaSayfa.Sayfa.ToolbarItems.Count));
        }

        [Fact]
        public void J0b_StayLoggedIn_SurvivesARestart()
        {
            string eposta = YeniEposta();
            int id = AktifKullanici(eposta, "Ida Sieben");
            Surucu.GirisYap(eposta, "geheim1", true);
            Surucu.Bul<Label>(l => l.Text == eposta);

            // After the restart the id comes back from the saved preference without a new login.
            Uygulama.YenidenBaslat();
            Assert.Equal(id, App.Global_KullaniciId);
            Surucu.Sekme(3);
            Surucu.Bul<Label>(l => l.Text == "Ida Sieben");
        }

        [Fact]
        public void LogIn_EachBranch_EmptyUnknownWrongPasswordNotActive_AndWithoutStayingLoggedIn()
        {
            string eposta = YeniEposta(), pasif = YeniEposta();
            AktifKullanici(eposta);
            Uygulama.WS.cmd_KayitOl("Ida Sieben", pasif, "", "geheim1");
            Surucu.Sekme(3);
            // This tap has both fields empty.
            Surucu.Dokun("Einloggen");
            Assert.True(Surucu.Uyari(Kelimeler.EMailSifreGiriniz));
            // An unknown address, a wrong password and the right password in different case all
            // give the same alert, so the password check is case-sensitive.
            foreach (var (e, p) in new[] { ("niemand-" + eposta, "geheim1"), (eposta, "falsch"), (eposta, "GEHEIM1") })
            {
                Surucu.Temizle();
                Surucu.GirisYap(e, p, true);
                Assert.True(Surucu.Uyari(Kelimeler.EMailSifreKontrolEt), e + " / " + p);
                Assert.Equal(0, App.Global_KullaniciId);
            }
            Surucu.Temizle();
            // A pending user's correct login leads to Aktivasyon with the address filled in, and
            // no id is set.
            Surucu.GirisYap(pasif, "geheim1", true);
            Assert.True(Surucu.Uyari(Kelimeler.AktivasyonYap));
            Surucu.Gel<Aktivasyon>();
            Assert.Equal(pasif, Surucu.Bul<Entry>(x => x.Placeholder == "E-Mail").Text);
            Assert.Equal(0, App.Global_KullaniciId);
            // Anmelden leads back to the account tab.
            Surucu.Dokun("Anmelden");
            Surucu.Gel<Tab_Konto>();

            // Without stay-logged-in the session works, but nothing is saved, so a restart ends
            // it.
            Surucu.GirisYap(eposta, "geheim1", false);
            Surucu.Bul<Label>(l => l.Text == eposta);
            Assert.NotEqual(0, App.Global_KullaniciId);
            Assert.Equal("", Pref());
            Uygulama.YenidenBaslat();
            Assert.Equal(0, App.Global_KullaniciId);
        }

        // ---- J16 forgotten password -----------------------------------------------------------------------------

        [Fact]
        public void J16_ForgottenPassword_MailsThePassword_ABadEmailIsRefused()
        {
            string eposta = YeniEposta();
            AktifKullanici(eposta, pass: "vergessen7");
            Surucu.Sekme(3);
            Surucu.Dokun("Passwort vergessen");
            Surucu.Gel<SifremiUnuttum>();
            // An address without @ is refused and no mail is sent.
            Yaz("E-Mail Adresse", "ida.example.org");
            Surucu.Dokun(Kelimeler.Gonder);
            Assert.True(Surucu.Uyari(Kelimeler.Kayit_Mail));

            Yaz("E-Mail Adresse", eposta);
            Surucu.Dokun(Kelimeler.Gonder);
            Assert.True(Surucu.Uyari(Kelimeler.SifrenizGonderildi));
            Surucu.Gel<Tab_Konto>();
            // The mail carries the stored password in plain text.
            Assert.Contains("Ihr Passwort lautet: vergessen7", Uygulama.Mailler(eposta).Single());
        }

        // ---- J17 change password --------------------------------------------------------------------------------

        [Fact]
        public void J17_ChangePassword_StoresTheNewOne()
        {
            string eposta = YeniEposta();
            AktifKullanici(eposta);
            Surucu.GirisYap(eposta, "geheim1", true);
            MenuSatiri(Kelimeler.Baslik_SifreDegistir);
            Surucu.Gel<SifreDegistir>();
            // The apostrophe in the new password must reach the database unchanged.
            Yaz("Aktuelles Passwort", "geheim1"); Yaz("Neues Passwort", "neu'2pass"); Yaz("Neues Passwort wiederholen", "neu'2pass");
            Surucu.Dokun("Ändern");
            Assert.True(Surucu.Uyari(Kelimeler.SifreDegistirildi));
            Assert.Equal("neu'2pass", Uygulama.Db("SELECT Pass::text FROM tUsers WHERE EPosta = @p0", eposta));

            // The user is still logged in after the change, and the profile opens from the menu.
            Surucu.Sekme(3);
            MenuSatiri(Kelimeler.Baslik_Profilim);
            Surucu.Gel<Profilim>();
        }

        [Fact]
        public void ChangePassword_EmptyFieldsMismatchAndAWrongCurrentPassword_AreRefused()
        {
            string eposta = YeniEposta();
            AktifKullanici(eposta);
            Surucu.GirisYap(eposta, "geheim1", true);
            MenuSatiri(Kelimeler.Baslik_SifreDegistir);
            Surucu.Gel<SifreDegistir>();
            // The first step leaves the current password blank. Next, GEHEIM1 passes the empty
            // check and the new passwords are asked for, and a new password without its repeat
            // still asks. Then comes a mismatch. Last, all fields are filled and the current
            // password is compared with the stored one.
            var adimlar = new (string Alan, string Metin, string Uyari)[]
            {
                ("Aktuelles Passwort", " ", Kelimeler.GuncelSifreGir),
                ("Aktuelles Passwort", "GEHEIM1", Kelimeler.YeniSifreyiYenidenYaz),
                ("Neues Passwort", "neu2pass", Kelimeler.YeniSifreyiYenidenYaz),
                ("Neues Passwort wiederholen", "neu3pass", Kelimeler.SifrelerUyusmuyor),
                ("Neues Passwort wiederholen", "neu2pass", Kelimeler.GuncelSifreGir),   // not the stored password (its case differs)
            };
            FormKontrolleri("Ändern", adimlar);
            // The stored password is unchanged.
            Assert.Equal("geheim1", Uygulama.Db("SELECT Pass::text FROM tUsers WHERE EPosta = @p0", eposta));
        }

        // ---- J18 profile, profile photo; J19 delete the account -------------------------------------------------

        static void ResmeDokun() => Surucu.Dokun(Surucu.Bul<FFCircleImage>());

        /// <summary>
        /// Waits until the first circle image's Source is of type T. In these tests that is
        /// UriImageSource for a stored photo, StreamImageSource for a newly picked one and
        /// FileImageSource once the photo is removed.
        /// </summary>
        static bool ResimKaynagi<T>() => Uygulama.Bekle(() => Launcher.Invoke(() => Surucu.Hepsi<FFCircleImage>().FirstOrDefault()?.Source is T));

        /// <summary>Types into the PLZ box; with sec, picks the suggestion as the control does.</summary>
        static void PostaKodu(string yazi, bool sec = true)
        {
            var ac = Surucu.Bul<Syncfusion.SfAutoComplete.XForms.SfAutoComplete>();
            Launcher.Invoke(() =>
            {
                // Clearing SelectedItem first stops an earlier pick from standing. Without sec
                // only the text is set, which the profile refuses with Seciniz_PLZ.
                ac.SelectedItem = null; ac.Text = yazi;
                if (sec) ac.SelectedItem = ac.Oneriler(yazi).First();
            });
        }

        /// <summary>
        /// Returns the profile columns as one '|'-joined string. concat_ws skips NULL values, so a
        /// missing field shortens the string and leaves no empty slot.
        /// </summary>
        static string Profil(string eposta) => (string)Uygulama.Db("SELECT concat_ws('|', AdiSoyadi, Tel, Adres, PostaKodu, Ilce, Sehir, Lat, Lng) FROM tUsers WHERE EPosta = @p0", eposta);

        static string ProfilAc()
        {
            Surucu.Sekme(3);
            MenuSatiri(Kelimeler.Baslik_Profilim);
            Surucu.Gel<Profilim>();
            // Returns the Name box so a test can check what the page loaded.
            return Surucu.Bul<Entry>(x => x.Placeholder == "Name").Text;
        }

        [Fact]
        public void J18_EditProfile_SavesTheFields_StoresThePhoto_AndReplacesIt()
        {
            // A random eight-digit number keeps the phone number from matching another user's,
            // which the page would refuse.
            string eposta = YeniEposta(), tel = "030" + new Random().Next(10000000, 99999999);
            AktifKullanici(eposta, "Ida Sieben");
            Surucu.GirisYap(eposta, "geheim1", true);
            Assert.Equal("Ida Sieben", ProfilAc());
            Yaz("Name", "Ida Acht"); Yaz("Telefon", tel); Yaz("Adresse", "Hauptstr. 7");
            PostaKodu("10243");
            // The hook answers only the gallery question, with a 2000 by 1000 PNG.
            Plugin.Media.MediaImplementation.DateiFragen = soru => System.Threading.Tasks.Task.FromResult(soru == "Galerie" ? Resim(2000, 1000, ImageFormat.Png) : null);
            // Answering GaleridenSec before the tap picks the gallery in the photo menu.
            Surucu.Cevapla(Kelimeler.GaleridenSec);
            ResmeDokun();
            Assert.True(ResimKaynagi<StreamImageSource>());
            Surucu.Dokun("Speichern");

            Surucu.Gel<Tab_Konto>();
            // Choosing 10243 filled in the district, city and coordinates, and the globals match
            // the saved values.
            Assert.Equal("Ida Acht|" + tel + "|Hauptstr. 7|10243|Friedrichshain|Berlin|52.5126|13.4395", Profil(eposta));
            Assert.Equal((tel, "10243", "52.5126", "13.4395"), (App.Global_Tel, App.Global_PostaKodu, App.Global_Lat, App.Global_Lng));
            string eski = (string)Uygulama.Db("SELECT ProfilResmi::text FROM tUsers WHERE EPosta = @p0", eposta);
            // Stored photo names begin with the user id and an underscore.
            Assert.StartsWith(App.Global_KullaniciId + "_", eski);
            // The photo is stored as JPEG with its longer side at 1280, so 2000 by 1000 becomes
            // 1280 by 1000*1280/2000 = 640.
            using (var b = new Bitmap(Depo(eski))) Assert.Equal((1280, 640, ImageFormat.Jpeg.Guid), (b.Width, b.Height, b.RawFormat.Guid));
            Surucu.Bul<Label>(l => l.Text == "Ida Acht");
            Assert.Equal(App.StorageAdresProfil + eski + App.StorageAdresSon, Surucu.Bul<ListView>().ItemsSource.Cast<Tab_Konto.ListView_ModelObjectimiz>().First().Icon);

            // the old photo removed, a new one from the camera
            Assert.Equal("Ida Acht", ProfilAc());
            Assert.True(ResimKaynagi<UriImageSource>());
            // ResimSil followed by Ja chooses delete in the photo menu and confirms it.
            Surucu.Cevapla(Kelimeler.ResimSil, "Ja");
            ResmeDokun();
            Assert.True(ResimKaynagi<FileImageSource>());
            Plugin.Media.MediaImplementation.DateiFragen = soru => System.Threading.Tasks.Task.FromResult(soru == "Kamera" ? Resim(600, 900, ImageFormat.Jpeg) : null);
            Surucu.Cevapla(Kelimeler.FotografCek);
            ResmeDokun();
            Assert.True(ResimKaynagi<StreamImageSource>());
            Surucu.Dokun("Speichern");

            Surucu.Gel<Tab_Konto>();
            string yeni = (string)Uygulama.Db("SELECT ProfilResmi::text FROM tUsers WHERE EPosta = @p0", eposta);
            Assert.NotEqual(eski, yeni);
            // Saving the new photo removes the old file from storage.
            Assert.False(File.Exists(Depo(eski)));
            // The 600 by 900 camera image is scaled up: 900 becomes 1280, and 600*1280/900 = 853.3
            // becomes 853.
            using (var b = new Bitmap(Depo(yeni))) Assert.Equal((853, 1280), (b.Width, b.Height));
        }

        [Fact]
        public void Profile_APhotoThatCannotBeStored_KeepsTheOldOne()
        {
            string eposta = YeniEposta(), eski = "eski-" + Guid.NewGuid().ToString("N");
            AktifKullanici(eposta, "Ida Sieben");
            Uygulama.Db("UPDATE tUsers SET ProfilResmi = @p0 WHERE EPosta = @p1", eski, eposta);
            Directory.CreateDirectory(Path.GetDirectoryName(Depo(eski)));
            // A real 50 by 50 JPEG is placed under the stored name, so the test can check that the
            // file survives.
            File.Copy(Resim(50, 50, ImageFormat.Jpeg), Depo(eski));
            Surucu.GirisYap(eposta, "geheim1", true);
            ProfilAc();
            PostaKodu("10243");
            // The picker returns a fresh PNG whatever the question.
            Plugin.Media.MediaImplementation.DateiFragen = soru => System.Threading.Tasks.Task.FromResult(Resim(300, 200, ImageFormat.Png));
            Surucu.Cevapla(Kelimeler.ResimSil, "Ja");
            ResmeDokun();
            Assert.True(ResimKaynagi<FileImageSource>());
            Surucu.Cevapla(Kelimeler.GaleridenSec);
            ResmeDokun();
            Assert.True(ResimKaynagi<StreamImageSource>());
            // Inside the Uygulama.DepoKapali scope, saving must fail with HataOlustu.
            using (Uygulama.DepoKapali())
            {
                Surucu.Dokun("Speichern");
                Assert.True(Surucu.Uyari(Kelimeler.HataOlustu));
            }
            // After the failed save, the old file, the database value and App.Global_ProfilResmi
            // are all as they were.
            Assert.True(File.Exists(Depo(eski)));
            Assert.Equal(eski, Uygulama.Db("SELECT ProfilResmi::text FROM tUsers WHERE EPosta = @p0", eposta));
            Assert.Equal(eski, App.Global_ProfilResmi);
        }

        [Fact]
        public void Profile_RefusesAnEmptyName_ANoOrUnchosenPostcode_AndAPhoneOfAnotherUser()
        {
            string eposta = YeniEposta(), baska = YeniEposta(), tel = "030" + new Random().Next(10000000, 99999999);
            AktifKullanici(eposta, "Ida Sieben");
            AktifKullanici(baska, "Otto Anders", tel);
            // a stored postcode the list doesn't hold: the page opens, its PLZ box empty
            Uygulama.Db("UPDATE tUsers SET PostaKodu = '99999', Ilce = 'Nirgendwo', Sehir = 'Berlin' WHERE EPosta = @p0", eposta);
            Surucu.GirisYap(eposta, "geheim1", true);
            ProfilAc();
            string once = Profil(eposta);
            // Steps build on each other. First a blank name, then a name but no postcode, since
            // the stored 99999 isn't on the list. Then 10243 typed but not chosen, and finally
            // 10243 chosen together with the other user's phone, which gives AyniTelMevcut.
            var adimlar = new (Action Yap, string Uyari)[]
            {
                (() => Yaz("Name", " "), Kelimeler.Kayit_Isim),
                (() => Yaz("Name", "Ida Acht"), Kelimeler.Seciniz_PLZ),
                (() => PostaKodu("10243", sec: false), Kelimeler.Seciniz_PLZ),
                (() => { PostaKodu("10243"); Yaz("Telefon", tel); }, Kelimeler.AyniTelMevcut),
            };
            foreach (var a in adimlar)
            {
                Surucu.Temizle();
                a.Yap();
                Surucu.Dokun("Speichern");
                Assert.True(Surucu.Uyari(a.Uyari), a.Uyari);
                // Speichern must be usable again before the next step.
                Assert.True(Uygulama.Bekle(() => Surucu.Bul<Button>(b => b.Text == "Speichern").IsEnabled));
            }
            Assert.IsType<Profilim>(Surucu.Sayfa);
            // None of the refused saves changed the row.
            Assert.Equal(once, Profil(eposta));
        }

        [Fact]
        public void J19_DeleteAccount_RemovesTheUser_AndLogsOut()
        {
            string eposta = YeniEposta();
            AktifKullanici(eposta);
            Surucu.GirisYap(eposta, "geheim1", true);
            ProfilAc();
            // Ja answers the delete confirmation ahead of the tap.
            Surucu.Cevapla("Ja");
            Surucu.Dokun("Account löschen?");
            Assert.True(Surucu.Uyari("Account erfolgreich gelöscht!"));
            Surucu.Gel<Tab_Konto>();
            Surucu.Bul<Label>(l => l.Text == "Einloggen");
            Assert.Equal(0, Uygulama.DbSayi("SELECT COUNT(*) FROM tUsers WHERE EPosta = @p0", eposta));
            Assert.Equal(0, App.Global_KullaniciId);
            // Deleting the account also logs out: the id is 0 and the preference is empty.
            Assert.Equal("", Pref());
        }

        // ---- DS_Resim: the resize the photos go through ---------------------------------------------------------

        [Fact]
        public void Resize_KeepsTheAspect_WithTheLongerSideAtTheLimit_AsJpeg()
        {
            var resim = DependencyService.Get<DS_ResimResize>();
            // 600x1200 with limit 300 gives 150x300, 1000x400 with limit 250 gives 250x100, and
            // 500x500 with limit 320 grows to 320x320. PNG and JPEG inputs both come back as JPEG.
            foreach (var (w, h, bicim, sinir, ew, eh) in new[] { (600, 1200, ImageFormat.Png, 300f, 150, 300), (1000, 400, ImageFormat.Jpeg, 250f, 250, 100), (500, 500, ImageFormat.Png, 320f, 320, 320) })
            {
                // Each case starts from a file written by Resim, and the output bytes are decoded
                // to read their size and format.
                byte[] cikti = resim.ResizeImage(File.ReadAllBytes(Resim(w, h, bicim)), sinir);
                using (var b = new Bitmap(new MemoryStream(cikti)))
                    Assert.Equal((ew, eh, ImageFormat.Jpeg.Guid), (b.Width, b.Height, b.RawFormat.Guid));
            }
        }
    }
}
