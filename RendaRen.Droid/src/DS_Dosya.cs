/*
 * Gives shared code file, preference, download and Firebase Storage operations, and is registered
 * through the Dependency attribute as the DS_DosyaIslemleri implementation. The four file methods
 * each resolve a bare file name against the Personal special folder. A file saved by DosyaKaydet
 * is therefore found by DosyaOku, DosyaVarMi and DosyaSil only when the same name is passed.
 * SaveString and GetString share the "SYSMobil" preferences store. The Firebase methods build each
 * object path as folder, "/", file name under one fixed bucket reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.Net;

[assembly: Xamarin.Forms.Dependency(typeof(RendaRen.Droid.DS_Dosya))]
namespace RendaRen.Droid
{
    public class DS_Dosya : DS_DosyaIslemleri
    {
        public string DosyaKaydet(string filename, string[] text)
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            string filePath = Path.Combine(documentsPath, filename);

            // Any existing file is removed before writing. WriteAllLines then writes each array
            // element as its own line.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            System.IO.File.WriteAllLines(filePath, text);

            // Returns the full path rather than the name it was given, so callers learn the
            // absolute location.
            return filePath;
        }
        public string[] DosyaOku(string filename)
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            string filePath = Path.Combine(documentsPath, filename);

            // Throws if the file does not exist, so callers can check DosyaVarMi first.
            string[] allrows = System.IO.File.ReadAllLines(filePath);

            return allrows;
        }
        public string DosyaVarMi(string filename)
        {
            // The result is a string rather than a bool: "Evet" when the file exists and "Hayır"
            // when it does not.
            string Geri = "";

            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            string filePath = Path.Combine(documentsPath, filename);

            if (File.Exists(filePath))
            {                
                Geri = "Evet";
            }
            else
            {
                Geri = "Hayır";
            }

            return Geri;
        }
        public void DosyaSil(string filename)
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            string filePath = Path.Combine(documentsPath, filename);

            // A missing file is skipped without error, so calling this twice is harmless.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
        public void SaveString(string key, string value)
        {
            // Both preference methods open the same "SYSMobil" store, so values written here are
            // the ones GetString reads back.
            Android.Content.ISharedPreferences ipref = Forms.Context.GetSharedPreferences("SYSMobil", Android.Content.FileCreationMode.Append);
            Android.Content.ISharedPreferencesEditor editor = ipref.Edit();
            editor.Remove(key);
            editor.PutString(key, value);
            // Commit writes synchronously. Within the same edit, the Remove is followed by
            // PutString, so the key ends up holding the new value.
            editor.Commit();
        }
        public string GetString(string key)
        {
            Android.Content.ISharedPreferences ipref = Forms.Context.GetSharedPreferences("SYSMobil", Android.Content.FileCreationMode.Append);
            // A key that was never saved returns an empty string rather than null.
            return ipref.GetString(key, string.Empty);
        }
        public byte[] URLToByte(string URL)
        {
            using (WebClient webClient = new WebClient())
            {
                try
                {
                    // Any download failure, such as a bad URL or a network error, returns null, so
                    // callers must check for null before using the bytes.
                    byte[] data = webClient.DownloadData(URL);
                    return data;
                }
                catch
                {                    
                    return null;
                }
            }
        }
        public void UploadFirebase(byte[] Byte, string KlasorAdi, string DosyaAdi)
        {
            Firebase.Storage.FirebaseStorage storage = Firebase.Storage.FirebaseStorage.Instance;
            var storageRef = storage.GetReferenceFromUrl("gs://YOUR_FIREBASE_BUCKET.appspot.com");

            var dosyaRef = storageRef.Child(KlasorAdi + "/" + DosyaAdi);
            // PutBytes starts the upload and returns without waiting, and this method does not
            // observe whether it succeeds.
            dosyaRef.PutBytes(Byte);
        }
        public void DeleteFirebase(string KlasorAdi, string DosyaAdi)
        {
            Firebase.Storage.FirebaseStorage storage = Firebase.Storage.FirebaseStorage.Instance;
            var storageRef = storage.GetReferenceFromUrl("gs://YOUR_FIREBASE_BUCKET.appspot.com");

            var dosyaRef = storageRef.Child(KlasorAdi + "/" + DosyaAdi);
            // Delete is started and not awaited, so its outcome is not reported to the caller.
            dosyaRef.Delete();
        }
    }
}
