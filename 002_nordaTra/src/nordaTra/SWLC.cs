/*
 * Checks a locally installed license serial against a web service and keeps the result as an
 * encrypted support-expiry token tied to the processor ID. The entry point is
 * checkValidSolidworksSerialOrThrow. It reuses a stored token while server time has not passed the
 * decrypted expiry. Otherwise it reads the serial from the registry and calls checkSELDETORSerial,
 * which returns a new token or throws with a message for the user. Encrypt and Decrypt derive the
 * same AES key and IV from GetCPUId, so a token decrypts correctly only where that ID matches.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace nordaTra
{
    public class SWLC
    {
        /// <summary>
        /// Receives the JSON reply from the check service. DateSupportExpires must be in yyyy-MM-dd
        /// form.
        /// </summary>
        [DataContract]
        public class ProtectionResponse
        {
            [DataMember(Name = "name")]
            public string Name { get; set; }

            [DataMember(Name = "date_support_expires")]
            public string DateSupportExpires { get; set; }
        }

        public static DateTime GetServerTime()
        {
            try
            {
                using (var webresponse = WebRequest.Create("http://www.fabrikam-engineering.example").GetResponse())
                {
                    // AssumeUniversal reads the GMT text as UTC. Without AdjustToUniversal, the
                    // result comes back converted to local time, the same kind as the fallback
                    // below.
                    return DateTime.ParseExact(webresponse.Headers["date"],
                        "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat,
                        DateTimeStyles.AssumeUniversal);
                }
            }
            catch (Exception)
            {
                // Any network or parse failure falls back to the local clock.
                return System.DateTime.Now;
            }
            
        }

        internal static string GetCPUId()
        {
            string cpuInfo = string.Empty;
            var managClass = new ManagementClass("Win32_Processor");
            var managCollec = managClass.GetInstances();
            foreach (var mo in managCollec)
            {
                // Keeps the first non-empty processor ID. The result stays empty if no processor
                // instance is returned.
                if (cpuInfo == String.Empty)
                {// only return cpuInfo from first CPU
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            return cpuInfo;
        }

        internal static string Encrypt(string clearText)
        {
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            using (Aes encryptor = Aes.Create())
            {
                byte[] salt = Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");
                // Key and IV come from one PBKDF2 byte stream over the processor ID: 32 bytes for
                // the key (AES-256), then the next 16 for the IV. Decrypt must take them in the
                // same order and sizes, or it cannot recover the text.
                var pdb = new Rfc2898DeriveBytes(GetCPUId(), salt);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream flushes the final padded block into the
                        // MemoryStream before ToArray reads it.
                        cs.Close();
                    }

                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }

            return clearText;
        }

        internal static string Decrypt(string cipherText)
        {
            // fix spaces with '+'! CARE!
            cipherText = cipherText.Replace(" ", "+");

            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                byte[] salt = Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");
                var pdb = new Rfc2898DeriveBytes(GetCPUId(), salt);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }

                    // The bytes are decoded as UTF-16 to match the Encoding.Unicode used in
                    // Encrypt.
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return cipherText;
        }

        public static string GetSolidWorksSerial()
        {
            // Returns null when no such subkey exists under HKLM\SOFTWARE. A missing value reads
            // as an empty string, and every space is stripped from the serial.
            if (Registry.LocalMachine.OpenSubKey("SOFTWARE", false)
                .GetSubKeyNames().Contains("SolidWorks"))
            {
                return ((string) Registry.LocalMachine.OpenSubKey("SOFTWARE", false)
                    .OpenSubKey("SolidWorks", false)
                    .OpenSubKey("Licenses", false)
                    .OpenSubKey("Serial Numbers", false)
                    .GetValue("SolidWorks", "")).Replace(" ", "");
            }
            else
            {
                return null;
            }
        }

        public static string checkValidSolidworksSerialOrThrow(string alreadyRegistered = null)
        {
            // If already registered, just compare the dates!
            if (!string.IsNullOrEmpty(alreadyRegistered))
            {
                // if the stored date has expired, just try to assign a new one
                if (!CheckExpirationDateValid(alreadyRegistered)) {
                    // An expired token is dropped by recursing with no token, which forces a fresh
                    // registry lookup and online check.
                    return checkValidSolidworksSerialOrThrow();
                }
                
                return alreadyRegistered;
            }

            // If not registered, get serial from solidworks registry
            var solidworksSerial = GetSolidWorksSerial();
            // Without a registry serial there is nothing to validate, so this throws instead of
            // returning null.
            if (solidworksSerial == null)
                throw new Exception("Solidworks serial number cannot be found on this computer.");

            // Connect with a webservice to check if serial is valid
            return checkSELDETORSerial(solidworksSerial);
        }

        public static bool CheckExpirationDateValid(string expirationDateEncrypted)
        {
            long expirationTimeBinary;
            // The token holds DateTime.ToBinary output as decimal text. A non-numeric result
            // throws here.
            if (!long.TryParse(Decrypt(expirationDateEncrypted), out expirationTimeBinary))
                throw new Exception("Invalid expiration date format!");

            DateTime expirationDate = System.DateTime.FromBinary(expirationTimeBinary);

            // A token stays valid while server time is at or before the expiry. The comparison
            // uses ticks and ignores DateTime kind.
            if (GetServerTime() > expirationDate)
                return false;

            return true;
        }

        public static string checkSELDETORSerial(string serial)
        {
            var product = WebRequest.Create("https://www.fabrikam-engineering.example/swcheck?serialNumber=" + serial);
            if (product == null)
                throw new Exception("Serial number cannot be validated!\r\n\r\nProgram will now close.");

            // Set default proxy
            product.Proxy = WebRequest.GetSystemWebProxy();

            HttpWebResponse response;

            try
            {
                // Connection and HTTP errors from GetResponse are replaced by one message about
                // connectivity.
                response = product.GetResponse() as HttpWebResponse;
            }
            catch (Exception)
            {
                throw new Exception(
                    "The license cannot be validated! There is no internet connection or servers are down!" +
                    "\r\n\r\nVisit http:\\\\www.fabrikam-engineering.example or call +10000000000 or write us to info@fabrikam-engineering.example for assistance.");
            }

            // Any status other than 200 falls through to the customer-only exception below.
            var valid = response.StatusCode == HttpStatusCode.OK;
            if (valid)
            {
                var primer = new DataContractJsonSerializer(typeof(ProtectionResponse));
                var productProtection = primer.ReadObject(response.GetResponseStream()) as ProtectionResponse;
                // A missing body or an empty expiry field also counts as invalid.
                valid = productProtection != null &&
                    !string.IsNullOrEmpty(productProtection.DateSupportExpires);
                if (valid)
                {
                    var date = DateTime.ParseExact(productProtection.DateSupportExpires, "yyyy-MM-dd",
                        CultureInfo.InvariantCulture);
                    // A recognized serial still fails if support has already lapsed by server
                    // time.
                    if (GetServerTime() > date)
                        throw new Exception(
                            "The license for has expired!" +
                            "\r\n\r\nCall +10000000000 or write us to info@fabrikam-engineering.example for assistance.");

                    // The expiry's ToBinary value is encrypted as decimal text.
                    // CheckExpirationDateValid reverses these steps.
                    return Encrypt(date.ToBinary().ToString());
                }
            }

            if (!valid)
                throw new Exception(
                    "Only the customers of Fabrikam Engineering Ltd. are entitled to use this application!" +
                    "\r\n\r\nVisit http:\\\\www.fabrikam-engineering.example or call +10000000000 or write us to info@fabrikam-engineering.example for assistance.");

            return null;
        }

        public static string AskForSerialViaConsole()
        {
            Console.WriteLine("Enter valid SolidWorks product family serial number from Fabrikam Engineering Ltd.:");
            // Returns the line as typed, without trimming, or null once input has ended.
            return Console.ReadLine();
        }

        public static void ShowSerialDialog(ref string serial)
        {
            var diag = new VarSerialNumber();
            diag.TopLevel = true;
            diag.TopMost = true;
            diag.ShowDialog();
            // The ref argument keeps its value when the dialog's serial is empty. Otherwise it
            // receives the encrypted form of the entered serial.
            if (!string.IsNullOrEmpty(diag.serial)) serial = Encrypt(diag.serial);
        }
    }
}
