/*
 * Loads listings, message threads, conversations and saved vehicle makes from a remote SQL service
 * into static observable collections for the app's pages. Every loader builds a SQL string, sends
 * it through the WebServisimiz dependency service, and walks the returned flat string array:
 * element 0 is read as the row count and the following elements as row after row of the selected
 * columns in SELECT order. The async loaders return "Başarılı" when the whole result was read and
 * "Hata" on any exception. Ilk10UrunleriSQLdenDoldur does the same on a worker thread, then
 * rebuilds the two-column card gallery on Tab_Arama on the main thread.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace RendaRen
{
    /// <summary>
    /// Used only through its static members: each collection below is a shared cache that the
    /// loaders replace and fill, and that pages read after awaiting the matching loader.
    /// </summary>
    class Classlar : ModelObject
    {
        /// <summary>
        /// Nearest listings for the search tab's gallery, filled on a worker thread by
        /// Ilk10UrunleriSQLdenDoldur and then drawn as cards.
        /// </summary>
        public static ObservableCollection<ModelObject_Urunler> _Ilk10UrunlerList = new ObservableCollection<ModelObject_Urunler>();
        /// <summary>
        /// Shared result of both UrunleriSQLdenDoldur and UrunleriSQLdenDoldurByKonum, so whichever
        /// of them ran last decides its content. Each run assigns a new instance, so a view bound
        /// to the old instance keeps showing the old rows until it is bound again.
        /// </summary>
        public static ObservableCollection<ModelObject_Urunler> _UrunlerList = new ObservableCollection<ModelObject_Urunler>();
        /// <summary>
        /// The current user's own listings, published or not, filled by IlanlarimSQLdenDoldur.
        /// </summary>
        public static ObservableCollection<ModelObject_Urunler> _IlanlarimList = new ObservableCollection<ModelObject_Urunler>();
        /// <summary>
        /// Listings the current user saved as favourites, filled by FavoriIlanlariSQLdenDoldur.
        /// Every item in it has FavoriMi set to true.
        /// </summary>
        public static ObservableCollection<ModelObject_Urunler> _FavoriIlanlarimList = new ObservableCollection<ModelObject_Urunler>();
        /// <summary>
        /// One entry per listing and counterpart the current user has exchanged messages with,
        /// filled by IlanMesajlariSQLdenDoldur.
        /// </summary>
        public static ObservableCollection<ModelObject_IlanMesajlari> _IlanMesajlariList = new ObservableCollection<ModelObject_IlanMesajlari>();
        /// <summary>
        /// Messages of the one conversation last loaded by MesajlariSQLdenDoldur, oldest first.
        /// </summary>
        public static ObservableCollection<ModelObject_Mesaj> _MesajList = new ObservableCollection<ModelObject_Mesaj>();
        public static ObservableCollection<ModelObject_PostaKodlari> _PostaKodlariList = new ObservableCollection<ModelObject_PostaKodlari>();
        public static ObservableCollection<string> _UrunGruplari1List_string = new ObservableCollection<string>();
        public static ObservableCollection<ModelObject_UrunGruplari> _UrunGruplari1List_obs = new ObservableCollection<ModelObject_UrunGruplari>();
        public static ObservableCollection<ModelObject_UrunGruplari> _UrunGruplariDetayList = new ObservableCollection<ModelObject_UrunGruplari>();
        public static ObservableCollection<string> _MarkaList_string = new ObservableCollection<string>();
        public static ObservableCollection<ModelObject_AracMarkalari> _MarkaList_obs = new ObservableCollection<ModelObject_AracMarkalari>();
        public static ObservableCollection<ModelObject_AracMarkalari> _ModelList_obs = new ObservableCollection<ModelObject_AracMarkalari>();
        public static ObservableCollection<ModelObject_AracMarkalari> _TipList_obs = new ObservableCollection<ModelObject_AracMarkalari>();
        /// <summary>
        /// Saved make, model and type combinations of the current user, filled by
        /// FavoriAracMarkalariSQLdenDoldur with the highest KayitId first.
        /// </summary>
        public static ObservableCollection<ModelObject_FavoriAracMarkalar> _FavoriAracMarkalarList = new ObservableCollection<ModelObject_FavoriAracMarkalar>();

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal without ending
        /// it, e.g. O'Neil becomes O''Neil. Null is returned as null, and when it is concatenated
        /// into a query string it adds nothing.
        /// </summary>
        private static string SqlMetniTemizle(string Metin)
        {
            return Metin == null ? Metin : Metin.Replace("'", "''");
        }

        /// <summary>
        /// Lists published listings, optionally narrowed by vehicle make, model and type, the two
        /// product groups, HSN, TSN and Teilenummer. Each filter that is left empty, or set to its
        /// "all" label, adds no condition, so a call with no arguments lists every published
        /// listing. Results go into _UrunlerList.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> UrunleriSQLdenDoldur(string GelenAracMarka = "", string GelenAracModel = "", string GelenAracTip = "", string GelenUrunGrup1 = "", string GelenUrunGrup2 = "", string GelenHSN = "", string GelenTSN = "", string GelenTeilenummer = "")
        {
            // The short pause comes before any work, so every call takes at least 300 ms even when
            // the query fails at once.
            await System.Threading.Tasks.Task.Delay(300);
            // The new collection is assigned before the query runs. If an exception occurs midway,
            // the rows added so far stay in it while the method returns "Hata".
            _UrunlerList = new ObservableCollection<ModelObject_Urunler>();

            try
            {
                // FavoriMi counts the current user's favourite rows for each listing, so it is 0
                // or more. The fixed WHERE KayitId != 0 lets every filter below be appended as an
                // AND clause, in any combination.
                string Sorgu = "SELECT KayitId, Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunMarka, UrunDurumu, UretimDurumu, Teilenummer, AdSoyad, Sehir, Ilce, Adres, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, Resim1, Resim2, Resim3, Resim4, Resim5, KaydedenId, KayitTarihi, (SELECT COUNT(KayitId) FROM tFavoriIlanlar WHERE KullaniciId = '" + App.Global_KullaniciId + "' AND IlanId = a.KayitId) as FavoriMi, Goruntuleme FROM tIlanlar a WHERE KayitId != 0 AND YayindaMi = 'Evet' ";

                // "ALLE MARKEN" is the label the picker uses for every make, and it is treated
                // like an empty value. The other selectors below have their own labels.
                if (!string.IsNullOrEmpty(GelenAracMarka) && GelenAracMarka != "ALLE MARKEN")
                {
                    Sorgu += " AND AracMarka = '" + SqlMetniTemizle(GelenAracMarka) + "' ";
                }
                // Both "Alle Modellen" and "Alle" mean no model filter. For example, make "BMW"
                // with model "Alle" filters on the make only.
                if (!string.IsNullOrEmpty(GelenAracModel) && GelenAracModel != "Alle Modellen" && GelenAracModel != "Alle")
                {
                    Sorgu += " AND AracModel = '" + SqlMetniTemizle(GelenAracModel) + "' ";
                }
                if (!string.IsNullOrEmpty(GelenAracTip) && GelenAracTip != "Alle Typen" && GelenAracTip != "Alle")
                {
                    Sorgu += " AND AracTip = '" + SqlMetniTemizle(GelenAracTip) + "' ";
                }
                if (!string.IsNullOrEmpty(GelenUrunGrup1) && GelenUrunGrup1 != "Alle Kategorien")
                {
                    Sorgu += " AND UrunGrup1 = '" + SqlMetniTemizle(GelenUrunGrup1) + "' ";
                }
                if (!string.IsNullOrEmpty(GelenUrunGrup2) && GelenUrunGrup2 != "Alle")
                {
                    Sorgu += " AND UrunGrup2 = '" + SqlMetniTemizle(GelenUrunGrup2) + "' ";
                }
                // HSN, TSN and Teilenummer have no "all" label. Only an empty or null value skips
                // them, and any other value is matched exactly.
                if (!string.IsNullOrEmpty(GelenHSN))
                {
                    Sorgu += " AND HSN = '" + SqlMetniTemizle(GelenHSN) + "' ";
                }
                if (!string.IsNullOrEmpty(GelenTSN))
                {
                    Sorgu += " AND TSN = '" + SqlMetniTemizle(GelenTSN) + "' ";
                }
                if (!string.IsNullOrEmpty(GelenTeilenummer))
                {
                    Sorgu += " AND Teilenummer = '" + SqlMetniTemizle(GelenTeilenummer) + "' ";
                }

                // The second argument is passed through as it stands. The code that follows relies
                // on the result being a count followed by 34 values per row, in the same order as
                // the SELECT list.
                string[] UrunList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(Sorgu, "tUrunler");
                // Index 0 holds the row count, so row data starts at 1. Row i begins at 1 + 34 *
                // i, so the second row's KayitId is at index 35.
                int TUrun = 1;
                // A count or field that does not convert, or an array shorter than the count
                // implies, throws here or in the reads below. The catch then turns that into
                // "Hata".
                for (int i = 0; i < Convert.ToInt32(UrunList[0]); i++)
                {
                    int UrunKayitId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    string UrunBaslik = UrunList[TUrun]; TUrun++;
                    string UrunMetin = UrunList[TUrun]; TUrun++;
                    string UrunFiyat = UrunList[TUrun]; TUrun++;
                    string UrunFiyatVB = UrunList[TUrun]; TUrun++;
                    string UrunHSN = UrunList[TUrun]; TUrun++;
                    string UrunTSN = UrunList[TUrun]; TUrun++;
                    string UrunAracMarka = UrunList[TUrun]; TUrun++;
                    string UrunAracModel = UrunList[TUrun]; TUrun++;
                    string UrunAracTip = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup1 = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup2 = UrunList[TUrun]; TUrun++;
                    string UrunUrunMarka = UrunList[TUrun]; TUrun++;
                    string UrunUrunDurumu = UrunList[TUrun]; TUrun++;
                    string UrunUretimDurumu = UrunList[TUrun]; TUrun++;
                    string UrunTeilenummer = UrunList[TUrun]; TUrun++;
                    string UrunAdSoyad = UrunList[TUrun]; TUrun++;
                    string UrunSehir = UrunList[TUrun]; TUrun++;
                    string UrunIlce = UrunList[TUrun]; TUrun++;
                    string UrunAdres = UrunList[TUrun]; TUrun++;
                    string UrunPostaKodu = UrunList[TUrun]; TUrun++;
                    string UrunTel = UrunList[TUrun]; TUrun++;
                    string UrunTelGozuksunMu = UrunList[TUrun]; TUrun++;
                    string UrunLat = UrunList[TUrun]; TUrun++;
                    string UrunLng = UrunList[TUrun]; TUrun++;
                    string UrunResim1 = UrunList[TUrun]; TUrun++;
                    string UrunResim2 = UrunList[TUrun]; TUrun++;
                    string UrunResim3 = UrunList[TUrun]; TUrun++;
                    string UrunResim4 = UrunList[TUrun]; TUrun++;
                    string UrunResim5 = UrunList[TUrun]; TUrun++;
                    int UrunKaydedenId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    // The timestamp text is parsed with Turkish culture rules, so its day, month
                    // and time must follow the tr-TR format, or the conversion throws.
                    DateTime UrunKayitTarihi = Convert.ToDateTime(UrunList[TUrun], new System.Globalization.CultureInfo("tr-TR")); TUrun++;
                    // The column is a count of favourite rows, and it is reduced to a flag just
                    // below: any value above zero means favourite.
                    int UrunFavoriMi = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    int UrunGoruntuleme = Convert.ToInt32(UrunList[TUrun]); TUrun++;

                    bool FavoriMiBool = false;
                    if (UrunFavoriMi > 0) { FavoriMiBool = true; }

                    // The query admits only rows with YayindaMi = 'Evet', so that column is not
                    // selected and the flag is set here instead.
                    _UrunlerList.Add(new ModelObject_Urunler { KayitId = UrunKayitId, Baslik = UrunBaslik, Metin = UrunMetin, Fiyat = UrunFiyat, FiyatVB = UrunFiyatVB, HSN = UrunHSN, TSN = UrunTSN, AracMarka = UrunAracMarka, AracModel = UrunAracModel, AracTip = UrunAracTip, UrunGrup1 = UrunUrunGrup1, UrunGrup2 = UrunUrunGrup2, UrunMarka = UrunUrunMarka, UrunDurumu = UrunUrunDurumu, UretimDurumu = UrunUretimDurumu, Teilenummer = UrunTeilenummer, AdSoyad = UrunAdSoyad, Sehir = UrunSehir, Ilce = UrunIlce, Adres = UrunAdres, PostaKodu = UrunPostaKodu, Tel = UrunTel, TelGozuksunMu = UrunTelGozuksunMu, Lat = UrunLat, Lng = UrunLng, Resim1 = UrunResim1, Resim2 = UrunResim2, Resim3 = UrunResim3, Resim4 = UrunResim4, Resim5 = UrunResim5, YayindaMi = "Evet", KaydedenId = UrunKaydedenId, KayitTarihi = UrunKayitTarihi, FavoriMi = FavoriMiBool, Goruntuleme = UrunGoruntuleme });
                }

                // Success is reported as a string rather than a bool, and callers compare against
                // these exact literals.
                return "Başarılı";
            }
            catch
            {
                // Every kind of failure, whether service, parsing or indexing, ends up as the same
                // "Hata" result, with no exception details kept.
                return "Hata";
            }
        }

        /// <summary>
        /// Searches published listings within Uzaklik metres of the given coordinates, nearest
        /// first, for AramaMetni in the text columns. It writes into the same _UrunlerList as
        /// UrunleriSQLdenDoldur.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> UrunleriSQLdenDoldurByKonum(string AramaMetni, string GelenLat, string GelenLng, int Uzaklik)
        {
            await System.Threading.Tasks.Task.Delay(300);
            _UrunlerList = new ObservableCollection<ModelObject_Urunler>();

            try
            {
                // An empty or null search text produces LIKE '%%', which matches any row where one
                // of the LIKE columns is not null. In practice that lists everything inside the
                // radius.
                AramaMetni = SqlMetniTemizle(AramaMetni);
                // Distance uses the spherical law of cosines with an earth radius of 6371 km,
                // times 1000, giving metres. Commas in the coordinates are turned into dots, so a
                // comma-decimal culture's "41,01" reaches SQL as 41.01 and not as two arguments. A
                // null coordinate throws, and the method returns "Hata".
                string Sorgu = "SELECT KayitId, Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunMarka, UrunDurumu, UretimDurumu, Teilenummer, AdSoyad, Sehir, Ilce, Adres, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, Resim1, Resim2, Resim3, Resim4, Resim5, KaydedenId, KayitTarihi, (SELECT COUNT(KayitId) FROM tFavoriIlanlar WHERE KullaniciId = '" + App.Global_KullaniciId + "' AND IlanId = a.KayitId) as FavoriMi, Goruntuleme, ((6371 * acos( cos(radians(" + GelenLat.Replace(",", ".") + ")) * cos(radians(lat)) * cos(radians(lng) - radians(" + GelenLng.Replace(",", ".") + ")) + sin(radians(" + GelenLat.Replace(",", ".") + ")) * sin(radians(lat))) * 1000 )) AS distance FROM tIlanlar a ";

                // The distance expression is repeated in the WHERE clause because the SELECT alias
                // cannot be used there. Uzaklik is in metres: 5000 keeps listings closer than 5
                // km. Text columns match on a substring, while HSN, TSN and Teilenummer must match
                // exactly.
                Sorgu += " WHERE ((6371 * acos( cos(radians(" + GelenLat.Replace(",", ".") + ")) * cos(radians(lat)) * cos(radians(lng) - radians(" + GelenLng.Replace(",", ".") + ")) + sin(radians(" + GelenLat.Replace(",", ".") + ")) * sin(radians(lat))) * 1000 )) < " + Uzaklik + " AND YayindaMi = 'Evet' AND (Baslik LIKE '%" + AramaMetni + "%' OR Metin LIKE '%" + AramaMetni + "%' OR HSN = '" + AramaMetni + "' OR TSN = '" + AramaMetni + "' OR AracMarka LIKE '%" + AramaMetni + "%' OR AracModel LIKE '%" + AramaMetni + "%' OR AracTip LIKE '%" + AramaMetni + "%' OR UrunGrup1 LIKE '%" + AramaMetni + "%' OR UrunGrup2 LIKE '%" + AramaMetni + "%' OR UrunMarka LIKE '%" + AramaMetni + "%' OR Teilenummer = '" + AramaMetni + "') ORDER BY distance";


                // This result holds 35 values per row, one more than UrunleriSQLdenDoldur, because
                // of the distance column at the end.
                string[] UrunList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(Sorgu, "tUrunler");

                int TUrun = 1;
                for (int i = 0; i < Convert.ToInt32(UrunList[0]); i++)
                {
                    int UrunKayitId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    string UrunBaslik = UrunList[TUrun]; TUrun++;
                    string UrunMetin = UrunList[TUrun]; TUrun++;
                    string UrunFiyat = UrunList[TUrun]; TUrun++;
                    string UrunFiyatVB = UrunList[TUrun]; TUrun++;
                    string UrunHSN = UrunList[TUrun]; TUrun++;
                    string UrunTSN = UrunList[TUrun]; TUrun++;
                    string UrunAracMarka = UrunList[TUrun]; TUrun++;
                    string UrunAracModel = UrunList[TUrun]; TUrun++;
                    string UrunAracTip = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup1 = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup2 = UrunList[TUrun]; TUrun++;
                    string UrunUrunMarka = UrunList[TUrun]; TUrun++;
                    string UrunUrunDurumu = UrunList[TUrun]; TUrun++;
                    string UrunUretimDurumu = UrunList[TUrun]; TUrun++;
                    string UrunTeilenummer = UrunList[TUrun]; TUrun++;
                    string UrunAdSoyad = UrunList[TUrun]; TUrun++;
                    string UrunSehir = UrunList[TUrun]; TUrun++;
                    string UrunIlce = UrunList[TUrun]; TUrun++;
                    string UrunAdres = UrunList[TUrun]; TUrun++;
                    string UrunPostaKodu = UrunList[TUrun]; TUrun++;
                    string UrunTel = UrunList[TUrun]; TUrun++;
                    string UrunTelGozuksunMu = UrunList[TUrun]; TUrun++;
                    string UrunLat = UrunList[TUrun]; TUrun++;
                    string UrunLng = UrunList[TUrun]; TUrun++;
                    string UrunResim1 = UrunList[TUrun]; TUrun++;
                    string UrunResim2 = UrunList[TUrun]; TUrun++;
                    string UrunResim3 = UrunList[TUrun]; TUrun++;
                    string UrunResim4 = UrunList[TUrun]; TUrun++;
                    string UrunResim5 = UrunList[TUrun]; TUrun++;
                    int UrunKaydedenId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    DateTime UrunKayitTarihi = Convert.ToDateTime(UrunList[TUrun], new System.Globalization.CultureInfo("tr-TR")); TUrun++;
                    int UrunFavoriMi = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    int UrunGoruntuleme = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    // The distance is read only to keep the row offset at 35. It is not stored on
                    // the listing.
                    string UrunYakinlik = UrunList[TUrun]; TUrun++;

                    bool FavoriMiBool = false;
                    if (UrunFavoriMi > 0) { FavoriMiBool = true; }

                    _UrunlerList.Add(new ModelObject_Urunler { KayitId = UrunKayitId, Baslik = UrunBaslik, Metin = UrunMetin, Fiyat = UrunFiyat, FiyatVB = UrunFiyatVB, HSN = UrunHSN, TSN = UrunTSN, AracMarka = UrunAracMarka, AracModel = UrunAracModel, AracTip = UrunAracTip, UrunGrup1 = UrunUrunGrup1, UrunGrup2 = UrunUrunGrup2, UrunMarka = UrunUrunMarka, UrunDurumu = UrunUrunDurumu, UretimDurumu = UrunUretimDurumu, Teilenummer = UrunTeilenummer, AdSoyad = UrunAdSoyad, Sehir = UrunSehir, Ilce = UrunIlce, Adres = UrunAdres, PostaKodu = UrunPostaKodu, Tel = UrunTel, TelGozuksunMu = UrunTelGozuksunMu, Lat = UrunLat, Lng = UrunLng, Resim1 = UrunResim1, Resim2 = UrunResim2, Resim3 = UrunResim3, Resim4 = UrunResim4, Resim5 = UrunResim5, YayindaMi = "Evet", KaydedenId = UrunKaydedenId, KayitTarihi = UrunKayitTarihi, FavoriMi = FavoriMiBool, Goruntuleme = UrunGoruntuleme });
                }

                return "Başarılı";
            }
            catch (Exception)
            {
                // Returns the same literal as the other loaders, so callers cannot tell a bad
                // coordinate from a service failure.
                return "Hata";
            }
        }

        /// <summary>
        /// Loads every listing saved by the current user into _IlanlarimList. It includes
        /// unpublished ones and keeps each listing's real YayindaMi value.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> IlanlarimSQLdenDoldur()
        {
            await System.Threading.Tasks.Task.Delay(300);
            _IlanlarimList = new ObservableCollection<ModelObject_Urunler>();

            try
            {
                // There is no YayindaMi filter here, and the column is selected after FavoriMi,
                // which gives 35 values per row. The favourite count compares against
                // a.KaydedenId, which the WHERE clause fixes to the current user.
                string Sorgu = "SELECT KayitId, Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunMarka, UrunDurumu, UretimDurumu, Teilenummer, AdSoyad, Sehir, Ilce, Adres, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, Resim1, Resim2, Resim3, Resim4, Resim5, KaydedenId, KayitTarihi, (SELECT COUNT(KayitId) FROM tFavoriIlanlar WHERE KullaniciId = a.KaydedenId AND IlanId = a.KayitId) as FavoriMi, YayindaMi, Goruntuleme FROM tIlanlar a WHERE KaydedenId = '" + App.Global_KullaniciId + "'";

                string[] UrunList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(Sorgu, "tUrunler");
                int TUrun = 1;
                for (int i = 0; i < Convert.ToInt32(UrunList[0]); i++)
                {
                    int UrunKayitId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    string UrunBaslik = UrunList[TUrun]; TUrun++;
                    string UrunMetin = UrunList[TUrun]; TUrun++;
                    string UrunFiyat = UrunList[TUrun]; TUrun++;
                    string UrunFiyatVB = UrunList[TUrun]; TUrun++;
                    string UrunHSN = UrunList[TUrun]; TUrun++;
                    string UrunTSN = UrunList[TUrun]; TUrun++;
                    string UrunAracMarka = UrunList[TUrun]; TUrun++;
                    string UrunAracModel = UrunList[TUrun]; TUrun++;
                    string UrunAracTip = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup1 = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup2 = UrunList[TUrun]; TUrun++;
                    string UrunUrunMarka = UrunList[TUrun]; TUrun++;
                    string UrunUrunDurumu = UrunList[TUrun]; TUrun++;
                    string UrunUretimDurumu = UrunList[TUrun]; TUrun++;
                    string UrunTeilenummer = UrunList[TUrun]; TUrun++;
                    string UrunAdSoyad = UrunList[TUrun]; TUrun++;
                    string UrunSehir = UrunList[TUrun]; TUrun++;
                    string UrunIlce = UrunList[TUrun]; TUrun++;
                    string UrunAdres = UrunList[TUrun]; TUrun++;
                    string UrunPostaKodu = UrunList[TUrun]; TUrun++;
                    string UrunTel = UrunList[TUrun]; TUrun++;
                    string UrunTelGozuksunMu = UrunList[TUrun]; TUrun++;
                    string UrunLat = UrunList[TUrun]; TUrun++;
                    string UrunLng = UrunList[TUrun]; TUrun++;
                    string UrunResim1 = UrunList[TUrun]; TUrun++;
                    string UrunResim2 = UrunList[TUrun]; TUrun++;
                    string UrunResim3 = UrunList[TUrun]; TUrun++;
                    string UrunResim4 = UrunList[TUrun]; TUrun++;
                    string UrunResim5 = UrunList[TUrun]; TUrun++;
                    int UrunKaydedenId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    DateTime UrunKayitTarihi = Convert.ToDateTime(UrunList[TUrun], new System.Globalization.CultureInfo("tr-TR")); TUrun++;
                    int UrunFavoriMi = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    // Read between FavoriMi and Goruntuleme. The listing keeps its stored state
                    // instead of the fixed "Evet" used by the other loaders.
                    string UrunYayindaMi = UrunList[TUrun]; TUrun++;
                    int UrunGoruntuleme = Convert.ToInt32(UrunList[TUrun]); TUrun++;

                    bool FavoriMiBool = false;
                    if (UrunFavoriMi > 0) { FavoriMiBool = true; }

                    _IlanlarimList.Add(new ModelObject_Urunler { KayitId = UrunKayitId, Baslik = UrunBaslik, Metin = UrunMetin, Fiyat = UrunFiyat, FiyatVB = UrunFiyatVB, HSN = UrunHSN, TSN = UrunTSN, AracMarka = UrunAracMarka, AracModel = UrunAracModel, AracTip = UrunAracTip, UrunGrup1 = UrunUrunGrup1, UrunGrup2 = UrunUrunGrup2, UrunMarka = UrunUrunMarka, UrunDurumu = UrunUrunDurumu, UretimDurumu = UrunUretimDurumu, Teilenummer = UrunTeilenummer, AdSoyad = UrunAdSoyad, Sehir = UrunSehir, Ilce = UrunIlce, Adres = UrunAdres, PostaKodu = UrunPostaKodu, Tel = UrunTel, TelGozuksunMu = UrunTelGozuksunMu, Lat = UrunLat, Lng = UrunLng, Resim1 = UrunResim1, Resim2 = UrunResim2, Resim3 = UrunResim3, Resim4 = UrunResim4, Resim5 = UrunResim5, KaydedenId = UrunKaydedenId, KayitTarihi = UrunKayitTarihi, FavoriMi = FavoriMiBool, YayindaMi = UrunYayindaMi, Goruntuleme = UrunGoruntuleme });
                }

                return "Başarılı";
            }
            catch
            {
                return "Hata";
            }
        }

        /// <summary>
        /// Loads the published listings that appear in the current user's tFavoriIlanlar rows into
        /// _FavoriIlanlarimList. A favourite whose listing is no longer published is left out.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> FavoriIlanlariSQLdenDoldur()
        {
            await System.Threading.Tasks.Task.Delay(300);
            _FavoriIlanlarimList = new ObservableCollection<ModelObject_Urunler>();

            try
            {
                // There is no FavoriMi column here, so each row has 33 values and Goruntuleme
                // directly follows KayitTarihi.
                string Sorgu = "SELECT KayitId, Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunMarka, UrunDurumu, UretimDurumu, Teilenummer, AdSoyad, Sehir, Ilce, Adres, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, Resim1, Resim2, Resim3, Resim4, Resim5, KaydedenId, KayitTarihi, Goruntuleme FROM tIlanlar WHERE KayitId IN (SELECT IlanId FROM tFavoriIlanlar a WHERE KullaniciId = '" + App.Global_KullaniciId + "') AND YayindaMi = 'Evet' ";

                string[] UrunList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(Sorgu, "tUrunler");
                int TUrun = 1;
                for (int i = 0; i < Convert.ToInt32(UrunList[0]); i++)
                {
                    int UrunKayitId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    string UrunBaslik = UrunList[TUrun]; TUrun++;
                    string UrunMetin = UrunList[TUrun]; TUrun++;
                    string UrunFiyat = UrunList[TUrun]; TUrun++;
                    string UrunFiyatVB = UrunList[TUrun]; TUrun++;
                    string UrunHSN = UrunList[TUrun]; TUrun++;
                    string UrunTSN = UrunList[TUrun]; TUrun++;
                    string UrunAracMarka = UrunList[TUrun]; TUrun++;
                    string UrunAracModel = UrunList[TUrun]; TUrun++;
                    string UrunAracTip = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup1 = UrunList[TUrun]; TUrun++;
                    string UrunUrunGrup2 = UrunList[TUrun]; TUrun++;
                    string UrunUrunMarka = UrunList[TUrun]; TUrun++;
                    string UrunUrunDurumu = UrunList[TUrun]; TUrun++;
                    string UrunUretimDurumu = UrunList[TUrun]; TUrun++;
                    string UrunTeilenummer = UrunList[TUrun]; TUrun++;
                    string UrunAdSoyad = UrunList[TUrun]; TUrun++;
                    string UrunSehir = UrunList[TUrun]; TUrun++;
                    string UrunIlce = UrunList[TUrun]; TUrun++;
                    string UrunAdres = UrunList[TUrun]; TUrun++;
                    string UrunPostaKodu = UrunList[TUrun]; TUrun++;
                    string UrunTel = UrunList[TUrun]; TUrun++;
                    string UrunTelGozuksunMu = UrunList[TUrun]; TUrun++;
                    string UrunLat = UrunList[TUrun]; TUrun++;
                    string UrunLng = UrunList[TUrun]; TUrun++;
                    string UrunResim1 = UrunList[TUrun]; TUrun++;
                    string UrunResim2 = UrunList[TUrun]; TUrun++;
                    string UrunResim3 = UrunList[TUrun]; TUrun++;
                    string UrunResim4 = UrunList[TUrun]; TUrun++;
                    string UrunResim5 = UrunList[TUrun]; TUrun++;
                    int UrunKaydedenId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                    DateTime UrunKayitTarihi = Convert.ToDateTime(UrunList[TUrun], new System.Globalization.CultureInfo("tr-TR")); TUrun++;
                    // This is the last of the 33 reads. Any column added to the SELECT must be
                    // read at the matching position, or every later row shifts.
                    int UrunGoruntuleme = Convert.ToInt32(UrunList[TUrun]); TUrun++;

                    // Every returned row comes from the user's favourites through the IN subquery,
                    // so the flag is fixed to true.
                    bool FavoriMiBool = true;

                    _FavoriIlanlarimList.Add(new ModelObject_Urunler { KayitId = UrunKayitId, Baslik = UrunBaslik, Metin = UrunMetin, Fiyat = UrunFiyat, FiyatVB = UrunFiyatVB, HSN = UrunHSN, TSN = UrunTSN, AracMarka = UrunAracMarka, AracModel = UrunAracModel, AracTip = UrunAracTip, UrunGrup1 = UrunUrunGrup1, UrunGrup2 = UrunUrunGrup2, UrunMarka = UrunUrunMarka, UrunDurumu = UrunUrunDurumu, UretimDurumu = UrunUretimDurumu, Teilenummer = UrunTeilenummer, AdSoyad = UrunAdSoyad, Sehir = UrunSehir, Ilce = UrunIlce, Adres = UrunAdres, PostaKodu = UrunPostaKodu, Tel = UrunTel, TelGozuksunMu = UrunTelGozuksunMu, Lat = UrunLat, Lng = UrunLng, Resim1 = UrunResim1, Resim2 = UrunResim2, Resim3 = UrunResim3, Resim4 = UrunResim4, Resim5 = UrunResim5, YayindaMi = "Evet", KaydedenId = UrunKaydedenId, KayitTarihi = UrunKayitTarihi, FavoriMi = FavoriMiBool, Goruntuleme = UrunGoruntuleme });
                }

                return "Başarılı";
            }
            catch
            {
                return "Hata";
            }
        }

        /// <summary>
        /// Builds the inbox: one entry per listing and counterpart, with the listing title and
        /// first image, the counterpart's name, and the time of the latest message between the two.
        /// Results go into _IlanMesajlariList.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> IlanMesajlariSQLdenDoldur()
        {
            await System.Threading.Tasks.Task.Delay(300);
            _IlanMesajlariList = new ObservableCollection<ModelObject_IlanMesajlari>();

            try
            {
                // For each message the user sent or received, c derives the other party of every
                // message on that listing. d drops combinations with no matching tUsers row, and e
                // takes the newest TarihSaat between the user and that party. GROUP BY then
                // removes repeats, so two users trading ten messages on one listing give a single
                // row.
                string[] MesajList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi("SELECT IlanId, b.Baslik, b.Resim1, c.KarsiKisiId, d.AdiSoyadi, e.TarihSaat FROM tMesajlar a CROSS APPLY (SELECT Baslik, Resim1 FROM tIlanlar WHERE KayitId = a.IlanId) as b CROSS APPLY (SELECT CASE WHEN a.GondericiId = '" + App.Global_KullaniciId + "' THEN a.AliciId WHEN a.AliciId = '" + App.Global_KullaniciId + "' THEN a.GondericiId ELSE '' END AS KarsiKisiId FROM tMesajlar WHERE IlanId = a.IlanId) as c CROSS APPLY (SELECT AdiSoyadi FROM tUsers WHERE KayitId = c.KarsiKisiId) as d CROSS APPLY (SELECT TOP 1 TarihSaat FROM tMesajlar WHERE IlanId = a.IlanId AND (GondericiId = '" + App.Global_KullaniciId + "' OR AliciId = '" + App.Global_KullaniciId + "') AND (GondericiId = c.KarsiKisiId OR AliciId = c.KarsiKisiId) ORDER BY TarihSaat DESC) as e WHERE GondericiId = '" + App.Global_KullaniciId + "' OR AliciId = '" + App.Global_KullaniciId + "' GROUP BY IlanId, b.Baslik, b.Resim1, c.KarsiKisiId, d.AdiSoyadi, e.TarihSaat", "tMesajlar");
                int TMesaj = 1;
                for (int i = 0; i < Convert.ToInt32(MesajList[0]); i++)
                {
                    int MesajIlanId = Convert.ToInt32(MesajList[TMesaj]); TMesaj++;
                    string MesajBaslik = MesajList[TMesaj]; TMesaj++;
                    string MesajResim = MesajList[TMesaj]; TMesaj++;
                    // The counterpart id must convert to an integer. A row whose derived id is not
                    // numeric throws, and the method returns "Hata".
                    int MesajKarsiKisiId = Convert.ToInt32(MesajList[TMesaj]); TMesaj++;
                    string MesajKarsiKisiAdiSoyadi = MesajList[TMesaj]; TMesaj++;
                    DateTime MesajSonMesajTarihSaat = Convert.ToDateTime(MesajList[TMesaj], new System.Globalization.CultureInfo("tr-TR")); TMesaj++;
                    _IlanMesajlariList.Add(new ModelObject_IlanMesajlari { IlanId = MesajIlanId, Baslik = MesajBaslik, Resim = MesajResim, KarsiKisiId = MesajKarsiKisiId, KarsiKisiAdiSoyadi = MesajKarsiKisiAdiSoyadi, SonMesajTarihSaat = MesajSonMesajTarihSaat });
                }

                return "Başarılı";
            }
            catch
            {
                return "Hata";
            }
        }

        /// <summary>
        /// Loads the messages on listing GelenIlanId between the current user and GelenKarsiKisiId,
        /// oldest first, into _MesajList. The two ids usually come from an _IlanMesajlariList
        /// entry.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> MesajlariSQLdenDoldur(int GelenIlanId, int GelenKarsiKisiId)
        {
            await System.Threading.Tasks.Task.Delay(300);
            _MesajList = new ObservableCollection<ModelObject_Mesaj>();

            try
            {
                // The two OR groups together keep only messages in which both the current user and
                // the counterpart take part, as sender or recipient. ORDER BY TarihSaat gives
                // chronological order.
                string[] MesajList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi("SELECT MesajId, IlanId, GondericiId, AliciId, Mesaj, TarihSaat FROM tMesajlar WHERE IlanId = '" + GelenIlanId + "' AND (GondericiId = '" + App.Global_KullaniciId + "' OR AliciId = '" + App.Global_KullaniciId + "') AND (GondericiId = '" + GelenKarsiKisiId + "' OR AliciId = '" + GelenKarsiKisiId + "') ORDER BY TarihSaat", "tMesajlar");
                int TMesaj = 1;
                for (int i = 0; i < Convert.ToInt32(MesajList[0]); i++)
                {
                    int MesajId = Convert.ToInt32(MesajList[TMesaj]); TMesaj++;
                    int IlanId = Convert.ToInt32(MesajList[TMesaj]); TMesaj++;
                    int GondericiId = Convert.ToInt32(MesajList[TMesaj]); TMesaj++;
                    int AliciId = Convert.ToInt32(MesajList[TMesaj]); TMesaj++;
                    string Mesaj = MesajList[TMesaj]; TMesaj++;
                    DateTime TarihSaat = Convert.ToDateTime(MesajList[TMesaj], new System.Globalization.CultureInfo("tr-TR")); TMesaj++;
                    _MesajList.Add(new ModelObject_Mesaj { MesajId = MesajId, IlanId = IlanId, GondericiId = GondericiId, AliciId = AliciId, Mesaj = Mesaj, TarihSaat = TarihSaat });
                }

                return "Başarılı";
            }
            catch
            {
                return "Hata";
            }
        }

        /// <summary>
        /// Loads the current user's saved vehicle selections into _FavoriAracMarkalarList. Four
        /// values per row are read after the count.
        /// </summary>
        public async static System.Threading.Tasks.Task<string> FavoriAracMarkalariSQLdenDoldur()
        {
            await System.Threading.Tasks.Task.Delay(300);
            _FavoriAracMarkalarList = new ObservableCollection<ModelObject_FavoriAracMarkalar>();

            try
            {
                // ORDER BY KayitId DESC puts the highest record id first.
                string[] MarkaList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi("SELECT KayitId, AracMarka, AracModel, AracTip FROM tFavoriAracMarkalar WHERE KullaniciId = '" + App.Global_KullaniciId + "' ORDER BY KayitId DESC", "tFavoriAracMarkalar");
                int TMarka = 1;
                for (int i = 0; i < Convert.ToInt32(MarkaList[0]); i++)
                {
                    int MarkaKayitId = Convert.ToInt32(MarkaList[TMarka]); TMarka++;
                    string AracMarka = MarkaList[TMarka]; TMarka++;
                    string AracModel = MarkaList[TMarka]; TMarka++;
                    string AracTip = MarkaList[TMarka]; TMarka++;
                    _FavoriAracMarkalarList.Add(new ModelObject_FavoriAracMarkalar { KayitId = MarkaKayitId, AracMarka = AracMarka, AracModel = AracModel, AracTip = AracTip });
                }

                return "Başarılı";
            }
            catch
            {
                return "Hata";
            }
        }

        /// <summary>
        /// Starts Ilk10UrunleriSQLdenDoldur on a thread-pool thread. The returned task finishes
        /// once that method has returned its own task, not when the listings are loaded, and that
        /// inner task's outcome is not passed on to the caller.
        /// </summary>
        public static System.Threading.Tasks.Task Ilk10Task(int KacTane, string GelenLat, string GelenLng)
        {
            return System.Threading.Tasks.Task.Run(() => { Ilk10UrunleriSQLdenDoldur(KacTane, GelenLat, GelenLng); });
        }

        /// <summary>
        /// Fills _Ilk10UrunlerList with the KacTane published listings nearest to the given point,
        /// then queues the gallery rebuild on Tab_Arama. The returned task yields false when there
        /// is no network, true once the rows are read, or carries the exception.
        /// </summary>
        public static System.Threading.Tasks.Task Ilk10UrunleriSQLdenDoldur(int KacTane, string GelenLat, string GelenLng)
        {
            // A TaskCompletionSource lets the method return at once and complete the task later
            // from the ContinueWith below, or right away when offline.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();

            try
            {
                    // When offline, the previous gallery and list are left as they are and no
                    // query is sent.
                    if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        // The collection is replaced on the calling thread, before the worker
                        // starts adding rows to it.
                        _Ilk10UrunlerList = new ObservableCollection<ModelObject_Urunler>();

                        // Querying and parsing run on a worker thread. An exception thrown here
                        // faults this task, and the continuation below turns that into an
                        // exception on tcs instead of reaching the outer catch.
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            // The query has the same 35 columns as the location search, with the
                            // distance aliased Yakinlik. TOP with ORDER BY Yakinlik keeps the
                            // nearest KacTane, e.g. 10.
                            string SorguStr = "SELECT TOP " + KacTane + " KayitId, Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunMarka, UrunDurumu, UretimDurumu, Teilenummer, AdSoyad, Sehir, Ilce, Adres, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, Resim1, Resim2, Resim3, Resim4, Resim5, KaydedenId, KayitTarihi, (SELECT COUNT(KayitId) FROM tFavoriIlanlar WHERE KullaniciId = '" + App.Global_KullaniciId + "' AND IlanId = a.KayitId) as FavoriMi, Goruntuleme,  ((6371 * acos( cos(radians(" + GelenLat.Replace(",", ".") + ")) * cos(radians(lat)) * cos(radians(lng) - radians(" + GelenLng.Replace(",", ".") + ")) + sin(radians(" + GelenLat.Replace(",", ".") + ")) * sin(radians(lat))) * 1000 )) as Yakinlik FROM tIlanlar a WHERE YayindaMi = 'Evet' ORDER BY Yakinlik";

                            string[] UrunList = Xamarin.Forms.DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(SorguStr, "tUrunler");

                            int TUrun = 1;
                            for (int i = 0; i < Convert.ToInt32(UrunList[0]); i++)
                            {
                                int UrunKayitId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                                string UrunBaslik = UrunList[TUrun]; TUrun++;
                                string UrunMetin = UrunList[TUrun]; TUrun++;
                                string UrunFiyat = UrunList[TUrun]; TUrun++;
                                string UrunFiyatVB = UrunList[TUrun]; TUrun++;
                                string UrunHSN = UrunList[TUrun]; TUrun++;
                                string UrunTSN = UrunList[TUrun]; TUrun++;
                                string UrunAracMarka = UrunList[TUrun]; TUrun++;
                                string UrunAracModel = UrunList[TUrun]; TUrun++;
                                string UrunAracTip = UrunList[TUrun]; TUrun++;
                                string UrunUrunGrup1 = UrunList[TUrun]; TUrun++;
                                string UrunUrunGrup2 = UrunList[TUrun]; TUrun++;
                                string UrunUrunMarka = UrunList[TUrun]; TUrun++;
                                string UrunUrunDurumu = UrunList[TUrun]; TUrun++;
                                string UrunUretimDurumu = UrunList[TUrun]; TUrun++;
                                string UrunTeilenummer = UrunList[TUrun]; TUrun++;
                                string UrunAdSoyad = UrunList[TUrun]; TUrun++;
                                string UrunSehir = UrunList[TUrun]; TUrun++;
                                string UrunIlce = UrunList[TUrun]; TUrun++;
                                string UrunAdres = UrunList[TUrun]; TUrun++;
                                string UrunPostaKodu = UrunList[TUrun]; TUrun++;
                                string UrunTel = UrunList[TUrun]; TUrun++;
                                string UrunTelGozuksunMu = UrunList[TUrun]; TUrun++;
                                string UrunLat = UrunList[TUrun]; TUrun++;
                                string UrunLng = UrunList[TUrun]; TUrun++;
                                string UrunResim1 = UrunList[TUrun]; TUrun++;
                                string UrunResim2 = UrunList[TUrun]; TUrun++;
                                string UrunResim3 = UrunList[TUrun]; TUrun++;
                                string UrunResim4 = UrunList[TUrun]; TUrun++;
                                string UrunResim5 = UrunList[TUrun]; TUrun++;
                                int UrunKaydedenId = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                                DateTime UrunKayitTarihi = Convert.ToDateTime(UrunList[TUrun], new System.Globalization.CultureInfo("tr-TR")); TUrun++;
                                int UrunFavoriMi = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                                int UrunGoruntuleme = Convert.ToInt32(UrunList[TUrun]); TUrun++;
                                // The distance is read only to keep the 35-value row offset and is
                                // not stored.
                                string UrunYakinlik = UrunList[TUrun]; TUrun++;

                                bool FavoriMiBool = false;
                                // On top of the favourite count, the user id must not be 0, so no
                                // card is marked as a favourite while App.Global_KullaniciId is 0.
                                if (UrunFavoriMi > 0 && App.Global_KullaniciId != 0) { FavoriMiBool = true; }

                                _Ilk10UrunlerList.Add(new ModelObject_Urunler { KayitId = UrunKayitId, Baslik = UrunBaslik, Metin = UrunMetin, Fiyat = UrunFiyat, FiyatVB = UrunFiyatVB, HSN = UrunHSN, TSN = UrunTSN, AracMarka = UrunAracMarka, AracModel = UrunAracModel, AracTip = UrunAracTip, UrunGrup1 = UrunUrunGrup1, UrunGrup2 = UrunUrunGrup2, UrunMarka = UrunUrunMarka, UrunDurumu = UrunUrunDurumu, UretimDurumu = UrunUretimDurumu, Teilenummer = UrunTeilenummer, AdSoyad = UrunAdSoyad, Sehir = UrunSehir, Ilce = UrunIlce, Adres = UrunAdres, PostaKodu = UrunPostaKodu, Tel = UrunTel, TelGozuksunMu = UrunTelGozuksunMu, Lat = UrunLat, Lng = UrunLng, Resim1 = UrunResim1, Resim2 = UrunResim2, Resim3 = UrunResim3, Resim4 = UrunResim4, Resim5 = UrunResim5, YayindaMi = "Evet", KaydedenId = UrunKaydedenId, KayitTarihi = UrunKayitTarihi, FavoriMi = FavoriMiBool, Goruntuleme = UrunGoruntuleme });
                            }

                            // With no rows, the previous gallery stays on screen unchanged.
                            if (_Ilk10UrunlerList.Count > 0)
                            {
                                // Views can only be changed on the UI thread. This block is queued
                                // there, while the worker goes on to finish the task.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                try
                                {
                                    // The previous gallery is taken out first, so repeated calls
                                    // replace it instead of stacking grids in the tab.
                                    if (Tab_Arama.grid2 != null)
                                    {
                                        Tab_Arama.grid.Children.Remove(Tab_Arama.grid2);
                                    }

                                    // Two equal star columns, so each card takes half the width.
                                    Grid GaleriGrid = new Grid { RowSpacing = 10, ColumnSpacing = 10 };
                                    GaleriGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                                    GaleriGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                    GaleriGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                    Tab_Arama.grid2 = GaleriGrid;

                                    // Adds one 165-unit row for every two listings, rounding up.
                                    // With 5 listings, s goes 1, 2→0, 1, 2→0, 1, which adds 3
                                    // rows.
                                    int s = 0;
                                    for (int k = 0; k < _Ilk10UrunlerList.Count; k++)
                                    {
                                        s++;
                                        if (s == 1) { Tab_Arama.grid2.RowDefinitions.Add(new RowDefinition { Height = 165 }); }
                                        if (s == 2) { s = 0; }
                                    }

                                    // The gallery goes into column 0, row 4 of Tab_Arama.grid.
                                    // Errors in building or placing it are caught and ignored, and
                                    // the card loop below still runs.
                                    Tab_Arama.grid.Children.Add(Tab_Arama.grid2, 0, 4);
                                }
                                catch { }



                                    // Cards fill left to right, two per row: sutun toggles between
                                    // 0 and 1 and satir increases after each right-hand card.
                                    int sutun = 0;
                                    int satir = 0;
                                    for (int j = 0; j < _Ilk10UrunlerList.Count; j++)
                                    {
                                        // A fresh local per iteration, so each tap handler keeps
                                        // its own listing instead of sharing the loop variable.
                                        ModelObject_Urunler SecilenIlan = _Ilk10UrunlerList[j];

                                        var StackLayo = new StackLayout { Padding = new Thickness(0), Spacing = 0 };
                                        StackLayo.Children.Add(new Tab_Arama.CardimizGalerie(_Ilk10UrunlerList[j]));

                                        var TapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                                        StackLayo.GestureRecognizers.Add(TapGestureRecognizer);
                                        // The card shows a short visual press by staying at half
                                        // opacity for 200 ms, then the listing's detail page is
                                        // pushed on the main page's navigation stack.
                                        TapGestureRecognizer.Tapped += async delegate (object sender, EventArgs e)
                                        {
                                            StackLayo.Opacity = 0.5;
                                            await System.Threading.Tasks.Task.Delay(200);
                                            StackLayo.Opacity = 1;
                                            await Application.Current.MainPage.Navigation.PushAsync(new Ilan_Detay(SecilenIlan));
                                        };

                                        try
                                        {
                                            // A failure to add a single card is ignored, so the
                                            // remaining cards are still placed.
                                            Tab_Arama.grid2.Children.Add(StackLayo, sutun, satir);
                                        }
                                        catch { }

                                        // Position example: card j = 3 goes to column 1, row 1,
                                        // after which sutun becomes 0 and satir becomes 2 for card
                                        // j = 4.
                                        if (sutun == 1)
                                        {
                                            satir++;
                                            sutun = 0;
                                        }
                                        else
                                        {
                                            sutun++;
                                        }
                                    }
                                });
                            }
                        }).ContinueWith(t =>
                        {
                            // the task ends once the listings are read (the cards are drawn on the main thread)
                            if (t.IsFaulted) tcs.SetException(t.Exception.InnerExceptions);
                            else tcs.SetResult(true);
                        });
                    }
                    else
                    {
                        // Offline is reported as a false result, not as an exception.
                        tcs.SetResult(false);
                    }
                
            }
            catch (Exception ex)
            {
                // Only errors raised while setting up the work land here, for example from the
                // connectivity check. Errors from the query thread reach tcs through the
                // continuation.
                tcs.SetException(ex);
            }

            // Awaiting this task waits for the rows to be read but not for the cards to be drawn.
            return tcs.Task;
        }
    }
}
