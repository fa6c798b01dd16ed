/*
 * Reads the works, books, conference items and peer reviews linked to an ORCID identifier, using a
 * separate stored procedure for each kind. Each method opens a new connection from the
 * connection-string field, passes the identifier as @OrcidId, and copies every row into a new DTO.
 * A database NULL becomes a null property rather than an empty string. All values are kept as text
 * through ToString, including dates and years. The works, books and conference methods share
 * DtoAutoAutoManualScript and the same column set, and differ only in the procedure they call.
 * Reviews use AutoPeerReview. No rows gives an empty list, and exceptions propagate to the caller.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Repository
{
    public class AutoOrcidRepo: IAutoOrcidRepo
    {
        #region "Member Variables"
        /// <summary>
        /// Set once from MailConfig.connection when the repository is constructed; each query opens
        /// its own connection with it.
        /// </summary>
        private string _connectionString = MailConfig.connection;
        #endregion

        #region User Profile

        /// <summary>
        /// Returns one DtoAutoAutoManualScript per row of spGetAutoWorks, in the order the
        /// procedure returns them.
        /// </summary>
        public List<DtoAutoAutoManualScript> GetWorksByOrcid(String orcid)
        {

            List<DtoAutoAutoManualScript> autoList = new List<DtoAutoAutoManualScript>();
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spGetAutoWorks", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@OrcidId", orcid);
                    using (SqlDataReader dr = SqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The Types property is filled from the column named Typess and
                            // AddedDatge from AddedDatge. The reader's indexer throws
                            // IndexOutOfRangeException if the procedure's column names and these
                            // strings stop matching, so both must change together.
                            autoList.Add(new DtoAutoAutoManualScript
                            {
                                Title = dr["Title"] == DBNull.Value ? null : dr["Title"].ToString(),
                                Contributors = dr["Contributors"] == DBNull.Value ? null : dr["Contributors"].ToString(),
                                Sources = dr["Sources"] == DBNull.Value ? null : dr["Sources"].ToString(),
                                LastModified = dr["LastModified"] == DBNull.Value ? null : dr["LastModified"].ToString(),
                                AddedDatge = dr["AddedDatge"] == DBNull.Value ? null : dr["AddedDatge"].ToString(),
                                DOI = dr["DOI"] == DBNull.Value ? null : dr["DOI"].ToString(),
                                Types = dr["Typess"] == DBNull.Value ? null : dr["Typess"].ToString(),
                                Years = dr["Years"] == DBNull.Value ? null : dr["Years"].ToString()
                            });
                        }
                    }
                    // The list is complete by this point; it is returned while the command and
                    // connection are still being disposed.
                    return autoList;
                }
            }
        }

        /// <summary>
        /// Maps five columns of spGetReview into AutoPeerReview. CompletionDate is stored as the
        /// column's ToString text, so if the column has a date type its format follows the current
        /// culture.
        /// </summary>
        public List<AutoPeerReview> GetReviewByOrcid(String orcid)
        {

            List<AutoPeerReview> autoReviewList = new List<AutoPeerReview>();
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spGetReview", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@OrcidId", orcid);
                    using (SqlDataReader dr = SqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Each missing value stays null instead of an empty string, unlike the
                            // lookups in the login repository.
                            autoReviewList.Add(new AutoPeerReview
                            {
                                ReviewType = dr["ReviewType"] == DBNull.Value ? null : dr["ReviewType"].ToString(),
                                Sources = dr["Sources"] == DBNull.Value ? null : dr["Sources"].ToString(),
                                Org = dr["Org"] == DBNull.Value ? null : dr["Org"].ToString(),
                                ReviewId = dr["ReviewId"] == DBNull.Value ? null : dr["ReviewId"].ToString(),
                                CompletionDate = dr["CompletionDate"] == DBNull.Value ? null : dr["CompletionDate"].ToString(),
                            });
                        }
                    }
                    return autoReviewList;
                }
            }
        }

        /// <summary>
        /// Same column mapping as GetWorksByOrcid, including Typess and AddedDatge, but it reads
        /// spGetAutoBooks.
        /// </summary>
        public List<DtoAutoAutoManualScript> GetBookByOrcid(String orcid)
        {

            List<DtoAutoAutoManualScript> autoBookList = new List<DtoAutoAutoManualScript>();
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spGetAutoBooks", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@OrcidId", orcid);
                    using (SqlDataReader dr = SqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            autoBookList.Add(new DtoAutoAutoManualScript
                            {
                                Title = dr["Title"] == DBNull.Value ? null : dr["Title"].ToString(),
                                Contributors = dr["Contributors"] == DBNull.Value ? null : dr["Contributors"].ToString(),
                                Sources = dr["Sources"] == DBNull.Value ? null : dr["Sources"].ToString(),
                                LastModified = dr["LastModified"] == DBNull.Value ? null : dr["LastModified"].ToString(),
                                AddedDatge = dr["AddedDatge"] == DBNull.Value ? null : dr["AddedDatge"].ToString(),
                                DOI = dr["DOI"] == DBNull.Value ? null : dr["DOI"].ToString(),
                                Types = dr["Typess"] == DBNull.Value ? null : dr["Typess"].ToString(),
                                Years = dr["Years"] == DBNull.Value ? null : dr["Years"].ToString()
                            });
                        }
                    }
                    // An identifier with no books returns an empty list, not null.
                    return autoBookList;
                }
            }
        }

        
        /// <summary>
        /// Same column mapping as GetWorksByOrcid, reading spGetAutoConference. The column names
        /// must stay the same as in the other two procedures that fill this DTO.
        /// </summary>
        public List<DtoAutoAutoManualScript> GetConferenceByOrcid(String orcid)
        {

            List<DtoAutoAutoManualScript> autoConfList = new List<DtoAutoAutoManualScript>();
            using (SqlConnection SqlConn = new SqlConnection(_connectionString))
            {
                SqlConn.Open();

                using (SqlCommand SqlCmd = new SqlCommand("spGetAutoConference", SqlConn))
                {
                    SqlCmd.CommandType = CommandType.StoredProcedure;
                    SqlCmd.Parameters.AddWithValue("@OrcidId", orcid);
                    using (SqlDataReader dr = SqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            autoConfList.Add(new DtoAutoAutoManualScript
                            {
                                Title = dr["Title"] == DBNull.Value ? null : dr["Title"].ToString(),
                                Contributors = dr["Contributors"] == DBNull.Value ? null : dr["Contributors"].ToString(),
                                Sources = dr["Sources"] == DBNull.Value ? null : dr["Sources"].ToString(),
                                LastModified = dr["LastModified"] == DBNull.Value ? null : dr["LastModified"].ToString(),
                                AddedDatge = dr["AddedDatge"] == DBNull.Value ? null : dr["AddedDatge"].ToString(),
                                DOI = dr["DOI"] == DBNull.Value ? null : dr["DOI"].ToString(),
                                Types = dr["Typess"] == DBNull.Value ? null : dr["Typess"].ToString(),
                                Years = dr["Years"] == DBNull.Value ? null : dr["Years"].ToString()
                            });
                        }
                    }
                    // The result list belongs to the caller; nothing in the repository keeps a
                    // reference to it.
                    return autoConfList;
                }
            }
        }

       

        #endregion
    }
}
