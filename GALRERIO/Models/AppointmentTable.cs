/*
 * One booked appointment as the server returns it, used for the single lookup, the current list
 * and the history list; link fields are Uri, so Json.NET parses them on read.
 */
using System;

namespace GALRERIO.Models
{
    public class AppointmentTable
    {
        public string AppointmentCode { get; set; }
        public string ICPassportNumber { get; set; }
        public string RegICPassportNumber { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string Specialties { get; set; }
        /// <summary>
        /// Nullable, so a null date from the server deserializes instead of failing, and code
        /// reading it must allow for no value.
        /// </summary>
        public DateTime? AppointmentDate { get; set; }
        public string AppointmentSession { get; set; }
        public string PaymentType { get; set; }
        public string PaymentTypeDisplay { get; set; }
        public string Remark { get; set; }
        public string CSARegisterStatus { get; set; }
        public string CSARegisterStatusPendingDesc { get; set; }
        public string CSARegisterRemark { get; set; }
        public string RecordStatus { get; set; }
        /// <summary>
        /// Here QRCode is a link, unlike the plain text code sent to the scan lookup.
        /// </summary>
        public Uri QRCode { get; set; }
        public Uri ApptAttachment1 { get; set; }
        public Uri ApptAttachment2 { get; set; }
        public Uri ApptAttachment3 { get; set; }
        public Uri ApptAttachment4 { get; set; }
        public string UserUpdate { get; set; }
    }
}
