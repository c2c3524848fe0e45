/*
 * A family member linked to the signed-in member, as listed by GetMyProfileFamilyAsync;
 * ParentICPassportNumber names the owning member and ICPassportNumber the relative. It repeats the
 * personal and address fields of MemberProfile without login, work, insurance or children data.
 */
using System;

namespace GALRERIO.Models
{
    public class MemberProfileFamily
    {
        public string ParentICPassportNumber { get; set; }
        public string ICPassportNumber { get; set; }
        public string IdentificationType { get; set; }
        public string MRNNo { get; set; }
        public string IsExistingPatient { get; set; }
        public string Salutation { get; set; }
        public string MemberName { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Not nullable, so a missing birth date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DOB { get; set; }
        public string Nationality { get; set; }
        public string Race { get; set; }
        public string Religion { get; set; }
        public string MaritalStatus { get; set; }
        public string MobileNo { get; set; }
        public string EmailAddress { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string PostCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Occupation { get; set; }
        public string OccupationCompany { get; set; }
        public string UserUpdate { get; set; }
        /// <summary>
        /// Attachment links, parsed as Uri on read.
        /// </summary>
        public Uri Attachment1 { get; set; }
        public Uri Attachment2 { get; set; }
    }
}
