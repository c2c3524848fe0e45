/*
 * A doctor card from the profile search, with its photo link parsed as Uri.
 */
using System;

namespace GALRERIO.Models
{
    public class DoctorProfile
    {
        public string DoctorName { get; set; }
        public string Specialties { get; set; }
        public string Qualifications { get; set; }
        public Uri PhotoFileNameV2 { get; set; }
    }
}
