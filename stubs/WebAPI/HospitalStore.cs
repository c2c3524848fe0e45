// Stands in for the hospital's Web API server and content hosts: the state and rules behind their answers.
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using GALRERIO.Models;
using Newtonsoft.Json;
using ZXing;
using ZXing.QrCode;

namespace WebAPI
{
    public record SmsMessage(string Number, string Code, string Text);

    public class Doctor : DoctorProfile
    {
        public Dictionary<DayOfWeek, List<string>> Calendar { get; set; } = new();
    }

    public class SeedAppointment : AppointmentTable
    {
        public int DaysFromToday { get; set; }
    }

    public class HospitalStore
    {
        class Pending { public MemberProfile Profile; public string Code; }

        public Dictionary<string, string> Content { get; set; } = new();
        public Dictionary<string, string> SystemSettings { get; set; } = new();
        public Dictionary<string, string> ScanFunctions { get; set; } = new();
        public List<DoctorSpecialties> Specialties { get; set; } = new();
        public List<Doctor> Doctors { get; set; } = new();
        public List<MemberProfile> Patients { get; set; } = new();
        public List<MemberProfile> Members { get; set; } = new();
        public Dictionary<string, string> LoginAccounts { get; set; } = new(StringComparer.OrdinalIgnoreCase);
        public List<MemberProfileFamily> Family { get; set; } = new();
        public List<SeedAppointment> SeedAppointments { get; set; } = new();
        public Dictionary<string, string> RewardPoints { get; set; } = new(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> IntegrationIDs { get; set; } = new(StringComparer.OrdinalIgnoreCase);

        [JsonIgnore] public List<AppointmentTable> Appointments { get; } = new();
        [JsonIgnore] public List<SmsMessage> Sms { get; } = new();
        [JsonIgnore] public Dictionary<string, (byte[] Data, string ContentType)> Files { get; } = new();
        [JsonIgnore] public Func<DateTime> Clock { get; set; } = () => DateTime.Now;
        [JsonIgnore] public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromDays(14);

        readonly Dictionary<string, (string User, DateTime Expires)> _tokens = new();
        readonly Dictionary<string, Pending> _pending = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _resetCodes = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, int> _tries = new(StringComparer.OrdinalIgnoreCase);
        int _apptSeq;
        internal readonly SemaphoreSlim Gate = new(1, 1);

        public static HospitalStore Load(string path)
        {
            var store = JsonConvert.DeserializeObject<HospitalStore>(File.ReadAllText(path));
            foreach (var a in store.SeedAppointments)
            {
                var appt = JsonConvert.DeserializeObject<AppointmentTable>(JsonConvert.SerializeObject(a));
                appt.AppointmentDate = store.Today.AddDays(a.DaysFromToday);
                store.Appointments.Add(appt);
            }
            return store;
        }

        public bool CheckIn(string appointmentCode)
        {
            Gate.Wait();
            try
            {
                var a = Appointments.FirstOrDefault(x => x.AppointmentCode == appointmentCode);
                if (a == null) return false;
                a.RecordStatus = "Checked In";
                return true;
            }
            finally { Gate.Release(); }
        }

        DateTime Today => DateTime.SpecifyKind(Clock().Date, DateTimeKind.Unspecified);
        static string Digits(string s) => Regex.Replace(s ?? "", "[^0-9]", "");
        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        static string NewCode() => RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
        MemberProfile MemberByIC(string ic) => Members.FirstOrDefault(m => Same(m.ICPassportNumber, ic));
        MemberProfile PatientByIC(string ic) => Patients.FirstOrDefault(p => Same(p.ICPassportNumber, ic));

        void SendSms(string number, string code, string text)
        {
            // No text message is sent here: the message is only added to Sms and printed to the
            // console, unlike the real server, which texts the code to the member's phone.
            Sms.Add(new SmsMessage(number, code, text));
            Console.WriteLine($"SMS to {number}: {text}");
        }

        // ---- OAuth tokens ----

        public (string Token, DateTime Issued, DateTime Expires)? IssueToken(string user, string password)
        {
            if (user == null || !LoginAccounts.TryGetValue(user.Trim(), out var pw) || pw != password) return null;
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var issued = Clock().ToUniversalTime();
            _tokens[token] = (MemberByIC(user)?.ICPassportNumber ?? user.Trim(), issued + TokenLifetime);
            return (token, issued, issued + TokenLifetime);
        }

        public MemberProfile MemberOfToken(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
            if (!_tokens.TryGetValue(authorization.Substring(7).Trim(), out var t) || t.Expires <= Clock().ToUniversalTime()) return null;
            return MemberByIC(t.User);
        }

        // ---- sign-up ----

        string Try(string ic) => (_tries[ic ?? ""] = _tries.GetValueOrDefault(ic ?? "") + 1) > 5 ? "-3" : null;

        public string RegisterExistingPatient(MemberProfile p)
        {
            var tooMany = Try(p.ICPassportNumber);
            if (tooMany != null) return tooMany;
            var patient = PatientByIC(p.ICPassportNumber);
            if (patient == null) return "-1";
            if (MemberByIC(p.ICPassportNumber) != null) return "-2";
            if (Digits(patient.MobileNo) != Digits(p.MobileNo)) return "2";
            return StartSignUp(p, "activation");
        }

        public string RegisterNonePatient(MemberProfile p)
        {
            var tooMany = Try(p.ICPassportNumber);
            if (tooMany != null) return tooMany;
            if (MemberByIC(p.ICPassportNumber) != null || PatientByIC(p.ICPassportNumber) != null) return "-2";
            var mobile = Digits(p.MobileNo);
            if (mobile == "" || Members.Concat(Patients).Any(m => Digits(m.MobileNo) == mobile)) return "-1";
            return StartSignUp(p, "membership");
        }

        string StartSignUp(MemberProfile p, string kind)
        {
            var code = NewCode();
            _pending[p.ICPassportNumber.Trim()] = new Pending { Profile = p, Code = code };
            SendSms(p.MobileNo, code, $"RalsaLio: your {kind} code is {code}.");
            return "1";
        }

        public string CheckSignUpCode(MemberProfile p, bool existingPatient)
        {
            return _pending.TryGetValue(p.ICPassportNumber?.Trim() ?? "", out var pending)
                && (pending.Profile.IsExistingPatient == "Yes") == existingPatient
                && pending.Code == p.ActivateCode?.Trim() ? "OK" : "InvalidCode";
        }

        public string ConfirmSignUp(MemberProfile p)
        {
            var existing = MemberByIC(p.ICPassportNumber);
            if (existing != null) return LoginAccounts.ContainsKey(existing.ICPassportNumber) ? "RecActivated" : "RecExist";
            if (!_pending.TryGetValue(p.ICPassportNumber?.Trim() ?? "", out var pending) || Digits(pending.Profile.MobileNo) != Digits(p.MobileNo)) return "NoInviteRec";
            if (pending.Code != p.ActivateCode?.Trim()) return "InvalidAVC";
            var patient = PatientByIC(p.ICPassportNumber);
            if (pending.Profile.IsExistingPatient != "Yes" && patient != null) return "IsExistPatient";
            var m = JsonConvert.DeserializeObject<MemberProfile>(JsonConvert.SerializeObject(p));
            m.ICPassportNumber = p.ICPassportNumber.Trim();
            m.IsExistingPatient = pending.Profile.IsExistingPatient == "Yes" ? "Yes" : "No";
            m.MemberSegment = pending.Profile.MemberSegment;
            m.MRNNo = patient?.MRNNo ?? "";
            m.PatientName = patient?.PatientName ?? "";
            m.RecordStatus = "Active";
            m.RegisteredDate = Clock();
            m.LoginPassword = m.PasswordHash = m.ActivateCode = null;
            Members.Add(m);
            _pending.Remove(m.ICPassportNumber);
            return "OK";
        }

        public string RegisterLoginAccount(UserAccount a)
        {
            if (a.password != a.confirmPassword) return "The password and confirmation password do not match.";
            if (MemberByIC(a.email) == null) return "The NRIC / Passport No " + a.email + " is not a registered member.";
            if (LoginAccounts.ContainsKey(a.email.Trim())) return "Name " + a.email + " is already taken.";
            var pw = a.password ?? "";
            var faults = new List<string>();
            if (pw.Length < 6) faults.Add("Passwords must be at least 6 characters.");
            if (pw.All(char.IsLetterOrDigit)) faults.Add("Passwords must have at least one non letter or digit character.");
            if (!pw.Any(char.IsDigit)) faults.Add("Passwords must have at least one digit ('0'-'9').");
            if (!pw.Any(char.IsUpper)) faults.Add("Passwords must have at least one uppercase ('A'-'Z').");
            if (faults.Count > 0) return string.Join(" ", faults);
            LoginAccounts[MemberByIC(a.email).ICPassportNumber] = pw;
            return null;
        }

        public string EditMemberWebPassword(MemberProfile p)
        {
            var m = MemberByIC(p.ICPassportNumber);
            if (m == null || !LoginAccounts.TryGetValue(m.ICPassportNumber, out var pw) || pw != p.LoginPassword) return "Error";
            m.LoginPassword = p.LoginPassword;
            return "OK";
        }

        // ---- forgot password ----

        public string ForgotPassword(MemberProfile p)
        {
            var m = MemberByIC(p.ICPassportNumber);
            if (m == null) return "NotFound";
            if (m.RecordStatus == "Inactive") return "Inactive";
            var code = NewCode();
            _resetCodes[m.ICPassportNumber] = code;
            SendSms(m.MobileNo, code, $"RalsaLio: your password reset code is {code}.");
            return "OK";
        }

        public string ForgotPasswordReset(MemberProfile p)
        {
            var m = MemberByIC(p.ICPassportNumber);
            if (m == null || !_resetCodes.TryGetValue(m.ICPassportNumber, out var code) || code != p.ActivateCode?.Trim()) return "InvalidCode";
            _resetCodes.Remove(m.ICPassportNumber);
            LoginAccounts.Remove(m.ICPassportNumber);
            foreach (var t in _tokens.Where(t => t.Value.User == m.ICPassportNumber).ToList()) _tokens.Remove(t.Key);
            return "OK";
        }

        // ---- member ----

        public MemberProfile Profile(MemberProfile m)
        {
            var copy = JsonConvert.DeserializeObject<MemberProfile>(JsonConvert.SerializeObject(m));
            copy.LoginPassword = copy.PasswordHash = null;
            return copy;
        }

        public string EditProfile(MemberProfile m, MemberProfile p)
        {
            if (p.ICPassportNumber != null && !Same(p.ICPassportNumber, m.ICPassportNumber)) return "Error";
            var keep = new[] { "ICPassportNumber", "MRNNo", "MemberSegment", "IsExistingPatient", "RecordStatus", "LoginPassword", "PasswordHash", "Attachment1", "Attachment2", "RegisteredDate", "CreatedDate", "CreatedUser" };
            foreach (var prop in typeof(MemberProfile).GetProperties().Where(x => !keep.Contains(x.Name)))
            {
                var v = prop.GetValue(p);
                if (v != null && !(v is DateTime d && d == default)) prop.SetValue(m, v);
            }
            m.LastUpdateDate = Clock();
            return "OK";
        }

        public string IntegrationID(MemberProfile m)
        {
            if (!IntegrationIDs.TryGetValue(m.ICPassportNumber, out var id))
                IntegrationIDs[m.ICPassportNumber] = id = Guid.NewGuid().ToString("N").ToUpperInvariant();
            return id;
        }

        public MemberRewardPoint RewardPoint(MemberProfile m) => new() { AvailRewardPoint = RewardPoints.GetValueOrDefault(m.ICPassportNumber) };

        public AppSystemSetting AppSystemSetting()
        {
            var s = new AppSystemSetting();
            foreach (var prop in typeof(AppSystemSetting).GetProperties()) prop.SetValue(s, SystemSettings.GetValueOrDefault(prop.Name));
            return s;
        }

        public AppScanFunction ScanFunction(string qrCode) => new() { QRCode = qrCode, FunctionURL = ScanFunctions.GetValueOrDefault(qrCode ?? "") };

        // ---- family ----

        public List<MemberProfileFamily> FamilyOf(MemberProfile m) => Family.Where(f => Same(f.ParentICPassportNumber, m.ICPassportNumber)).ToList();
        MemberProfileFamily FamilyMember(MemberProfile m, string ic) => FamilyOf(m).FirstOrDefault(f => Same(f.ICPassportNumber, ic));

        public string SaveFamily(MemberProfile m, MemberProfileFamily f)
        {
            if (string.IsNullOrWhiteSpace(f.ICPassportNumber) || string.IsNullOrWhiteSpace(f.MemberName) || Same(f.ICPassportNumber, m.ICPassportNumber)) return "Error";
            var existing = FamilyMember(m, f.ICPassportNumber);
            // Records the server handed out carry UserUpdate: those are edits and must still exist.
            if (existing == null && !string.IsNullOrEmpty(f.UserUpdate)) return "RecNotFound";
            f.ParentICPassportNumber = m.ICPassportNumber;
            f.ICPassportNumber = f.ICPassportNumber.Trim();
            f.UserUpdate = m.ICPassportNumber;
            f.IsExistingPatient = PatientByIC(f.ICPassportNumber) != null ? "Yes" : "No";
            f.Attachment1 = existing?.Attachment1;
            f.Attachment2 = existing?.Attachment2;
            if (existing != null) Family.Remove(existing);
            Family.Add(f);
            return "OK";
        }

        public string DeleteFamily(MemberProfile m, MemberProfileFamily f)
        {
            var existing = FamilyMember(m, f.ICPassportNumber);
            if (existing == null) return "RecNotFound";
            if (Appointments.Any(a => Same(a.ICPassportNumber, existing.ICPassportNumber) && Same(a.RegICPassportNumber, m.ICPassportNumber))) return "GotApptMade";
            Family.Remove(existing);
            return "OK";
        }

        public string DeleteAttachment(object owner, string slot)
        {
            if (owner == null || slot is not ("1" or "2" or "3" or "4")) return "Error";
            var prop = owner.GetType().GetProperty((owner is AppointmentTable ? "ApptAttachment" : "Attachment") + slot);
            if (prop == null) return "Error";
            prop.SetValue(owner, null);
            if (owner is AppointmentTable a) UpdateRegistration(a, null);
            return "OK";
        }

        public string DeleteFamilyAttachment(MemberProfile m, MemberProfileFamily f) => DeleteAttachment(FamilyMember(m, f.ICPassportNumber), f.UserUpdate);

        // ---- uploads ----

        public object UploadOwner(string kind, string id) => kind switch
        {
            "appt" => Appointments.FirstOrDefault(a => a.AppointmentCode == id),
            "member" => MemberByIC(id),
            _ => Family.FirstOrDefault(f => Same(f.ICPassportNumber, id)),
        };

        public string Upload(object owner, byte[] data, string fileName, string baseUrl)
        {
            if (owner == null) return "Record not found.";
            var slots = owner is AppointmentTable ? new[] { "ApptAttachment1", "ApptAttachment2", "ApptAttachment3", "ApptAttachment4" } : new[] { "Attachment1", "Attachment2" };
            var slot = slots.Select(s => owner.GetType().GetProperty(s)).FirstOrDefault(p => p.GetValue(owner) == null);
            if (slot == null) return "All attachment slots are filled, delete one first.";
            var id = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName?.Trim('"') ?? "").ToLowerInvariant();
            var type = Path.GetExtension(id) switch { ".png" => "image/png", ".pdf" => "application/pdf", _ => "image/jpeg" };
            Files[id] = (data, type);
            slot.SetValue(owner, new Uri(baseUrl + "Files/" + id));
            if (owner is AppointmentTable a) UpdateRegistration(a, baseUrl);
            return "OK";
        }

