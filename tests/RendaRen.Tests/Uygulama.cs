using System;
using System.IO;
using System.Linq;
using System.Threading;
using RendaRen;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>
    /// Starts the app once, the way the launcher starts it, with its own data and storage folders.
    /// </summary>
    public class Uygulama : IDisposable
    {
        public static readonly string Klasor = Path.Combine(Path.GetTempPath(), "rendaren-test-" + Guid.NewGuid().ToString("N"));

        public Uygulama()
        {
            Environment.SetEnvironmentVariable("RENDAREN_DATA", Path.Combine(Klasor, "data"));
            Environment.SetEnvironmentVariable("RENDAREN_STORAGE", Path.Combine(Klasor, "storage"));
            System.GC.KeepAlive(typeof(RendaRen.Droid.MainActivity));
            Android.App.Launcher.Start();
        }

        public static WebServisimiz WS => DependencyService.Get<WebServisimiz>();

        /// <summary>Waits until the condition holds (work the app leaves to background tasks), at most 10 s.</summary>
        public static bool Bekle(Func<bool> kosul)
        {
            for (int i = 0; i < 100 && !kosul(); i++) Thread.Sleep(100);
            return kosul();
        }

        /// <summary>Runs a statement on the app's database, its values as parameters @p0, @p1, …; returns the first cell.</summary>
        public static object Db(string sql, params object[] degerler)
        {
            string baglanti = Environment.GetEnvironmentVariable("RENDAREN_DB") ?? "Host=localhost;Database=rendaren;Username=rendaren;Password=rendaren";
            using (var c = new Npgsql.NpgsqlConnection(baglanti))
            using (var komut = new Npgsql.NpgsqlCommand(sql, c))
            {
                c.Open();
                for (int i = 0; i < degerler.Length; i++) komut.Parameters.AddWithValue("p" + i, degerler[i]);
                var sonuc = komut.ExecuteScalar();
                return sonuc is DBNull ? null : sonuc;
            }
        }

        public static int DbSayi(string sql, params object[] degerler) => Convert.ToInt32(Db(sql, degerler));

        /// <summary>Until disposed, the backend fails each INSERT, UPDATE or DELETE (islem) on the table: a trigger that raises.</summary>
        public static IDisposable SunucuHatasi(string tablo, string islem)
        {
            Db("CREATE OR REPLACE FUNCTION test_hatasi() RETURNS trigger LANGUAGE plpgsql AS $$ BEGIN RAISE EXCEPTION 'test'; END $$");
            Db("CREATE TRIGGER test_hatasi BEFORE " + islem + " ON " + tablo + " FOR EACH ROW EXECUTE FUNCTION test_hatasi()");
            return new Sonra(() => Db("DROP TRIGGER test_hatasi ON " + tablo));
        }

        /// <summary>Until disposed, the storage is down (uploads fail).</summary>
        public static IDisposable DepoKapali()
        {
            FireBaseBizimPCL.Kapali = true;
            return new Sonra(() => FireBaseBizimPCL.Kapali = false);
        }

        sealed class Sonra : IDisposable
        {
            readonly Action eylem;
            public Sonra(Action eylem) { this.eylem = eylem; }
            public void Dispose() => eylem();
        }

        /// <summary>Restarts the app as a guest, the way the launcher starts it.</summary>
        public static void YenidenBaslat()
        {
            Android.App.Launcher.Stop();
            Android.App.Launcher.Start();
        }

        /// <summary>The backend's mails to this address (its outbox folder), oldest first.</summary>
        public static string[] Mailler(string EPosta)
        {
            string kok = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(kok, "RendaRen.slnx"))) kok = Path.GetDirectoryName(kok);
            string klasor = Environment.GetEnvironmentVariable("RENDAREN_OUTBOX") ?? Path.Combine(kok, "var", "outbox");
            return Directory.GetFiles(klasor, "*.txt").OrderBy(f => f).Select(File.ReadAllText)
                .Where(m => m.StartsWith("To: " + EPosta + "\n")).ToArray();
        }

        public void Dispose()
        {
            Android.App.Launcher.Stop();
        }
    }

    [CollectionDefinition("Uygulama")]
    public class UygulamaKoleksiyonu : ICollectionFixture<Uygulama> { }
}
