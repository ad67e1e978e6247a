// Stand-in for Firebase Storage (a server) as the app's storage client FireBaseBizimPCL calls it: the
// objects are kept as files in one local folder, named by the setting RENDAREN_STORAGE (default var/storage).
using System;
using System.IO;
using System.Threading.Tasks;

namespace RendaRen
{
    public class FireBaseBizimPCL
    {
        /// <summary>A storage outage: while set (only by a test's own call), PutAsync fails.</summary>
        public static bool Kapali;

        readonly string yol;

        public FireBaseBizimPCL(string bucket, object options) : this(DepoKlasoru()) { }

        FireBaseBizimPCL(string yol) { this.yol = yol; }

        public static string DepoKlasoru() => Environment.GetEnvironmentVariable("RENDAREN_STORAGE") ?? Path.Combine("var", "storage");

        public FireBaseBizimPCL Child(string name) => new FireBaseBizimPCL(Path.Combine(yol, name));

        public async Task<string> PutAsync(Stream stream)
        {
            if (Kapali) throw new IOException("Storage unavailable");
            Directory.CreateDirectory(Path.GetDirectoryName(yol));
            using (var dosya = File.Create(yol))
            {
                await stream.CopyToAsync(dosya);
            }
            return yol;
        }
    }
}
