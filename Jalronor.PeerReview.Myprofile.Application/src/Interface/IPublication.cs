/*
 * Declares storing a Publication, with success reported as bool, and fetching one Publication by
 * integer id.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;

namespace Jalronor.PeerReview.Myprofile.Application.Interface
{
    public interface IPublication
    {
       public bool InsertPublication(Publication publication);
        public Publication GetPublication(int Id);
    }
}
