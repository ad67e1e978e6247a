/*
 * Holds the app's user-facing German texts as public static string fields. The first group holds
 * messages for validation, confirmation and status; the second holds titles and labels. Other code
 * reads them by field name, for example Tab_Arama_Detay takes Baslik_Ort as its page title.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace RendaRen
{
    /// <summary>
    /// All members are static, so every reader shares one copy and an instance carries nothing. The
    /// fields are neither readonly nor const, so an assignment anywhere changes the text for every
    /// later read in the running app.
    /// </summary>
    public class Kelimeler
    {

        /// <summary>
        /// The constructor is empty; each text is set by its own field initializer, so nothing has
        /// to run before the texts are read.
        /// </summary>
        public Kelimeler()
        {
        }
        // Mesajlar
        public static string HataOlustu = "Fehler aufgetreten";
        /// <summary>
        /// The 10 and 100 character limits exist here only inside the wording. No field holds these
        /// numbers, so changing a limit means editing this text by hand to match.
        /// </summary>
        public static string BaslikEnaz10 = "Titel muss min. 10 Zeichen haben";
        public static string BaslikEnfazla100 = "Titel kann max. 100 Zeichen haben";
        public static string Seciniz_Fiyat = "Bitte Preis angeben";
        public static string GuncelSifreGir = "Bitte geben Sie ihr aktuelles Passwort ein";
        public static string YeniSifreyiYenidenYaz = "Bitte wiederholen Sie Ihr neues Passwort";
        public static string SifrelerUyusmuyor = "Die eingegebenen Passwörter stimmen nicht überein";
        public static string Seciniz_Marka = "Bitte Marke wählen";
        public static string Seciniz_Model = "Bitte Modell wählen";
        /// <summary>
        /// SecinizTip and Seciniz_Tip are separate fields with different texts, and this one begins
        /// with a space. Using one name in place of the other shows the other wording.
        /// </summary>
        public static string SecinizTip = " Bitte Typ wählen";
        /// <summary>
        /// Seciniz_Artikelnummer and the later Seciniz_ArtikelNummer differ only in the case of one
        /// letter. C# treats them as two distinct fields with two distinct texts.
        /// </summary>
        public static string Seciniz_Artikelnummer = "Bitte eine gültige Artikelnummer eingeben";
        public static string HSNYaziniz = "Bitte eine gültige HSN- Nummer eingeben";
        public static string TSNYaziniz = "Bitte eine gültige TSN- Nummer eingeben";
        public static string CikmakIstiyorMusunuz = "Möchten Sie Ihr Konto wirklich verlassen?";
        public static string BoyleBirEmailYok = "Bitte überprüfen Sie Ihre E-Mail Adresse!";
        public static string DahaOnceAktiflestirilmis = "Das Konto, das Sie eingegeben haben, wurde bereits aktiviert.!";
        public static string EMailSifreKontrolEt = "Bitte überprüfen Sie Ihre E-Mail Adresse und Passwort!";
        public static string EMailSifreGiriniz = "Bitte geben Sie eine gültige E-Mail Adresse oder Passwort ein";
        public static string EMailAktivasyonKoduGiriniz = "Bitte geben Sie eine gültige E-Mail Adresse oder Aktivierungscode ein";
        public static string AktivasyonKoduYanlis = "Aktivierungscode ist falsch!";
        public static string AktivasyonKoduYenidenGonderildi = "Der Aktivierungscode wurde erneut gesendet";
        public static string BasariylaAktifEdildi = "Ihr Konto wurde erfolgreich aktiviert!";
        public static string AktivasyonYap = "Bitte bestätigen Sie Ihr Konto mit dem Bestätigungscode, den wir an Ihre E-Mail-Adresse gesendet haben.";
        public static string HesabinlaGirisYap = "Bitte melden Sie sich mit Ihrem Konto an";
        public static string Kayit_Isim = "Bitte geben Sie Ihren Namen ein";
        public static string Kayit_Mail = "Bitte geben Sie eine gültige E-Mail Adresse ein";
        public static string Kayit_Sifr = "Bitte geben Sie ein Passwort ein";
        public static string Kayit_SifrYenile = "Bitte wiederholen Sie Ihr Passwort";
        public static string Seciniz_Adres = "Bitte geben Sie eine Adresse ein";
        /// <summary>
        /// Seciniz_PLZ is the watermark of the postal-code box in Tab_Arama_Detay. That box shows
        /// suggestions only after 4 typed characters, a rule this text does not mention.
        /// </summary>
        public static string Seciniz_PLZ = "Bitte PLZ wählen";
        public static string AdresBulunamadi = "Keine Adresse gefunden";
        public static string Seciniz_Tip = "Bitte Fahrzeug- Typ wählen";
        public static string Seciniz_ArtikelNummer = "Geben Sie die Artikelnummer ein";
        public static string Seciniz_Kategori = "Bitte Kategorie wählen";
        public static string Seciniz_UrunDurumu = "Bitte Artikel Zustand wählen";
        public static string Seciniz_TeilMarkeHSNTSNBirini = "Teilenummer/Marke Modell/HSN-TSN Bitte mindestens eine angeben!";
        /// <summary>
        /// Like the title limits, the minimums of 4 and 3 characters exist only as wording in
        /// HSNenaz4 and TSNenaz3.
        /// </summary>
        public static string HSNenaz4 = "HSN mindestens 4 Buchstaben!";
        public static string TSNenaz3 = "TSN mindestens 3 Buchstaben!";
        public static string Seciniz_AracModel = "Bitte Fahrzeug Modell auswählen";
        public static string FotografEkleyin = "Bitte Bild hinzufügen";
        public static string IlanKaydedildi = "Anzeige wurde gespeichert";
        public static string IlanSilinsinmi = "Anzeige löschen?";
        public static string ResimSil = "Bild löschen?";
        public static string FotografIzniVer = "Bitte erlauben Sie den Zugriff auf Fotos von ihrem Gerät";
        public static string KameraBulunamadi = "Kamera wurde nicht gefunden";
        /// <summary>
        /// IlanDuzenle and Baslik_IlanDuzenle hold the same text; changing one leaves the other as
        /// it was.
        /// </summary>
        public static string IlanDuzenle = "Anzeige ändern";
        /// <summary>
        /// This differs from IlanYayindanKaldir only by its trailing question mark. IlanEtkinlestir
        /// and IlanEtkinlestirildi likewise pair a question with its outcome.
        /// </summary>
        public static string IlanDevreDisiBirak = "Anzeige Deaktivieren?";
        public static string IlanYayindanKaldir = "Anzeige Deaktivieren";
        public static string IlanYayinla = "Anzeige Aktivieren";
        public static string IlanDevreDisiBirakildi = "Anzeige wurde Deaktiviert";
        public static string IlanEtkinlestir = "Anzeige wieder Aktivieren?";
        public static string IlanEtkinlestirildi = "Anzeige wieder Aktiviert";
        public static string SifreDegistirildi = "Passwort wurde geändert";
        public static string InternetBaglantiKontrolEt = "Bitte überprüfen Sie ihre Internetverbindung";
        public static string UygulamaIcinInternetGerekli = "Für diese Anwendung ist eine Internetverbindung erforderlich";
        /// <summary>
        /// The text starts with a space, so whatever is placed in front of it needs no separator of
        /// its own.
        /// </summary>
        public static string TelefonEdilsinMi = " Anrufen?";
        public static string KilometreSec = "Kilometer Angabe auswählen";
        public static string AyniEpostaMevcut = "Diese E-Mail Adresse ist schon registriert";
        public static string AyniTelMevcut = "Diese Nummer ist schon gespeichert";
        public static string BasariylaKayitOldunuz = "Sie haben sich erfolgreich registriert";
        public static string MesajYaz = "Nachricht schreiben";
        public static string SifrenizGonderildi = "Ihr Passwort wurde an Ihre e-Mail-Adresse gesendet.";
        public static string EMailYaziniz = "Geben Sie Ihre registrierte E-Mail Adresse auf dem System ein. Ihr Passwort wird Ihnen per E-Mail zugesandt.";
        public static string Gonder = "Abschicken";
        public static string GaleridenSec = "Von Galerie Importieren";
        public static string FotografCek = "Foto aufnehmen";


        // Başlıklar
        public static string Goruntule = "Ansehen";
        /// <summary>
        /// This group mixes Baslik_ fields with unprefixed ones such as Goruntule,
        /// FavoriAracSilinsinMi, Vazgec and Kaydet. The grouping and the marker comment have no
        /// effect in code; only the field name decides which text is read.
        /// </summary>
        public static string Baslik_Ara = "Suchen";
        public static string Baslik_Kategori = "Kategorie";
        public static string Baslik_KategoriKatalog = "Teile Katalog";
        public static string Baslik_Marka = "Marke";
        public static string Baslik_MarkaKatalog = "Marke Katalog";
        public static string Baslik_Hesap = "Konto";
        public static string Baslik_BenimHesap = "Mein Konto";
        public static string Baslik_Model = "Modell";
        public static string Baslik_Tip = "Typ";
        public static string Baslik_Harita = "Karte";
        public static string Baslik_KisiselBilgiler = "Persönliche Daten";
        public static string Baslik_Galeri = "Galerie";
        public static string Baslik_Favorilerim = "Meine Favoriten";
        public static string Baslik_IlanDuzenle = "Anzeige ändern";
        public static string Baslik_Mesajlarim = "Meine Nachrichten";
        public static string Baslik_Ilanlarim = "Meine Anzeigen";
        public static string Baslik_Ilanlar = "Inserate";
        public static string Baslik_SifreDegistir = "Passwort ändern";
        public static string Baslik_SifreUnuttum = "Passwort vergessen";
        public static string Baslik_KayitOl = "Registrieren";
        public static string Baslik_YeniIlan = "Neue Anzeige";
        public static string Baslik_Profilim = "Mein Profil";
        public static string Baslik_YardimHSNTSN = "Was ist HSN-TSN?";
        public static string Baslik_YardimTeilenummer = "Was ist Teilenummer?";
        public static string Baslik_IlanResmi = "Inserat Foto";
        public static string Baslik_Ort = "Ort";
        public static string Baslik_CikisYap = "Abmelden";
        public static string Baslik_CheckList = "Check List";
        public static string Baslik_Araclarim = "Meine Fahrzeuge";
        /// <summary>
        /// This is a yes/no question even though it sits among the titles. Where a field is
        /// declared does not limit where it can be shown.
        /// </summary>
        public static string FavoriAracSilinsinMi = "Löschen Sie Ihren Favoriten-Fahrzeug?";
        public static string Vazgec = "Abbrechen";
        public static string Kaydet = "Speichern";
    }
}
