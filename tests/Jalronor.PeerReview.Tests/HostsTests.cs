/*
 * Checks the endpoints that send mail or fetch DOI and ORCID records. Mails are caught by an SMTP
 * server the class starts itself, and fetches are judged by their replies and the files they save.
 * xUnit builds a new instance for each test, so each test opens a fresh server on the configured
 * port and Dispose closes it. Tests in the "api" collection run one at a time, which keeps that
 * port free for the next test.
 */
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using MimeKit;
using netDumbster.smtp;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Jalronor.PeerReview.Tests
{
    /// <summary>
    /// Endpoints that reach servers outside the program: mail through a fake SMTP server from NuGet on the
    /// configured port, ORCID and DOI through the stand-ins of stubs/.
    /// </summary>
    [Collection("api")]
    public class HostsTests : IDisposable
    {
        readonly Api api;
        readonly SimpleSmtpServer smtp = SimpleSmtpServer.Start(MailConfig.SmtpPort);
        public HostsTests(Api api) => this.api = api;
        public void Dispose() => smtp.Dispose();

        /// <summary>
        /// Picks the mail sent to the given address and parses its raw text as MIME so the subject
        /// and HTML body can be read. Single throws on none or more than one, so each call also
        /// asserts exactly one mail went to that address.
        /// </summary>
        MimeMessage MailTo(string email) => smtp.ReceivedEmail
            .Where(m => m.ToAddresses.Any(a => a.Address == email))
            .Select(m => MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(m.Data))))
            .Single();

        [Fact]
        public async Task RegisteringSendsTheCreatePasswordMailWithItsToken()
        {
            string one = Api.NewEmail(), two = Api.NewEmail();
            // Both registrations run at once on pool threads, so the checks below catch tokens or
            // mails that one registration hands to the other.
            await Task.WhenAll(Task.Run(() => api.Register(one, "Ada")), Task.Run(() => api.Register(two, "Ben")));
            var tokenOne = Api.Token(one);

            foreach (var email in new[] { one, two })
                Assert.Equal(email, await api.Http.GetStringAsync($"api/Login/GetMailIdByToken?Token={Api.Token(email)}"));
            var mail = MailTo(one);
            Assert.Equal(MailConfig.Subject, mail.Subject);
            Assert.Contains("Ada Example", mail.HtmlBody);
            Assert.Contains($"{MailConfig.Link}?token={tokenOne}", mail.HtmlBody);
            Assert.Contains("Ben Example", MailTo(two).HtmlBody);
        }

        [Fact]
        public async Task ForgotPasswordMailsTheResetLinkToAKnownUserOnly()
        {
            var email = Api.NewEmail();
            await api.Register(email, "Grace");
            var http = api.Http;
            // Drops the registration mail, so the Assert.Single below counts only mail from
            // forgot-password.
            smtp.ClearReceivedEmail();

            Assert.Equal("true", await (await http.GetAsync($"api/Registration/ForgotPassword?EmailId={email}")).Content.ReadAsStringAsync());
            // An unknown address answers "Invalid User" in the body; the status code is not
            // checked.
            Assert.Equal("Invalid User", await (await http.GetAsync($"api/Registration/ForgotPassword?EmailId={Api.NewEmail()}")).Content.ReadAsStringAsync());

            var mail = MailTo(email);
            Assert.Single(smtp.ReceivedEmail);
            Assert.Equal(MailConfig.Subjects, mail.Subject);
            Assert.Contains("Grace", mail.HtmlBody);
            Assert.Contains($"{MailConfig.ForgotLink}?token={Api.Token(email)}", mail.HtmlBody);
        }

        [Fact]
        public async Task FetchDoiSavesTheMetadataOfEachDoi()
        {
            var http = api.Http;

            // The DOI goes as a JSON string body. The reply's doi has the slash turned into an
            // underscore, e.g. 10.5555/example.001 becomes 10.5555_example.001. The saved file
            // takes that form plus _doi.json, and its title is an array read at its first item.
            var first = await Api.Json(await http.PostAsJsonAsync("api/PeerReview/fetchDOI", "10.5555/example.001"));
            await http.PostAsJsonAsync("api/PeerReview/fetchDOI", "10.5555/example.002");

            Assert.Equal("10.5555_example.001", first.GetProperty("doi").GetString());
            var saved = JsonDocument.Parse(File.ReadAllText(Path.Combine(MailConfig.PeerReviewLocalPath, "10.5555_example.002_doi.json"))).RootElement;
            Assert.Equal("A second look at peer review", saved.GetProperty("title")[0].GetString());
            Assert.Equal(HttpStatusCode.InternalServerError, (await http.PostAsJsonAsync("api/PeerReview/fetchDOI", "10.5555/unknown")).StatusCode);
        }

        [Fact]
        public async Task FetchOrcidSavesTheRecordOfTheId()
        {
            var http = api.Http;

            // The fetch body is the path of the saved record, a JSON array whose first item holds
            // the names.
            var path = await (await http.PostAsync("api/GetOrcidName/fetch?orcidId=0000-0001-5109-3700", null)).Content.ReadAsStringAsync();
            await http.PostAsync("api/GetOrcidName/fetch?orcidId=0000-0002-9079-593X", null);

            Assert.Equal("Ada", JsonDocument.Parse(File.ReadAllText(path)).RootElement[0].GetProperty("givenNames").GetString());
            var read = await http.GetFromJsonAsync<JsonElement>("api/GetOrcidName/read/0000-0002-9079-593X");
            Assert.Equal("Sample", read[0].GetProperty("familyName").GetString());
        }

        [Fact]
        public async Task AnUnknownOrcidIdIsAnErrorAndSavesNothing()
        {
            var http = api.Http;

            var answer = await http.PostAsync("api/GetOrcidName/fetch?orcidId=0000-0000-0000-0000", null);

            Assert.Equal(HttpStatusCode.InternalServerError, answer.StatusCode);
            // A failed fetch must not leave a folder named by the id under OrcidLocalPath.
            Assert.False(Directory.Exists(Path.Combine(MailConfig.OrcidLocalPath, "0000-0000-0000-0000")));
        }
    }
}
