/*
 * Runs SQL Server stored procedures for login, registration, password changes, token checks and
 * lookup lists, and also reads a category JSON file out of a ZIP archive. Each method opens its
 * own SqlConnection from the shared connection-string field and runs one procedure with named
 * parameters. It then maps the first row, the last row or every row to its result. The methods
 * handle failure in different ways: some catch and return false, LookupData logs and rethrows,
 * GetLookupJson returns an error message as a string, and the rest let exceptions reach the
 * caller. InsertPassword only forwards to InsertLoginEntry.
 */
using jalroNor.PeerReview.Myprofile.Appliccation.Interface;
using jalroNor.PeerReview.Myprofile.Appliccation.Repository;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Domain.Model.Base;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;

namespace jalroNor.PeerReview.Myprofile.Appliccation.Repository
{
    public class LoginRepository : IRepository
    {
        #region "Member Variables"
        /// <summary>
        /// Set from MailConfig.connection when the repository is constructed. Every method builds a
        /// new connection from this value, so assigning the public field on an instance changes the
        /// database that later calls on that instance reach.
        /// </summary>
        public string _connectionString = MailConfig.connection;
        #endregion

        #region User Profile
        /// <summary>
        /// Runs InsertLoginEntry with the email, user info id and password, and judges success from
        /// the procedure's first result row. For example, a row with NewUserInfoId 42 returns true,
        /// and a row where that column is NULL is read as 0 and returns false.
        /// </summary>
        public bool AddLogin(DtoLogin users)
        {
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("InsertLoginEntry", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;

                    SqlCmd.Parameters.AddWithValue("@EmailId", users.EmailId);
                    SqlCmd.Parameters.AddWithValue("@UserId", users.UserInfoId);
                    SqlCmd.Parameters.AddWithValue("@Password", users.Password);

                    // The reader is closed below when no row comes back, else with the connection's
                    // using block.
                    SqlDataReader dr = SqlCmd.ExecuteReader();

                    // Both branches of the body return, so at most one row is ever read.
                    while (dr.Read())
                    {
                        int UserId = Convert.ToInt32(dr["NewUserInfoId"] == DBNull.Value ? 0 : dr["NewUserInfoId"]);
                        if (UserId == 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }

                    }
                    // Runs only when the procedure returned no rows. Closing the reader finishes the
                    // call, and an error the procedure raised after it makes the method return false.
                    try
                    {
                        dr.Close();
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
        }      

        /// <summary>
        /// Only the first row of ValidateUserLogin is used. When the procedure returns no rows, the
        /// freshly constructed validateUser comes back unchanged.
        /// </summary>
        public validateUser ValidateUserLogin(string Username, string Password)
        {
            validateUser valid = new validateUser();


            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("ValidateUserLogin", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@UserName", Username);
                    SqlCmd.Parameters.AddWithValue("@Password", Password);

                    SqlDataReader dr = SqlCmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // NULL text columns become empty strings and a NULL UserId becomes 0, so
                        // callers never see DBNull. Percentage is kept as text, not as a number.
                        valid.status = dr["Status"] == DBNull.Value ? string.Empty : dr["Status"].ToString();
                        valid.percentage = dr["Percentage"] == DBNull.Value ? string.Empty : dr["Percentage"].ToString();
                        valid.UserId = dr["UserId"] == DBNull.Value ? 0 : Convert.ToInt32(dr["UserId"]);
                        valid.FirstName = dr["FirstName"] == DBNull.Value ? string.Empty : dr["FirstName"].ToString();
                        valid.LastName = dr["LastName"] == DBNull.Value ? string.Empty : dr["LastName"].ToString();
                        valid.Country = dr["Country"] == DBNull.Value ? string.Empty : dr["Country"].ToString();
                    }
                }
            }

            return valid;
        }


        /// <summary>
        /// The declared return type is object, and the actual type depends on StatusCode in the
        /// first row. A status of 0 (or NULL, read as 0) gives a boxed false, 1 gives a boxed true,
        /// and any other value gives a DataValidation filled from that row. With no rows an empty
        /// DataValidation is returned, so callers must test the runtime type.
        /// </summary>
        public object ValidateData(string EmailId, string Password)
        {
            DataValidation dataValidation = new DataValidation();
            int statusCode = 3;
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spDatavalidation", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;

