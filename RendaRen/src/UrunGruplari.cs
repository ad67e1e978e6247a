/*
 * Loads product groups from the tUrunGruplari table through WebServisimiz. Getir fills the
 * top-level Grup1 lists, and UrunGrupDetayGetir fills the Grup2 entries of one Grup1. Both replace
 * their shared Classlar collections before querying and read the reply as a count followed by one
 * value per row.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace RendaRen
{
    class UrunGruplari : ModelObject
    {
        static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Unlike AracMarkalari.Getir, this has no connectivity check and resets the lists first.
        /// Offline or on failure, the lists end up empty or partly filled.
        /// </summary>
        public static void Getir()
        {
            Classlar._UrunGruplari1List_string = new ObservableCollection<string>();
            Classlar._UrunGruplari1List_obs = new ObservableCollection<ModelObject_UrunGruplari>();
            try
            {
                string cmd = "SELECT Grup1 FROM tUrunGruplari GROUP BY Grup1 ORDER BY Grup1";
                string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tUrunGruplari");
                int k = 1;
                for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                {
                    string Grup1 = ss[k];
                    k++;
                    Classlar._UrunGruplari1List_obs.Add(new ModelObject_UrunGruplari { Grup1 = Grup1 });
                    Classlar._UrunGruplari1List_string.Add(Grup1);
                }
            }
            catch
            {
                
            }
        }

        public static async Task<string> UrunGrupDetayGetir(string GelenGrup1)
        {
            await Task.Delay(300);
            Classlar._UrunGruplariDetayList = new ObservableCollection<ModelObject_UrunGruplari>();
            try
            {
                // Without GROUP BY, a Grup2 stored in several rows appears that many times. "Alle"
                // is then placed at index 0 with an empty Grup2Resim.
                string cmd = "SELECT Grup2 FROM tUrunGruplari WHERE Grup1 = '" + SqlMetin(GelenGrup1) + "' ORDER BY Grup2";
                string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tUrunGruplari");
                int k = 1;
                for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                {
                    string Grup2 = ss[k];
                    k++;
                    Classlar._UrunGruplariDetayList.Add(new ModelObject_UrunGruplari { Grup2 = Grup2 });
                }
                Classlar._UrunGruplariDetayList.Insert(0, new ModelObject_UrunGruplari { Grup2 = "Alle", Grup2Resim = "" });
                return "Başarılı";
            }
            catch
            {
                return "Hata";
            }
        }
    }
}
