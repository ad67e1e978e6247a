/*
 * Plain data models derive from ModelObject and carry mostly settable properties, while a few
 * read-only properties derive display values from them. Image properties build a storage path by
 * wrapping a stored file name between App.StorageAdres and App.StorageAdresSon. In
 * ModelObject_Urunler, setting YayindaMi raises change notifications for itself and for Resim1G,
 * because Resim1G's result depends on it.
 */
using System;


namespace RendaRen
{
    public class ModelObject_PostaKodlari : ModelObject
    {
        /// <summary>
        /// Joins the three parts as "code - district, city", so PostaKodu "10115", Ilce "Mitte" and
        /// Sehir "Berlin" give "10115 - Mitte, Berlin"; a null part becomes empty text in the
        /// concatenation.
        /// </summary>
        public string PostaKoduTum
        {
            get { return PostaKodu + " - " + Ilce + ", " + Sehir; }
            // The setter discards any assigned value, so the combined text can only change through
            // its three parts.
            set { }

        }
        public string PostaKodu { get; set; }
        public string Ilce { get; set; }
        public string Sehir { get; set; }
        public string Lat { get; set; }
        public string Lng { get; set; }

    }

    public class ModelObject_Mesaj : ModelObject
    {
        public int MesajId { get; set; }
        public int IlanId { get; set; }
        public int GondericiId { get; set; }
        public int AliciId { get; set; }
        public string Mesaj { get; set; }
        public DateTime TarihSaat { get; set; }
    }

    public class ModelObject_IlanMesajlari : ModelObject
    {
        public int IlanId { get; set; }
        public string Baslik { get; set; }
        public string Resim { get; set; }
        public int KarsiKisiId { get; set; }
        public string KarsiKisiAdiSoyadi { get; set; }

        public DateTime SonMesajTarihSaat { get; set; }

        /// <summary>
        /// Wraps Resim between the storage prefix and suffix; a null Resim leaves just prefix plus
        /// suffix.
        /// </summary>
        public string ResimG { get { return App.StorageAdres + Resim + App.StorageAdresSon; } }

    }

    public class ModelObject_Urunler : ModelObject
    {
        public int KayitId { get; set; }
        public string Baslik { get; set; }
        public string Metin { get; set; }
        public string Fiyat { get; set; }
        public string FiyatVB { get; set; }
        public string HSN { get; set; }
        public string TSN { get; set; }
        public string AracMarka { get; set; }
        public string AracModel { get; set; }
        public string AracTip { get; set; }
        public string UrunGrup1 { get; set; }
        public string UrunGrup2 { get; set; }
        public string UrunMarka { get; set; }
        public string UrunDurumu { get; set; }
        public string UretimDurumu { get; set; }
        public string Teilenummer { get; set; }

        public string AdSoyad { get; set; }
        public string Sehir { get; set; }
        public string Ilce { get; set; }
        public string Adres { get; set; }
        public string PostaKodu { get; set; }

        public string Tel { get; set; }
        public string TelGozuksunMu { get; set; }


        public string Lat { get; set; }
        public string Lng { get; set; }

        public string Resim1 { get; set; }
        public string Resim2 { get; set; }
        public string Resim3 { get; set; }
        public string Resim4 { get; set; }
        public string Resim5 { get; set; }

        /// <summary>
        /// Counts the image slots whose value is not the empty string; Resim1 "a", Resim2 "b" and
        /// the other three "" give 2, while a null slot is counted because only "" is excluded.
        /// </summary>
        public int ResimSayisi
        {
            get
            {
                int _ResimSayisi = 0;
                if (Resim1 != "") { _ResimSayisi++; }
                if (Resim2 != "") { _ResimSayisi++; }
                if (Resim3 != "") { _ResimSayisi++; }
                if (Resim4 != "") { _ResimSayisi++; }
                if (Resim5 != "") { _ResimSayisi++; }
                return _ResimSayisi;

            }
        }

        public int KaydedenId { get; set; }
        public DateTime KayitTarihi { get; set; }

        public bool FavoriMi { get; set; }

        /// <summary>
        /// Starts as "" rather than null, so Resim1G can compare it before YayindaMi is ever set.
        /// </summary>
        private string _YayindaMi = "";
        public string YayindaMi
        {
            get { return _YayindaMi; }
            set
            {
                _YayindaMi = value;
                RaisePropertyChanged("YayindaMi");
                // Resim1G has no setter of its own and depends on YayindaMi, so without this
                // notification a bound image would keep its old value after the status changes.
                RaisePropertyChanged("Resim1G");
            }
        }

        public int Goruntuleme { get; set; }

        public string Resim1G
        {
            get
            {
                // Only the exact, case-sensitive text "Evet" yields the storage path for Resim1;
                // any other status, including "", returns the fixed file name "Deaktiv.png".
                if (YayindaMi == "Evet")
                    return App.StorageAdres + Resim1 + App.StorageAdresSon;
                else
                    return "Deaktiv.png";
            }
        }

    }


    public class ModelObject_UrunGruplari : ModelObject
    {
        public string Grup1 { get; set; }
        public string Grup1Resim { get; set; }
        public string Grup2 { get; set; }
        public string Grup2Resim { get; set; }
    }

    public class ModelObject_AracMarkalari : ModelObject
    {
        public string Marka { get; set; }
        public string Model { get; set; }
        public string Tip { get; set; }
        public string HSNTSN { get; set; }
        public string Icon { get; set; }
    }

    public class ModelObject_FavoriAracMarkalar : ModelObject
    {
        public int KayitId { get; set; }
        public string AracMarka { get; set; }
        public string AracModel { get; set; }
        public string AracTip { get; set; }

    }

}
