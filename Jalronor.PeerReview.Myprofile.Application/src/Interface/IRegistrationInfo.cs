/*
 * Declares the account operations. They store and read user and basic profile records, mostly
 * keyed by email address. They also send emails and store and validate tokens for password
 * creation and reset, record an orcid with a DOI, list colours per user, and add a user from a
 * GsignOn record.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration;

namespace Jalronor.PeerReview.Myprofile.Application.Interface
{
    public interface IRegistrationInfo
    {
        public string InsertUserInfo(UserInfo user);
        public UserInfo GetuserInfo(string EmailId);
        public bool AddBasicUserInfo(BasicUserInfo info);
        public BasicUserInfo GetBasicUser(string EmailId);
        /// <summary>
        /// Both email methods return void, so a caller gets no success value from them.
        /// </summary>
        public void SendEmail(string emailId,string firstName,string lastname,string Token);
        public void ForgotSendEmail(string emailId, string Token,string firstname);
        public bool InsertTokenForCreatePass(string Token,string EmailId);
        public BasicUserInfo1 Getorcid(int UserId);
        public bool ForgotPassword(string EmailId,string password);
        public string ValidateMailOnTokenForgotPassword(string Token);
        public string GetUserNameForgotPass(string Email);
        public bool checkuser(string EmailId);
        public bool AddOrcid(int userId,string orcid,string DOI);
        public List<Dtocolour> GetColour(int userId);
        public bool AddUserUsingGSignOn(GsignOn signon);
    }
}
