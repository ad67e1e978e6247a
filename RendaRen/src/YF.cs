using System.Globalization;

namespace RendaRen
{
    /// <summary>
    /// Yardımcı fonksiyonlar.
    /// </summary>
    public static class YF
    {
        /// <summary>
        /// Reads a coordinate stored as text, with a decimal comma ("52,5") or a decimal point ("52.5").
        /// </summary>
        public static double KoordinatCevir(string Koordinat)
        {
            return double.Parse(Koordinat.Replace(',', '.'), CultureInfo.InvariantCulture);
        }
    }
}
