/*
 * Declares an empty internal class whose only member is a parameterless constructor.
 */
namespace jalroNor.PeerReview.Myprofile.Appliccation.DataBase
{
    internal class SpNames
    {
        public SpNames()
        { }
    }
}
