/*
 * Declares inserts, per-user lists and deletes for three kinds of peer review records (book,
 * manuscript and conference), all keyed by an int user id on read and delete.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Interface
{
    public interface IPeerReviewValidationRepo
    {
        bool InsertBookReviewInfo(BookReview bookReview);

        /// <summary>
        /// Unlike the book and conference inserts, which return bool, this insert returns a string.
        /// </summary>
        string InsertManuscriptReviewInfo(ManuscriptReview manuscriptReview);

        bool InsertConferenceReviewInfo(ConferenceReview conferenceReview);

        List<BookReview> GetbookreviewInfo(int UserId);

        List<ManuscriptReview> GetManuscriptreviewInfo(int UserId);
        List<ConferenceReview> GetConferencereviewInfo(int UserId);
        /// <summary>
        /// Deletes are keyed by the user id and names or titles.
        /// </summary>
        bool DeleteManulScript(int UserId, string journalname);

        /// <summary>
        /// The conference delete needs a manuscript id string as well as the conference name,
        /// unlike the other two deletes.
        /// </summary>
        bool DeleteConfrence(int UserId, string ManuaScriptId, string Confrence);


        bool DeleteBook(int UserId, string BooKVolumnTitle);





    }
}
