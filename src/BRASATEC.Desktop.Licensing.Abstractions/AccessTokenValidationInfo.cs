/*
 * Carries the outcome of an access-token check: a result code, any claims obtained by a refresh,
 * and an error message. RefreshedClaims starts empty, so callers can enumerate it without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    /// <summary>
    /// Object type returned from our
    /// access token validation logic.
    /// </summary>
    public class AccessTokenValidationInfo
    {
        public AccessTokenValidationInfo()
            : base()
        {
            this.RefreshedClaims = Enumerable.Empty<Claim>();
        }

        public AccessTokenValidationResult Result { get; set; }
        public IEnumerable<Claim> RefreshedClaims { get; set; }
        public string ErrorMessage { get; set; }
    }
}
