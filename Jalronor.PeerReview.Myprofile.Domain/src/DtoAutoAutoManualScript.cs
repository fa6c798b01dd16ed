/*
 * Plain data-holding classes with public get/set properties and no behaviour. Every value except
 * the ids is carried as a string, including dates and DOI, so any parsing or format checking
 * happens wherever these objects are used.
 */
using System.ComponentModel.DataAnnotations;

namespace Jalronor.PeerReview.Myprofile.Domain.Model
{
    public class DtoAutoAutoManualScript
    {
        public string Title { get; set; }
        public string Contributors { get; set; }
        public string Sources { get; set; }
        public string LastModified {  get; set; }
        public string AddedDatge { get; set; }
        public string DOI { get; set; }
        public string Types { get; set; }
        public string Years { get; set; }
    }
    public  class AutoPeerReview
    {
        /// <summary>
        /// Required is checked only when DataAnnotations validation runs on the object; assigning
        /// null does not throw.
        /// </summary>
        [Required]
        public string ReviewType { get; set; }
        public string Sources {  get; set; }
        public string Org {  get; set; }
        public string ReviewId {  get; set; }
        public string CompletionDate {  get; set; }

    }
    public class DtoLogin
    {
        public string EmailId { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Nullable, so it can stay null instead of defaulting to 0.
        /// </summary>
        public int? UserInfoId { get; set; } 
        public string Token { get; set; }
    }
    public class lookupdata
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
    internal class DtoPeerReviewValidation
    {
    }
        
}
