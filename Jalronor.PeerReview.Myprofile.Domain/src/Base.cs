/*
 * Two plain data classes with no logic: validateUser pairs status and percentage strings with a
 * user's id, first and last name and country, and DataValidation holds names, email, mobile number
 * and degree as strings.
 */
namespace Jalronor.PeerReview.Myprofile.Domain.Model.Base
{
    public class validateUser
    {
        public string status { get; set; }
        public string percentage { get; set; }
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Country { get; set; }
    }
    public class DataValidation
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string AccademicDegree { get; set; }
    }
}
