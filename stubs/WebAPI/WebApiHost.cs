// Stands in for the hospital's Web API server and content hosts: the routes the app calls.
using System.Globalization;
using System.Net.Sockets;
using GALRERIO.Models;
using GALRERIO.Services;
using Newtonsoft.Json;

namespace WebAPI
{
    public static class WebApiHost
    {
        public static WebApplication Create(string[] args, HospitalStore store = null)
        {
            var dataIndex = Array.IndexOf(args, "--data");
            store ??= HospitalStore.Load(dataIndex >= 0 && dataIndex + 1 < args.Length ? args[dataIndex + 1] : Path.Combine(AppContext.BaseDirectory, "data.json"));

            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();

            // One request at a time, as the in-memory state has no finer locking.
            app.Use(async (ctx, next) =>
            {
                await store.Gate.WaitAsync();
                try { await next(); }
                finally { store.Gate.Release(); }
            });

            // Content hosts (reached through http_proxy, whatever the Host header says).
            app.MapGet("/IP/{name}.txt", (HttpContext ctx, string name) =>
                name is "WebAPIURL" or "WebAPIURL_GALRERIO" ? Results.Text(BaseUrl(ctx))
                : store.Content.TryGetValue(name, out var text) ? Results.Text(text) : Results.NotFound());
            app.MapGet("/Files/{id}", (string id) => store.Files.TryGetValue(id, out var f) ? Results.Bytes(f.Data, f.ContentType) : Results.NotFound());
            app.MapGet("/QRCode/{code}", (string code) => store.Appointments.Any(a => a.AppointmentCode == code && a.CSARegisterStatus == "Registered")
                ? Results.Bytes(HospitalStore.QRCodePng(code), "image/png") : Results.NotFound());
            app.MapGet("/stub/sms", () => Json(store.Sms));

            app.MapPost(APIRoutes.Token, async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                if (form["grant_type"] != "password")
                    return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
                var t = store.IssueToken(form["username"], form["password"]);
                if (t == null)
                    return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                var (token, issued, expires) = t.Value;
                return Json(new Dictionary<string, object>
                {
                    ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = (int)(expires - issued).TotalSeconds,
                    ["userName"] = form["username"].ToString(),
                    [".issued"] = issued.ToString("R", CultureInfo.InvariantCulture), [".expires"] = expires.ToString("R", CultureInfo.InvariantCulture),
                });
            });
            app.MapPost(APIRoutes.RegisterNewLoginAccount, async (HttpContext ctx) =>
            {
                var error = store.RegisterLoginAccount(await Body<UserAccount>(ctx));
                return error == null ? Results.Ok()
                    : Results.Content(JsonConvert.SerializeObject(new { Message = "The request is invalid.", ModelState = new Dictionary<string, string[]> { [""] = new[] { error } } }), "application/json", null, 400);
            });

            // Called before login: no token.
            app.MapGet(APIRoutes.AppSystemSetting, () => Json(store.AppSystemSetting()));
            Post<MemberProfile>(app, APIRoutes.MemberRegistration, store.RegisterExistingPatient);
            Post<MemberProfile>(app, APIRoutes.MemberRegistrationNonePatient, store.RegisterNonePatient);
            Post<MemberProfile>(app, APIRoutes.CheckIsValidActivationCode, p => store.CheckSignUpCode(p, true));
            Post<MemberProfile>(app, APIRoutes.CheckIsValidMemberCode, p => store.CheckSignUpCode(p, false));
            Post<MemberProfile>(app, APIRoutes.MemberRegistrationConfirmSignUp, store.ConfirmSignUp);
            Post<MemberProfile>(app, APIRoutes.EditMemberWebPassword, store.EditMemberWebPassword);
            Post<MemberProfile>(app, APIRoutes.ForgotPassword, store.ForgotPassword);
            Post<MemberProfile>(app, APIRoutes.ForgotPasswordReset, store.ForgotPasswordReset);

            // The app uploads without a token, naming the record in the query.
            Upload(app, store, APIRoutes.UploadAppointmentDocument, "ApptCode", "appt");
            Upload(app, store, APIRoutes.UploadMyProfile, "ID", "member");
            Upload(app, store, APIRoutes.UploadMyProfileFamily, "ID", "family");

