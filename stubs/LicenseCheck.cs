// Stand-in for the Bellabex LicenseCheck library (not served by any registry). The licence server
// part ALWAYS REFUSES: LicenseManager never contacts anything and returns rights with Success false
// (ErrorNumber 1 for a missing key, -2 "could not connect to the licence website" otherwise), so
// the launcher stays in demo mode. The local key store in Utils is real: the key and limits are
// AES-encrypted (key = SHA256 of machine name + user name, random IV written before the data) into
// %LocalAppData%\LicenseCheck\LauncherV2.key.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Bellabex.LicenseCheck.Models;
using Bellabex.LicenseCheck.Rights;

namespace Bellabex.LicenseCheck.Models
{
    public enum AppId
    {
        LauncherV2
    }
}

namespace Bellabex.LicenseCheck.Rights
{
    public class RightDetail
    {
        public int ProgramLimit { get; set; }

        public int CategoryLimit { get; set; }
    }

    // A new instance grants nothing: Success false and both limits 0.
    public class LauncherV2Rights
    {
        public LauncherV2Rights()
        {
            RightDetail = new RightDetail();
        }

        public bool Success { get; set; }

        public int ErrorNumber { get; set; }

        public RightDetail RightDetail { get; set; }
    }
}

namespace Bellabex.LicenseCheck
{
    public interface ILicenseManagement
    {
        void CheckLicense();

        void UnSubscribeLicense();

        void SubscribeLicense(string licenseKey);
    }

    public static class LicenseManager
    {
        public static T CheckRights<T>(AppId appId) where T : LauncherV2Rights, new()
        {
            return Refused<T>(-2);
        }

        public static T SubscribeTo<T>(string licenseKey, AppId appId) where T : LauncherV2Rights, new()
        {
            return Refused<T>(string.IsNullOrEmpty(licenseKey) ? 1 : -2);
        }

        public static T UnSubscribeTo<T>(AppId appId) where T : LauncherV2Rights, new()
        {
            return Refused<T>(-2);
        }

        private static T Refused<T>(int errorNumber) where T : LauncherV2Rights, new()
        {
            T rights = new T();
            rights.Success = false;
            rights.ErrorNumber = errorNumber;
            return rights;
        }
    }

    public static class Utils
    {
        private static string KeyFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LicenseCheck", "LauncherV2.key"); }
        }

        // Stores "key\nprogramLimit\ncategoryLimit" encrypted; false on an IO error.
        public static bool SaveAndEncryptLauncherV2Key(string key, int programLimit, int categoryLimit)
        {
            try
            {
                byte[] plain = Encoding.UTF8.GetBytes(key + "\n" + programLimit + "\n" + categoryLimit);
                using (Aes aes = CreateAes())
                {
                    aes.GenerateIV();
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    {
                        byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                        Directory.CreateDirectory(Path.GetDirectoryName(KeyFile));
                        byte[] data = new byte[aes.IV.Length + cipher.Length];
                        Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
                        Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
                        File.WriteAllBytes(KeyFile, data);
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        // The stored key, or "" when there is none or it cannot be read.
        public static string DecryptAndGetLauncherV2Key()
        {
            try
            {
                if (!File.Exists(KeyFile))
                {
                    return "";
                }
                byte[] data = File.ReadAllBytes(KeyFile);
                using (Aes aes = CreateAes())
                {
                    byte[] iv = new byte[16];
                    Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        return Encoding.UTF8.GetString(plain).Split('\n')[0];
                    }
                }
            }
            catch (IOException)
            {
                return "";
            }
            catch (UnauthorizedAccessException)
            {
                return "";
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        // Deletes the stored key if present; true when no key remains.
        public static bool CheckAndDeleteLauncherV2Key()
        {
            try
            {
                if (File.Exists(KeyFile))
                {
                    File.Delete(KeyFile);
                }
                return !File.Exists(KeyFile);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName));
            }
            return aes;
        }
    }
}
