/*
 * Implements IAutoOrcidService as a pass-through. Each of the four orcid lookups calls the
 * same-named method of the injected IAutoOrcidRepo with the orcid unchanged and returns its list
 * directly. The orcid string is not checked or normalised here.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Application.Services
{
    public class AutoOrcidService:IAutoOrcidService
    {
        /// <summary>
        /// Set only by the constructor; with a null repo every lookup would throw at the call.
        /// </summary>
        public readonly IAutoOrcidRepo _repo;
        public AutoOrcidService(IAutoOrcidRepo repo)
        {
            _repo = repo;
        }
        public List<DtoAutoAutoManualScript> GetWorksByOrcid(string orcid)
        {
            return _repo.GetWorksByOrcid(orcid);
        }
        public List<AutoPeerReview> GetReviewByOrcid(string orcid)
        {
            return _repo.GetReviewByOrcid(orcid);
        }
        public List<DtoAutoAutoManualScript> GetBookByOrcid(string orcid)
        {
            return _repo.GetBookByOrcid(orcid);
        }
        public List<DtoAutoAutoManualScript> GetConferenceByOrcid(string orcid) 
        {
            return _repo.GetConferenceByOrcid(orcid);
        }
    }
}
