/*
 * Reads and writes user registration, profile, password-token, ORCID and section-colour data
 * through SQL Server stored procedures, and sends HTML account emails over SMTP. Every database
 * method opens its own SqlConnection from _connectionString, runs one procedure and lets the using
 * blocks close it, so calls share nothing but that string. The single-object readers overwrite
 * their result for each row, so only the last row counts, and a DBNull column becomes an empty
 * string, 0 or an empty list. The bool-returning write methods turn execution exceptions into
 * false and log to the console. The two mail methods log the failures they catch and return
 * nothing.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using Microsoft.Data.SqlClient;
using System.Net.Mail;
using System.Net;
using System.Data;
using Microsoft.Extensions.Configuration;
using System.Text.Json;


namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Repository
{
    /// <summary>
    /// Holds no state but the connection string, so methods can be called in any order and each one
    /// stands alone.
    /// </summary>
    public class RegistrationRepository : IRegistrationRepository
    {

        /// <summary>
        /// Copied from MailConfig.connection when the instance is created. Because the field is
        /// public and settable, a caller can point one instance at another database before calling
        /// its methods.
        /// </summary>
        public string _connectionString = MailConfig.connection;

        #region For registrationPOST
        /// <summary>
        /// Returns "sucess", "duplicate" or "false" depending on the Status the procedure selects.
        /// Unlike the bool write methods, it has no try/catch, so connection and SQL errors reach
        /// the caller as exceptions. Id, Source and SourceName are not sent.
        /// </summary>
        public string InsertUserInfo(UserInfo user)
        {
            var status = string.Empty;
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spInsertRegistrationDetails", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Title", user.Title);
                    cmd.Parameters.AddWithValue("@FirstName", user.FirstName);
                    cmd.Parameters.AddWithValue("@LastName", user.LastName);
                    cmd.Parameters.AddWithValue("@Mobile", user.MobileNo);
                    cmd.Parameters.AddWithValue("@Email", user.Email);
                    cmd.Parameters.AddWithValue("@AccademicDegree", user.AccademicDegree);
                    cmd.Parameters.AddWithValue("@Country", user.country);
                    cmd.Parameters.AddWithValue("@CountryName", user.CountryName);

                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row overwrites status, so only the last row decides the result. A
                        // NULL Status gives an empty string, and no rows leaves status empty. Both
                        // cases fall through to "false".
                        status = Convert.ToString(reader["Status"] == System.DBNull.Value ? string.Empty : reader["Status"]);
                    }
                    // The comparison is exact and case-sensitive. A Status of "Sucess" maps to the
                    // lowercase "sucess" result, while "Success" or "Duplicate" would return
                    // "false", so these literals must match the procedure's output character for
                    // character.
                    if (status == "Sucess")
                    {
                        return "sucess";
                    }
                    else if (status == "duplicate")
                    {
                        return "duplicate";
                    }
                    else
                    {
                        return "false";
                    }
                }
            }
        }
     
        #endregion

        #region FOR REGISTRATIONGET
        /// <summary>
        /// Never returns null. If the email matches no row, the result is a fresh UserInfo with
        /// null strings and Id 0. If several rows come back, the last one wins. Source and
        /// SourceName are never filled.
        /// </summary>
        public UserInfo GetuserInfo(string EmailId)
        {
            UserInfo user = new UserInfo();
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("GetUserInfoDetailsById", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@EmailId", EmailId);
                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // A NULL column becomes "" here, but a missing row leaves the property
                        // null, so callers must treat both null and empty as "no value".
                        user.Title = Convert.ToString(reader["Title"] == System.DBNull.Value ? string.Empty : reader["Title"]);
                        user.FirstName = Convert.ToString(reader["FirstName"] == System.DBNull.Value ? string.Empty : reader["FirstName"]);
                        user.LastName = Convert.ToString(reader["LastName"] == System.DBNull.Value ? string.Empty : reader["LastName"]);
                        user.MobileNo = Convert.ToString(reader["MobileNo"] == System.DBNull.Value ? string.Empty : reader["MobileNo"]);
                        // The result column is EmailId even though the insert passes this value as
                        // @Email.
                        user.Email = Convert.ToString(reader["EmailId"] == System.DBNull.Value ? string.Empty : reader["EmailId"]);
                        user.country = Convert.ToString(reader["Country"] == System.DBNull.Value ? string.Empty : reader["Country"]);
                        user.AccademicDegree = Convert.ToString(reader["AccademicDegree"] == System.DBNull.Value ? string.Empty : reader["AccademicDegree"]);
                        // A NULL Id becomes 0. Any non-numeric value would make Convert.ToInt32
                        // throw out of the method.
                        user.Id = Convert.ToInt32(reader["Id"] == System.DBNull.Value ? 0 : reader["Id"]);
                        user.CountryName = Convert.ToString(reader["CountryName"] == System.DBNull.Value ? string.Empty : reader["CountryName"]);
                    }
                }
            }
            return user;
        }
        #endregion

        #region Basic user Insert
        /// <summary>
        /// Returns true whenever ExecuteNonQuery does not throw, whatever the number of rows
        /// affected. Only execution is guarded: a failure in connection.Open propagates to the
        /// caller. AddWithValue passes C# null values as-is rather than as DBNull, and SqlClient
        /// treats such a parameter as not supplied.
        /// </summary>
        public bool AddBasicUserInfo(BasicUserInfo info)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spInsertBasicUserInfo", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Title", info.Title);
                    cmd.Parameters.AddWithValue("@FirstName", info.FirstName);
                    cmd.Parameters.AddWithValue("@LastName", info.LastName);
                    cmd.Parameters.AddWithValue("@MobileNo", info.MobileNo);
                    cmd.Parameters.AddWithValue("@EmailId", info.EmailId);
                    cmd.Parameters.AddWithValue("@AccademicDegree", info.AccademicDegree);
                    cmd.Parameters.AddWithValue("@AlternateEmail", info.AlternateEmail);
                    cmd.Parameters.AddWithValue("@Gender", info.Gender);
                    cmd.Parameters.AddWithValue("@BirthYear", info.BirthYear);
                    cmd.Parameters.AddWithValue("@CareerStage", info.CareerStage);

                    // The topic list is flattened to one comma-separated string, for example
                    // ["AI", "Biology"] becomes "AI,Biology". A null or empty list is stored as
                    // "". A topic that contains a comma comes back as two topics when GetBasicUser
                    // splits the string.
                    if (info.PrimaryResearchTopic != null && info.PrimaryResearchTopic.Count > 0)
                    {
                        string topics = string.Join(",", info.PrimaryResearchTopic);
                        cmd.Parameters.AddWithValue("@PrimaryResearchTopic", topics);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@PrimaryResearchTopic", string.Empty);
                    }

                    cmd.Parameters.AddWithValue("@OrcidId", info.OrcidId);
                    cmd.Parameters.AddWithValue("@ScopusId", info.ScopusId);
                    cmd.Parameters.AddWithValue("@WebOfScienceId", info.WebOfScienceId);
                    cmd.Parameters.AddWithValue("@GoogleScholerId", info.GoogleScholerId);
                    cmd.Parameters.AddWithValue("@CountryName", info.CountryName);
                    try
                    {                        
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is written, not the exception message. The caller
                        // sees just false.
                        Console.WriteLine(ex.StackTrace);
                        return false;
                    }
                }
            }
        }
        #endregion

        #region Basic user Get
        /// <summary>
        /// Same last-row-wins pattern as GetuserInfo, returning default values when no row matches.
        /// EmailId is not read back from the result, so it stays at its default on the returned
        /// object.
        /// </summary>
        public BasicUserInfo GetBasicUser(string EmailId)
        {
            BasicUserInfo userInfo = new BasicUserInfo();

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spGetBasicUserInfo", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@EmailId", EmailId);

                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        userInfo.Title = Convert.ToString(reader["Title"] == System.DBNull.Value ? string.Empty : reader["Title"]);
                        userInfo.FirstName = Convert.ToString(reader["FirstName"] == System.DBNull.Value ? string.Empty : reader["FirstName"]);
                        userInfo.LastName = Convert.ToString(reader["LastName"] == System.DBNull.Value ? string.Empty : reader["LastName"]);
                        userInfo.MobileNo = Convert.ToString(reader["MobileNo"] == System.DBNull.Value ? string.Empty : reader["MobileNo"]);                       
                        userInfo.AccademicDegree = Convert.ToString(reader["AccademicDegree"] == System.DBNull.Value ? string.Empty : reader["AccademicDegree"]);
                        userInfo.AlternateEmail = Convert.ToString(reader["AlternateEmail"] == System.DBNull.Value ? string.Empty : reader["AlternateEmail"]);
                        userInfo.Gender = Convert.ToString(reader["Gender"] == System.DBNull.Value ? string.Empty : reader["Gender"]);
                        // A NULL BirthYear is reported as 0, not as a missing value.
                        userInfo.BirthYear = Convert.ToInt32(reader["BirthYear"] == System.DBNull.Value ? 0 : reader["BirthYear"]);
                        userInfo.CareerStage = Convert.ToString(reader["CareerStage"] == System.DBNull.Value ? string.Empty : reader["CareerStage"]);
                        // Reverses the comma join done on insert: "AI,Biology" gives ["AI",
                        // "Biology"]. Only a NULL column gives an empty list. The "" written for
                        // an empty topic list splits into a one-element list containing "".
                        userInfo.PrimaryResearchTopic = reader["PrimaryResearchTopic"] == System.DBNull.Value
                                                ? new List<string>()
                                                : reader["PrimaryResearchTopic"].ToString().Split(',').ToList();
                        userInfo.OrcidId = Convert.ToString(reader["OrcidId"] == System.DBNull.Value ? string.Empty : reader["OrcidId"]);
                        userInfo.ScopusId = Convert.ToString(reader["ScopusId"] == System.DBNull.Value ? string.Empty : reader["ScopusId"]);
                        userInfo.WebOfScienceId = Convert.ToString(reader["WebOfScienceId"] == System.DBNull.Value ? string.Empty : reader["WebOfScienceId"]);
                        userInfo.GoogleScholerId = Convert.ToString(reader["GoogleScholerId"] == System.DBNull.Value ? string.Empty : reader["GoogleScholerId"]);
                        userInfo.CountryName = Convert.ToString(reader["CountryName"] == System.DBNull.Value ? string.Empty : reader["CountryName"]);

                    }
                }

                return userInfo;
            }
        }
        #endregion

        #region Email
        /// <summary>
        /// Builds an account email from the HTML template at MailConfig.TemplatePath, embeds two
        /// PNG images inline and sends it over SMTP. A template read failure aborts before sending.
        /// A missing image drops only that image. Send failures are logged and swallowed, so the
        /// caller cannot tell whether the mail went out. Invalid addresses still throw from the
        /// MailAddress constructors.
        /// </summary>
        public void SendEmail(string emailId, string firstName, string lastname, string Token)
        {
            // The token is appended without URL encoding, so it must already be safe in a query
            // string. With a Token of abc, the link is MailConfig.Link followed by ?token=abc.
            string link = MailConfig.Link + "?token=" + Token;

            MailAddress from = new MailAddress(MailConfig.FromMail, MailConfig.display);
            MailAddress to = new MailAddress(emailId);

            string subject = MailConfig.Subject;
            string templatePath = MailConfig.TemplatePath;
            string path = MailConfig.ImagePath;
            string pathbtn = MailConfig.ImagePathbtn;
            string htmlBody;
            try
            {
                htmlBody = File.ReadAllText(templatePath);
                // The name is HTML-encoded because it lands in HTML markup, so "Ann & Bo" becomes
                // "Ann &amp; Bo". A null first or last name concatenates as empty, giving " Smith"
                // for example. The link is inserted unencoded.
                htmlBody = htmlBody.Replace("{{UserName}}", WebUtility.HtmlEncode(firstName + " " + lastname));
                htmlBody = htmlBody.Replace("{{Link}}", link);
                // These cid values must equal the ContentId values set on the linked resources
                // below. If one side changes without the other, the images stop rendering.
                htmlBody = htmlBody.Replace("{{LogoImage}}", "cid:logoImage");
                htmlBody = htmlBody.Replace("{{CreatePWDImage}}", "cid:CreatePWDImage");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Template loading failed: " + ex.Message);
                return;
            }

            using SmtpClient smtp = new SmtpClient
            {
                Host = MailConfig.SmtpHost,
                Port = MailConfig.SmtpPort,
                EnableSsl = MailConfig.EnableSsl,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(MailConfig.FromMail, MailConfig.Password)
            };

            // Passing null for the encoding lets the library choose the body encoding.
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlBody, null, "text/html");

            try
            {
                // Each image has its own try, so a missing logo file does not stop the button
                // image or the send. The HTML still references the missing image's cid.
                LinkedResource logo = new LinkedResource(path, "image/png")
                {
                    ContentId = "logoImage",
                    TransferEncoding = System.Net.Mime.TransferEncoding.Base64
                };
                htmlView.LinkedResources.Add(logo);
            }
            catch (Exception ex) { Console.WriteLine("Failed to load image: " + ex.Message); }

            try
            {
                LinkedResource createPWDImage = new LinkedResource(pathbtn, "image/png")
                {
                    ContentId = "CreatePWDImage",
                    TransferEncoding = System.Net.Mime.TransferEncoding.Base64
                };
                htmlView.LinkedResources.Add(createPWDImage);
            }
            catch (Exception ex) { Console.WriteLine("Failed to load image: " + ex.Message); }

            // Disposing the message also disposes its alternate views and their linked resources,
            // which releases the image file streams opened above.
            using (MailMessage mail = new MailMessage(from, to)
            {
                Subject = subject,
                IsBodyHtml = true
            })
            {
                mail.AlternateViews.Add(htmlView);
                try
                {
                    // The SmtpClient is disposed by its using declaration when the method returns,
                    // after this send completes.
                    smtp.Send(mail);
                    Console.WriteLine("Email sent successfully.");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Email sending failed: " + ex.Message);
                }
            }

        }

        /// <summary>
        /// Works like SendEmail but uses the reset link, subject, template and button image from
        /// MailConfig, and puts only the first name into the template. Its parameter order
        /// (emailId, Token, firstName) differs from SendEmail's. Since every parameter is a string,
        /// swapped positional arguments still compile.
        /// </summary>
        public void ForgotSendEmail(string emailId, string Token,string firstName)
        {
            string link = MailConfig.ForgotLink + "?token=" + Token;

            MailAddress from = new MailAddress(MailConfig.FromMail, MailConfig.display);
            MailAddress to = new MailAddress(emailId);

            string subject = MailConfig.Subjects;
            string templatePath = MailConfig.forgotPath;
            string path = MailConfig.ImagePath;
            // The reset button image is still embedded under ContentId CreatePWDImage. The
            // forgot-password template must therefore use the {{CreatePWDImage}} placeholder for
            // it.
            string pathbtn = MailConfig.ImageReset;
            string htmlBody;
            try
            {
                htmlBody = File.ReadAllText(templatePath);
                htmlBody = htmlBody.Replace("{{UserName}}", WebUtility.HtmlEncode(firstName));
                htmlBody = htmlBody.Replace("{{Link}}", link);
                htmlBody = htmlBody.Replace("{{LogoImage}}", "cid:logoImage");
                htmlBody = htmlBody.Replace("{{CreatePWDImage}}", "cid:CreatePWDImage");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Template loading failed: " + ex.Message);
                return;
            }

            using SmtpClient smtp = new SmtpClient
            {
                Host = MailConfig.SmtpHost,
                Port = MailConfig.SmtpPort,
                EnableSsl = MailConfig.EnableSsl,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(MailConfig.FromMail, MailConfig.Password)
            };

            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlBody, null, "text/html");

            try
            {
                LinkedResource logo = new LinkedResource(path, "image/png")
                {
                    ContentId = "logoImage",
                    TransferEncoding = System.Net.Mime.TransferEncoding.Base64
                };
                htmlView.LinkedResources.Add(logo);
            }
            catch (Exception ex) { Console.WriteLine("Failed to load image: " + ex.Message); }

            try
            {
                LinkedResource createPWDImage = new LinkedResource(pathbtn, "image/png")
                {
                    ContentId = "CreatePWDImage",
                    TransferEncoding = System.Net.Mime.TransferEncoding.Base64
                };
                htmlView.LinkedResources.Add(createPWDImage);
            }
            catch (Exception ex) { Console.WriteLine("Failed to load image: " + ex.Message); }

            using (MailMessage mail = new MailMessage(from, to)
            {
                Subject = subject,              
                IsBodyHtml = true
            })
            {
                mail.AlternateViews.Add(htmlView);
                try
                {
                    smtp.Send(mail);
                    Console.WriteLine("Email sent successfully.");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Email sending failed: " + ex.Message);
                }
            }

        }

       

        #endregion

        #region change password
        /// <summary>
        /// Stores a token for the given email through spInsertTokenCreatePassword. True means only
        /// that execution raised no exception, not that any row was written. A failure in
        /// connection.Open is not caught.
        /// </summary>
        public bool InsertTokenForCreatePass(string EmailId, string Token)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spInsertTokenCreatePassword", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@EmailId", EmailId);
                    cmd.Parameters.AddWithValue("@Token", Token);
                    try
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                   
                }
            }
        }
        #endregion

        #region Geting ORCID id
        /// <summary>
        /// Returns the last row's OrcidId and DOI for the user. If no row matches, both stay at
        /// their defaults on a new object, never null.
        /// </summary>
        public BasicUserInfo1 Getorcid(int UserId)
        {
            BasicUserInfo1 userInfo = new BasicUserInfo1();

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spGetOrcidByUserID", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserId", UserId);

                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        userInfo.OrcidId = Convert.ToString(reader["OrcidId"] == System.DBNull.Value ? string.Empty : reader["OrcidId"]);
                        userInfo.DOI = Convert.ToString(reader["DOI"] == System.DBNull.Value ? string.Empty : reader["DOI"]);

                    }
                }

                return userInfo;
            }
        }
        #endregion

        #region ForgotPassword
        /// <summary>
        /// Passes the password to spForgotPassword exactly as received. True means execution raised
        /// no exception, even if no row matched the email.
        /// </summary>
        public bool ForgotPassword(string EmailId, string password)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spForgotPassword", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@EmailId", EmailId);
                    cmd.Parameters.AddWithValue("@Password", password);
                    try
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return false;
                    }

                }
            }
        }


        #endregion

        #region validate email on token
        /// <summary>
        /// Maps a token to the email in the procedure's Result column. An unknown token (no rows)
        /// and a NULL Result both give "", so callers can reject a token by testing for an empty
        /// string.
        /// </summary>
        public string ValidateMailOnTokenForgotPassword(string Token)
        {
            string EmailId = string.Empty;
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spCheckEmailIdByToken", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Token", Token);

                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        EmailId = Convert.ToString(reader["Result"] == System.DBNull.Value ? string.Empty : reader["Result"]);
                    }
                }
            }
            return EmailId;
        }


        #endregion

        #region Get first Name
        /// <summary>
        /// Returns the FirstName of the last matching row, or "" when the email is unknown or its
        /// FirstName is NULL.
        /// </summary>
        public  string GetUserNameForgotPass(string Email)
        {
            var firstName = string.Empty;
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spGetMailForgotPassword", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@EmailId", Email);

                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        firstName = Convert.ToString(reader["FirstName"] == System.DBNull.Value ? string.Empty : reader["FirstName"]);
                    }
                }

                return firstName;
            }

        }
        #endregion

        #region To Check User Exist or not
        /// <summary>
        /// Returns true only when the last row carries a positive ID. With no rows, id stays 0 and
        /// the result is false.
        /// </summary>
        public bool checkuser(string EmailId)
        {
            var id = 0;
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spIsUserExist", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@EmailId", EmailId);

                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // A null ID counts as 0, so the method returns false.
                        id = Convert.ToInt32(reader["ID"] == System.DBNull.Value ? 0 : reader["ID"]);
                    }
                }

                // For example, an ID of 17 gives true, while 0 or any negative value gives false.
                if (id > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }
        #endregion

        #region Add ORCID
        /// <summary>
        /// Unlike the other write methods, the whole body, including connection.Open, is inside the
        /// try. Any connection, SQL or conversion failure therefore returns false.
        /// </summary>
        public bool AddOrcid(int userId, string orcid, string DOI)
        {
            try
            {

                using (var connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (var cmd = new SqlCommand("spInsertOrcid", connection))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@UserId", userId);
                        cmd.Parameters.AddWithValue("@Orcid", orcid);
                        cmd.Parameters.AddWithValue("@DOI", DOI);


                        // ExecuteScalar returns the first column of the first row the procedure
                        // selects, not the ADO.NET rows-affected count. The procedure must SELECT
                        // a number. If it selects nothing, the null result converts to 0 and the
                        // method returns false. A NULL value makes the conversion throw, which the
                        // catch also turns into false. A selected 1 returns true.
                        int rowsAffected = Convert.ToInt32(cmd.ExecuteScalar());

                        Console.WriteLine($"Rows affected by update: {rowsAffected}");

                        return rowsAffected > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in AddOrcid: " + ex.Message);
                return false;
            }
        }

        #endregion





        /// <summary>
        /// Returns one Dtocolour per row, in the order the procedure returns them. When there are
        /// no rows, the result is an empty list, never null.
        /// </summary>
        public List<Dtocolour> GetColour(int userId)
        {
            List<Dtocolour> plist = new List<Dtocolour>();

            using (var con = new SqlConnection(_connectionString))
            using (var cmd = new SqlCommand("spGetColour", con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@UserId", userId);

                con.Open();

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The ?. only guards against a null reference. A NULL column arrives as
                        // DBNull, whose ToString gives "", so SectionName and Colour are never
                        // null for rows that are read.
                        var model = new Dtocolour
                        {
                            SectionName = reader["SectionName"]?.ToString(),
                            Colour = reader["Colour"]?.ToString()
                        };

                        plist.Add(model);
                    }
                }
            }

            return plist;
        }


        #region for googleSign
        /// <summary>
        /// Registers a Google sign-on user with just a name and an email. True means execution
        /// raised no exception. A failure in connection.Open propagates.
        /// </summary>
        public bool AddUserUsingGSignOn(GsignOn signon)
        {

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = new SqlCommand("spInsertGoogleSignOnDetails", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The whole UserName goes into the first-name parameter. No last name is split
                    // out or sent.
                    cmd.Parameters.AddWithValue("@FirstName", signon.UserName);
                    cmd.Parameters.AddWithValue("@Email", signon.EmailId);
                    try
                    {
                        
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                        return false;
                    }
                }
            }
        }

        #endregion

    }
}
