/*
 * Declares the interfaces that platform code implements and that pages obtain through
 * DependencyService.Get<T>(). They cover calling, messaging and email, device details, file and
 * key-value storage, a loading overlay, image resizing, and a web service that runs SQL text with
 * positional parameters. The password pages below use only WebServisimiz.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace RendaRen
{
	public interface DS_AraEpostaMesaj
	{
		void Ara(string TelefonNo);
		void Mesaj(string TelefonNo);
		void Eposta(string EPosta);
	}

	public interface DS_CihazBilgileri
	{
		string GetIMEI();
		string GetTlfNo();
		string GetMarkaModel();
		void OpenStore();

	}
	public interface DS_DosyaIslemleri
	{
		string DosyaKaydet(string filename, string[] text);
		string[] DosyaOku(string filename);
		string DosyaVarMi(string filename);
		void DosyaSil(string filename);
		void SaveString(string key, string value);
		string GetString(string key);
		byte[] URLToByte(string URL);

		void DeleteFirebase(string KlasorAdi, string DosyaAdi);

	}

	public interface DS_LoadingYap
	{
		void LoadingAc(string GelenKelime);
		void LoadingKapat();
	}

	public interface DS_ResimResize
	{
		byte[] ResizeImage(byte[] ImageData, float EnYuksek);
	}

	public interface WebServisimiz
	{
		// Parametreler: the values of @p0, @p1, ... in the command
		string ExecScalar_CmdKontrollu(string Kod, params string[] Parametreler);
		/// <summary>
		/// The password-change page passes a COUNT query here and treats a result of 0 as "no
		/// matching row".
		/// </summary>
		int ExecScalar_Cmdint(string cmd, params string[] Parametreler);
		string ExecScalar_Cmdstring(string Kod, params string[] Parametreler);
		string[] ExecScalar_CmdstringDizisi(string Kod, string TabloAdi, params string[] Parametreler);

		string SifreUnuttumMailiGonder(string GelenEmail);

		string cmd_KayitOl(string AdiSoyadi, string EPosta, string Tel, string Pass);

		string cmd_HesapAktivasyon(string EPosta, string GelenAktivasyonKodu);

		string cmd_OnayKoduMailiGonder(string EPosta);
	}
}
