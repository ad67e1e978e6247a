/*
 * Loads vehicle brands, models and types from the tAracMarkalari table through the WebServisimiz
 * dependency service, and looks up HSNTSN values in both directions. Every public method first
 * checks CrossConnectivity and builds its SQL as text, with string values passed through SqlMetin.
 * Every public method also catches all exceptions without rethrowing. Results go either into
 * shared Classlar collections, which are replaced on each online call, or straight into a caller's
 * Picker. Models are queried per brand and types per brand and model, and those two lists start
 * with a catch-all entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace RendaRen
{
    class AracMarkalari : ModelObject
    {
        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. Null stays null, and string concatenation turns it into an empty literal
        /// ''.
        /// </summary>
        static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Fills _MarkaList_obs (brand and icon) and _MarkaList_string (brand only) index for
        /// index. Offline, both lists keep their old content.
        /// </summary>
        public static void Getir()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    Classlar._MarkaList_string = new ObservableCollection<string>();
                    Classlar._MarkaList_obs = new ObservableCollection<ModelObject_AracMarkalari>();
                    // Grouping on both Marka and Icon lists a brand once per distinct icon.
                    string cmd = "SELECT Marka, Icon FROM tAracMarkalari GROUP BY Marka, Icon ORDER BY Marka";
                    // The reply is read as ss[0] = row count, followed by the selected columns row
                    // by row. For example, {"2","A","a.png","B","b.png"} gives A/a.png and
                    // B/b.png.
                    string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari");
                    int k = 1;
                    for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                    {
                        string Marka = ss[k];
                        k++;
                        string Icon = ss[k];
                        k++;
                        Classlar._MarkaList_obs.Add(new ModelObject_AracMarkalari { Marka = Marka, Icon = Icon });
                        Classlar._MarkaList_string.Add(Marka);
                    }
                }
            }
            catch 
            {
                
            }
        }
        /// <summary>
        /// Returns "Başarılı" after refilling _ModelList_obs. It returns "Hata" when offline, where
        /// the old list is kept, or on an exception, where the new list is left empty or partly
        /// filled.
        /// </summary>
        public static async Task<string> ModelleriGetir(string GelenMarka)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The await hands control back to the caller before the blocking web call runs
                    // in the continuation.
                    await Task.Delay(300);
                    Classlar._ModelList_obs = new ObservableCollection<ModelObject_AracMarkalari>();
                    string cmd = "SELECT Model, Icon FROM tAracMarkalari WHERE Marka = '" + SqlMetin(GelenMarka) + "' GROUP BY Model,Icon ORDER BY Model";
                    string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari");
                    int k = 1;
                    for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                    {
                        string Model = ss[k];
                        k++;
                        string Icon = ss[k];
                        k++;
                        Classlar._ModelList_obs.Add(new ModelObject_AracMarkalari { Marka = GelenMarka, Model = Model, Icon = Icon });
                    }
                    // Inserted after the loop, so the catch-all entry sits at index 0 whatever the
                    // model count.
                    Classlar._ModelList_obs.Insert(0, new ModelObject_AracMarkalari { Marka = GelenMarka, Model = "Alle Modellen", Icon = "" });
                    return "Başarılı";
                }
                return "Hata";
            }
            catch 
            {
                return "Hata";
            }
        }

        /// <summary>
        /// Appends "Alle" and then the brand's models to the picker's existing Items, then selects
        /// "Alle". The brand "Kein Marke" gets only "Alle" and no query. Offline, the picker is
        /// left untouched.
        /// </summary>
        public static void ModelleriGetirPickere(string GelenMarka, Picker GelenPicker)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    GelenPicker.Items.Add("Alle");
                    if (GelenMarka == "Kein Marke")
                    {
                        GelenPicker.SelectedItem = "Alle";
                        return;
                    }
                    // Only Model is selected and grouped, so a model appears once however many
                    // types or icons it has.
                    string cmd = "SELECT Model FROM tAracMarkalari WHERE Marka = '" + SqlMetin(GelenMarka) + "' GROUP BY Model ORDER BY Model";
                    string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari");
                    int k = 1;
                    for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                    {
                        string Model = ss[k];
                        k++;
                        GelenPicker.Items.Add(Model);
                    }
                    GelenPicker.SelectedItem = "Alle";
                }
            }
            catch 
            {
                
            }
        }
        /// <summary>
        /// Needs an exact brand, model and type match. "NO" also comes back for type "Alle", when
        /// offline and on any exception, so callers see these cases alike.
        /// </summary>
        public static string HSNTSNiGetir(string GelenMarka, string GelenModel, string GelenTip)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    string ss = "NO";
                    if (GelenTip == "Alle")
                    {
                        return ss;
                    }
                    string cmd = "SELECT TOP 1 HSNTSN FROM tAracMarkalari WHERE Marka = '" + SqlMetin(GelenMarka) + "' AND Model = '" + SqlMetin(GelenModel) + "' AND Tip = '" + SqlMetin(GelenTip) + "' ";
                    // Index 1 is the first column of the first row. If the reply has no such
                    // element, the resulting exception ends in "NO".
                    ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari")[1];
                    return ss;
                }
                return "NO";
            }
            catch
            {
                return "NO";
            }
        }

        /// <summary>
        /// Matches HSN and TSN, upper-cased and joined by '|', anywhere inside HSNTSN. For example,
        /// "ab12" and "x9y" give the pattern '%AB12|X9Y%'. A null argument throws in ToUpper, and
        /// the method returns null.
        /// </summary>
        public static ModelObject_AracMarkalari HSNTSNdenAracBul(string HSN, string TSN)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    HSN = HSN.ToUpper();
                    TSN = TSN.ToUpper();
                    string cmd = "SELECT TOP 1 Marka, Model, Tip FROM tAracMarkalari WHERE HSNTSN LIKE '%" + SqlMetin(HSN) + "|" + SqlMetin(TSN) + "%' ";
                    string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari");
                    // Only the first row is read, with positions 1 to 3 in select order; the count
                    // in ss[0] is not checked.
                    int k = 1;
                    string Marka = ss[k];
                    k++;
                    string Model = ss[k];
                    k++;
                    string Tip = ss[k];
                    k++;
                    return new ModelObject_AracMarkalari { Marka = Marka, Model = Model, Tip = Tip };
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Follows the same pattern as ModelleriGetir one level down: it fills _TipList_obs for one
        /// brand and model and heads it with "Alle Typen".
        /// </summary>
        public static async Task<string> TipleriGetir(string GelenMarka, string GelenModel)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await Task.Delay(300);
                    Classlar._TipList_obs = new ObservableCollection<ModelObject_AracMarkalari>();
                    string cmd = "SELECT Tip, Icon FROM tAracMarkalari WHERE Marka = '" + SqlMetin(GelenMarka) + "' AND Model = '" + SqlMetin(GelenModel) + "' GROUP BY Tip,Icon ORDER BY Tip";
                    string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari");
                    int k = 1;
                    for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                    {
                        string Tip = ss[k];
                        k++;
                        string Icon = ss[k];
                        k++;
                        Classlar._TipList_obs.Add(new ModelObject_AracMarkalari { Marka = GelenMarka, Model = GelenModel, Tip = Tip, Icon = Icon });
                    }
                    Classlar._TipList_obs.Insert(0, new ModelObject_AracMarkalari { Marka = GelenMarka, Model = GelenModel, Tip = "Alle Typen", Icon = "" });
                    return "Başarılı";
                }
                return "Hata";
            }
            catch 
            {
                return "Hata";
            }
        }
        /// <summary>
        /// Uses the same append-and-select rules as ModelleriGetirPickere. Model "Alle", the first
        /// item that method adds, short-cuts to a picker holding only "Alle".
        /// </summary>
        public static void TipleriGetirPickere(string GelenMarka, string GelenModel, Picker GelenPicker)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    GelenPicker.Items.Add("Alle");
                    if (GelenModel == "Alle")
                    {
                        GelenPicker.SelectedItem = "Alle";
                        return;
                    }
                    string cmd = "SELECT Tip FROM tAracMarkalari WHERE Marka = '" + SqlMetin(GelenMarka) + "' AND Model = '" + SqlMetin(GelenModel) + "' GROUP BY Tip ORDER BY Tip";
                    string[] ss = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(cmd, "tAracMarkalari");
                    int k = 1;
                    for (int i = 0; i < Convert.ToInt32(ss[0]); i++)
                    {
                        string Tip = ss[k];
                        k++;
                        GelenPicker.Items.Add(Tip);
                    }
                    GelenPicker.SelectedItem = "Alle";
                }
            }
            catch 
            {
                
            }
        }

    }
}
