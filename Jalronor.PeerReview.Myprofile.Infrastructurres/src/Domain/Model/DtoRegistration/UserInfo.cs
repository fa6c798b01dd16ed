/*
 * Carries one user's registration data to and from the database. InsertUserInfo sends the name,
 * contact, degree and country fields, and GetuserInfo fills them back, plus Id, from a lookup by
 * email.
 */
namespace Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration
{
    public class UserInfo
    {

        #region Properties declaration

        public string country { get; set; }

        public string CountryName { get; set; }

        public string PhoneCode { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MobileNo { get; set; }

        public string Email { get; set; }

        public string AccademicDegree { get; set; }


        public int Id { get; set; }
        public string Source { get; set; }
        public string SourceName { get; set; }

        #endregion

    }
}
