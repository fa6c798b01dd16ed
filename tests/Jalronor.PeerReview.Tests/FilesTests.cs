/*
 * Exercises the endpoints this class groups under file hosting: the lookup zip, user uploads,
 * profile images, profile links, saved DOI metadata, manual reviews, attachments and saved ORCID
 * records. Setup files are either written straight into the folders that MailConfig names or
 * uploaded through the API, and the tests then check the HTTP answer and, for uploads, what landed
 * on disk. A fresh Api.NewId names each user or ORCID folder, so files left by earlier tests or
 * runs do not clash. Folders that a test writes into itself are created first with
 * Directory.CreateDirectory.
 */
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Jalronor.PeerReview.Tests
{
    /// <summary>Endpoints whose host is files alone: the folders named in appsettings.json.</summary>
    [Collection("api")]
    public class FilesTests
    {
        readonly Api api;
        public FilesTests(Api api) => this.api = api;

        /// <summary>
        /// Each (name, text) pair becomes one part under the same field name, with that file name
        /// and the text's UTF-8 bytes. The single-file upload binds "file", and the list endpoints
        /// bind "files".
        /// </summary>
        static MultipartFormDataContent Files(string field, params (string name, string text)[] files)
        {
            var form = new MultipartFormDataContent();
            foreach (var (name, text) in files)
                form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(text)), field, name);
            return form;
        }

        [Fact]
        public async Task LookupJsonIsReadFromTheNamedZip()
        {
            // The folder may not exist on a fresh run; CreateDirectory does nothing if it already
            // does.
            Directory.CreateDirectory(MailConfig.jsonpath);
            var zip = $"lookup{Api.NewId()}.zip";
            // The test expects the endpoint to open the zip and read the entry at exactly this
            // path inside it.
            using (var archive = ZipFile.Open(Path.Combine(MailConfig.jsonpath, zip), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("lists/ListOfCategories.json").Open()))
                writer.Write("[{\"id\":1,\"name\":\"Biology\"},{\"id\":2,\"name\":\"Physics\"}]");
            var http = api.Http;

            var request = new HttpRequestMessage(HttpMethod.Get, "api/Login/LookupJson");
            // The zip is named in a FileName request header, not in the query; without the header
            // the endpoint answers 400.
            request.Headers.Add("FileName", zip);
            var json = await Api.Json(await http.SendAsync(request));

            Assert.Equal(new[] { "Biology", "Physics" }, json.EnumerateArray().Select(c => c.GetProperty("name").GetString()));
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync("api/Login/LookupJson")).StatusCode);
        }

        [Fact]
        public async Task UploadedFilesKeepTheirNamesAndAClashGetsANumber()
        {
            int user = Api.NewId();
            var http = api.Http;

            // A successful upload answers a fixed plain-text message rather than JSON.
            Assert.Equal("File uploaded successfully.", await (await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("cv.txt", "one")))).Content.ReadAsStringAsync());
            await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("cv.txt", "two")));

            // The second cv.txt does not overwrite the first. It is saved as cv(1).txt in
            // BasePath/userId, so a clash adds a number before the extension.
            Assert.Equal("two", File.ReadAllText(Path.Combine(MailConfig.BasePath, user.ToString(), "cv(1).txt")));
            // A file with no bytes is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("empty.txt", "")))).StatusCode);
        }

        [Fact]
        public async Task ListFilesNamesEveryFileOfTheUserAndLinksIt()
        {
            int user = Api.NewId();
            var http = api.Http;
            await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("a.pdf", "a")));
            await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("b.pdf", "b")));

            var files = await http.GetFromJsonAsync<JsonElement>($"api/FileUpload/listFiles?userId={user}");

            // The listing order is not relied on, so the names are sorted before comparing.
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, files.EnumerateArray().Select(f => f.GetProperty("fileName").GetString()).Order());
            // fileLink is a path relative to api/FileUpload/, and a GET on it returns the file's
            // bytes, here "b".
            Assert.Equal("b", await http.GetStringAsync("api/FileUpload/" + files.EnumerateArray().Single(f => f.GetProperty("fileName").GetString() == "b.pdf").GetProperty("fileLink").GetString()));
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync($"api/FileUpload/getFile?userId={user}&fileName=c.pdf")).StatusCode);
            // A user who never uploaded has no folder, and the listing answers 404 instead of an
            // empty list.
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync($"api/FileUpload/listFiles?userId={Api.NewId()}")).StatusCode);
        }

        [Fact]
        public async Task DeleteFileRemovesOnlyThatFile()
        {
            int user = Api.NewId();
            var http = api.Http;
            await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("a.pdf", "a")));
            await http.PostAsync($"api/FileUpload/uploadFile?UserID={user}", Files("file", ("b.pdf", "b")));

            Assert.True(await (await http.DeleteAsync($"api/FileUpload/DeleteFile?filename=a.pdf&UserId={user}")).Content.ReadFromJsonAsync<bool>());
            // Deleting the same file again answers false because it is already gone.
            Assert.False(await (await http.DeleteAsync($"api/FileUpload/DeleteFile?filename=a.pdf&UserId={user}")).Content.ReadFromJsonAsync<bool>());
            // The folder is read from disk, which shows that b.pdf was left in place.
            Assert.Equal(new[] { "b.pdf" }, Directory.GetFiles(Path.Combine(MailConfig.BasePath, user.ToString())).Select(Path.GetFileName));
        }

        [Fact]
        public async Task UploadImageReplacesTheUsersImages()
        {
            int user = Api.NewId();
            var http = api.Http;
            var first = Files("files", ("old.png", "old"));
            // The user id travels as a plain form field beside the file parts.
            first.Add(new StringContent(user.ToString()), "userId");
            await http.PostAsync("api/FileUpload/uploadImage", first);
            var second = Files("files", ("me.png", "png"), ("me2.jpg", "jpg"));
            second.Add(new StringContent(user.ToString()), "userId");

            var answer = await Api.Json(await http.PostAsync("api/FileUpload/uploadImage", second));

            Assert.True(answer.GetProperty("status").GetBoolean());
            // After the second upload the folder holds only the new two files, so old.png was
            // removed rather than kept beside them.
            Assert.Equal(new[] { "me.png", "me2.jpg" }, Directory.GetFiles(Path.Combine(MailConfig.ProfileImage, user.ToString())).Select(Path.GetFileName).Order());
            // A form with a userId but no file part is refused with 400.
            var none = new MultipartFormDataContent { { new StringContent(user.ToString()), "userId" } };
            Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsync("api/FileUpload/uploadImage", none)).StatusCode);
        }

        [Fact]
        public async Task ProfileImageComesBackWithItsContentType()
        {
            int user = Api.NewId();
            var http = api.Http;
            var form = Files("files", ("me.gif", "GIF89a"));
            form.Add(new StringContent(user.ToString()), "userId");
            await http.PostAsync("api/FileUpload/uploadImage", form);

            var image = await http.GetAsync($"api/FileUpload/GetProfileImage?userId={user}");

            // The image comes back with the media type image/gif and with the bytes exactly as
            // uploaded.
            Assert.Equal("image/gif", image.Content.Headers.ContentType.MediaType);
            Assert.Equal("GIF89a", await image.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync("api/FileUpload/GetProfileImage?userId=0")).StatusCode);
            // A user who has no image folder answers 404, while userId 0 is refused earlier with
            // 400.
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync($"api/FileUpload/GetProfileImage?userId={Api.NewId()}")).StatusCode);
        }

        [Fact]
        public async Task AddProfileNumbersNewLinksAndUpdatesAKnownOne()
        {
            var user = Api.NewId().ToString();
            var http = api.Http;

            // Ids are given per user, starting at 1. The third call reuses Label "Lab", so it
            // updates that link instead of adding a third one.
            var first = await Api.Json(await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "Lab", Value = "https://lab.example", Type = "web" }));
            var second = await Api.Json(await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "Blog", Value = "https://blog.example", Type = "web" }));
            var update = await Api.Json(await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "Lab", Value = "https://new.example", Type = "web" }));

            Assert.Equal(1, first.GetProperty("profile").GetProperty("id").GetInt32());
            Assert.Equal(2, second.GetProperty("profile").GetProperty("id").GetInt32());
            Assert.Equal("Profile updated successfully.", update.GetProperty("message").GetString());
            // A body without UserId is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { Label = "Lab" })).StatusCode);
        }

        [Fact]
        public async Task GetProfileListsTheUsersLinks()
        {
            var user = Api.NewId().ToString();
            var http = api.Http;
            await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "Lab", Value = "https://lab.example", Type = "web" });
            await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "X", Value = "@ada", Type = "social" });

            var links = await http.GetFromJsonAsync<JsonElement>($"api/AnotherProfile/GetProfile/{user}");

            // Links come back in the order they were added.
            Assert.Equal(new[] { "https://lab.example", "@ada" }, links.EnumerateArray().Select(l => l.GetProperty("value").GetString()));
            // A user with no links answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync($"api/AnotherProfile/GetProfile/{Api.NewId()}")).StatusCode);
        }

        [Fact]
        public async Task DeleteProfileRemovesOneLink()
        {
            var user = Api.NewId().ToString();
            var http = api.Http;
            await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "Lab", Value = "https://lab.example", Type = "web" });
            await http.PostAsJsonAsync("api/AnotherProfile/AddProfile", new { UserId = user, Label = "X", Value = "@ada", Type = "social" });

            // The route carries the user id and then the link id.
            Assert.Equal(HttpStatusCode.OK, (await http.DeleteAsync($"api/AnotherProfile/DeleteProfile/{user}/1")).StatusCode);

            var links = await http.GetFromJsonAsync<JsonElement>($"api/AnotherProfile/GetProfile/{user}");
            // Only link 2 is left, and the ids are not renumbered after a delete.
            Assert.Equal(new[] { 2 }, links.EnumerateArray().Select(l => l.GetProperty("id").GetInt32()));
            // Deleting a link that is already gone answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await http.DeleteAsync($"api/AnotherProfile/DeleteProfile/{user}/1")).StatusCode);
        }

        [Fact]
        public async Task GetDoiReadsTheSavedMetadata()
        {
            Directory.CreateDirectory(MailConfig.PeerReviewLocalPath);
            // Saved metadata is named by the DOI with '_' in place of '/', followed by
            // "_doi.json"; for example 10.5555_saved42 is stored as 10.5555_saved42_doi.json.
            string one = $"10.5555_saved{Api.NewId()}", two = $"10.5555_saved{Api.NewId()}";
            File.WriteAllText(Path.Combine(MailConfig.PeerReviewLocalPath, one + "_doi.json"), "{\"title\":\"One\"}");
            File.WriteAllText(Path.Combine(MailConfig.PeerReviewLocalPath, two + "_doi.json"), "{\"title\":\"Two\"}");
            var http = api.Http;

            Assert.Equal("One", (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/getDOI?doi={one}")).GetProperty("title").GetString());
            Assert.Equal("Two", (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/getDOI?doi={two}")).GetProperty("title").GetString());
            // two.Replace turns 10.5555_savedN into 10.5555/savedN, and it still finds the same
            // file, so the endpoint maps '/' to '_' before looking the file up.
            Assert.Equal("Two", (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/getDOI?doi={two.Replace('_', '/')}")).GetProperty("title").GetString());
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync("api/PeerReview/getDOI?doi=")).StatusCode);
            // An empty doi is refused with 400, while a doi with no saved file answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync("api/PeerReview/getDOI?doi=10.5555_unknown")).StatusCode);
        }

        [Fact]
        public async Task ManualReviewsAreStoredPerTypeAndReadBack()
        {
            int user = Api.NewId();
            var http = api.Http;
            // Each kind of review has its own insert endpoint, and the type query of GetManualData
            // chooses which kind is read back.
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewMSData", new { UserId = user, OrcidId = "0000-0001-5109-3700", JournalName = "J1", ManuscriptId = "M-1", DateReview = "2024-02-01" });
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewMSData", new { UserId = user, OrcidId = "0000-0001-5109-3700", JournalName = "J2", ManuscriptId = "M-2", DateReview = "2024-03-01" });
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewBookData", new { UserId = user, BooKVolumnTitle = "Vol 1", ISBN = "978-0", DateReview = "2024-04-01" });
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewConferenceData", new { UserId = user, ConferenceTitle = "Conf", PaperTitle = "Paper", DateReviewCompleted = "2024-05-01" });

            var manuscripts = (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/GetManualData?UserId={user}&type=manuscript")).GetProperty("data");
            var books = (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/GetManualData?UserId={user}&type=book")).GetProperty("data");
            var conferences = (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/GetManualData?UserId={user}&type=conference")).GetProperty("data");

            // Manuscript ids start at 1 for this user and come back in insertion order inside a
            // "data" wrapper.
            Assert.Equal(new[] { "1:J1", "2:J2" }, manuscripts.EnumerateArray().Select(m => $"{m.GetProperty("id")}:{m.GetProperty("journalName")}"));
            Assert.Equal("Vol 1", books[0].GetProperty("booKVolumnTitle").GetString());
            Assert.Equal("Paper", conferences[0].GetProperty("paperTitle").GetString());
            // A type outside manuscript, book and conference is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync($"api/PeerReview/GetManualData?UserId={user}&type=poster")).StatusCode);
        }

        [Fact]
        public async Task PublishedArticlesAreStoredPerType()
        {
            int user = Api.NewId();
            var http = api.Http;
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewPublishArticleMSData", new { UserId = user, OrcidId = "a" });
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewPublishArticleMSData", new { UserId = user, OrcidId = "b" });
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewPublishArticleBookData", new { UserId = user, OrcidId = "c" });
            await http.PostAsJsonAsync("api/PeerReview/InsertManualPeerReviewPublishArticleConferenceData", new { UserId = user, OrcidId = "d" });

            // Reads one type's published articles as "id:orcidId" strings, in the order the
            // endpoint answers them.
            async Task<string[]> Read(string type) =>
                (await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/GetManualDataPublishedArticles?UserId={user}&type={type}"))
                    .GetProperty("data").EnumerateArray().Select(a => $"{a.GetProperty("id")}:{a.GetProperty("orcidId")}").ToArray();

            Assert.Equal(new[] { "1:a", "2:b" }, await Read("manuscript"));
            // The book and conference ids also start at 1 after two manuscripts, so numbering is
            // kept separately per type.
            Assert.Equal(new[] { "1:c" }, await Read("book"));
            Assert.Equal(new[] { "1:d" }, await Read("conference"));
            // Leaving out type is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.GetAsync($"api/PeerReview/GetManualDataPublishedArticles?UserId={user}")).StatusCode);
        }

        [Fact]
        public async Task AttachmentsAreListedAndDownloaded()
        {
            var user = Api.NewId().ToString();
            var http = api.Http;
            // Both files go in one multipart request under the "files" field.
            Assert.Equal(HttpStatusCode.OK, (await http.PostAsync($"api/PeerReview/UploadAttachments?UserId={user}", Files("files", ("report.pdf", "report"), ("notes.txt", "notes")))).StatusCode);

            var listed = await http.GetFromJsonAsync<JsonElement>($"api/PeerReview/GetAttachments?userId={user}");
            var download = await http.GetAsync($"api/PeerReview/Download/notes.txt?UserId={user}");

            // size is the byte count of the uploaded text: "notes" is 5 bytes and "report" is 6.
            Assert.Equal(new[] { "notes.txt:5", "report.pdf:6" }, listed.EnumerateArray().Select(a => $"{a.GetProperty("fileName")}:{a.GetProperty("size")}").Order());
            Assert.Equal("notes", await download.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync($"api/PeerReview/Download/none.txt?UserId={user}")).StatusCode);
            // A form with no file parts is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsync($"api/PeerReview/UploadAttachments?UserId={user}", new MultipartFormDataContent())).StatusCode);
        }

        [Fact]
        public async Task ASavedOrcidRecordIsRead()
        {
            var orcid = $"0000-0003-{Api.NewId()}";
            // A saved record lives at OrcidLocalPath/orcidId/orcidId.json.
            Directory.CreateDirectory(Path.Combine(MailConfig.OrcidLocalPath, orcid));
            File.WriteAllText(Path.Combine(MailConfig.OrcidLocalPath, orcid, orcid + ".json"), "[{\"givenNames\":\"Ada\"},{\"givenNames\":\"Ben\"}]");
            var http = api.Http;

            var record = await http.GetFromJsonAsync<JsonElement>($"api/GetOrcidName/read/{orcid}");

            // The record is returned as the JSON array that was saved, in the same order.
            Assert.Equal(new[] { "Ada", "Ben" }, record.EnumerateArray().Select(r => r.GetProperty("givenNames").GetString()));
            Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync("api/GetOrcidName/read/0000-0000-0000-0000")).StatusCode);
        }

        [Fact]
        public async Task ManualEducationIsInsertedUpdatedAndDeleted()
        {
            var orcid = $"0000-0004-{Api.NewId()}";
            var http = api.Http;
            // Both rows share this ORCID id and get ids 1 and 2 in insertion order, which the
            // update and delete below rely on.
            await http.PostAsJsonAsync("api/GetOrcidName/InsertManualData", new { UseInfoId = 1, OrcidId = orcid, InstitutionName = "Uni A", Degree = "BSc" });
            await http.PostAsJsonAsync("api/GetOrcidName/InsertManualData", new { UseInfoId = 1, OrcidId = orcid, InstitutionName = "Uni B", Degree = "MSc" });

            // The update targets row 2 by Id and changes its Degree, and the delete then removes
            // row 1.
            await http.PostAsJsonAsync("api/GetOrcidName/UpdateManualData", new { Id = 2, UseInfoId = 1, OrcidId = orcid, InstitutionName = "Uni B", Degree = "PhD" });
            await http.DeleteAsync($"api/GetOrcidName/DeleteManualData?id=1&orcidId={orcid}");

            var left = await http.GetFromJsonAsync<JsonElement>($"api/GetOrcidName/GetManualData?orcidId={orcid}");
            Assert.Equal(new[] { "2:PhD" }, left.EnumerateArray().Select(e => $"{e.GetProperty("id")}:{e.GetProperty("degree")}"));
            // An Id with no row answers 404 for update and delete alike, while a delete without
            // its query values is refused with 400.
            Assert.Equal(HttpStatusCode.NotFound, (await http.PostAsJsonAsync("api/GetOrcidName/UpdateManualData", new { Id = 9, OrcidId = orcid })).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await http.DeleteAsync($"api/GetOrcidName/DeleteManualData?id=9&orcidId={orcid}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await http.DeleteAsync("api/GetOrcidName/DeleteManualData")).StatusCode);
        }
    }
}
