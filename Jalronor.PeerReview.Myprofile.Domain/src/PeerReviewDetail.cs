/*
 * Three review records that share Id, UserId and OrcidId, and otherwise hold the details of one
 * kind of peer review each: book, journal manuscript or conference paper. They are plain property
 * bags with no validation, so required fields and formats are not enforced here.
 */
using System;

namespace Jalronor.PeerReview.Myprofile.Domain.Model
{
    public class BookReview
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string OrcidId { get; set; }
        public string PublisherName { get; set; }
        public string BooKVolumnTitle { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date stays at DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateReview { get; set; }
        public string ISBN { get; set; }
        public string EditorialOfficeEmail { get; set; }
        public string HandlingEditorName { get; set; }
        public string HandlingEditorEmail { get; set; }
        public string PublicationDOI { get; set; }
    }
    public class ManuscriptReview
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string OrcidId { get; set; }
        public string PublisherName { get; set; }
        public string JournalName { get; set; }
        public DateTime DateReview { get; set; }
        public string ManuscriptId { get; set; }
        public string EditorialOfficeEmail { get; set; }
        public string HandlingEditorName { get; set; }
        public string HandlingEditorEmail { get; set; }
        public string PublicationDOI { get; set; }
    }
    public class ConferenceReview
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string OrcidId { get; set; }
        public string ConferenceTitle { get; set; }
        public string ConferenceCountry { get; set; }
        /// <summary>
        /// Named DateReviewCompleted here, unlike DateReview in the other two classes, so code
        /// handling all three types has to map this date by a different name.
        /// </summary>
        public DateTime DateReviewCompleted { get; set; }
        public string PaperTitle { get; set; }
        public string ConferenceWebsite { get; set; }
        public string ManuscriptId { get; set; }
        public string ConferenceOrganizerName { get; set; }
        public string ConferenceOrganizerEmail { get; set; }
    }
}