        // ---- doctors ----

        public List<DoctorProfile> DoctorProfiles(string name, string specialty) => Doctors
            .Where(d => string.IsNullOrEmpty(name) || d.DoctorName.Contains(name.Trim(), StringComparison.OrdinalIgnoreCase))
            .Where(d => string.IsNullOrEmpty(specialty) || Same(d.Specialties, specialty))
            .Select(d => new DoctorProfile { DoctorName = d.DoctorName, Specialties = d.Specialties, Qualifications = d.Qualifications, PhotoFileNameV2 = d.PhotoFileNameV2 })
            .ToList();

        Doctor DoctorByName(string name) => Doctors.FirstOrDefault(d => Same(d.DoctorName, name));

        static TimeSpan SessionStart(string session) =>
            DateTime.ParseExact(session.Split('-')[0].Trim(), "hh:mm tt", CultureInfo.InvariantCulture).TimeOfDay;

        List<string> OpenSessions(Doctor d, DateTime date) =>
            (d.Calendar.GetValueOrDefault(date.DayOfWeek) ?? new()).Where(s => date.Date + SessionStart(s) > Clock()).ToList();

        public List<DoctorAvailableApptDate> AvailableDates(string doctorName)
        {
            var d = DoctorByName(doctorName);
            if (d == null) return new();
            return Enumerable.Range(0, 28).Select(i => Today.AddDays(i)).Where(date => OpenSessions(d, date).Count > 0)
                .Select(date => new DoctorAvailableApptDate
                {
                    CalendarDate = date,
                    CalendarDateChar = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    AvailableApptDate = date.ToString("dd-MMM-yyyy (ddd)", CultureInfo.InvariantCulture),
                }).ToList();
        }

