/*
 * Exercises the web service through Uygulama.WS, the same instance the app resolves, and
 * cross-checks its answers with direct reads through Uygulama.Db and Uygulama.DbSayi and with the
 * mails that Uygulama.Mailler captures. The first test fixes the return shape of each scalar call
 * and the value each call gives when it fails. The second test sends T-SQL forms that must run on
 * PostgreSQL, and the third walks the account calls from registration to a forgotten password.
 * Each test works under its own marker rows and deletes them at its end.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>
    /// The backend's contracts, through DS_WS as the app joins it (DependencyService.Get&lt;WebServisimiz&gt;()).
    /// </summary>
    [Collection("Uygulama")]
    public class Backend
    {
        static WebServisimiz WS => Uygulama.WS;

        [Fact]
        public void ExecScalarCalls_AnswerTheirContracts_AndFailuresTheirOwnValue()
        {
            // Any WS-Test row left over from an earlier run is cleared first, and this call also
            // shows that a successful command answers "Başarılı".
            Assert.Equal("Başarılı", WS.ExecScalar_CmdKontrollu("DELETE tCheckList WHERE IsinAdi = 'WS-Test'"));
            // A command on a table that doesn't exist must return some other text, not the success
            // word.
            Assert.NotEqual("Başarılı", WS.ExecScalar_CmdKontrollu("UPDATE tYok SET A = 1"));
            // Each call has its own failure value: 0 for the int call, null for the string call
            // when no row matches, and an empty array for the row call.
            Assert.Equal(0, WS.ExecScalar_Cmdint("SELECT COUNT(*) FROM tYok"));
            Assert.Null(WS.ExecScalar_Cmdstring("SELECT Sehir FROM tPostaKodlari WHERE PostaKodu = 'yok'"));
            Assert.Equal("Berlin", WS.ExecScalar_Cmdstring("SELECT Sehir FROM tPostaKodlari WHERE PostaKodu = '10178'"));
            Assert.Empty(WS.ExecScalar_CmdstringDizisi("SELECT A FROM tYok", "tYok"));

            // The OUTPUT clause hands back the new KayitId as the scalar, and the direct read
            // below must find the same id.
            int id = WS.ExecScalar_Cmdint("INSERT INTO tCheckList (IsinAdi, Aciklama, Platform, Sonuc, TarihSaat) OUTPUT inserted.KayitId VALUES ('WS-Test', NULL, 'Android', 'Devam Ediyor', sysdatetime())");
            Assert.Equal(id, Uygulama.DbSayi("SELECT KayitId FROM tCheckList WHERE IsinAdi = 'WS-Test'"));
            string[] satir = WS.ExecScalar_CmdstringDizisi("SELECT IsinAdi, Aciklama, TarihSaat FROM tCheckList WHERE IsinAdi = 'WS-Test'", "tCheckList");
            // The row array starts with "1", ahead of the column values. So IsinAdi sits at index
            // 1, the NULL Aciklama comes back as "" at index 2, and TarihSaat is at index 3.
            Assert.Equal(new[] { "1", "WS-Test", "" }, satir.Take(3));
            // The timestamp text is a two-digit day and month, a four-digit year, then hours,
            // minutes and seconds.
            Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d$", satir[3]);
            Assert.Equal("Başarılı", WS.ExecScalar_CmdKontrollu("DELETE tCheckList WHERE IsinAdi = 'WS-Test'"));
            Assert.Equal(0, WS.ExecScalar_Cmdint("SELECT COUNT(*) FROM tCheckList WHERE IsinAdi = 'WS-Test'"));
        }

        [Fact]
        public void TSqlForms_RunOnPostgreSql()
        {
            // several statements in one call, '' where an int is wanted, text Lat/Lng in radians()/cos()
            Assert.Equal("Başarılı", WS.ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KaydedenId = -777; " +
                "INSERT INTO tIlanlar (Baslik, KaydedenId, Lat, Lng, YayindaMi) VALUES ('TSQL A', -777, '52,52', '13.41', 'Evet') " +
                "INSERT INTO tIlanlar (Baslik, KaydedenId, Lat, Lng, YayindaMi, Goruntuleme) VALUES ('TSQL B', -777, '52.60', '13.41', 'Evet', '')"));
            // This is a great-circle distance in kilometres from 52.52, 13.41. B lies 0.08 degrees
            // further north, about 9 km away, so A comes first only if its text '52,52' is read as
            // 52.52.
            string[] yakin = WS.ExecScalar_CmdstringDizisi("SELECT TOP 1 Baslik, (6371 * acos(cos(radians(52.52)) * cos(radians(lat)) * cos(radians(lng) - radians(13.41)) + sin(radians(52.52)) * sin(radians(lat)))) AS d FROM tIlanlar WHERE KaydedenId = -777 ORDER BY d", "tIlanlar");
            Assert.Equal(new[] { "1", "TSQL A" }, yakin.Take(2));
            // TOP inside a subquery, CROSS APPLY
            Assert.Equal(2, WS.ExecScalar_Cmdint("SELECT COUNT(*) FROM tIlanlar a CROSS APPLY (SELECT TOP 1 b.KayitId FROM tIlanlar b WHERE b.KayitId = a.KayitId) x WHERE a.KayitId IN (SELECT TOP 5 KayitId FROM tIlanlar WHERE KaydedenId = -777)"));
            Assert.Equal("Başarılı", WS.ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KaydedenId = -777"));
            Assert.Equal(0, Uygulama.DbSayi("SELECT COUNT(*) FROM tIlanlar WHERE KaydedenId = -777"));
        }

        [Fact]
        public void Account_RegisterActivateResendForgot_EachResult()
        {
            // The address is new on each run, so the mail lookups see only this test's messages.
            string eposta = "t" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.org";
            Assert.Equal("Başarılı", WS.cmd_KayitOl("Test Kisi", eposta, "0301234", "geheim1"));
            Assert.NotEqual("Aktif", Uygulama.Db("SELECT Durumu::text FROM tUsers WHERE EPosta = @p0", eposta));
            // Registering must send exactly one mail, and the activation code is read from its
            // text.
            string kod = Regex.Match(Uygulama.Mailler(eposta).Single(), @"Aktivierungscode lautet: (\w+)").Groups[1].Value;

            Assert.Equal("Hesap Yok", WS.cmd_HesapAktivasyon("niemand-" + eposta, kod));
            // Appending a digit gives a code that cannot match.
            Assert.Equal("Aktivasyon Kodu Yanlış", WS.cmd_HesapAktivasyon(eposta, kod + "9"));
            Assert.Equal("E-posta gönderilmiştir", WS.cmd_OnayKoduMailiGonder(eposta));
            // A resend adds a second mail and keeps the first.
            Assert.Equal(2, Uygulama.Mailler(eposta).Length);
            Assert.Equal("Başarılı", WS.cmd_HesapAktivasyon(eposta, kod));
            Assert.Equal("Aktif", Uygulama.Db("SELECT Durumu::text FROM tUsers WHERE EPosta = @p0", eposta));
            // Activating an account that is already active reports that state and does not succeed
            // again.
            Assert.Equal("Aktif Hesap", WS.cmd_HesapAktivasyon(eposta, kod));

            WS.SifreUnuttumMailiGonder(eposta);
            // The forgotten-password mail carries the stored password itself.
            Assert.Contains("geheim1", Uygulama.Mailler(eposta).Last());
            Uygulama.Db("DELETE FROM tUsers WHERE EPosta = @p0", eposta);
        }
    }
}
