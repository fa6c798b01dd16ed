/*
 * Declares inserting institution records, listing them by an int id, and setting and reading a
 * boolean status for a user info id.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Interface
{
   public interface IInstitutionRepository
    {
        bool InsertInstitutional(DtoInstitution institution);
        List<DtoInstitution> GetInstitution(int id);
        bool updateInstituionalCheck(int userinfoId, bool status);
        bool getCheckBocstatus(int userinfo);


    }
}
