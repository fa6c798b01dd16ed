/*
 * Plain property bags: Publication and Dtopublication hold list and free-text values for one user
 * keyed by UserInfoID, and DtoPercentage pairs a user id with an integer percentage. None of the
 * lists has an initializer, so every list starts as null, and consumers must check for null before
 * enumerating.
 */
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Domain.Model
{
    public class Publication
    {
        public int UserInfoID { get; set; }
        /// <summary>
        /// A new instance has a null list here, not an empty one, so code adding items must create
        /// the list first.
        /// </summary>
        public List<string> DOI { get; set; }
        public List<string> Experties { get; set; }
        public int ArticleNo { get; set; }
        public List<string> RejectedPublisher { get; set; }
        public List<string> RejectedJournal { get; set; }
        public List<string> MeshKeyWord { get; set; }
        /// <summary>
        /// bool? gives three states, with null meaning no value was set.
        /// </summary>
        public bool? IsAffiliated { get; set; }
        public string ExperienceIn { get; set; }
        public string JournalName { get; set; }
        public string TurnaroundTime { get; set; }
        public string Frequency { get; set; }
        public string Interest { get; set; }
        public bool? IsSummaryReceive { get; set; }
        public string ReviewType { get; set; }
        public bool? Iscoreviewing { get; set; }
        /// <summary>
        /// The ? is only an annotation marking null as expected; at runtime this behaves like the
        /// other string properties.
        /// </summary>
        public string? IsReward { get; set; }
    }
    public class DtoPercentage
    {
        public int UserId {  get; set; }
        /// <summary>
        /// A plain int with no range check.
        /// </summary>
        public int Percentage {  get; set; }
    }
    public class Dtopublication
    {
        public int UserInfoID { get; set; }
        public string ReviewExperience { get; set; }
        public string ManuscriptReviewed { get; set; }
        public string GetRecognition { get; set; }
        public string GetrecognitionSpecified { get; set; }
        public string AffiliatedEditorial { get; set; }
        public string EditorialboardComment { get; set; }
        public List<string> MeshKeyWord { get; set; }
        public string TurnaroundTime { get; set; }
        public string Frequency { get; set; }
        public string CoreviewPilot { get; set; }
        public string TrainingCourse { get; set; }
        public string trainingcoursecomment {  get; set; }
        public List<string> Publishers { get; set; }
        public string AnythingElse {  get; set; }
        public List<string> Journals { get; set; }
        public bool? Check { get; set; }
    }

}
