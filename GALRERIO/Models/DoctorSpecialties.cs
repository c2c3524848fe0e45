/*
 * One specialty with its photo link, for the specialty list.
 */
using System;

namespace GALRERIO.Models
{
    public class DoctorSpecialties
    {
        public string Specialties { get; set; }
        public Uri PhotoFileName { get; set; }
    }
}
