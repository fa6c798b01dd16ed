/*
 * Drives the login, registration, institution and imported-ORCID endpoints over HTTP through the
 * shared Api fixture. Each test checks the answer, and after a write it reads the result back
 * through a second endpoint or by logging in. Every test makes its own emails, ids, table names or
 * ORCID ids with Api.NewEmail and Api.NewId, so rows left in the same database by other tests
 * cannot change what it sees. A user must go through Api.Register before a password is set with
 * api/Login/Add, and only then can a login succeed. Rows that no endpoint writes, such as lookups,
 * colours and imported ORCID data, go in directly through Api.Sql.
 */
using jalroNor.PeerReview.Myprofile.Appliccation.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Jalronor.PeerReview.Tests
{
    /// <summary>Endpoints that reach the database through the API's controllers (SQL Server stand-in).</summary>
    [Collection("api")]
    public class DatabaseTests
    {
        /// <summary>
        /// This is the one fixture instance shared by every class in the "api" collection, and the
        /// assembly attribute runs tests one at a time, so the database and folders see one test at
        /// a time.
        /// </summary>
        readonly Api api;
        public DatabaseTests(Api api) => this.api = api;

        /// <summary>
        /// ValidateLogin takes the credentials as a form body, not JSON. The parsed answer carries
        /// status, userId, firstName and percentage, which the tests read.
        /// </summary>
        static async Task<JsonElement> Login(HttpClient http, string email, string password) =>
            await Api.Json(await http.PostAsync("api/Login/ValidateLogin", Api.Form("Username", email, "Password", password)));

        [Fact]
        public async Task AddLoginSetsThePasswordOfARegisteredUserOnly()
        {
            // Three users are needed because each one gets its password by a different path: the
            // HTTP Add endpoint, IRepository.InsertLoginEntry and IRepository.InsertPassword. A
            // successful login then proves each path.
            string email = Api.NewEmail(), other = Api.NewEmail(), third = Api.NewEmail();
            await api.Register(email);
            await api.Register(other);
            await api.Register(third);
            var http = api.Http;

            Assert.True(await (await http.PostAsJsonAsync("api/Login/Add", new { EmailId = email, Password = "pw-1" })).Content.ReadFromJsonAsync<bool>());
            // Add answers false for an email that was never registered, so a login row needs a
            // registration row first.
            Assert.False(await (await http.PostAsJsonAsync("api/Login/Add", new { EmailId = Api.NewEmail(), Password = "pw-1" })).Content.ReadFromJsonAsync<bool>());
            // Service resolves the repository from a new DI scope, so these two calls skip HTTP
            // and reach the same database.
            Assert.True(api.Service<IRepository>().InsertLoginEntry(other, "pw-2"));
            Assert.True(api.Service<IRepository>().InsertPassword(third, "pw-3"));

            Assert.Equal("Success", (await Login(http, email, "pw-1")).GetProperty("status").GetString());
            Assert.Equal("Success", (await Login(http, other, "pw-2")).GetProperty("status").GetString());
            Assert.Equal("Success", (await Login(http, third, "pw-3")).GetProperty("status").GetString());
        }

        [Fact]
        public async Task ValidateLoginAnswersTheUserForTheRightPasswordOnly()
        {
            var email = Api.NewEmail();
            // The id returned by Register is kept so the login answer can be checked against it.
            int id = await api.Register(email, "Grace");
            var http = api.Http;
            await http.PostAsJsonAsync("api/Login/Add", new { EmailId = email, Password = "secret" });

            var ok = await Login(http, email, "secret");
            // The two passwords differ only in the case of the first letter, so the wrong answer
            // shows that the comparison is case-sensitive.
            var wrong = await Login(http, email, "Secret");

            // A right password answers status Success, the registered id, the first name, and
            // percentage as the string "0" rather than a number.
            Assert.Equal(("Success", id, "Grace", "0"), (ok.GetProperty("status").GetString(), ok.GetProperty("userId").GetInt32(), ok.GetProperty("firstName").GetString(), ok.GetProperty("percentage").GetString()));
            Assert.NotEqual("Success", wrong.GetProperty("status").GetString());
            // A failed login still answers a body, with userId 0 in place of an id.
            Assert.Equal(0, wrong.GetProperty("userId").GetInt32());
            // GET is refused with 405, so credentials in a query string are never accepted.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await http.GetAsync($"api/Login/ValidateLogin?Username={email}&Password=secret")).StatusCode);
        }

        [Fact]
        public async Task ValidateDataAnswersMatchUnknownOrTheUsersData()
        {
            var email = Api.NewEmail();
            await api.Register(email, "Rosalind");
            var http = api.Http;
            await http.PostAsJsonAsync("api/Login/Add", new { EmailId = email, Password = "pw" });

            // ValidateData answers three shapes: the text true for a matching pair, the text false
            // for an unknown email, and the user's JSON data for a known email with a wrong
            // password.
            Assert.Equal("true", await (await http.PostAsync("api/Login/ValidateData", Api.Form("EmailId", email, "Password", "pw"))).Content.ReadAsStringAsync());
            Assert.Equal("false", await (await http.PostAsync("api/Login/ValidateData", Api.Form("EmailId", Api.NewEmail(), "Password", "pw"))).Content.ReadAsStringAsync());
            var data = await Api.Json(await http.PostAsync("api/Login/ValidateData", Api.Form("EmailId", email, "Password", "other")));
            Assert.Equal(("Rosalind", email), (data.GetProperty("firstName").GetString(), data.GetProperty("email").GetString()));
        }

        [Fact]
        public async Task LookupListsTheRowsOfTheNamedTable()
        {
            // A random suffix gives this test its own TableName, so no other test's Lookup rows
            // can appear in the list.
            var table = "Degree" + Api.NewId();
            // The rows go in as id 2 then id 1, and the assertion expects 1 then 2, so the list
            // must come back ordered by id and not by insertion.
            Api.Sql("INSERT INTO Lookup (TableName, Id, Name) VALUES ($0, 2, 'MSc'), ($0, 1, 'BSc')", table);
            var http = api.Http;

            var list = await http.GetFromJsonAsync<JsonElement>($"api/Login/Lookup?TableName={table}");

            Assert.Equal(new[] { "1:BSc", "2:MSc" }, list.EnumerateArray().Select(l => $"{l.GetProperty("id")}:{l.GetProperty("name")}"));
            // A table name with no rows answers 404, not an empty list.
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync("api/Login/Lookup?TableName=NoSuchList")).StatusCode);
        }

        [Fact]
        public async Task UpdatePasswordReplacesTheLoginPassword()
        {
            var email = Api.NewEmail();
            await api.Register(email);
            var http = api.Http;
            await http.PostAsJsonAsync("api/Login/Add", new { EmailId = email, Password = "old" });

            // A token that does not exist answers false and leaves the password unchanged.
            Assert.False(await (await http.PutAsync("api/Login/UpdatePassword", Api.Form("EmailId", email, "password", "other", "Token", "no-such-token"))).Content.ReadFromJsonAsync<bool>());
            // The right token sent in the query string with no body also answers false, so the
            // fields have to come as a form body.
            Assert.False(await (await http.PutAsync($"api/Login/UpdatePassword?EmailId={email}&password=other&Token={Api.Token(email)}", null)).Content.ReadFromJsonAsync<bool>());
            // Api.Token reads the newest PasswordToken row for the email. Registration alone must
            // have written that row, because this test never asks for one.
            Assert.True(await (await http.PutAsync("api/Login/UpdatePassword", Api.Form("EmailId", email, "password", "new", "Token", Api.Token(email)))).Content.ReadFromJsonAsync<bool>());

            Assert.Equal("Success", (await Login(http, email, "new")).GetProperty("status").GetString());
            // The old password must stop working, which shows the row was replaced and not added
            // beside it.
            Assert.NotEqual("Success", (await Login(http, email, "old")).GetProperty("status").GetString());
        }

        [Fact]
        public async Task GetMailIdByTokenAnswersTheEmailOfTheCreatePasswordToken()
        {
            var email = Api.NewEmail();
            await api.Register(email);
            var http = api.Http;

            // The token written at registration maps back to its email, which comes back as a
            // plain-text body.
            Assert.Equal(email, await (await http.GetAsync($"api/Login/GetMailIdByToken?Token={Api.Token(email)}")).Content.ReadAsStringAsync());
            // An unknown token answers an empty body, not the text of an error.
            Assert.Equal("", await (await http.GetAsync("api/Login/GetMailIdByToken?Token=no-such-token")).Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ChangeOldPasswordNeedsTheOldPassword()
        {
            var email = Api.NewEmail();
            int id = await api.Register(email);
            var http = api.Http;
            await http.PostAsJsonAsync("api/Login/Add", new { EmailId = email, Password = "first" });

            // ChangeOldPassword refuses GET with 405 and takes a PUT form instead.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await http.GetAsync($"api/Login/ChangeOldPassword?UserId={id}&Email={email}&OldPassword=first&NewPassword=second")).StatusCode);
            Assert.Equal("Success", await (await http.PutAsync("api/Login/ChangeOldPassword", Api.Form("UserId", $"{id}", "Email", email, "OldPassword", "first", "NewPassword", "second"))).Content.ReadAsStringAsync());
            // The same request again fails because the stored password is now "second", so
            // OldPassword "first" no longer matches.
            Assert.NotEqual("Success", await (await http.PutAsync("api/Login/ChangeOldPassword", Api.Form("UserId", $"{id}", "Email", email, "OldPassword", "first", "NewPassword", "third"))).Content.ReadAsStringAsync());
            Assert.Equal("Success", (await Login(http, email, "second")).GetProperty("status").GetString());
        }

        [Fact]
        public async Task ARegistrationWithAKnownEmailIsADuplicate()
        {
            var email = Api.NewEmail();
            await api.Register(email, "First");
            var http = api.Http;

            // The second body has far fewer fields than Register sends, yet the email alone is
            // enough for it to be refused as a duplicate.
            var again = await http.PostAsJsonAsync("api/Registration/insert", new { FirstName = "Second", LastName = "X", Email = email });

            Assert.Equal("Duplicate", await again.Content.ReadAsStringAsync());
            // The first row is kept as it was; the duplicate did not overwrite FirstName.
            Assert.Equal("First", (await http.GetFromJsonAsync<JsonElement>($"api/Registration/Get?EmailId={email}")).GetProperty("firstName").GetString());
        }

        [Fact]
        public async Task GoogleSignOnStoresTheUser()
        {
            string one = Api.NewEmail(), two = Api.NewEmail();
            var http = api.Http;

            // Google sign-on needs no prior registration and takes only UserName and EmailId.
            Assert.True(await (await http.PostAsJsonAsync("api/Registration/insertGsignOn", new { UserName = "Ada G", EmailId = one })).Content.ReadFromJsonAsync<bool>());
            Assert.True(await (await http.PostAsJsonAsync("api/Registration/insertGsignOn", new { UserName = "Ben G", EmailId = two })).Content.ReadFromJsonAsync<bool>());

            // The whole UserName, space included, is stored as firstName.
            Assert.Equal("Ada G", (await http.GetFromJsonAsync<JsonElement>($"api/Registration/Get?EmailId={one}")).GetProperty("firstName").GetString());
            Assert.Equal("Ben G", (await http.GetFromJsonAsync<JsonElement>($"api/Registration/Get?EmailId={two}")).GetProperty("firstName").GetString());
        }

        [Fact]
        public async Task GetAnswersTheRegisteredUser()
        {
            string one = Api.NewEmail(), two = Api.NewEmail();
            int first = await api.Register(one, "Marie");
            int second = await api.Register(two, "Pierre");
            var http = api.Http;

            var user = await http.GetFromJsonAsync<JsonElement>($"api/Registration/Get?EmailId={two}");

            // Each registration gets its own id.
            Assert.NotEqual(first, second);
            // CountryName and AccademicDegree come from the body that Register sends and are
            // stored as given.
            Assert.Equal((second, "Pierre", "India", "PhD"), (user.GetProperty("id").GetInt32(), user.GetProperty("firstName").GetString(), user.GetProperty("countryName").GetString(), user.GetProperty("accademicDegree").GetString()));
            // Without EmailId the endpoint answers this fixed text instead of a user.
            Assert.Equal("Please enter the valid ID", await (await http.GetAsync("api/Registration/Get")).Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The topic goes first in PrimaryResearchTopic, so element 0 tells a second call apart
        /// from the first.
        /// </summary>
        static object BasicUser(string email, string topic) => new
        {
            Title = "Prof", FirstName = "Ada", LastName = "Example", MobileNo = "1", EmailId = email, AccademicDegree = "PhD",
            AlternateEmail = "alt@example.org", Gender = "F", BirthYear = 1980, CareerStage = "Senior",
            PrimaryResearchTopic = new[] { topic, "Ecology" }, OrcidId = "0000-0001-5109-3700", ScopusId = "S1",
            WebOfScienceId = "W1", GoogleScholerId = "G1", CountryName = "India"
        };

        [Fact]
        public async Task AddBasicUserStoresOrReplacesTheUsersDetails()
        {
            var email = Api.NewEmail();
            var http = api.Http;

            Assert.True(await (await http.PostAsJsonAsync("api/Registration/AddBasicUser", BasicUser(email, "Botany"))).Content.ReadFromJsonAsync<bool>());
            // A second call for the same email also answers true rather than reporting a
            // duplicate.
            Assert.True(await (await http.PostAsJsonAsync("api/Registration/AddBasicUser", BasicUser(email, "Zoology"))).Content.ReadFromJsonAsync<bool>());

            var stored = await http.GetFromJsonAsync<JsonElement>($"api/Registration/GetbasucUserInfo?EmailId={email}");
            // Element 0 is now the second call's topic, so the stored details were replaced and
            // not appended to.
            Assert.Equal("Zoology", stored.GetProperty("primaryResearchTopic")[0].GetString());
        }

        [Fact]
        public async Task GetBasicUserInfoAnswersTheStoredDetails()
        {
            var email = Api.NewEmail();
            var http = api.Http;
            await http.PostAsJsonAsync("api/Registration/AddBasicUser", BasicUser(email, "Botany"));

            var stored = await http.GetFromJsonAsync<JsonElement>($"api/Registration/GetbasucUserInfo?EmailId={email}");

            // The topic array comes back whole and in the order it was sent.
            Assert.Equal(new[] { "Botany", "Ecology" }, stored.GetProperty("primaryResearchTopic").EnumerateArray().Select(t => t.GetString()));
            Assert.Equal((1980, "Senior", "G1"), (stored.GetProperty("birthYear").GetInt32(), stored.GetProperty("careerStage").GetString(), stored.GetProperty("googleScholerId").GetString()));
            // A missing EmailId answers 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync("api/Registration/GetbasucUserInfo")).StatusCode);
        }

        [Fact]
        public async Task UpdateOrcidStoresOrcidAndDoi()
        {
            int id = await api.Register(Api.NewEmail());
            var http = api.Http;

            Assert.Equal(HttpStatusCode.OK, (await http.PostAsJsonAsync("api/Registration/updateOrcid", new { UserId = id, Orcid = "0000-0001-5109-3700", DOI = "10.5555/example.001" })).StatusCode);
            // A second update for the same user answers OK and overwrites the first pair.
            Assert.Equal(HttpStatusCode.OK, (await http.PostAsJsonAsync("api/Registration/updateOrcid", new { UserId = id, Orcid = "0000-0002-9079-593X", DOI = "10.5555/example.002" })).StatusCode);

            Assert.Equal("0000-0002-9079-593X", (await http.GetFromJsonAsync<JsonElement>($"api/Registration/GetOrcid?UserId={id}")).GetProperty("orcidId").GetString());
            // UserId 0 is refused with 400 before any lookup.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsJsonAsync("api/Registration/updateOrcid", new { UserId = 0, Orcid = "x" })).StatusCode);
            // A nonzero id with no registration answers 500.
            Assert.Equal(HttpStatusCode.InternalServerError, (await http.PostAsJsonAsync("api/Registration/updateOrcid", new { UserId = Api.NewId(), Orcid = "x" })).StatusCode);
        }

        [Fact]
        public async Task GetOrcidAnswersTheStoredPairOrNothing()
        {
            // Only the first user gets an ORCID pair, so the answer for a user without one can be
            // checked.
            int with = await api.Register(Api.NewEmail()), without = await api.Register(Api.NewEmail());
            var http = api.Http;
            await http.PostAsJsonAsync("api/Registration/updateOrcid", new { UserId = with, Orcid = "0000-0001-5109-3700", DOI = "10.5555/example.001" });

            var stored = await http.GetFromJsonAsync<JsonElement>($"api/Registration/GetOrcid?UserId={with}");
            var none = await http.GetFromJsonAsync<JsonElement>($"api/Registration/GetOrcid?UserId={without}");

            Assert.Equal(("0000-0001-5109-3700", "10.5555/example.001"), (stored.GetProperty("orcidId").GetString(), stored.GetProperty("doi").GetString()));
            // A user with no pair answers empty strings for both fields, not null and not 404.
            Assert.Equal(("", ""), (none.GetProperty("orcidId").GetString(), none.GetProperty("doi").GetString()));
        }

        [Fact]
        public async Task ForgotPasswordResetsWithTheTokenOfThatEmailOnly()
        {
            string email = Api.NewEmail(), other = Api.NewEmail();
            await api.Register(email);
            var http = api.Http;
            // The second user is made through Google sign-on, so it has no password token of its
            // own.
            await http.PostAsJsonAsync("api/Registration/insertGsignOn", new { UserName = "Other", EmailId = other });

            // The first user's token sent with the second user's email answers false, so a token
            // only resets the password of the email it was written for.
            Assert.False(await (await http.PutAsync("api/Registration/ForgotPassword", Api.Form("EmailId", other, "Password", "stolen", "Token", Api.Token(email)))).Content.ReadFromJsonAsync<bool>());
            Assert.True(await (await http.PutAsync("api/Registration/ForgotPassword", Api.Form("EmailId", email, "Password", "reset", "Token", Api.Token(email)))).Content.ReadFromJsonAsync<bool>());

            Assert.Equal("Success", (await Login(http, email, "reset")).GetProperty("status").GetString());
            // The refused reset left the second user unable to log in with the password it tried
            // to set.
            Assert.NotEqual("Success", (await Login(http, other, "stolen")).GetProperty("status").GetString());
        }

        [Fact]
        public async Task GetMailForgotPasswordAnswersTheEmailOfTheToken()
        {
            var email = Api.NewEmail();
            await api.Register(email);
            var http = api.Http;

            // The same lookup as Login's GetMailIdByToken: the registration token maps back to its
            // email as plain text, and an unknown token gives an empty body.
            Assert.Equal(email, await (await http.GetAsync($"api/Registration/GetMailForgotPassWord?Token={Api.Token(email)}")).Content.ReadAsStringAsync());
            Assert.Equal("", await (await http.GetAsync("api/Registration/GetMailForgotPassWord?Token=unknown")).Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task GetColourListsTheUsersSections()
        {
            // Colour rows need no registered user, so a random id and a direct insert are enough.
            int user = Api.NewId();
            Api.Sql("INSERT INTO Colour (UserId, SectionName, Colour) VALUES ($0, 'Profile', '#112233'), ($0, 'Reviews', '#445566')", user);
            var http = api.Http;

            var colours = await http.GetFromJsonAsync<JsonElement>($"api/Registration/GetColour?userId={user}");

            // The sections come back in the order they were inserted, each with its colour.
            Assert.Equal(new[] { "Profile:#112233", "Reviews:#445566" }, colours.EnumerateArray().Select(c => $"{c.GetProperty("sectionName")}:{c.GetProperty("colour")}"));
            // userId 0 is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync("api/Registration/GetColour?userId=0")).StatusCode);
        }

        /// <summary>
        /// Id 0 asks for a new row, and a known Id asks for an update. Dates go as strings in the
        /// form they are expected to come back in.
        /// </summary>
        static object Institution(int user, int id, string name) => new
        {
            UseInfoId = user, Id = id, DepartmentName = "Biology", InstitutionName = name, Degree = "PhD", State = "KA",
            City = "Bengaluru", Country = "India", StartDate = "2015-08-01", EndDate = "2020-06-30", IscheckBox = true
        };

        [Fact]
        public async Task InsertInstitutionAddsANewRowAndUpdatesAKnownOne()
        {
            int user = Api.NewId();
            var http = api.Http;
            // Two inserts with Id 0 make two rows for the same user.
            Assert.True(await (await http.PostAsJsonAsync("api/Institution/insertInstitution", Institution(user, 0, "Uni A"))).Content.ReadFromJsonAsync<bool>());
            await http.PostAsJsonAsync("api/Institution/insertInstitution", Institution(user, 0, "Uni B"));
            var rows = await http.GetFromJsonAsync<JsonElement>($"api/Institution/getInstitution?id={user}");

            // rows[0] is Uni A, the first row inserted. Sending its id with a new name updates
            // that row in place.
            await http.PostAsJsonAsync("api/Institution/insertInstitution", Institution(user, rows[0].GetProperty("id").GetInt32(), "Uni A2"));

            rows = await http.GetFromJsonAsync<JsonElement>($"api/Institution/getInstitution?id={user}");
            // There are still two rows, in the same order, with only the first renamed.
            Assert.Equal(new[] { "Uni A2", "Uni B" }, rows.EnumerateArray().Select(r => r.GetProperty("institutionName").GetString()));
        }

        [Fact]
        public async Task GetInstitutionListsTheUsersRows()
        {
            int user = Api.NewId();
            var http = api.Http;
            await http.PostAsJsonAsync("api/Institution/insertInstitution", Institution(user, 0, "Uni A"));
            await http.PostAsJsonAsync("api/Institution/insertInstitution", Institution(user, 0, "Uni B"));

            var rows = await http.GetFromJsonAsync<JsonElement>($"api/Institution/getInstitution?id={user}");

            Assert.Equal(2, rows.GetArrayLength());
            // rows[1] is the second insert. The dates come back as the same strings they were sent
            // as, and IscheckBox comes back as a JSON boolean.
            Assert.Equal((user, "Bengaluru", "2015-08-01", true), (rows[1].GetProperty("useInfoId").GetInt32(), rows[1].GetProperty("city").GetString(), rows[1].GetProperty("startDate").GetString(), rows[1].GetProperty("ischeckBox").GetBoolean()));
            // id 0 is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync("api/Institution/getInstitution?id=0")).StatusCode);
        }

        [Fact]
        public async Task ImportedReviewsOfAnOrcidIdAreListed()
        {
            // A random ORCID id keeps these imported rows apart from those of other tests.
            var orcid = $"0000-0005-{Api.NewId()}";
            Api.Sql("INSERT INTO OrcidReview (OrcidId, ReviewType, Sources, Org, ReviewId, CompletionDate) VALUES ($0, 'review', 'ORCID', 'Journal A', 'R1', '2023-01-02'), ($0, 'evaluation', 'ORCID', 'Journal B', 'R2', '2024-03-04')", orcid);
            var http = api.Http;

            var reviews = await http.GetFromJsonAsync<JsonElement>($"api/AutoOrcid/GetAutoReview?OrcidId={orcid}");

            // Both rows come back in insertion order, each with its ReviewId and Org.
            Assert.Equal(new[] { "R1:Journal A", "R2:Journal B" }, reviews.EnumerateArray().Select(r => $"{r.GetProperty("reviewId")}:{r.GetProperty("org")}"));
            // An empty OrcidId answers the text false instead of an empty list.
            Assert.Equal("false", await (await http.GetAsync("api/AutoOrcid/GetAutoReview?OrcidId=")).Content.ReadAsStringAsync());
        }

        [Theory]
        [InlineData("GetManualScript", "work")]
        [InlineData("GetBook", "book")]
        [InlineData("GetConference", "conference")]
        public async Task ImportedWorksBooksAndConferencePapersAreListedByKind(string action, string kind)
        {
            // Each action is checked against a store that holds rows of all three kinds under the
            // same ORCID id, so it must filter by Kind.
            var orcid = $"0000-0006-{Api.NewId()}";
            // SQLite's || joins the kind with " 1" or " 2" for the title, so each row's title
            // names its own kind. The Typess column holds the kind and comes back as "types", and
            // Years comes back as "years".
            foreach (var k in new[] { "work", "book", "conference" })
                Api.Sql("INSERT INTO OrcidWork (Kind, OrcidId, Title, Contributors, Sources, LastModified, AddedDatge, DOI, Typess, Years) VALUES ($0, $1, $0 || ' 1', 'Ada', 'Crossref', '2024-01-01', '2024-01-02', '10.5555/1', $0, '2021'), ($0, $1, $0 || ' 2', 'Ben', 'Crossref', '2024-01-01', '2024-01-02', '10.5555/2', $0, '2022')", k, orcid);
            var http = api.Http;

            var works = await http.GetFromJsonAsync<JsonElement>($"api/AutoOrcid/{action}?OrcidId={orcid}");

            Assert.Equal(new[] { $"{kind} 1:{kind}:2021", $"{kind} 2:{kind}:2022" }, works.EnumerateArray().Select(w => $"{w.GetProperty("title")}:{w.GetProperty("types")}:{w.GetProperty("years")}"));
            // An empty OrcidId answers the text false for every action.
            Assert.Equal("false", await (await http.GetAsync($"api/AutoOrcid/{action}?OrcidId=")).Content.ReadAsStringAsync());
        }
    }
}
