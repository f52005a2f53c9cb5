using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Text;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    /// <summary>
    /// Equality compares ToJson output, so the public key and signatures never affect it. Adding,
    /// renaming or reordering a property changes that JSON and so breaks verification of licenses
    /// already signed.
    /// </summary>
    public class License : IEquatable<License> {
        public string User { get; set; } // who the license is assigned to
        public string Serial { get; set; } // serial number for the license
        public string ProductID { get; set; } // product name
        public string Product { get; set; }
        public string Version { get; set; } // the product version which was licensed
        public string Type { get; set; } = "Subscription";
        public string Size { get; set; }
        public DateTime GenerationTime { get; set; } = DateTime.UtcNow; // the time, in UTC, that the license was generated
        public string PublicKey { get; set; } // the public key (base64-encoded XML RSA key) that verifies the product signature
        public string ProductSignature { get; set; }
        public string ValletecSignature { get; set; }
        public DateTime Expiration { get; set; } // license expiration, if applicable

        public License()
            : base() {

            this.Version = "(Subscription)";
        }

        public string ToJson() {
            // Shallow copy, so clearing the fields below leaves this instance untouched.
            License license = (License)this.MemberwiseClone();

            // Nulled because the product signature is checked against this JSON, which cannot
            // contain that signature itself.
            license.PublicKey = null;
            license.ProductSignature = null;
            license.ValletecSignature = null;

            // Dates serialize as UTC so the JSON, and thus its hash, is the same in every time
            // zone.
            return JsonConvert.SerializeObject(license, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
        }

        /// <summary>
        /// Verify this license's signatures.
        /// </summary>
        public LicenseVerificationInfo Verify() {
            LicenseVerificationInfo licInfo = new LicenseVerificationInfo();

            try {
                // The embedded key checks the vendor signature; the key carried in the license
                // checks the product signature.
                using (var rsa = PublicKeyInfo.GetKey()) {
                    using (var licenseFileKey = new RSACryptoServiceProvider()) {
                        // set the license file key to this license's public key
                        licenseFileKey.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(this.PublicKey)));

                        // convert from base64 strings to byte arrays to return
                        byte[] productSignature = Convert.FromBase64String(this.ProductSignature);
                        // Malformed base64 or key XML throws here and is reported through the
                        // catch as IsError.
                        byte[] valletecSignature = Convert.FromBase64String(this.ValletecSignature);

                        using (var sha1 = SHA1.Create()) {
                            // verify the vendor signature over the product signature is valid
                            byte[] valletechash = sha1.ComputeHash(productSignature);

                            // The vendor signs the SHA-1 hash of the product signature bytes. If
                            // this check fails, IsValid stays false and IsError stays false, which
                            // tells a bad signature apart from an exception.
                            if (rsa.VerifyHash(valletechash, (string)null, valletecSignature)) {
                                // now verify the product signature is valid
                                string json = this.ToJson();
                                byte[] jsonArray = Encoding.UTF8.GetBytes(json);
                                byte[] licHash = sha1.ComputeHash(jsonArray);

                                licInfo.IsValid = licenseFileKey.VerifyHash(licHash, (string)null, productSignature);
                            }
                        }

                    }
                }
            } catch (Exception ex) {
                licInfo.IsError = true;
                licInfo.IsValid = false;
                licInfo.Error = ex.Message;
            }

            return licInfo;            
        }

        
        public bool Equals(License other)
        {
            if (other == null)
                return false;

            string thisStr = this.ToJson();
            string otherStr = other.ToJson();

            // Case-sensitive comparison of the serialized forms, using the current culture.
            return (string.Compare(thisStr, otherStr, false) == 0);            
        }
    }
}
