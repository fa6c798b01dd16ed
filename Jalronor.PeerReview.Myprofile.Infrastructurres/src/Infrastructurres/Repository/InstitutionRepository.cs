/*
 * Stores and reads a user's institution records (department, degree, location, dates and a
 * checkbox flag) through SQL Server stored procedures. Each method builds its own connection from
 * the shared connection string, runs one procedure and disposes the connection when it returns.
 * The insert and the flag update return false when the procedure throws instead of passing the
 * error on. The two reads turn rows into DtoInstitution objects or a single flag, using defaults
 * for database NULLs. No method depends on another having been called first.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using Microsoft.Data.SqlClient;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Microsoft.Extensions.Configuration;
using System.Data;
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;


namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Repository
{
    public class InstitutionRepository: IInstitutionRepository
    {
        /// <summary>
        /// Set by a field initializer, so each instance copies MailConfig.connection once, when it
        /// is created.
        /// </summary>
        private string _connectionString = MailConfig.connection;

        /// <summary>
        /// Passes every DtoInstitution field to spInsertInstitutional as a parameter. True means
        /// only that executing the procedure raised no SqlException. Open sits outside the try, so
        /// a failure to connect is thrown to the caller rather than turned into false.
        /// </summary>
        public bool InsertInstitutional(DtoInstitution institution)
        {
            using (SqlConnection conn = new SqlConnection(_connectionString))
            {
                conn.Open();
                using (SqlCommand Cmd = new SqlCommand("spInsertInstitutional", conn))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    // The procedure parameter is @UserInfoId, but the value comes from the
                    // UseInfoId property.
                    Cmd.Parameters.AddWithValue("@UserInfoId", institution.UseInfoId);
                    Cmd.Parameters.AddWithValue("@Id", institution.Id);
                    Cmd.Parameters.AddWithValue("@DepartmentName", institution.DepartmentName);
                    Cmd.Parameters.AddWithValue("@InstitutionName", institution.InstitutionName);
                    Cmd.Parameters.AddWithValue("@Degree", institution.Degree);
                    Cmd.Parameters.AddWithValue("@State", institution.State);
                    Cmd.Parameters.AddWithValue("@City", institution.City);
                    Cmd.Parameters.AddWithValue("@Country", institution.Country);
                    Cmd.Parameters.AddWithValue("@StartDate", institution.StartDate);
                    Cmd.Parameters.AddWithValue("@EndDate", institution.EndDate);
                    Cmd.Parameters.AddWithValue("@IsCheckBox", institution.IscheckBox);

                    try
                    {
                        // The scalar result is discarded, so success is judged only by the absence
                        // of an exception.
                        Cmd.ExecuteScalar();
                        return true;
                    }
                    catch (SqlException)
                    {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Reads rows from spGetInstitutional for the given id and maps each one to a
        /// DtoInstitution. Returns an empty list, not null, when no rows match.
        /// </summary>
        public List<DtoInstitution> GetInstitution(int id)
        {
            List<DtoInstitution> list = new List<DtoInstitution>();
            using (SqlConnection con = new SqlConnection(_connectionString))
            {
                using (SqlCommand Cmd = new SqlCommand("spGetInstitutional", con))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@Id", id);

                    con.Open();
                    using (SqlDataReader oReader = Cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            var model = new DtoInstitution();
                            // NULL integer columns become 0, so a caller cannot tell a NULL apart
                            // from a stored 0.
                            model.UseInfoId = oReader["UserInfoId"] != DBNull.Value ? Convert.ToInt32(oReader["UserInfoId"]) : 0;
                            model.Id = oReader["Id"] != DBNull.Value ? Convert.ToInt32(oReader["Id"]) : 0;
                            // NULL text columns stay null.
                            model.DepartmentName = oReader["DepartmentName"] != DBNull.Value ? oReader["DepartmentName"].ToString() : null;
                            model.InstitutionName = oReader["InstitutionName"] != DBNull.Value ? oReader["InstitutionName"].ToString() : null;
                            model.Degree = oReader["Degree"] != DBNull.Value ? oReader["Degree"].ToString() : null;
                            model.State = oReader["State"] != DBNull.Value ? oReader["State"].ToString() : null;
                            model.City = oReader["City"] != DBNull.Value ? oReader["City"].ToString() : null;
                            model.Country = oReader["Country"] != DBNull.Value ? oReader["Country"].ToString() : null;
                            // Start and end dates are copied as text from ToString on the column
                            // value, so their format is set by that conversion, not here.
                            model.StartDate = oReader["StartDate"] != DBNull.Value ? oReader["StartDate"].ToString() : null;
                            model.EndDate = oReader["EndDate"] != DBNull.Value ? oReader["EndDate"].ToString() : null;
                            // A NULL flag reads as false. Otherwise Convert.ToBoolean converts the
                            // stored value.
                            model.IscheckBox = Convert.ToBoolean(oReader["IsCheckBox"] == DBNull.Value ? false : oReader["IsCheckBox"]);
                            list.Add(model);
                        }
                    }
                    return list;

                }
            }
        }


        /// <summary>
        /// Sets the checkbox status for one user through spIsInstitutionCheck. Any exception during
        /// execution is written to the console and reported as false. Open is outside the try, so
        /// connection errors still throw.
        /// </summary>
        public bool updateInstituionalCheck(int userinfoId,bool status)
        {
            using (SqlConnection conn = new SqlConnection(_connectionString))
            {
                conn.Open();
                using (SqlCommand Cmd = new SqlCommand("spIsInstitutionCheck", conn))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@UserInfo", userinfoId);
                    Cmd.Parameters.AddWithValue("@Status", status);
                    try
                    {
                        Cmd.ExecuteNonQuery();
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
        /// Reads the IsCheckBox column from spGetInstitutionalCheckbox. With no rows, the result
        /// stays false. With several rows, each overwrites the flag, so the last row decides. For
        /// example, rows true then false return false.
        /// </summary>
        public bool getCheckBocstatus(int userinfo)
        {
            bool IsCheck = false;
            using (SqlConnection conn = new SqlConnection(_connectionString))
            {
                conn.Open();
                using (SqlCommand Cmd = new SqlCommand("spGetInstitutionalCheckbox", conn))
                {
                    Cmd.CommandType = CommandType.StoredProcedure;
                    Cmd.Parameters.AddWithValue("@Userinfo", userinfo);
                    SqlDataReader oReader = Cmd.ExecuteReader();

                    while (oReader.Read())
                    {
                        // NULL counts as false, as it does in GetInstitution.
                        IsCheck = Convert.ToBoolean(oReader["IsCheckBox"] == DBNull.Value ? false : oReader["IsCheckBox"]);
                    }

                    // Returns the same value as IsCheck.
                    if (IsCheck)
                    {
                        return true;
                    }
                    return false;
                }
            }

        }
    }
}