            // Member routes: bearer token.
            Get(app, store, APIRoutes.MyProfile, (m, q) => store.Profile(m));
            Get(app, store, APIRoutes.MyRewardPoint, (m, q) => store.RewardPoint(m));
            Get(app, store, APIRoutes.CreateIntegrationID, (m, q) => store.IntegrationID(m));
            Get(app, store, APIRoutes.AppScanFunction, (m, q) => store.ScanFunction(q["QRCode"]));
            Get(app, store, APIRoutes.MyAppointment, (m, q) => store.Appointment(m, q["AppointmentCode"]));
            Get(app, store, APIRoutes.MyAppointmentList, (m, q) => store.AppointmentList(m, false));
            Get(app, store, APIRoutes.MyAppointmentHistory, (m, q) => store.AppointmentList(m, true));
            Get(app, store, APIRoutes.AppointmentPatient, (m, q) => store.AppointmentPatients(m));
            Get(app, store, APIRoutes.DoctorSpecialties, (m, q) => store.Specialties);
            Get(app, store, APIRoutes.DoctorProfile, (m, q) => store.DoctorProfiles(q["DoctorName"], q["Specialties"]));
            Get(app, store, APIRoutes.DoctorAvailableApptDate, (m, q) => store.AvailableDates(q["DoctorName"]));
            Get(app, store, APIRoutes.DoctorAvailableApptTime, (m, q) => store.AvailableTimes(q["DoctorName"], q["CalendarDateChar"]));
            Get(app, store, APIRoutes.MyProfileFamily, (m, q) => store.FamilyOf(m));

            Post<MemberProfile>(app, store, APIRoutes.EditMyProfile, store.EditProfile);
            Post<MemberProfile>(app, store, APIRoutes.DeleteMyProfileAttachment, (m, p) => store.DeleteAttachment(m, p.UserUpdate));
            Post<MemberProfileFamily>(app, store, APIRoutes.AddMemberProfileFamily, store.SaveFamily);
            Post<MemberProfileFamily>(app, store, APIRoutes.DeleteMemberProfileFamily, store.DeleteFamily);
            Post<MemberProfileFamily>(app, store, APIRoutes.DeleteMyProfileFamilyAttachment, store.DeleteFamilyAttachment);
            app.MapPost(APIRoutes.AddAppointment, Handler(ctx => AsMember<AppointmentTable>(ctx, store, (m, a) => store.AddAppointment(m, a, BaseUrl(ctx)))));
            Post<AppointmentTable>(app, store, APIRoutes.DeleteAppointment, store.DeleteAppointment);
            Post<AppointmentTable>(app, store, APIRoutes.DeleteAppointmentDocument, store.DeleteAppointmentDocument);
            return app;
        }

        static string BaseUrl(HttpContext ctx)
        {
            var ip = ctx.Connection.LocalIpAddress;
            var host = ip.AddressFamily == AddressFamily.InterNetworkV6 ? $"[{ip}]" : ip.ToString();
            return $"http://{host}:{ctx.Connection.LocalPort}/";
        }

        static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json; charset=utf-8");

        static async Task<T> Body<T>(HttpContext ctx)
        {
            using var reader = new StreamReader(ctx.Request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync()) ?? Activator.CreateInstance<T>();
        }

        static readonly IResult Unauthorized = Results.Content("{\"Message\":\"Authorization has been denied for this request.\"}", "application/json", null, 401);

        static void Get(WebApplication app, HospitalStore store, string route, Func<MemberProfile, IQueryCollection, object> answer) =>
            app.MapGet(route, (HttpContext ctx) =>
            {
                var m = store.MemberOfToken(ctx.Request.Headers.Authorization);
                return m == null ? Unauthorized : Json(answer(m, ctx.Request.Query));
            });

        static void Post<T>(WebApplication app, string route, Func<T, string> answer) =>
            app.MapPost(route, Handler(async ctx => Json(answer(await Body<T>(ctx)))));

        static void Post<T>(WebApplication app, HospitalStore store, string route, Func<MemberProfile, T, string> answer) =>
            app.MapPost(route, Handler(ctx => AsMember(ctx, store, answer)));

        static Delegate Handler(Func<HttpContext, Task<IResult>> handler) => handler;

        static async Task<IResult> AsMember<T>(HttpContext ctx, HospitalStore store, Func<MemberProfile, T, string> answer)
        {
            var m = store.MemberOfToken(ctx.Request.Headers.Authorization);
            return m == null ? Unauthorized : Json(answer(m, await Body<T>(ctx)));
        }

        static void Upload(WebApplication app, HospitalStore store, string route, string key, string kind) =>
            app.MapPost(route, async (HttpContext ctx) =>
            {
                if (!ctx.Request.HasFormContentType) return Results.BadRequest();
                var form = await ctx.Request.ReadFormAsync();
                var file = form.Files.GetFile("file") ?? form.Files.FirstOrDefault();
                if (file == null) return Json("No file received.");
                using var data = new MemoryStream();
                await file.CopyToAsync(data);
                return Json(store.Upload(store.UploadOwner(kind, ctx.Request.Query[key]), data.ToArray(), file.FileName, BaseUrl(ctx)));
            });
    }
}
