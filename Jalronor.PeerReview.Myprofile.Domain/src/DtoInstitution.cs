/*
 * A property-only data class for one institution entry, with two int ids, department, institution,
 * degree and place fields, start and end dates kept as strings, and an IscheckBox flag.
 */
namespace Jalronor.PeerReview.Myprofile.Domain.Model
{
    public class DtoInstitution
    {
        public int UseInfoId { get; set; }
        public int Id { get; set; }
        public string DepartmentName { get; set; }
        public string InstitutionName { get; set; }
        public string Degree { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public bool IscheckBox { get; set; }
    }
}
