// SQL Server stand-in, data side: the stored procedures the repositories call, each run for real on a
// SQLite file. Not SQL Server. Values only ever go in as parameters; an unknown procedure or a failing
// statement throws, and TdsServer answers it with an ERROR token.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

sealed class Procedures
{
    public record ResultSet(string[] Columns, List<object[]> Rows);

    const string Schema = @"
CREATE TABLE IF NOT EXISTS UserInfo (Id INTEGER PRIMARY KEY AUTOINCREMENT, Title TEXT, FirstName TEXT, LastName TEXT,
    MobileNo TEXT, EmailId TEXT NOT NULL UNIQUE COLLATE NOCASE, AccademicDegree TEXT, Country TEXT, CountryName TEXT,
    Password TEXT, OrcidId TEXT, DOI TEXT);
CREATE TABLE IF NOT EXISTS PasswordToken (Token TEXT PRIMARY KEY, EmailId TEXT);
CREATE TABLE IF NOT EXISTS Lookup (TableName TEXT, Id INTEGER, Name TEXT);
CREATE TABLE IF NOT EXISTS Colour (UserId INTEGER, SectionName TEXT, Colour TEXT);
CREATE TABLE IF NOT EXISTS BasicUserInfo (EmailId TEXT PRIMARY KEY COLLATE NOCASE, Title TEXT, FirstName TEXT, LastName TEXT,
    MobileNo TEXT, AccademicDegree TEXT, AlternateEmail TEXT, Gender TEXT, BirthYear INTEGER, CareerStage TEXT,
    PrimaryResearchTopic TEXT, OrcidId TEXT, ScopusId TEXT, WebOfScienceId TEXT, GoogleScholerId TEXT, CountryName TEXT);
CREATE TABLE IF NOT EXISTS Institution (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserInfoId INTEGER, DepartmentName TEXT,
    InstitutionName TEXT, Degree TEXT, State TEXT, City TEXT, Country TEXT, StartDate TEXT, EndDate TEXT, IsCheckBox INTEGER);
CREATE TABLE IF NOT EXISTS InstitutionCheck (UserInfo INTEGER PRIMARY KEY, IsCheckBox INTEGER);
CREATE TABLE IF NOT EXISTS BookReview (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId INTEGER, OrcidId TEXT, PublisherName TEXT,
    BooKVolumnTitle TEXT, DateReview TEXT, ISBN TEXT, EditorialOfficeEmail TEXT, HandlingEditorName TEXT,
    HandlingEditorEmail TEXT, PublicationDOI TEXT);
CREATE TABLE IF NOT EXISTS ManuscriptReview (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId INTEGER, OrcidId TEXT,
    PublisherName TEXT, JournalName TEXT, DateReview TEXT, ManuscriptId TEXT, EditorialOfficeEmail TEXT,
    HandlingEditorName TEXT, HandlingEditorEmail TEXT, PublicationDOI TEXT);
CREATE TABLE IF NOT EXISTS ConferenceReview (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId INTEGER, OrcidId TEXT,
    ConferenceTitle TEXT, ConferenceCountry TEXT, DateReviewCompleted TEXT, PaperTitle TEXT, ConferenceWebsite TEXT,
    ManuscriptId TEXT, ConferenceOrganizerName TEXT, ConferenceOrganizerEmail TEXT);
CREATE TABLE IF NOT EXISTS Publication (UserInfoID INTEGER PRIMARY KEY, DOI TEXT, Experties TEXT, ArticleNo INTEGER,
    RejectedPublisher TEXT, RejectedJournal TEXT, MeshKeyWord TEXT, IsAffiliated INTEGER, ExperienceIn TEXT, JournalName TEXT,
    TurnaroundTime TEXT, Frequency TEXT, Interest TEXT, IsSummaryReceive INTEGER, ReviewType TEXT, Iscoreviewing INTEGER,
    IsReward TEXT);
CREATE TABLE IF NOT EXISTS PublicationInfo (UserInfoID INTEGER PRIMARY KEY, reviewExperience TEXT, ManuscriptReviewed TEXT,
    Getrecognition TEXT, GetrecognitionSpecified TEXT, affiliatededitorial TEXT, EditorialboardComment TEXT, MeshKeyWord TEXT,
    TurnaroundTime TEXT, Frequency TEXT, Coreviewpilot TEXT, trainingCourse TEXT, trainingcoursecomment TEXT, publishers TEXT,
    anythingelse TEXT, Journals TEXT, ""check"" INTEGER);
CREATE TABLE IF NOT EXISTS OrcidWork (Kind TEXT, OrcidId TEXT, Title TEXT, Contributors TEXT, Sources TEXT, LastModified TEXT,
    AddedDatge TEXT, DOI TEXT, Typess TEXT, Years TEXT);
CREATE TABLE IF NOT EXISTS OrcidReview (OrcidId TEXT, ReviewType TEXT, Sources TEXT, Org TEXT, ReviewId TEXT, CompletionDate TEXT);";

