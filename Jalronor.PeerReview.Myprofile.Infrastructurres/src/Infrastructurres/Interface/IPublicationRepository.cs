/*
 * Declares publication reads and writes: a Publication by Id, a Dtopublication by user info id,
 * inserts for both returning bool, and a DtoPercentage per user.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Interface
{
    public interface IPublicationRepository
    {
        Publication GetPublication(int Id);
        bool InsertPublication(Publication publication);
        DtoPercentage GetPercentage(int UserId);
        Dtopublication GetPublicationInfo(int userInfoId);
        bool InsertPublicationInfo(Dtopublication publication);
    }
}
