/*
 * The signed-in member's full profile as returned by GetMyProfileAsync: identity, contact,
 * address, work, referral, insurance-agent, children and next-of-kin data, with record
 * bookkeeping. Login reads MemberName, MRNNo, MemberSegment, LockedUser and Field3 from it to fill
 * Settings. Most values are strings, including flags and Age; only dates, the child count and
 * attachment links are typed.
 */
using System;

namespace GALRERIO.Models
{
    public class MemberProfile
    {
        public string ICPassportNumber { get; set; }
        public string IdentificationType { get; set; }
        public string MemberName { get; set; }
        public string PatientName { get; set; }
        /// <summary>
        /// Compared with "GP" at login, where that segment takes its MRNNo from Field3 instead.
        /// </summary>
        public string MemberSegment { get; set; }
        public string IsExistingPatient { get; set; }
        public string MRNNo { get; set; }
        public string MobileNo { get; set; }
        public string EmailAddress { get; set; }
        public string ActivateCode { get; set; }
        public string LoginPassword { get; set; }
        public string PasswordHash { get; set; }
        /// <summary>
        /// Login checks only whether this is the empty string; any other value, null included,
        /// selects Field3 for GP members.
        /// </summary>
        public string LockedUser { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Salutation { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// DOB is not nullable: a missing value leaves DateTime.MinValue, so callers can't tell an
        /// unknown birth date from that value.
        /// </summary>
        public DateTime DOB { get; set; }
        public string Age { get; set; }
        public string Nationality { get; set; }
        public string Race { get; set; }
        public string Religion { get; set; }
        public string MaritalStatus { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string PostCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Occupation { get; set; }
        public string OccupationCompany { get; set; }
        public string EmploymentOccupation { get; set; }
        public string EmploymentCompanyCode { get; set; }
        public string EmploymentCompanyName { get; set; }
        public string MonthlyIncome { get; set; }
        public string HowYouKnow { get; set; }
        public string HowYouKnowOtherEvent { get; set; }
        public string IsInsuranceAgent { get; set; }
        public string InsuranceCompanyCode { get; set; }
        public string InsuranceCompanyName { get; set; }
        public string AgencyName { get; set; }
        public string AgencyAddress1 { get; set; }
        public string AgencyAddress2 { get; set; }
        public string AgencyAddress3 { get; set; }
        public string IPAddress { get; set; }
        public string ApproveRejectBy { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// A plain count held apart from the six numbered child slots below; nothing in this type
        /// keeps them in step.
        /// </summary>
        public int NoOfChildren { get; set; }
        public string ChildrenName1 { get; set; }
        public DateTime ChildrenDOB1 { get; set; }
        public string ChildrenName2 { get; set; }
        public DateTime ChildrenDOB2 { get; set; }
        public string ChildrenName3 { get; set; }
        public DateTime ChildrenDOB3 { get; set; }
        public string ChildrenName4 { get; set; }
        public DateTime ChildrenDOB4 { get; set; }
        public string ChildrenName5 { get; set; }
        public DateTime ChildrenDOB5 { get; set; }
        public string ChildrenName6 { get; set; }
        public DateTime ChildrenDOB6 { get; set; }
        public string ProfileImage { get; set; }
        public string RecordStatus { get; set; }
        public string GrantedNewRegOpnCredit { get; set; }
        /// <summary>
        /// Like the other non-nullable dates, a missing value becomes DateTime.MinValue.
        /// </summary>
        public DateTime RegisteredDate { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedUser { get; set; }
        public string UserUpdate { get; set; }
        /// <summary>
        /// Links parsed as Uri on read, unlike AppointmentPatient, which keeps attachments as
        /// strings.
        /// </summary>
        public Uri Attachment1 { get; set; }
        public Uri Attachment2 { get; set; }
        /// <summary>
        /// Next-of-kin details, kept flat on the profile rather than as a separate object.
        /// </summary>
        public string NokICPassportNumber { get; set; }
        public string NokICName { get; set; }
        public string NokRelationship { get; set; }
        public string NokPhone { get; set; }
    }
}