        public List<DoctorCalendar> AvailableTimes(string doctorName, string dateChar)
        {
            var d = DoctorByName(doctorName);
            if (d == null || !DateTime.TryParseExact(dateChar, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)) return new();
            return OpenSessions(d, date).Select(s => new DoctorCalendar { AppointmentTime = s }).ToList();
        }

        // ---- appointments ----

        public List<AppointmentPatient> AppointmentPatients(MemberProfile m)
        {
            var list = new List<AppointmentPatient>
            {
                new()
                {
                    ICPassportNumber = m.ICPassportNumber, ParentICPassportNumber = m.ICPassportNumber,
                    MemberICName = $"{m.MemberName} ({m.ICPassportNumber})", IsExistingPatient = m.IsExistingPatient ?? "",
                    NokICPassportNumber = m.NokICPassportNumber ?? "", Religion = m.Religion ?? "", Occupation = m.Occupation ?? "",
                    OccupationCompany = m.OccupationCompany ?? "", Attachment1 = m.Attachment1?.ToString() ?? "",
                    Attachment2 = m.Attachment2?.ToString() ?? "", Attachment3 = "",
                }
            };
            list.AddRange(FamilyOf(m).Select(f => new AppointmentPatient
            {
                ICPassportNumber = f.ICPassportNumber, ParentICPassportNumber = m.ICPassportNumber,
                MemberICName = $"{f.MemberName} ({f.ICPassportNumber})", IsExistingPatient = f.IsExistingPatient ?? "",
                NokICPassportNumber = m.ICPassportNumber, Religion = f.Religion ?? "", Occupation = f.Occupation ?? "",
                OccupationCompany = f.OccupationCompany ?? "", Attachment1 = f.Attachment1?.ToString() ?? "",
                Attachment2 = f.Attachment2?.ToString() ?? "", Attachment3 = "",
            }));
            return list;
        }

