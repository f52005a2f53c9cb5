/*
 * Supplies a fixed RSA public key embedded as XML with only a modulus and an exponent, so it can
 * verify signatures but cannot create them. License.Verify uses it to check the signature over the
 * SHA-1 hash of a license's product signature. Only after that check passes does Verify rely on
 * the license's own key.
 */
using System.Security.Cryptography;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    internal static class PublicKeyInfo
    {
        private const string PublicKeyValue = @"<RSAKeyValue><Modulus>wNT9w+9H3H905d/yaVN0W5IyFloRlCn9VCF5ZdA8iX5vqxhL9zw+fZB/rpbJc3tdj0LPskbALzVRcEX/0/gnYMWhqu1zRUijgJLKUI4hxgkGGMdDkKYfzcylFkZfZi6XofoaTvI7aU+/V8RP0iI6XKV16uzijJlCBwMJ9bataCSOc7d5qKky+CU2bCGSncEptba6Gtk6EMbEATJZXVmkTMEVdNcuWV4gMSTWcDTebC67bPBZnT9pZ9kI076lxXGICsESAG76EAsCKULQYrgewAHpqyCqsoi6byTIHobBceh4g0EclXE8Qy4Y6C7HAT56X4Qp20+GOulkyNZZVW6Yo0KSnLBHtp4aHrqX1YDDX6qaJ5j4mUiOaerO31O6rhywMaYsvNdwGMsAg+FKvtI4Pyt1jZIr2k2jYde5WFn+727S1MEQ7UkRs8vDkfZDpbcQwuC8+o+HLtHgAqchFvLP/5UvVXWQgisYMlmxdgPxbU41r/cxPYdGvLYFMepeu1c95FRLePnW5iBNiz5+jDA3E0pyHUVkpFYIaOOFYSpMKhkXFrCMjopZenRtOKzLlsMFrZaL16Es9Bcy49KFHY8Zbt1ttjyk17kJShcUiEJV9/EeeDd3442OA8uCMnhhftPuvbSjE5m9Hothd7rSyRLeImBTbvhQ31nl11aESeKyVE0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        #region Methods
        /// <summary>
        /// Builds a new provider on each call. The caller owns it and must dispose it, as Verify
        /// does with using.
        /// </summary>
        public static RSACryptoServiceProvider GetKey()
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(PublicKeyValue);

            return rsa;
        }
        #endregion
    }
}
