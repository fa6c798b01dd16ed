/*
 * Declares insert, per-user read and delete operations for three review kinds: book, manuscript
 * and conference. Reads take only an integer user id, while each delete also takes one or two text
 * values.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Application.Interface
{
   public interface IPeerReviewValidationServices
    {
        public bool InsertBookReviewInfo(BookReview bookReview);
        /// <summary>
        /// Unlike the book and conference inserts, which return bool, this returns a string, so
        /// callers check its text rather than a flag.
        /// </summary>
        public string InsertManuscriptReviewInfo(ManuscriptReview manuscriptReview);
        public bool InsertConferenceReviewInfo(ConferenceReview conferenceReview);
        public List<BookReview> GetbookreviewInfo(int UserId);
        public List<ManuscriptReview> GetManuscriptreviewInfo(int UserId);
        public List<ConferenceReview> GetConferencereviewInfo(int UserId);
        /// <summary>
        /// Deletes match the user's records by the text fields' values.
        /// </summary>
        public bool DeleteManulScript(int UserId, string journalname);
        /// <summary>
        /// Takes two text keys, a manuscript id and a conference name, besides the user id.
        /// </summary>
        public bool DeleteConfrence(int UserId, string ManuaScriptId, string Confrence);
        public bool DeleteBook(int UserId, string BooKVolumnTitle);
    }
}
