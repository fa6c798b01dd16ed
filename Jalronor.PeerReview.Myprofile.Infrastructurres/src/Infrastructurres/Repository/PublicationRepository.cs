/*
 * Stores and loads a user's publication preferences, a percentage figure and extended publication
 * details through SQL Server stored procedures. Each method builds its own connection from the
 * shared connection-string field, runs one procedure and disposes the connection, command and
 * reader through using blocks. No other state is shared between calls. List properties are sent to
 * the database as comma-joined strings and split on commas again when read back, so the insert and
 * get methods form matching pairs. The write methods return false only when running the procedure
 * throws. The read methods return defaults or null when no row comes back.
 */
using Microsoft.Data.SqlClient;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Repository
{
    public class PublicationRepository : IPublicationRepository
    {
        /// <summary>
        /// Read once per instance from the static configuration value. Every method opens a fresh
        /// SqlConnection from it, so the repository keeps no open connection between calls.
        /// </summary>
        private string _connectionString = DataBase.MailConfig.connection;
        /// <summary>
        /// Saves a Publication by calling spInsertPublicationData with one named parameter per
        /// property. Returns true once the procedure has executed and false if execution throws.
        /// Opening the connection sits outside the try, so a failure to connect reaches the caller
        /// as an exception instead of false.
        /// </summary>
        public bool InsertPublication(Publication publication)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("spInsertPublicationData", connection))
                {
                    // StoredProcedure makes the command text a procedure name, so the parameters
                    // below are bound by name to that procedure's arguments.
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    // Add parameters
                    command.Parameters.AddWithValue("@UserInfoID", publication.UserInfoID);
                    // List properties are flattened into one comma-separated string, so a DOI list
                    // of "x" and "y" is sent as "x,y". A null list is passed as null rather than
                    // as an empty string. Because the reading methods split on commas, an item
                    // that itself contains a comma comes back as two items.
                    command.Parameters.AddWithValue("@DOI", publication.DOI == null ? null : string.Join(",", publication.DOI));
                    command.Parameters.AddWithValue("@Experties", publication.Experties == null ? null : string.Join(",", publication.Experties));
                    command.Parameters.AddWithValue("@ArticleNo", publication.ArticleNo);
                    command.Parameters.AddWithValue("@RejectedPublisher", publication.RejectedPublisher == null ? null : string.Join(",", publication.RejectedPublisher));
                    command.Parameters.AddWithValue("@RejectedJournal", publication.RejectedJournal == null ? null : string.Join(",", publication.RejectedJournal));
                    command.Parameters.AddWithValue("@MeshKeyWord", publication.MeshKeyWord == null ? null : string.Join(",", publication.MeshKeyWord));
                    command.Parameters.AddWithValue("@IsAffiliated", publication.IsAffiliated);
                    command.Parameters.AddWithValue("@ExperienceIn", publication.ExperienceIn);
                    command.Parameters.AddWithValue("@JournalName", publication.JournalName);
                    command.Parameters.AddWithValue("@TurnaroundTime", publication.TurnaroundTime);
                    command.Parameters.AddWithValue("@Frequency", publication.Frequency);
                    command.Parameters.AddWithValue("@Interest", publication.Interest);
                    command.Parameters.AddWithValue("@IsSummaryReceive", publication.IsSummaryReceive);
                    command.Parameters.AddWithValue("@ReviewType", publication.ReviewType);
                    command.Parameters.AddWithValue("@Iscoreviewing", publication.Iscoreviewing);
                    command.Parameters.AddWithValue("@IsReward", publication.IsReward);
                    // Only execution is guarded here. The exception message goes to the console
                    // and the caller receives just false, with no detail about what failed.
                    try
                    {
                        command.ExecuteNonQuery();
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
        /// <summary>
        /// Loads publication preferences for the given Id from spGetPublication into a new
        /// Publication. If the procedure returns no rows, the object keeps its default property
        /// values. If it returns several rows, each row overwrites the fields set by the previous
        /// one, so the last row wins.
        /// </summary>
        public Publication GetPublication(int Id)
        {
            var result = new Publication();
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("spGetPublication", connection))
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@Id", Id);
                    using (var reader = command.ExecuteReader())
                    {
                        // Columns are checked against DBNull before conversion, because
                        // Convert.ToInt32 and Convert.ToBoolean throw when given DBNull.Value.
                        while (reader.Read())
                        {
                            // Assuming DOI, Experties, etc., are stored as comma-separated strings
                            if (reader["DOI"] != DBNull.Value)
                            {
                                // A NULL column produces an empty list. A non-null empty string
                                // leaves DOI as the Publication default. The split keeps blanks
                                // and spaces, so "a, b,,c" becomes "a", " b", "" and "c". The four
                                // list columns below follow the same pattern.
                                var doiValue = reader["DOI"].ToString();
                                if(!string.IsNullOrEmpty(doiValue))
                                    result.DOI = doiValue.Split(',').ToList();
                            }
                            else
                                result.DOI = new List<string>();
                            if (reader["Experties"] != DBNull.Value)
                            {
                                var expertiesValue = reader["Experties"].ToString();
                                if(!string.IsNullOrEmpty(expertiesValue))
                                    result.Experties = expertiesValue.Split(',').ToList();
                            }
                            else
                                result.Experties = new List<string>();
                            // NULL is mapped to 0, so after loading, a stored 0 and a missing
                            // value look the same.
                            result.ArticleNo = Convert.ToInt32(reader["ArticleNo"] == DBNull.Value ? 0 : reader["ArticleNo"]);
                            if (reader["RejectedPublisher"] != DBNull.Value)
                            {
                                var rejectedPublisherValue = reader["RejectedPublisher"].ToString();
                                if(!string.IsNullOrEmpty(rejectedPublisherValue))
                                    result.RejectedPublisher = rejectedPublisherValue.Split(',').ToList();
                            }
                            else
                                result.RejectedPublisher = new List<string>();
                            if (reader["RejectedJournal"] != DBNull.Value)
                            {
                                var rejectedJournalValue = reader["RejectedJournal"].ToString();
                                if(!string.IsNullOrEmpty(rejectedJournalValue))
                                    result.RejectedJournal = rejectedJournalValue.Split(',').ToList();
                            }
                            else
                                result.RejectedJournal = new List<string>();
                            if (reader["MeshKeyWord"] != DBNull.Value)
                            {
                                var meshKeyWordValue = reader["MeshKeyWord"].ToString();
                                if(!string.IsNullOrEmpty(meshKeyWordValue))
                                    result.MeshKeyWord = meshKeyWordValue.Split(',').ToList();
                            }
                            else
                                result.MeshKeyWord = new List<string>();
                            // A NULL column passes null to Convert.ToBoolean, which returns false,
                            // so NULL and false load identically. IsSummaryReceive and
                            // Iscoreviewing below behave the same way.
                            result.IsAffiliated = Convert.ToBoolean(reader["IsAffiliated"] != DBNull.Value ? reader["IsAffiliated"] : null);
                            // Among the text columns, only ExperienceIn becomes null for NULL or
                            // an empty string. The other text columns turn NULL into an empty
                            // string.
                            result.ExperienceIn = reader["ExperienceIn"] != DBNull.Value && !string.IsNullOrEmpty(reader["ExperienceIn"].ToString()) ? reader["ExperienceIn"].ToString() : null;
                            result.JournalName = Convert.ToString(reader["JournalName"] == DBNull.Value ? string.Empty : reader["JournalName"]);
                            result.TurnaroundTime = Convert.ToString(reader["TurnaroundTime"] == DBNull.Value ? string.Empty : reader["TurnaroundTime"]);
                            result.Frequency = Convert.ToString(reader["Frequency"] == DBNull.Value ? string.Empty : reader["Frequency"]);
                            result.Interest = Convert.ToString(reader["Interest"] == DBNull.Value ? string.Empty : reader["Interest"]);
                            result.IsSummaryReceive = Convert.ToBoolean(reader["IsSummaryReceive"] != DBNull.Value ? reader["IsSummaryReceive"] : null);
                            result.ReviewType = Convert.ToString(reader["ReviewType"] == DBNull.Value ? string.Empty : reader["ReviewType"]);
                            result.Iscoreviewing = Convert.ToBoolean(reader["Iscoreviewing"] != DBNull.Value ? reader["Iscoreviewing"] : null);
                            // IsReward is loaded through Convert.ToString as text, unlike the
                            // three boolean flags above, so NULL becomes an empty string rather
                            // than false.
                            result.IsReward = Convert.ToString(reader["IsReward"] == DBNull.Value ? string.Empty : reader["IsReward"]);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads a UserId and Percentage pair for the given user from spGetMyProfilePercentage.
        /// With no rows, the DtoPercentage keeps its defaults. With several rows, the values from
        /// the last row are kept. A NULL in either column becomes 0.
        /// </summary>
        public DtoPercentage GetPercentage(int UserId)
        {
            var result = new DtoPercentage();
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("spGetMyProfilePercentage", connection))
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@UserId", UserId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.UserId = Convert.ToInt32(reader["UserId"] == DBNull.Value ? 0 : reader["UserId"]);
                            result.Percentage = Convert.ToInt32(reader["Percentage"] == DBNull.Value ? 0 : reader["Percentage"]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Saves extended publication details through spInsertPublicationInfo. It follows the same
        /// contract as InsertPublication: true after the procedure runs, and false, with the
        /// message printed, when execution throws. Scalar properties are passed through unchanged.
        /// </summary>
        public bool InsertPublicationInfo(Dtopublication publication)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("spInsertPublicationInfo", connection))
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    //Add parameters
                    command.Parameters.AddWithValue("@UserInfoID", publication.UserInfoID);
                    command.Parameters.AddWithValue("@reviewExperience", publication.ReviewExperience);
                    command.Parameters.AddWithValue("@ManuscriptReviewed", publication.ManuscriptReviewed);
                    command.Parameters.AddWithValue("@Getrecognition", publication.GetRecognition);
                    command.Parameters.AddWithValue("@GetrecognitionSpecified", publication.GetrecognitionSpecified);
                    command.Parameters.AddWithValue("@affiliatededitorial", publication.AffiliatedEditorial);
                    command.Parameters.AddWithValue("@EditorialboardComment", publication.EditorialboardComment);
                    // Join list of strings into a single comma-separated string
                    if (publication.MeshKeyWord != null && publication.MeshKeyWord.Count > 0)
                    {
                        string joinedMeshKeyWord = string.Join(",", publication.MeshKeyWord);
                        command.Parameters.AddWithValue("@MeshKeyWord", joinedMeshKeyWord);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@MeshKeyWord", string.Empty);
                    }
                    command.Parameters.AddWithValue("@TurnaroundTime", publication.TurnaroundTime);
                    command.Parameters.AddWithValue("@Frequency", publication.Frequency);
                    command.Parameters.AddWithValue("@Coreviewpilot", publication.CoreviewPilot);
                    command.Parameters.AddWithValue("@trainingCourse", publication.TrainingCourse);
                    command.Parameters.AddWithValue("@trainingcoursecomment", publication.trainingcoursecomment);
                    
                    // Convert list of strings to a comma-separated string
                    if (publication.Publishers != null && publication.Publishers.Count > 0)
                    {
                        string joinedPublishers = string.Join(",", publication.Publishers);
                        command.Parameters.AddWithValue("@publishers", joinedPublishers);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@publishers", string.Empty);
                    }

                    command.Parameters.AddWithValue("@anythingelse", publication.AnythingElse);
                    
                    // Convert list of strings to a comma-separated string
                    if (publication.Journals != null && publication.Journals.Count > 0)
                    {
                        string joinedJournals = string.Join(",", publication.Journals);
                        command.Parameters.AddWithValue("@Journals", joinedJournals);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@Journals", string.Empty);
                    }
                    // Check is passed through as it stands. GetPublicationInfo reads a NULL in
                    // this column back as false.
                    command.Parameters.AddWithValue("@check",publication.Check);

                    try
                    {
                        command.ExecuteNonQuery();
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

        /// <summary>
        /// Loads the extended details for one user from spGetPublicationInfo. It returns null when
        /// no row matches, so callers must check for null before using the result. Only the first
        /// row is read if the procedure returns several.
        /// </summary>
        public Dtopublication GetPublicationInfo(int userInfoId)
        {
            Dtopublication result = null;
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();

                using (var command = new SqlCommand("spGetPublicationInfo", connection))
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@UserInfoID", userInfoId);

                    using (var reader = command.ExecuteReader())
                    {
                        // A single if rather than a loop, so any rows after the first are ignored.
                        if (reader.Read())
                        {
                            // Text columns map NULL to null. UserInfoID maps NULL to 0 and Check
                            // maps it to false. List columns are split on commas with empty
                            // entries dropped and items trimmed, so "a, b,,c " yields "a", "b" and
                            // "c", while NULL or an empty string yields an empty list. This
                            // trimming differs from GetPublication, which keeps spaces and blanks.
                            result = new Dtopublication
                            {
                                UserInfoID = reader["UserInfoID"] != DBNull.Value ? Convert.ToInt32(reader["UserInfoID"]) : 0,
                                ReviewExperience = reader["reviewExperience"] != DBNull.Value ? reader["reviewExperience"].ToString() : null,
                                ManuscriptReviewed = reader["ManuscriptReviewed"] != DBNull.Value ? reader["ManuscriptReviewed"].ToString() : null,
                                GetRecognition = reader["Getrecognition"] != DBNull.Value ? reader["Getrecognition"].ToString() : null,
                                GetrecognitionSpecified = reader["GetrecognitionSpecified"] != DBNull.Value ? reader["GetrecognitionSpecified"].ToString(): null,
                                AffiliatedEditorial = reader["affiliatededitorial"] != DBNull.Value ? reader["affiliatededitorial"].ToString() : null,
                                EditorialboardComment = reader["EditorialboardComment"] != DBNull.Value ? reader["EditorialboardComment"].ToString() : null,
                                MeshKeyWord = reader["MeshKeyWord"] != DBNull.Value ? reader["MeshKeyWord"].ToString().Split(",",StringSplitOptions.RemoveEmptyEntries).Select(x=> x.Trim()).ToList() : new List<string>(),
                                TurnaroundTime = reader["TurnaroundTime"] != DBNull.Value ? reader["TurnaroundTime"].ToString() : null,
                                Frequency = reader["Frequency"] != DBNull.Value ? reader["Frequency"].ToString() : null,
                                CoreviewPilot = reader["Coreviewpilot"] != DBNull.Value ? reader["Coreviewpilot"].ToString() : null,
                                TrainingCourse = reader["trainingCourse"] != DBNull.Value ? reader["trainingCourse"].ToString() : null,
                                trainingcoursecomment = reader["trainingcoursecomment"] != DBNull.Value ? reader["trainingcoursecomment"].ToString() : null,
                                Publishers = reader["publishers"] != DBNull.Value ? reader["publishers"].ToString().Split(",",StringSplitOptions.RemoveEmptyEntries).Select(x=> x.Trim()).ToList() : new List<string>(),
                                AnythingElse = reader["anythingelse"] != DBNull.Value ? reader["anythingelse"].ToString() : null,
                                Journals = reader["Journals"] != DBNull.Value ? reader["Journals"].ToString().Split(",",StringSplitOptions.RemoveEmptyEntries).Select(x=> x.Trim()).ToList() : new List<string>(),
                                Check = (reader["check"] != DBNull.Value) ? Convert.ToBoolean(reader["check"]) : false,
                            };
                        }
                    }
                }
            }
            // Still null here only when the reader returned no row for userInfoId.
            return result;
        }
    }
}
