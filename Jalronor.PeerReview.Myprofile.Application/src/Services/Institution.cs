/*
 * Implements IInstitution by handing each call to the injected IInstitutionRepository and
 * returning its result unchanged. The class named Institution is the service, while DtoInstitution
 * carries the data.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;

namespace Jalronor.PeerReview.Myprofile.Application.Services
{
   public class Institution:IInstitution
   {
     public readonly IInstitutionRepository _insti;
        public Institution(IInstitutionRepository insti)
        {
            _insti = insti;
        }
        public bool InsertInstitutional(DtoInstitution institution)
        {
            return _insti.InsertInstitutional(institution);
        }
        public List<DtoInstitution> GetInstitution(int id)
        {
            return _insti.GetInstitution(id);
        }
        /// <summary>
        /// Passes the user id and the new status to the repository and returns its bool unchanged.
        /// </summary>
        public bool updateInstituionalCheck(int userinfoId,bool status) 
        { 
            return _insti.updateInstituionalCheck(userinfoId,status);
        }
        public bool getCheckBocstatus(int userinfo)
        {
            return _insti.getCheckBocstatus(userinfo);
        }
    }
}