    // 25 for each of basic user info, institution, publication and publication info stored for user @UserId
    const string Percentage = @"25 * (EXISTS (SELECT 1 FROM BasicUserInfo b JOIN UserInfo u ON u.EmailId = b.EmailId WHERE u.Id = @UserId)
    + EXISTS (SELECT 1 FROM Institution WHERE UserInfoId = @UserId) + EXISTS (SELECT 1 FROM Publication WHERE UserInfoID = @UserId)
    + EXISTS (SELECT 1 FROM PublicationInfo WHERE UserInfoID = @UserId))";

    const string Works = "SELECT Title, Contributors, Sources, LastModified, AddedDatge, DOI, Typess, Years FROM OrcidWork WHERE OrcidId = @OrcidId AND Kind = ";

    static readonly Dictionary<string, string[]> Sql = new(StringComparer.OrdinalIgnoreCase)
    {
        ["spInsertRegistrationDetails"] = new[]
        {
            "SELECT CASE WHEN EXISTS (SELECT 1 FROM UserInfo WHERE EmailId = @Email) THEN 'duplicate' ELSE 'Sucess' END AS Status",
            @"INSERT OR IGNORE INTO UserInfo (Title, FirstName, LastName, MobileNo, EmailId, AccademicDegree, Country, CountryName)
              VALUES (@Title, @FirstName, @LastName, @Mobile, @Email, @AccademicDegree, @Country, @CountryName)",
        },
        ["GetUserInfoDetailsById"] = new[] { "SELECT Title, FirstName, LastName, MobileNo, EmailId, Country, AccademicDegree, Id, CountryName FROM UserInfo WHERE EmailId = @EmailId" },
        ["spInsertGoogleSignOnDetails"] = new[] { "INSERT OR IGNORE INTO UserInfo (FirstName, EmailId) VALUES (@FirstName, @Email)" },
        ["spInsertTokenCreatePassword"] = new[] { "INSERT OR REPLACE INTO PasswordToken (Token, EmailId) VALUES (@Token, @EmailId)" },
        ["spCheckEmailIdByToken"] = new[] { "SELECT EmailId AS Result FROM PasswordToken WHERE Token = @Token" },
        ["InsertLoginEntry"] = new[]
        {
            "UPDATE UserInfo SET Password = @Password WHERE EmailId = @EmailId",
            "SELECT COALESCE((SELECT Id FROM UserInfo WHERE EmailId = @EmailId), 0) AS NewUserInfoId",
        },
        ["ValidateUserLogin"] = new[] { $"SELECT 'Success' AS Status, {Percentage.Replace("@UserId", "login.Id")} AS Percentage, login.Id AS UserId, login.FirstName, login.LastName, login.Country FROM UserInfo login WHERE login.EmailId = @UserName AND login.Password = @Password" },
        ["spDatavalidation"] = new[]
        {
            @"SELECT CASE WHEN u.Id IS NULL THEN 0 WHEN u.Password = @Password THEN 1 ELSE 2 END AS StatusCode,
                     u.FirstName, u.LastName, u.EmailId AS Email, u.MobileNo, u.AccademicDegree
              FROM (SELECT 1) LEFT JOIN UserInfo u ON u.EmailId = @userName",
        },
        ["spLookupData"] = new[] { "SELECT Id, Name FROM Lookup WHERE TableName = @TableName ORDER BY Id" },
        ["spUpdatePassword"] = new[] { "UPDATE UserInfo SET Password = @Password WHERE EmailId = @EmailId" },
        ["spForgotPassword"] = new[] { "UPDATE UserInfo SET Password = @Password WHERE EmailId = @EmailId" },
        ["spChangePassword"] = new[]
        {
            @"SELECT CASE WHEN EXISTS (SELECT 1 FROM UserInfo WHERE Id = @UserId AND EmailId = @Email AND Password = @OldPassword)
                     THEN 'Success' ELSE 'Old password does not match' END AS Status",
            "UPDATE UserInfo SET Password = @NewPassword WHERE Id = @UserId AND EmailId = @Email AND Password = @OldPassword",
        },
        ["spGetMailForgotPassword"] = new[] { "SELECT FirstName FROM UserInfo WHERE EmailId = @EmailId" },
        ["spIsUserExist"] = new[] { "SELECT Id AS ID FROM UserInfo WHERE EmailId = @EmailId" },
        ["spInsertOrcid"] = new[]
        {
            "UPDATE UserInfo SET OrcidId = @Orcid, DOI = @DOI WHERE Id = @UserId",
            "SELECT changes() AS RowsAffected",
        },
        ["spGetOrcidByUserID"] = new[] { "SELECT OrcidId, DOI FROM UserInfo WHERE Id = @UserId" },
        ["spInsertBasicUserInfo"] = new[]
        {
            @"INSERT OR REPLACE INTO BasicUserInfo (EmailId, Title, FirstName, LastName, MobileNo, AccademicDegree, AlternateEmail, Gender,
                  BirthYear, CareerStage, PrimaryResearchTopic, OrcidId, ScopusId, WebOfScienceId, GoogleScholerId, CountryName)
              VALUES (@EmailId, @Title, @FirstName, @LastName, @MobileNo, @AccademicDegree, @AlternateEmail, @Gender,
                  @BirthYear, @CareerStage, @PrimaryResearchTopic, @OrcidId, @ScopusId, @WebOfScienceId, @GoogleScholerId, @CountryName)",
        },
        ["spGetBasicUserInfo"] = new[] { "SELECT * FROM BasicUserInfo WHERE EmailId = @EmailId" },
        ["spGetColour"] = new[] { "SELECT SectionName, Colour FROM Colour WHERE UserId = @UserId" },
        ["spInsertInstitutional"] = new[]
        {
            @"INSERT INTO Institution (UserInfoId, DepartmentName, InstitutionName, Degree, State, City, Country, StartDate, EndDate, IsCheckBox)
              SELECT @UserInfoId, @DepartmentName, @InstitutionName, @Degree, @State, @City, @Country, @StartDate, @EndDate, @IsCheckBox WHERE @Id = 0",
            @"UPDATE Institution SET UserInfoId = @UserInfoId, DepartmentName = @DepartmentName, InstitutionName = @InstitutionName,
                  Degree = @Degree, State = @State, City = @City, Country = @Country, StartDate = @StartDate, EndDate = @EndDate,
                  IsCheckBox = @IsCheckBox WHERE Id = @Id AND @Id <> 0",
        },
        ["spGetInstitutional"] = new[] { "SELECT UserInfoId, Id, DepartmentName, InstitutionName, Degree, State, City, Country, StartDate, EndDate, IsCheckBox FROM Institution WHERE UserInfoId = @Id ORDER BY Id" },
        ["spIsInstitutionCheck"] = new[] { "INSERT OR REPLACE INTO InstitutionCheck (UserInfo, IsCheckBox) VALUES (@UserInfo, @Status)" },
        ["spGetInstitutionalCheckbox"] = new[] { "SELECT IsCheckBox FROM InstitutionCheck WHERE UserInfo = @Userinfo" },
        ["spInsertBookReview"] = new[]
        {
            @"INSERT INTO BookReview (UserId, OrcidId, PublisherName, BooKVolumnTitle, DateReview, ISBN, EditorialOfficeEmail,
                  HandlingEditorName, HandlingEditorEmail, PublicationDOI)
              SELECT @UserId, @OrcidId, @PublisherName, @BooKVolumnTitle, @DateReview, @ISBN, @EditorialOfficeEmail,
                  @HandlingEditorName, @HandlingEditorEmail, @PublicationDOI WHERE @Id = 0",
            @"UPDATE BookReview SET UserId = @UserId, OrcidId = @OrcidId, PublisherName = @PublisherName, BooKVolumnTitle = @BooKVolumnTitle,
                  DateReview = @DateReview, ISBN = @ISBN, EditorialOfficeEmail = @EditorialOfficeEmail, HandlingEditorName = @HandlingEditorName,
                  HandlingEditorEmail = @HandlingEditorEmail, PublicationDOI = @PublicationDOI WHERE Id = @Id AND @Id <> 0",
        },
        ["spInsertManuscript"] = new[]
        {
            @"SELECT CASE WHEN @Id <> 0 THEN CASE WHEN EXISTS (SELECT 1 FROM ManuscriptReview WHERE Id = @Id) THEN 'Updated' ELSE 'NotFound' END
                          WHEN EXISTS (SELECT 1 FROM ManuscriptReview WHERE UserId = @UserId AND ManuscriptId = @ManuscriptId) THEN 'Duplicate'
                          ELSE 'Inserted' END AS entri",
            @"INSERT INTO ManuscriptReview (UserId, OrcidId, PublisherName, JournalName, DateReview, ManuscriptId, EditorialOfficeEmail,
                  HandlingEditorName, HandlingEditorEmail, PublicationDOI)
              SELECT @UserId, @OrcidId, @PublisherName, @JournalName, @DateReview, @ManuscriptId, @EditorialOfficeEmail,
                  @HandlingEditorName, @HandlingEditorEmail, @PublicationDOI
              WHERE @Id = 0 AND NOT EXISTS (SELECT 1 FROM ManuscriptReview WHERE UserId = @UserId AND ManuscriptId = @ManuscriptId)",
            @"UPDATE ManuscriptReview SET UserId = @UserId, OrcidId = @OrcidId, PublisherName = @PublisherName, JournalName = @JournalName,
                  DateReview = @DateReview, ManuscriptId = @ManuscriptId, EditorialOfficeEmail = @EditorialOfficeEmail,
                  HandlingEditorName = @HandlingEditorName, HandlingEditorEmail = @HandlingEditorEmail, PublicationDOI = @PublicationDOI
              WHERE Id = @Id AND @Id <> 0",
        },
        ["spInsertConferenceReview"] = new[]
        {
            @"INSERT INTO ConferenceReview (UserId, OrcidId, ConferenceTitle, ConferenceCountry, DateReviewCompleted, PaperTitle,
                  ConferenceWebsite, ManuscriptId, ConferenceOrganizerName, ConferenceOrganizerEmail)
              SELECT @UserId, @OrcidId, @ConferenceTitle, @ConferenceCountry, @DateReviewCompleted, @PaperTitle,
                  @ConferenceWebsite, @ManuscriptId, @ConferenceOrganizerName, @ConferenceOrganizerEmail WHERE @Id = 0",
            @"UPDATE ConferenceReview SET UserId = @UserId, OrcidId = @OrcidId, ConferenceTitle = @ConferenceTitle,
                  ConferenceCountry = @ConferenceCountry, DateReviewCompleted = @DateReviewCompleted, PaperTitle = @PaperTitle,
                  ConferenceWebsite = @ConferenceWebsite, ManuscriptId = @ManuscriptId, ConferenceOrganizerName = @ConferenceOrganizerName,
                  ConferenceOrganizerEmail = @ConferenceOrganizerEmail WHERE Id = @Id AND @Id <> 0",
        },
        ["spGetBookReview"] = new[] { "SELECT * FROM BookReview WHERE UserId = @UserId ORDER BY Id" },
        ["spGetManuscript"] = new[] { "SELECT * FROM ManuscriptReview WHERE UserId = @UserId ORDER BY Id" },
        ["spGetConferenceReview"] = new[] { "SELECT * FROM ConferenceReview WHERE UserId = @UserId ORDER BY Id" },
        ["spDeleteManualScriptReview"] = new[] { "DELETE FROM ManuscriptReview WHERE UserId = @UserId AND JournalName = @JournalName" },
        ["spDeleteConfrence"] = new[] { "DELETE FROM ConferenceReview WHERE UserId = @UserId AND ManuscriptId = @ManualScriptId AND ConferenceTitle = @ConferenceTitle" },
        ["spDeleteBookReview"] = new[] { "DELETE FROM BookReview WHERE UserId = @UserId AND BooKVolumnTitle = @BooKVolumnTitle" },
        ["spInsertPublicationData"] = new[]
        {
            @"INSERT OR REPLACE INTO Publication (UserInfoID, DOI, Experties, ArticleNo, RejectedPublisher, RejectedJournal, MeshKeyWord,
                  IsAffiliated, ExperienceIn, JournalName, TurnaroundTime, Frequency, Interest, IsSummaryReceive, ReviewType, Iscoreviewing, IsReward)
              VALUES (@UserInfoID, @DOI, @Experties, @ArticleNo, @RejectedPublisher, @RejectedJournal, @MeshKeyWord,
                  @IsAffiliated, @ExperienceIn, @JournalName, @TurnaroundTime, @Frequency, @Interest, @IsSummaryReceive, @ReviewType, @Iscoreviewing, @IsReward)",
        },
        ["spGetPublication"] = new[] { "SELECT * FROM Publication WHERE UserInfoID = @Id" },
        ["spInsertPublicationInfo"] = new[]
        {
            @"INSERT OR REPLACE INTO PublicationInfo (UserInfoID, reviewExperience, ManuscriptReviewed, Getrecognition, GetrecognitionSpecified,
                  affiliatededitorial, EditorialboardComment, MeshKeyWord, TurnaroundTime, Frequency, Coreviewpilot, trainingCourse,
                  trainingcoursecomment, publishers, anythingelse, Journals, ""check"")
              VALUES (@UserInfoID, @reviewExperience, @ManuscriptReviewed, @Getrecognition, @GetrecognitionSpecified,
                  @affiliatededitorial, @EditorialboardComment, @MeshKeyWord, @TurnaroundTime, @Frequency, @Coreviewpilot, @trainingCourse,
                  @trainingcoursecomment, @publishers, @anythingelse, @Journals, @check)",
        },
        ["spGetPublicationInfo"] = new[] { "SELECT * FROM PublicationInfo WHERE UserInfoID = @UserInfoID" },
        ["spGetMyProfilePercentage"] = new[] { $"SELECT @UserId AS UserId, {Percentage} AS Percentage" },
        ["spGetAutoWorks"] = new[] { Works + "'work'" },
        ["spGetAutoBooks"] = new[] { Works + "'book'" },
        ["spGetAutoConference"] = new[] { Works + "'conference'" },
        ["spGetReview"] = new[] { "SELECT ReviewType, Sources, Org, ReviewId, CompletionDate FROM OrcidReview WHERE OrcidId = @OrcidId" },
    };

    readonly SqliteConnection db;

    public Procedures(string file)
    {
        db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ToString());
        db.Open();
        using var create = db.CreateCommand();
        create.CommandText = Schema;
        create.ExecuteNonQuery();
    }

    public (List<ResultSet>, int) Execute(string name, IReadOnlyDictionary<string, object> parameters)
    {
        if (!Sql.TryGetValue(name, out var statements))
            throw new InvalidOperationException($"Could not find stored procedure '{name}'.");
        var results = new List<ResultSet>();
        int changes = 0;
        lock (db)
        {
            // All statements of one procedure commit together in one transaction, and calls are
            // serialized by the lock. SQL Server commits each statement of such a procedure on its
            // own and runs calls concurrently.
            using var transaction = db.BeginTransaction();
            foreach (var statement in statements)
            {
                using var command = db.CreateCommand();
                command.CommandText = statement;
                // A parameter the statement uses but the caller did not send is bound as NULL, and
                // extra parameters are ignored. SQL Server rejects both a missing parameter that
                // has no default and an unknown one.
                foreach (var parameter in Regex.Matches(statement, @"@\w+").Select(m => m.Value).Distinct())
                    command.Parameters.AddWithValue(parameter, parameters.GetValueOrDefault(parameter[1..]) ?? DBNull.Value);
                using var reader = command.ExecuteReader();
                if (reader.FieldCount > 0)
                {
                    var result = new ResultSet(Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(), new List<object[]>());
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        result.Rows.Add(row);
                    }
                    results.Add(result);
                }
                changes += reader.RecordsAffected > 0 ? reader.RecordsAffected : 0;
            }
            transaction.Commit();
        }
        return (results, changes);
    }
}
