/*
 * Declares institution operations: inserting and listing DtoInstitution records, and setting or
 * reading a boolean check status for a user.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;

namespace Jalronor.PeerReview.Myprofile.Application.Interface
{
  public interface IInstitution
    {
        public bool InsertInstitutional(DtoInstitution institution);
        public List<DtoInstitution> GetInstitution(int id);
        public bool updateInstituionalCheck(int userinfoId,bool status);
        public bool getCheckBocstatus(int userinfo);
    }
}
