/*
 * Four property-only data classes with no behaviour: BasicUserInfo gathers a person's profile
 * fields, including several researcher identifier strings, an int birth year and a list of
 * research topics; BasicUserInfo1 pairs an OrcidId with a DOI; Dtocolour pairs a section name with
 * a colour; GsignOn holds a user name and an email.
 */
namespace Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration
{
    public class BasicUserInfo
    {
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNo { get; set; }
        public string EmailId { get; set; }
        public string AccademicDegree { get; set; }
        public string AlternateEmail { get; set; }
        public string Gender { get; set; }
        public int BirthYear { get; set; }
        public string CareerStage { get; set; }
        /// <summary>
        /// Nothing here creates the list, so it is null until a caller or serializer assigns one.
        /// </summary>
        public List<string> PrimaryResearchTopic { get; set; }
        public string OrcidId { get; set; }
        public string ScopusId { get; set; }
        public string WebOfScienceId { get; set; }
        public string GoogleScholerId { get; set; }
        public string CountryName { get; set; }
    }
    public class BasicUserInfo1
    {
        public string OrcidId { get; set; }
        public string DOI { get; set; }
    }
    public class Dtocolour
    {
        public string SectionName { get; set; }
        public string Colour { get; set; }
    }
    public class GsignOn
    {
        public string UserName { get; set; }
        public string EmailId { get; set; }
    }
}
