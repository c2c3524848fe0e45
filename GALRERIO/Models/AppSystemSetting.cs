/*
 * App-wide settings fetched without a token by GetAppSystemSetting; every value, flags and version
 * included, arrives as a string.
 */
namespace GALRERIO.Models
{
    public class AppSystemSetting
    {
        public string AllUserDontUseWebview { get; set; }
        public string AppCurrentVersion { get; set; }
        public string TnCURL { get; set; }
        public string EMOSURL { get; set; }
        public string MedicalBillURL { get; set; }
        public string HospitalFacilitiesURL { get; set; }
        public string InvalidWebURL { get; set; }
    }
}