                    SqlCmd.Parameters.AddWithValue("@userName", EmailId);
                    SqlCmd.Parameters.AddWithValue("@Password", Password);

                    SqlDataReader dr = SqlCmd.ExecuteReader();

                    while (dr.Read())
                    {
                        // Example: StatusCode 2 passes both checks below, so the profile columns
                        // of that same row are copied and returned.
                        statusCode = Convert.ToInt32(dr["StatusCode"] == DBNull.Value ? 0 : dr["StatusCode"]);

                        if (statusCode == 0)
                        {
                            return false;
                        }
                        if (statusCode == 1)
                        {
                            return true;
                        }

                        dataValidation.FirstName = Convert.ToString(dr["FirstName"] == DBNull.Value ? string.Empty : dr["FirstName"]);
                        dataValidation.LastName = Convert.ToString(dr["LastName"] == DBNull.Value ? string.Empty : dr["LastName"]);
                        dataValidation.Email = Convert.ToString(dr["Email"] == DBNull.Value ? string.Empty : dr["Email"]);
                        dataValidation.MobileNo = Convert.ToString(dr["MobileNo"] == DBNull.Value ? string.Empty : dr["MobileNo"]);
                        dataValidation.AccademicDegree = Convert.ToString(dr["AccademicDegree"] == DBNull.Value ? string.Empty : dr["AccademicDegree"]);

                        return dataValidation;

                    }

                }
            }
            return dataValidation;
        }


        public bool InsertLoginEntry(string Username, string Password)
        {
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("InsertLoginEntry", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;

                    SqlCmd.Parameters.AddWithValue("@EmailId", Username);
                    SqlCmd.Parameters.AddWithValue("@Password", Password);


                    try
                    {
                        SqlCmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// The result is exactly InsertLoginEntry's: true when the procedure ran without an
        /// exception.
        /// </summary>
        public bool InsertPassword(string EmailId, string Password)
        {
            return InsertLoginEntry(EmailId, Password);
        }

        /// <summary>
        /// Any failure, from connecting or from reading rows, is written to the console and thrown
        /// on to the caller, so an error is not taken for an empty table.
        /// </summary>
        public List<lookupdata> LookupData(string TableName)
        {
            var lookupList = new List<lookupdata>();

            try
            {
                using (SqlConnection SqlConn = new SqlConnection(_connectionString))
                {
                    SqlConn.Open();
                    using (SqlCommand SqlCmd = new SqlCommand("spLookupData", SqlConn))
                    {
                        SqlCmd.CommandType = CommandType.StoredProcedure;
                        // The table name is sent as a parameter value, not spliced into SQL text;
                        // the procedure decides which rows the name selects.
                        SqlCmd.Parameters.AddWithValue("@TableName", TableName);
                        using (SqlDataReader dr = SqlCmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A NULL Id becomes 0 and a NULL Name becomes an empty string, so
                                // every returned row produces a list entry.
                                var item = new lookupdata
                                {
                                    Id = dr["Id"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Id"]),
                                    Name = dr["Name"] == DBNull.Value ? string.Empty : dr["Name"].ToString()
                                };

                                lookupList.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }

            return lookupList;
        }

        /// <summary>
        /// The returned true only means the procedure finished without error; the affected-row
        /// count from ExecuteNonQuery is ignored, so an email that matches nothing still yields
        /// true. Open is outside the try, so connection failures propagate.
        /// </summary>
        public bool UpdatePassword(string EmailId, string pass)
        {
            using (SqlConnection con = new SqlConnection(_connectionString))
            {
                con.Open();
                using (SqlCommand cmd = new SqlCommand("spUpdatePassword", con))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Password", pass);
                    cmd.Parameters.AddWithValue("@EmailId", EmailId);

                    try
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the Result column of the last row the procedure yields, because each row
        /// overwrites the previous value. No rows or a NULL value give an empty string.
        /// </summary>
        public string ValidateMailOnToken(string Token)
        {
            String result = string.Empty;
            using (SqlConnection sqlConnection = new SqlConnection(_connectionString))
            {


                sqlConnection.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spCheckEmailIdByToken", sqlConnection))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@Token", Token);

                    SqlDataReader dr = SqlCmd.ExecuteReader();

                    while (dr.Read())
                    {
                        result = Convert.ToString(dr["Result"] == DBNull.Value ? string.Empty : dr["Result"]);

                    }
                }
                // The return sits inside the connection's using block, so the connection is
                // disposed as the value is returned.
                return result;
            }
        }
        /// <summary>
        /// Sends the user id, email, old password and new password to spChangePassword together.
        /// Any comparison or update happens inside the procedure, and this method only relays the
        /// Status text of the last row, or an empty string when there is none.
        /// </summary>
        public string ValidateUserOldPassword(Int32 UserId, string Email, string OldPassword, string NewPassword)
        {
            String result = string.Empty;
            using (SqlConnection sqlConnection = new SqlConnection(_connectionString))
            {
                sqlConnection.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spChangePassword", sqlConnection))
                {


                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@UserId", UserId);
                    SqlCmd.Parameters.AddWithValue("@Email", Email);
                    SqlCmd.Parameters.AddWithValue("@OldPassword", OldPassword);
                    SqlCmd.Parameters.AddWithValue("@NewPassword", NewPassword);


                    SqlDataReader dr = SqlCmd.ExecuteReader();

                    while (dr.Read())
                    {
                        result = Convert.ToString(dr["Status"] == DBNull.Value ? string.Empty : dr["Status"]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Extracts the ZIP into a temporary folder and finds ListOfCategories.json in any
        /// subfolder. It parses the file and returns it re-serialized with indentation. Errors are
        /// never thrown to the caller; they come back as a string starting with "Error processing
        /// ZIP: ", which callers must tell apart from JSON.
        /// </summary>
        public string GetLookupJson(string zipFilePath)
       {
            // The GUID gives each call its own folder, so concurrent calls never extract into or
            // delete each other's files.
            string tempFolder = Path.Combine(Path.GetTempPath(), "JsonExtract_" + Guid.NewGuid());
            try
            {
                // This check runs before the folder is created, so a missing ZIP leaves nothing on
                // disk to remove.
                if (string.IsNullOrEmpty(zipFilePath) || !File.Exists(zipFilePath))
                {
                    throw new FileNotFoundException("ZIP file not found.", zipFilePath);
                }

                Directory.CreateDirectory(tempFolder);

                // Overwrite is true, so entries with the same path replace earlier ones instead of
                // throwing.
                ZipFile.ExtractToDirectory(zipFilePath, tempFolder, true);

                // If the archive holds several files with this name, the first one
                // Directory.GetFiles returns is used. That order is not guaranteed.
                string jsonFilePath = Directory.GetFiles(tempFolder, "ListOfCategories.json", SearchOption.AllDirectories)
                                               .FirstOrDefault();

                if (string.IsNullOrEmpty(jsonFilePath))
                {
                    throw new FileNotFoundException("ListOfCategories.json not found inside ZIP.");
                }

                string jsonContent = File.ReadAllText(jsonFilePath);

                // Deserializing to object yields a JsonElement tree. Invalid JSON throws a
                // JsonException, which the catch turns into the error string.
                var parsed = JsonSerializer.Deserialize<object>(jsonContent, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // On this success path the folder is deleted here; when the JSON is missing or
                // invalid, the catch below deletes it.
                Directory.Delete(tempFolder, true);

                // Writing the parsed tree back out only changes formatting. For example, {"a":1}
                // comes back spread over several indented lines with the same content.
                string finalOutput = JsonSerializer.Serialize(parsed, new JsonSerializerOptions
                {
                    WriteIndented = true
                });

                return finalOutput;
            }
            catch (Exception ex)
            {
                // The existence check is needed because the failure may have happened before the
                // folder was created, or after it was already deleted.
                if (Directory.Exists(tempFolder))
                    Directory.Delete(tempFolder, true);
                return "Error processing ZIP: " + ex.Message;
            }
        }
        #endregion
    }
}
