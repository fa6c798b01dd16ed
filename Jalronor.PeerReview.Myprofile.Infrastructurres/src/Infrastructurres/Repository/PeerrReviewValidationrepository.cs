/*
 * Stores and reads a reviewer's book, manuscript and conference review records through SQL Server
 * stored procedures. Each insert binds its record's fields as typed parameters and runs one
 * procedure. Book and conference inserts report success as a bool, while the manuscript insert
 * reads an outcome value back and returns it as a string. Each read method runs a per-user
 * procedure and maps every row into a new review object, replacing NULLs with defaults. Deletes
 * pass the user id plus one or two identifying strings to a procedure and log errors to the
 * console. No state is shared between calls apart from the connection string, so the methods can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using System.Data;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Repository
{
    /// <summary>
    /// Repository for book, manuscript and conference reviews. Each call opens and closes its own
    /// connection.
    /// </summary>
    public class PeerrReviewValidationrepository : IPeerReviewValidationRepo
    {
        /// <summary>
        /// Read once when the repository is constructed, so a later change to MailConfig.connection
        /// does not reach an instance that already exists.
        /// </summary>
        private string _connectionString = MailConfig.connection;

        /// <summary>
        /// Any exception, including a failed connect, is swallowed and reported as false.
        /// </summary>
        public bool InsertBookReviewInfo(BookReview bookReview)
        {
            // A null bookReview throws on the first property read, which is inside this try, so a
            // null argument also comes back as false rather than as an exception.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand Cmd = new SqlCommand("spInsertBookReview", conn))
                    {

                        // StoredProcedure makes the command text a procedure name, and the
                        // parameters below bind to that procedure by name.
                        Cmd.CommandType = CommandType.StoredProcedure;
                        // Parameters carry explicit SqlDbType values, unlike the AddWithValue
                        // calls elsewhere. A null property value would leave the parameter without
                        // a value rather than sending DBNull.
                        Cmd.Parameters.Add("@Id", SqlDbType.Int).Value = bookReview.Id;
                        Cmd.Parameters.Add("@UserId", SqlDbType.Int).Value = bookReview.UserId;
                        // VarChar sends non-Unicode text, so characters outside the server code
                        // page cannot be kept, while the NVarChar fields carry full Unicode.
                        Cmd.Parameters.Add("@OrcidId", SqlDbType.VarChar).Value = bookReview.OrcidId;
                        Cmd.Parameters.Add("@PublisherName", SqlDbType.NVarChar).Value = bookReview.PublisherName;
                        Cmd.Parameters.Add("@BooKVolumnTitle", SqlDbType.NVarChar).Value = bookReview.BooKVolumnTitle;
                        // The review date is sent as NVarChar, so its text form depends on how
                        // DateReview converts to a string.
                        Cmd.Parameters.Add("@DateReview", SqlDbType.NVarChar).Value = bookReview.DateReview;
                        Cmd.Parameters.Add("@ISBN", SqlDbType.VarChar).Value = bookReview.ISBN;
                        Cmd.Parameters.Add("@EditorialOfficeEmail", SqlDbType.NVarChar).Value = bookReview.EditorialOfficeEmail;
                        Cmd.Parameters.Add("@HandlingEditorName", SqlDbType.NVarChar).Value = bookReview.HandlingEditorName;
                        Cmd.Parameters.Add("@HandlingEditorEmail", SqlDbType.NVarChar).Value = bookReview.HandlingEditorEmail;
                        Cmd.Parameters.Add("@PublicationDOI", SqlDbType.VarChar).Value = bookReview.PublicationDOI;

                        conn.Open();
                        // The affected-row count is discarded, so true means only that the
                        // procedure ran without throwing, not that a row was written.
                        Cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Nothing is logged here, unlike the delete methods, so only false reaches the
                // caller and the exception itself is dropped.
                return false;
            }
        }

        /// <summary>
        /// Returns a status string rather than a bool. "Duplicate" means the procedure reported an
        /// existing entry, "true" means it reported "Updated" or "Inserted", and "false" covers
        /// exceptions and a result set with no such row. If the result set holds only unrecognised
        /// values, the last value read is returned as it stands, and a NULL value becomes an empty
        /// string.
        /// </summary>
        public string InsertManuscriptReviewInfo(ManuscriptReview manuscriptReview)
        {
            string result = "false";
            // As with the book insert, a null manuscriptReview or a failed Open lands in the catch
            // below and yields "false".
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand Cmd = new SqlCommand("spInsertManuscript", conn))
                    {
                        // Unlike the other inserts, the connection is opened before the parameters
                        // are added. The order has no effect on the result.
                        conn.Open();
                        Cmd.CommandType = CommandType.StoredProcedure;
                        Cmd.Parameters.Add("@Id", SqlDbType.Int).Value = manuscriptReview.Id;
                        Cmd.Parameters.Add("@UserId", SqlDbType.Int).Value = manuscriptReview.UserId;
                        Cmd.Parameters.Add("@OrcidId", SqlDbType.VarChar).Value = manuscriptReview.OrcidId;
                        Cmd.Parameters.Add("@PublisherName", SqlDbType.NVarChar).Value = manuscriptReview.PublisherName;
                        Cmd.Parameters.Add("@JournalName", SqlDbType.NVarChar).Value = manuscriptReview.JournalName;
                        Cmd.Parameters.Add("@DateReview", SqlDbType.NVarChar).Value = manuscriptReview.DateReview;
                        Cmd.Parameters.Add("@ManuscriptId", SqlDbType.VarChar).Value = manuscriptReview.ManuscriptId;
                        Cmd.Parameters.Add("@EditorialOfficeEmail", SqlDbType.NVarChar).Value = manuscriptReview.EditorialOfficeEmail;
                        Cmd.Parameters.Add("@HandlingEditorName", SqlDbType.NVarChar).Value = manuscriptReview.HandlingEditorName;
                        Cmd.Parameters.Add("@HandlingEditorEmail", SqlDbType.NVarChar).Value = manuscriptReview.HandlingEditorEmail;
                        Cmd.Parameters.Add("@PublicationDOI", SqlDbType.VarChar).Value = manuscriptReview.PublicationDOI;
                        // The procedure is expected to return a column named "entri" carrying the
                        // outcome. Reading stops at the first value that is recognised.
                        SqlDataReader sqlDataReader = Cmd.ExecuteReader();
                        // Each row overwrites result, so with rows "A", "B" and then nothing
                        // recognised, "B" is what the method returns.
                        while (sqlDataReader.Read())
                        {
                            // The comparisons below use ordinal, case-sensitive string equality,
                            // so a value such as "inserted" or "Inserted " with a trailing space
                            // is not recognised and falls through to the next row.
                            result = Convert.ToString(sqlDataReader["entri"] == DBNull.Value ? string.Empty : sqlDataReader["entri"]);
                            // A duplicate is reported as a distinct value so callers can tell it
                            // apart from a plain failure.
                            if (result == "Duplicate")
                            {
                                // Returning here leaves the reader open until the connection's
                                // using block disposes it, which closes it.
                                return result;
                            }
                            else if (result == "Updated" || result== "Inserted")
                            {
                                // Both outcomes map to the same "true", so a caller cannot tell a
                                // new row from an updated one.
                                return "true";
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                // The catch returns the same "false" as a result set with no outcome row, so the
                // caller cannot separate a failure from that case.
                return "false";
            }
            // Reached only when the loop ends without a recognised value, either with the initial
            // "false" or with the last unrecognised value read.
            return result;
        }
        /// <summary>
        /// Behaves like InsertBookReviewInfo: any exception is reported as false.
        /// </summary>
        public bool InsertConferenceReviewInfo(ConferenceReview conferenceReview)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand Cmd = new SqlCommand("spInsertConferenceReview", conn))
                    {

                        Cmd.CommandType = CommandType.StoredProcedure;
                        Cmd.Parameters.Add("@Id", SqlDbType.Int).Value = conferenceReview.Id;
                        Cmd.Parameters.Add("@UserId", SqlDbType.Int).Value = conferenceReview.UserId;
                        // OrcidId is sent as NVarChar here but as VarChar for book and manuscript
                        // reviews.
                        Cmd.Parameters.Add("@OrcidId", SqlDbType.NVarChar).Value = conferenceReview.OrcidId;
                        Cmd.Parameters.Add("@ConferenceTitle", SqlDbType.NVarChar).Value = conferenceReview.ConferenceTitle;
                        Cmd.Parameters.Add("@ConferenceCountry", SqlDbType.NVarChar).Value = conferenceReview.ConferenceCountry;
                        // The completion date goes as NVarChar, as in the other inserts, so its
                        // text form depends on how DateReviewCompleted converts to a string.
                        Cmd.Parameters.Add("@DateReviewCompleted", SqlDbType.NVarChar).Value = conferenceReview.DateReviewCompleted;
                        Cmd.Parameters.Add("@PaperTitle", SqlDbType.NVarChar).Value = conferenceReview.PaperTitle;
                        Cmd.Parameters.Add("@ConferenceWebsite", SqlDbType.NVarChar).Value = conferenceReview.ConferenceWebsite;
                        Cmd.Parameters.Add("@ManuscriptId", SqlDbType.NVarChar).Value = conferenceReview.ManuscriptId;
                        Cmd.Parameters.Add("@ConferenceOrganizerName", SqlDbType.NVarChar).Value = conferenceReview.ConferenceOrganizerName;
                        Cmd.Parameters.Add("@ConferenceOrganizerEmail", SqlDbType.NVarChar).Value = conferenceReview.ConferenceOrganizerEmail;
                        // Open is inside the try, so a connection failure here is reported as
                        // false, the same as a failed execute.
                        conn.Open();
                        Cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }



       

        /// <summary>
        /// The reader is not in a using block and closes with the connection. Rows with no matches
        /// give an empty list.
        /// </summary>
        public List<BookReview> GetbookreviewInfo(int UserId)
        {
            List<BookReview> list = new List<BookReview>();
            using (SqlConnection sql = new SqlConnection(_connectionString))
            {
                // There is no try in this method, so a failed Open, execute or read, or a column
                // missing from the result set, is thrown to the caller.
                sql.Open();
                using (SqlCommand Cmd = new SqlCommand("spGetBookReview", sql))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserId", UserId);
                    SqlDataReader oReader = Cmd.ExecuteReader();


                    while (oReader.Read())
                    {
                        // Convert.ToDateTime(null) gives DateTime.MinValue for a NULL date. A NULL
                        // DOI becomes the string "0" because the fallback is the integer 0, while
                        // other NULL text becomes an empty string. UserId is not set from the row.
                        list.Add(new BookReview
                        {
                            Id = Convert.ToInt32(oReader["Id"] == DBNull.Value ? 0 : oReader["Id"]),
                            OrcidId = Convert.ToString(oReader["OrcidId"] == DBNull.Value ? string.Empty : oReader["OrcidId"]),
                            PublisherName = Convert.ToString(oReader["PublisherName"] == DBNull.Value ? string.Empty : oReader["PublisherName"]),
                            BooKVolumnTitle = Convert.ToString(oReader["BooKVolumnTitle"] == DBNull.Value ? string.Empty : oReader["BooKVolumnTitle"]),
                            DateReview = Convert.ToDateTime(oReader["DateReview"] == DBNull.Value ? null : oReader["DateReview"]),
                            ISBN = Convert.ToString(oReader["ISBN"] == DBNull.Value ? string.Empty : oReader["ISBN"]),
                            EditorialOfficeEmail = Convert.ToString(oReader["EditorialOfficeEmail"] == DBNull.Value ? string.Empty : oReader["EditorialOfficeEmail"]),
                            HandlingEditorName = Convert.ToString(oReader["HandlingEditorName"] == DBNull.Value ? string.Empty : oReader["HandlingEditorName"]),
                            HandlingEditorEmail = Convert.ToString(oReader["HandlingEditorEmail"] == DBNull.Value ? string.Empty : oReader["HandlingEditorEmail"]),
                            PublicationDOI = Convert.ToString(oReader["PublicationDOI"] == DBNull.Value ? 0 : oReader["PublicationDOI"]),
                        });
                    }
                }

                return list;
            }

        }

        /// <summary>
        /// Maps spGetManuscript rows the same way as the book reviews, with the same MinValue date
        /// for NULL and "0" for a NULL DOI.
        /// </summary>
        public List<ManuscriptReview> GetManuscriptreviewInfo(int UserId)
        {
            List<ManuscriptReview> list = new List<ManuscriptReview>();
            using (SqlConnection sql = new SqlConnection(_connectionString))
            {
                sql.Open();
                using (SqlCommand Cmd = new SqlCommand("spGetManuscript", sql))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserId", UserId);
                    SqlDataReader oReader = Cmd.ExecuteReader();


                    while (oReader.Read())
                    {
                        // The same mapping rules as the book list apply, and UserId is again left
                        // unset on each object.
                        var respose = new ManuscriptReview
                        {
                            Id = Convert.ToInt32(oReader["Id"] == DBNull.Value ? 0 : oReader["Id"]),
                            OrcidId = Convert.ToString(oReader["OrcidId"] == DBNull.Value ? string.Empty : oReader["OrcidId"]),
                            PublisherName = Convert.ToString(oReader["PublisherName"] == DBNull.Value ? string.Empty : oReader["PublisherName"]),
                            JournalName = Convert.ToString(oReader["JournalName"] == DBNull.Value ? string.Empty : oReader["JournalName"]),
                            DateReview = Convert.ToDateTime(oReader["DateReview"] == DBNull.Value ? null : oReader["DateReview"]),
                            ManuscriptId = Convert.ToString(oReader["ManuscriptId"] == DBNull.Value ? string.Empty : oReader["ManuscriptId"]),
                            EditorialOfficeEmail = Convert.ToString(oReader["EditorialOfficeEmail"] == DBNull.Value ? string.Empty : oReader["EditorialOfficeEmail"]),
                            HandlingEditorName = Convert.ToString(oReader["HandlingEditorName"] == DBNull.Value ? string.Empty : oReader["HandlingEditorName"]),
                            HandlingEditorEmail = Convert.ToString(oReader["HandlingEditorEmail"] == DBNull.Value ? string.Empty : oReader["HandlingEditorEmail"]),
                            PublicationDOI = Convert.ToString(oReader["PublicationDOI"] == DBNull.Value ? 0 : oReader["PublicationDOI"]),
                        };

                        list.Add(respose);
                    }


                    return list;
                }
            }
        }

        /// <summary>
        /// Maps spGetConferenceReview rows. A NULL completion date becomes DateTime.MinValue, and
        /// NULL text becomes an empty string.
        /// </summary>
        public List<ConferenceReview> GetConferencereviewInfo(int UserId)
        {
            List<ConferenceReview> list = new List<ConferenceReview>();
            using (SqlConnection sql = new SqlConnection(_connectionString))
            {
                sql.Open();
                using (SqlCommand Cmd = new SqlCommand("spGetConferenceReview", sql))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserId", UserId);
                    SqlDataReader oReader = Cmd.ExecuteReader();


                    while (oReader.Read())
                    {
                        // This list has no DOI field, so every NULL text column here falls back to
                        // an empty string and none becomes "0".
                        var respose = new ConferenceReview
                        {
                            Id = Convert.ToInt32(oReader["Id"] == DBNull.Value ? 0 : oReader["Id"]),
                            OrcidId = Convert.ToString(oReader["OrcidId"] == DBNull.Value ? string.Empty : oReader["OrcidId"]),
                            ConferenceTitle = Convert.ToString(oReader["ConferenceTitle"] == DBNull.Value ? string.Empty : oReader["ConferenceTitle"]),
                            ConferenceCountry = Convert.ToString(oReader["ConferenceCountry"] == DBNull.Value ? string.Empty : oReader["ConferenceCountry"]),
                            DateReviewCompleted = Convert.ToDateTime(oReader["DateReviewCompleted"] == DBNull.Value ? null : oReader["DateReviewCompleted"]),
                            PaperTitle = Convert.ToString(oReader["PaperTitle"] == DBNull.Value ? string.Empty : oReader["PaperTitle"]),
                            ConferenceWebsite = Convert.ToString(oReader["ConferenceWebsite"] == DBNull.Value ? string.Empty : oReader["ConferenceWebsite"]),
                            ManuscriptId = Convert.ToString(oReader["ManuscriptId"] == DBNull.Value ? string.Empty : oReader["ManuscriptId"]),
                            ConferenceOrganizerName = Convert.ToString(oReader["ConferenceOrganizerName"] == DBNull.Value ? string.Empty : oReader["ConferenceOrganizerName"]),
                            ConferenceOrganizerEmail = Convert.ToString(oReader["ConferenceOrganizerEmail"] == DBNull.Value ? string.Empty : oReader["ConferenceOrganizerEmail"]),
                        };


                        list.Add(respose);
                    }


                    return list;
                }
            }
        }

        /// <summary>
        /// Deletes the user's manuscript reviews with that journal name. Errors are written to the
        /// console and reported as false.
        /// </summary>
        public bool DeleteManulScript(int UserId, string journalname)
        {
            using (SqlConnection con = new SqlConnection(_connectionString))
            {
                // Open sits outside the try, so a connection failure is thrown to the caller. Only
                // errors raised while the procedure runs are turned into false.
                con.Open();
                using (SqlCommand Cmd = new SqlCommand("spDeleteManualScriptReview", con))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserId", UserId);
                    Cmd.Parameters.AddWithValue("@JournalName", journalname);
                    try
                    {
                        // The affected-row count is ignored, so a journal name that matches
                        // nothing still returns true.
                        Cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.Message);return false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs spDeleteConfrence for one user with a manuscript id and a conference title. It
        /// returns true whenever the procedure runs without throwing, whatever it removed. An error
        /// during execution is written to the console and gives false, while a failed Open is
        /// thrown to the caller.
        /// </summary>
        public bool DeleteConfrence(int UserId, string ManuaScriptId, string Confrence)
        {
            using(SqlConnection sql = new SqlConnection(_connectionString))
            {
                sql.Open();
                using(SqlCommand Cmd = new SqlCommand("spDeleteConfrence",sql))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserId", UserId);
                    // The argument ManuaScriptId binds to the parameter @ManualScriptId, so
                    // renaming either side means keeping the procedure's parameter name in step.
                    Cmd.Parameters.AddWithValue("@ManualScriptId", ManuaScriptId);
                    Cmd.Parameters.AddWithValue("@ConferenceTitle", Confrence);

                    try
                    {
                        // As in the other deletes, a call that matches no rows still reaches the
                        // return true below.
                        Cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex.Message);return false;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the user's book reviews with that book or volume title.
        /// </summary>
        public bool DeleteBook(int UserId, string BooKVolumnTitle)
        {
            using(SqlConnection sql = new SqlConnection(_connectionString))
            {
                // A connection failure is thrown from here, outside the try, instead of being
                // reported as false.
                sql.Open();
                using(SqlCommand Cmd = new SqlCommand("spDeleteBookReview",sql))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserId", UserId);
                    Cmd.Parameters.AddWithValue("@BooKVolumnTitle", BooKVolumnTitle);

                    try
                    {
                        // True means only that the procedure completed, so a title with no
                        // matching rows also gives true.
                        Cmd.ExecuteNonQuery(); return true;
                    }
                    catch(Exception ex)
                    {
                        // Only the exception message is written to the console, and the caller
                        // sees just false.
                        Console.WriteLine(ex.Message);return false;
                    }
                }
            }
        }
    }
}
