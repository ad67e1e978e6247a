/*
 * UI tests for the checklist page that drive the running app through Surucu and check results
 * directly in its database. Each test puts a marker into the names of its users and items, and its
 * finally block deletes them by that marker. Duzenle runs the edit flow from the list's action
 * sheet. Uygulama.SunucuHatasi makes one table operation fail until disposed, which is how the
 * tests reach the error paths.
 */
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>
    /// Tests in this collection share the one started app and, under xUnit, do not run in parallel,
    /// so dialog answers and the visible page are not contended.
    /// </summary>
    [Collection("Uygulama")]
    public class J27_CheckList
    {
        /// <summary>
        /// Bul waits up to about 10 s for a visible ListView with items and throws if none appears.
        /// </summary>
        static ListView Liste() => Surucu.Bul<ListView>(l => l.ItemsSource != null);

        /// <summary>
        /// Array.FindIndex gives -1 when no row has that name, which the tests use as "not listed".
        /// </summary>
        static int Satir(string isinAdi) => Array.FindIndex(I9Oturum.Satirlar<CheckList.ModelObjectimiz>(Liste()), m => m.IsinAdi == isinAdi);

        /// <summary>
        /// The wildcards on both sides delete every item whose name contains the marker anywhere.
        /// </summary>
        static void Sil(string isaret) => Uygulama.Db("DELETE FROM tCheckList WHERE IsinAdi LIKE @p0", "%" + isaret + "%");

        /// <summary>Tap the item → action sheet "Düzenle" → PopupDuzenle: answer and result, "Kaydet"; back on the list.</summary>
        static void Duzenle(string isinAdi, string cevap, string sonuc, bool sunucuHatasi = false)
        {
            // The answer must be queued before the row tap, because the tap opens the action sheet
            // at once.
            Surucu.Cevapla("Düzenle");
            Surucu.Satir(Liste(), Satir(isinAdi));
            Surucu.Gel<CheckList.PopupDuzenle>();
            // The indices follow the popup's visible tree order, so the answer goes to the third
            // editor and the result to the second picker.
            Surucu.Yaz(Surucu.Hepsi<EditorOzel>()[2], cevap);
            Surucu.Sec(Surucu.Hepsi<Picker>()[1], sonuc);
            // The trigger stays in place until the using block ends, which is after Vazgeç is
            // tapped.
            if (sunucuHatasi)   // not saved: the popup's buttons work again, cancelling closes it
                using (Uygulama.SunucuHatasi("tCheckList", "UPDATE"))
                {
                    Surucu.Dokun("Kaydet");
                    Assert.True(Surucu.Uyari("Kayıt işlemi yapılamadı"));
                    Assert.True(Uygulama.Bekle(() => Surucu.Bul<Button>(x => x.Text == "Vazgeç").IsEnabled));
                    Surucu.Dokun("Vazgeç");
                }
            else
                Surucu.Dokun("Kaydet");
            Surucu.Gel<CheckList>();
        }

        /// <summary>
        /// Only the user created with "Ozel" is expected to see the checklist menu.
        /// </summary>
        [Fact]
        public void J27_CheckList_AddAnswerDelete()
        {
            string isaret = I9Oturum.Isaret(), is1 = "Login prüfen " + isaret;
            int olga = I9Oturum.Kullanici(isaret, "Olga Ozel", "Ozel");
            try
            {
                I9Oturum.Giris(olga);
                Assert.Contains(Kelimeler.Baslik_CheckList, I9Oturum.Menu());
                I9Oturum.MenuSec(Kelimeler.Baslik_CheckList);
                Surucu.Gel<CheckList>();

                Surucu.Menu("Yeni");
                Surucu.Gel<CheckList.PopupYeni>();
                var alanlar = Surucu.Hepsi<EditorOzel>();
                Surucu.Yaz(alanlar[0], is1);
                Surucu.Yaz(alanlar[1], "Mit falschem Passwort");
                Surucu.Sec(Surucu.Bul<Picker>(), "Mobil");
                // Once the using block ends, the trigger is dropped, so the second Kaydet saves.
                using (Uygulama.SunucuHatasi("tCheckList", "INSERT"))   // not saved: the popup's buttons work again
                {
                    Surucu.Dokun("Kaydet");
                    Assert.True(Surucu.Uyari("Kayıt işlemi yapılamadı"));
                    Assert.True(Uygulama.Bekle(() => Surucu.Bul<Button>(x => x.Text == "Kaydet").IsEnabled && Surucu.Bul<Button>(x => x.Text == "Vazgeç").IsEnabled));
                }
                Surucu.Dokun("Kaydet");
                Surucu.Gel<CheckList>();
                Assert.True(Uygulama.Bekle(() => Satir(is1) >= 0));
                // A new item starts as "Devam Ediyor" with no answer time, so coalesce leaves the
                // last field empty.
                Assert.Equal("Mit falschem Passwort|Mobil|Devam Ediyor|", Uygulama.Db("SELECT Aciklama || '|' || Platform || '|' || Sonuc || '|' || coalesce(CevapTarihSaat::text, '') FROM tCheckList WHERE IsinAdi = @p0", is1));

                Duzenle(is1, "Geht, Meldung kommt", "Tamamlandı");
                // PostgreSQL casts the boolean to "true", and Replace makes it "True"; an answer
                // time set within the last minute gives "…|Tamamlandı|True".
                Assert.Equal("Geht, Meldung kommt|Tamamlandı|True", Uygulama.Db("SELECT Cevap || '|' || Sonuc || '|' || (CevapTarihSaat > localtimestamp - interval '1 minute')::text FROM tCheckList WHERE IsinAdi = @p0", is1).ToString().Replace("true", "True"));
                Assert.True(Uygulama.Bekle(() => Surucu.Hepsi<Label>().Any(l => l.Text == "Cevap: Geht, Meldung kommt")));

                // The first queued answer picks Sil on the action sheet and the second answers the
                // confirmation with Vazgeç.
                Surucu.Cevapla("Sil", "Vazgeç");   // delete, but cancel the question: stays
                Surucu.Satir(Liste(), Satir(is1));
                Assert.True(Surucu.Uyari("Kayıt silme"));
                Assert.Equal(1, Uygulama.DbSayi("SELECT COUNT(*) FROM tCheckList WHERE IsinAdi = @p0", is1));
                Surucu.Cevapla("Sil", "Evet");
                Surucu.Satir(Liste(), Satir(is1));
                Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT COUNT(*) FROM tCheckList WHERE IsinAdi = @p0", is1) == 0));
                // After the delete the list may be gone altogether, so an absent ListView also
                // counts.
                Assert.True(Uygulama.Bekle(() => Surucu.Sayfa is CheckList && (Surucu.Hepsi<ListView>().Count == 0 || Satir(is1) < 0)));
                I9Oturum.Cikis();
            }
            finally { Sil(isaret); I9Oturum.Sil(olga); }
        }

        [Fact]
        public void CheckList_OnlyForOzel_NewestFirst_EditWithoutAnswerLeavesTheAnswerTime()
        {
            string isaret = I9Oturum.Isaret(), alt = "Alt " + isaret, neu = "Neu " + isaret;
            int hans = I9Oturum.Kullanici(isaret, "Hans Normal"), olga = I9Oturum.Kullanici(isaret, "Olga Ozel", "Ozel");
            // The two items are one hour apart in TarihSaat, so the newer one must come first.
            Uygulama.Db("INSERT INTO tCheckList (IsinAdi, Platform, Sonuc, TarihSaat) VALUES (@p0, 'Web', 'Devam Ediyor', localtimestamp - interval '2 hours'), (@p1, 'Web', 'Devam Ediyor', localtimestamp - interval '1 hour')", alt, neu);
            try
            {
                I9Oturum.Giris(hans);
                Assert.DoesNotContain(Kelimeler.Baslik_CheckList, I9Oturum.Menu());
                I9Oturum.Cikis();

                I9Oturum.Giris(olga);
                I9Oturum.MenuSec(Kelimeler.Baslik_CheckList);
                Surucu.Gel<CheckList>();
                Assert.True(Uygulama.Bekle(() => Satir(alt) >= 0));
                Assert.True(Satir(neu) < Satir(alt));

                // The failed UPDATE leaves the row as inserted, giving "Devam Ediyor|".
                Duzenle(alt, "Nie", "Tamamlandı", sunucuHatasi: true);
                Assert.Equal("Devam Ediyor|", Uygulama.Db("SELECT Sonuc || '|' || coalesce(Cevap, '') FROM tCheckList WHERE IsinAdi = @p0", alt));
                // With an empty answer, CevapTarihSaat must stay null, giving "İptal|".
                Duzenle(alt, "", "İptal");
                Assert.Equal("İptal|", Uygulama.Db("SELECT Sonuc || '|' || coalesce(CevapTarihSaat::text, '') FROM tCheckList WHERE IsinAdi = @p0", alt));
                I9Oturum.Cikis();
            }
            finally { Sil(isaret); I9Oturum.Sil(hans, olga); }
        }
    }
}
