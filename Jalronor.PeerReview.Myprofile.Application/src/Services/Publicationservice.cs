/*
 * Implements IPublication by forwarding the insert and the id lookup to the injected
 * IPublicationRepository and returning its results unchanged. What a missing id yields is left to
 * the repository.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;

namespace Jalronor.PeerReview.Myprofile.Application.Services
{
    public class Publicationservice:IPublication
    {
        public readonly IPublicationRepository _repo;
        public Publicationservice(IPublicationRepository repo)
        {
            _repo = repo;
        }
        public Publication GetPublication(int Id)
        {
            return _repo.GetPublication(Id);
        }
        public bool InsertPublication(Publication publication)
        {
            return _repo.InsertPublication(publication);
        }
    }
}