        bool Owns(MemberProfile m, AppointmentTable a) => Same(a.RegICPassportNumber, m.ICPassportNumber) || Same(a.ICPassportNumber, m.ICPassportNumber);

        public AppointmentTable Appointment(MemberProfile m, string code) => Appointments.FirstOrDefault(a => a.AppointmentCode == code && Owns(m, a));

        public List<AppointmentTable> AppointmentList(MemberProfile m, bool history) => history
            ? Appointments.Where(a => Owns(m, a) && a.AppointmentDate < Today).OrderByDescending(a => a.AppointmentDate).ToList()
            : Appointments.Where(a => Owns(m, a) && a.AppointmentDate >= Today).OrderBy(a => a.AppointmentDate).ThenBy(a => SessionStart(a.AppointmentSession)).ToList();

        public string AddAppointment(MemberProfile m, AppointmentTable a, string baseUrl)
        {
            var patient = AppointmentPatients(m).FirstOrDefault(p => Same(p.ICPassportNumber, a.ICPassportNumber));
            var d = DoctorByName(a.DoctorName);
            if (patient == null || d == null || a.AppointmentDate == null || a.PaymentType is not ("Self-paying" or "Insurance")) return "";
            var date = DateTime.SpecifyKind(a.AppointmentDate.Value.Date, DateTimeKind.Unspecified);
            if (!(d.Calendar.GetValueOrDefault(date.DayOfWeek) ?? new()).Contains(a.AppointmentSession)) return "";
            if (Appointments.Any(x => Same(x.ICPassportNumber, a.ICPassportNumber) && Same(x.DoctorName, d.DoctorName) && x.AppointmentDate?.Date == date)) return "RecExist";
            if (date + SessionStart(a.AppointmentSession) <= Clock()) return "ApptTimeOver";
            var appt = new AppointmentTable
            {
                AppointmentCode = "AP" + Clock().ToString("yyMMdd", CultureInfo.InvariantCulture) + (++_apptSeq).ToString("D4"),
                ICPassportNumber = patient.ICPassportNumber, RegICPassportNumber = m.ICPassportNumber,
                PatientName = patient.MemberICName.Substring(0, patient.MemberICName.LastIndexOf(" (")),
                DoctorName = d.DoctorName, Specialties = d.Specialties, AppointmentDate = date,
                AppointmentSession = a.AppointmentSession, PaymentType = a.PaymentType, PaymentTypeDisplay = a.PaymentType,
                Remark = a.Remark ?? "", RecordStatus = "Active", UserUpdate = m.ICPassportNumber,
            };
            UpdateRegistration(appt, baseUrl);
            Appointments.Add(appt);
            return appt.AppointmentCode;
        }

