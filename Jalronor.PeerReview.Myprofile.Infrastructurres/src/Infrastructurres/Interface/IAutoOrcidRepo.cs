/*
 * Declares four lookups keyed by an ORCID string: three return DtoAutoAutoManualScript lists for
 * books, works and conferences, and one returns AutoPeerReview items.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using System.Collections.Generic;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Interface
{
    public interface IAutoOrcidRepo
    {
        List<DtoAutoAutoManualScript> GetBookByOrcid(string orcid);
        List<AutoPeerReview> GetReviewByOrcid(string orcid);
        List<DtoAutoAutoManualScript> GetWorksByOrcid(string orcid);
        List<DtoAutoAutoManualScript> GetConferenceByOrcid(string orcid);
    }
}
