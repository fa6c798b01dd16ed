/*
 * Implements IPeerReviewValidationServices as a thin layer over the injected
 * IPeerReviewValidationRepo. Each insert, read and delete forwards its arguments unchanged and
 * returns the repository's result. No checks on review data, user ids or text keys run in this
 * class, so any such rules live in the repository.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;

namespace Jalronor.PeerReview.Myprofile.Application.Services
{
    public class PeerReviewValidationServices:IPeerReviewValidationServices
    {
        /// <summary>
        /// Set once in the constructor and the only state held; a null value is not rejected and
        /// would fail at the first call.
        /// </summary>
        public readonly IPeerReviewValidationRepo _validation;
        public PeerReviewValidationServices(IPeerReviewValidationRepo validation)
        {
            _validation = validation;
        }
        public bool InsertBookReviewInfo(BookReview bookReview)
        {
            return _validation.InsertBookReviewInfo(bookReview);
        }
        /// <summary>
        /// Returns the repository's string rather than a bool; the meaning of that text is set by
        /// the repository.
        /// </summary>
        public string InsertManuscriptReviewInfo(ManuscriptReview manuscriptReview)
        {
            return _validation.InsertManuscriptReviewInfo(manuscriptReview);
        }
        public bool InsertConferenceReviewInfo(ConferenceReview conferenceReview)
        {
            return _validation.InsertConferenceReviewInfo(conferenceReview);
        }
        /// <summary>
        /// Reads are by user id; the deletes below take the user id and text keys.
        /// </summary>
        public List<BookReview> GetbookreviewInfo(int UserId)
        {
            return _validation.GetbookreviewInfo(UserId);
        }
        public List<ManuscriptReview> GetManuscriptreviewInfo(int UserId)
        {
            return _validation.GetManuscriptreviewInfo(UserId);
        }
        public List<ConferenceReview> GetConferencereviewInfo(int UserId)
        {
            return _validation.GetConferencereviewInfo(UserId);
        }
        /// <summary>
        /// Deletes the user's records with that journal name.
        /// </summary>
        public bool DeleteManulScript(int UserId, string journalname)
        {
            return _validation.DeleteManulScript(UserId, journalname);
        }
        /// <summary>
        /// The manuscript id and the conference name go to the repository after the user id in the
        /// same order as the interface, and that order must be kept.
        /// </summary>
        public bool DeleteConfrence(int UserId, string ManuaScriptId, string Confrence)
        {
            return _validation.DeleteConfrence(UserId, ManuaScriptId, Confrence);
        }
        /// <summary>
        /// Deletes the user's records with that book or volume title.
        /// </summary>
        public bool DeleteBook(int UserId, string BooKVolumnTitle)
        {
            return _validation.DeleteBook(UserId, BooKVolumnTitle);
        }
    }
}
