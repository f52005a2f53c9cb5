/*
 * Extends the sign-in and license-lookup contract with licensing modes and per-product queries:
 * whether a product is licensed, its license size, and numeric limits for each license component.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public interface ILicenseManager : ILicensing
    {
        Task UpdateLicensesAsync();

        IList<LicensingMode> LicensingModes { get; }
        LicensingMode CurrentLicensingMode { get; set; }
        IList<License> GetLicensesForMode(LicensingMode licensingMode);
        bool IsProductLicensed(ProductCode productCode);
        string GetLicenseSize(ProductCode productCode);
        int GetLicenseLimit(ProductCode productCode, LicenseComponent component);
    }
}
