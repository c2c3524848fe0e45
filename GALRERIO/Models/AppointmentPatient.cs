/*
 * One patient the member may book for, as listed by GetAppointmentPatientAsync;
 * ParentICPassportNumber and NokICPassportNumber sit beside the patient's own ICPassportNumber,
 * and the three attachments are strings, unlike the Uri attachments elsewhere.
 */
namespace GALRERIO.Models
{
    public class AppointmentPatient
    {
        public string ICPassportNumber { get; set; }
        public string ParentICPassportNumber { get; set; }
        public string MemberICName { get; set; }
        public string IsExistingPatient { get; set; }
        public string NokICPassportNumber { get; set; }
        public string Religion { get; set; }
        public string Occupation { get; set; }
        public string OccupationCompany { get; set; }
        public string Attachment1 { get; set; }
        public string Attachment2 { get; set; }
        public string Attachment3 { get; set; }
    }
}
