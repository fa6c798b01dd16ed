/*
 * Declares four lookups keyed by an orcid string: three return DtoAutoAutoManualScript lists and
 * the review lookup returns AutoPeerReview lists, so callers handle two result shapes.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Application.Interface
{
    public interface IAutoOrcidService
    {
        public List<DtoAutoAutoManualScript> GetBookByOrcid(string orcid);
        public List<AutoPeerReview> GetReviewByOrcid(string orcid);
        public List<DtoAutoAutoManualScript> GetWorksByOrcid(string orcid);
        public List<DtoAutoAutoManualScript> GetConferenceByOrcid(string orcid);
    }
    
}
