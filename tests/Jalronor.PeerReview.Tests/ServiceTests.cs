/*
 * Drives the profile services and repository straight from the program's dependency injection,
 * asserting what each call returns and what a later read gives back. Every test keys its rows by
 * fresh ids from Api.NewId, and name filters carry a fresh tag, so reads and deletes see only what
 * that test wrote even though the collection shares one Api. The builders below fill every field
 * with fixed values, so a test varies only the user, id and keys under test. Only the percentage
 * test also goes through HTTP, to register a user and add basic details.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using System.Net.Http.Json;
using Xunit;

namespace Jalronor.PeerReview.Tests
{
    /// <summary>Public calls with no controller, through the services and repository the program's own DI hands out.</summary>
    [Collection("api")]
    public class ServiceTests
    {
        readonly Api api;
        public ServiceTests(Api api) => this.api = api;

        /// <summary>
        /// Id 0 asks for a new row, while passing an existing row's Id updates that row instead, as
        /// the duplicate test shows. Duplicates are judged by user and ManuscriptId, not by
        /// journal.
        /// </summary>
        static ManuscriptReview Manuscript(int user, int id, string manuscriptId, string journal) => new ManuscriptReview
        {
            Id = id, UserId = user, OrcidId = "0000-0001-5109-3700", PublisherName = "Pub", JournalName = journal,
            DateReview = new DateTime(2024, 2, 3), ManuscriptId = manuscriptId, EditorialOfficeEmail = "office@example.org",
            HandlingEditorName = "Ed", HandlingEditorEmail = "ed@example.org", PublicationDOI = "10.5555/m"
        };

        [Fact]
        public void InstitutionCheckboxFlagIsStoredPerUser()
        {
            var institution = api.Service<IInstitution>();
            int one = Api.NewId(), two = Api.NewId();

            // One user is set true and the other true then false, so the reads show that the last
            // write wins for each user.
            Assert.True(institution.updateInstituionalCheck(one, true));
            Assert.True(institution.updateInstituionalCheck(two, true));
            Assert.True(institution.updateInstituionalCheck(two, false));

            Assert.True(institution.getCheckBocstatus(one));
            Assert.False(institution.getCheckBocstatus(two));
            // A user never written reads as false rather than failing.
            Assert.False(institution.getCheckBocstatus(Api.NewId()));
        }

        [Fact]
        public void ReviewRecordsAreInsertedReadAndDeleted()
        {
            var reviews = api.Service<IPeerReviewValidationServices>();
            int user = Api.NewId(), other = Api.NewId();
            // The fresh tag keeps journal and title names unique to this run, since the delete
            // calls below select rows by those names.
            string tag = Api.NewId().ToString();
            // The other user gets rows with the same names, so the count check at the end proves
            // that deletes touch only the given user.
            reviews.InsertManuscriptReviewInfo(Manuscript(other, 0, "M1", "Journal " + tag));
            reviews.InsertBookReviewInfo(new BookReview { UserId = other, BooKVolumnTitle = "Vol " + tag, ISBN = "978-3" });
            reviews.InsertConferenceReviewInfo(new ConferenceReview { UserId = other, ConferenceTitle = "Conf " + tag, ManuscriptId = "C1" });

            Assert.Equal("true", reviews.InsertManuscriptReviewInfo(Manuscript(user, 0, "M1", "Journal " + tag)));
            Assert.True(reviews.InsertBookReviewInfo(new BookReview { UserId = user, BooKVolumnTitle = "Vol " + tag, ISBN = "978-1", DateReview = new DateTime(2023, 4, 5) }));
            Assert.True(reviews.InsertBookReviewInfo(new BookReview { UserId = user, BooKVolumnTitle = "Other " + tag, ISBN = "978-2", DateReview = new DateTime(2023, 6, 7) }));
            Assert.True(reviews.InsertConferenceReviewInfo(new ConferenceReview { UserId = user, ConferenceTitle = "Conf " + tag, ManuscriptId = "C1", DateReviewCompleted = new DateTime(2022, 1, 2) }));

            Assert.Equal(new DateTime(2024, 2, 3), reviews.GetManuscriptreviewInfo(user).Single().DateReview);
            // The two books read back as 978-1 then 978-2, which matches both insert order and
            // date order.
            Assert.Equal(new[] { "978-1", "978-2" }, reviews.GetbookreviewInfo(user).Select(b => b.ISBN));
            Assert.Equal("C1", reviews.GetConferencereviewInfo(user).Single().ManuscriptId);

            // Manuscripts are deleted by journal name, books by volume title, and conferences by
            // manuscript id together with title. Only the book titled "Vol" goes, so "Other"
            // survives.
            Assert.True(reviews.DeleteManulScript(user, "Journal " + tag));
            Assert.True(reviews.DeleteBook(user, "Vol " + tag));
            Assert.True(reviews.DeleteConfrence(user, "C1", "Conf " + tag));
            Assert.Empty(reviews.GetManuscriptreviewInfo(user));
            Assert.Equal(new[] { "978-2" }, reviews.GetbookreviewInfo(user).Select(b => b.ISBN));
            Assert.Empty(reviews.GetConferencereviewInfo(user));
            Assert.Equal((1, 1, 1), (reviews.GetManuscriptreviewInfo(other).Count, reviews.GetbookreviewInfo(other).Count, reviews.GetConferencereviewInfo(other).Count));
        }

        [Fact]
        public void AManuscriptReviewIsInsertedUpdatedOrADuplicate()
        {
            var reviews = api.Service<IPeerReviewValidationServices>();
            int user = Api.NewId();

            Assert.Equal("true", reviews.InsertManuscriptReviewInfo(Manuscript(user, 0, "M1", "First")));
            // The same user and ManuscriptId with Id 0 is refused as "Duplicate" even though the
            // journal differs.
            Assert.Equal("Duplicate", reviews.InsertManuscriptReviewInfo(Manuscript(user, 0, "M1", "Again")));
            int id = reviews.GetManuscriptreviewInfo(user).Single().Id;
            // Sending the stored Id updates in place: the reply is "true", one row remains, and
            // its journal is the new one.
            Assert.Equal("true", reviews.InsertManuscriptReviewInfo(Manuscript(user, id, "M1", "Renamed")));

            Assert.Equal("Renamed", reviews.GetManuscriptreviewInfo(user).Single().JournalName);
        }

        static Publication Publication(int user) => new Publication
        {
            UserInfoID = user, DOI = new List<string> { "10.5555/a", "10.5555/b" }, Experties = new List<string> { "Ecology" }, ArticleNo = 12,
            RejectedPublisher = new List<string> { "Pub X" }, RejectedJournal = new List<string> { "J X" },
            MeshKeyWord = new List<string> { "Plants" }, IsAffiliated = true, ExperienceIn = "Reviews", JournalName = "J A",
            TurnaroundTime = "2 weeks", Frequency = "Monthly", Interest = "High", IsSummaryReceive = false, ReviewType = "Open",
            Iscoreviewing = null, IsReward = "Yes"
        };

        [Fact]
        public void PublicationIsStoredAndReadBack()
        {
            var publications = api.Service<IPublication>();
            int user = Api.NewId();

            Assert.True(publications.InsertPublication(Publication(user)));
            var stored = publications.GetPublication(user);

            Assert.Equal(new[] { "10.5555/a", "10.5555/b" }, stored.DOI);
            Assert.Equal((12, true, false, "Yes"), (stored.ArticleNo, stored.IsAffiliated, stored.IsSummaryReceive, stored.IsReward));
            Assert.Equal("J A", stored.JournalName);
            // An unknown user still yields a Publication object, only with DOI null, while
            // GetPublicationInfo below returns null outright.
            Assert.Null(publications.GetPublication(Api.NewId()).DOI);
        }

        static Dtopublication Info(int user) => new Dtopublication
        {
            UserInfoID = user, ReviewExperience = "5 years", ManuscriptReviewed = "40", GetRecognition = "Yes",
            GetrecognitionSpecified = "Certificates", AffiliatedEditorial = "No", EditorialboardComment = "None",
            MeshKeyWord = new List<string> { "Plants", "Soil" }, TurnaroundTime = "1 week", Frequency = "Weekly",
            CoreviewPilot = "No", TrainingCourse = "Yes", trainingcoursecomment = "Online", Publishers = new List<string> { "Pub A" },
            AnythingElse = "-", Journals = new List<string> { "J A", "J B" }, Check = true
        };

        [Fact]
        public void PublicationInfoIsStoredAndReadBack()
        {
            var repository = api.Service<IPublicationRepository>();
            int user = Api.NewId();

            Assert.True(repository.InsertPublicationInfo(Info(user)));
            var stored = repository.GetPublicationInfo(user);

            Assert.Equal(new[] { "Plants", "Soil" }, stored.MeshKeyWord);
            Assert.Equal(new[] { "J A", "J B" }, stored.Journals);
            Assert.Equal(("5 years", "Online", true), (stored.ReviewExperience, stored.trainingcoursecomment, stored.Check));
            Assert.Null(repository.GetPublicationInfo(Api.NewId()));
        }

        [Fact]
        public async Task PercentageCountsAQuarterForEachPartOfTheProfile()
        {
            var email = Api.NewEmail();
            int user = await api.Register(email);
            var repository = api.Service<IPublicationRepository>();
            // A freshly registered user with no profile parts scores 0.
            Assert.Equal(0, repository.GetPercentage(user).Percentage);

            // Basic details go through the HTTP endpoint by email, and the institution through the
            // service by user id. These two parts give 50, a quarter each as the test name counts
            // them.
            await api.Http.PostAsJsonAsync("api/Registration/AddBasicUser", new { EmailId = email, FirstName = "Ada", PrimaryResearchTopic = new[] { "Botany" } });
            api.Service<IInstitution>().InsertInstitutional(new DtoInstitution { UseInfoId = user, InstitutionName = "Uni" });
            Assert.Equal(50, repository.GetPercentage(user).Percentage);

            // The publication goes in through the repository here, not through the IPublication
            // service used above. With publication info added, all four parts give 100.
            repository.InsertPublication(Publication(user));
            repository.InsertPublicationInfo(Info(user));
            // UserId echoes the id asked about.
            Assert.Equal((user, 100), (repository.GetPercentage(user).UserId, repository.GetPercentage(user).Percentage));
        }
    }
}