        void UpdateRegistration(AppointmentTable a, string baseUrl)
        {
            var registered = a.PaymentType != "Insurance" || a.ApptAttachment1 != null || a.ApptAttachment2 != null || a.ApptAttachment3 != null || a.ApptAttachment4 != null;
            a.CSARegisterStatus = registered ? "Registered" : "Pending";
            a.CSARegisterStatusPendingDesc = registered ? null : "Tap here to upload your doc first";
            a.CSARegisterRemark = registered ? null : "Insurance claim: upload your Guarantee Letter so we can register your appointment.";
            if (!registered) a.QRCode = null;
            else if (a.QRCode == null && baseUrl != null) a.QRCode = new Uri(baseUrl + "QRCode/" + a.AppointmentCode);
        }

        public string DeleteAppointment(MemberProfile m, AppointmentTable a)
        {
            var appt = Appointment(m, a.AppointmentCode);
            if (appt == null) return "Error";
            Appointments.Remove(appt);
            return "OK";
        }

        public string DeleteAppointmentDocument(MemberProfile m, AppointmentTable a) => DeleteAttachment(Appointment(m, a.AppointmentCode), a.UserUpdate);

        // The check-in QR code as a PNG: ZXing's module matrix written as an 8-bit greyscale image.
        public static byte[] QRCodePng(string text)
        {
            var matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 240, 240);
            using var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < matrix.Height; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < matrix.Width; x++) z.WriteByte(matrix[x, y] ? (byte)0 : (byte)255);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, matrix.Width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), matrix.Height);
            header[8] = 8;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            var buf = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
            s.Write(buf);
            s.Write(body);
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(buf, ~crc);
            s.Write(buf);
        }
    }
}
