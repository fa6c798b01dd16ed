/*
 * Implements IRegistrationInfo by delegating each method to the injected IRegistrationRepository
 * with arguments in the same order. It returns the repository's result or, for the two email
 * methods, nothing. It holds no state besides that reference, so any order between steps, such as
 * storing a token and later validating it, is kept by callers and the repository, not here.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Infrastructurres.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration;

namespace Jalronor.PeerReview.Myprofile.Application.Services
{
    public class Registration:IRegistrationInfo
    {
        /// <summary>
        /// Set once by the constructor; a null repository is not rejected and would fail at the
        /// first call.
        /// </summary>
        public readonly IRegistrationRepository _regi;
        public Registration(IRegistrationRepository regi) 
        { 
            _regi = regi;
        }
        public string InsertUserInfo(UserInfo user)
        {
            return _regi.InsertUserInfo(user);
        }
        public UserInfo GetuserInfo(string EmailId)
        {
            return _regi.GetuserInfo(EmailId);
        }
        public bool AddBasicUserInfo(BasicUserInfo info)
        {
          return _regi.AddBasicUserInfo(info);
        }
        public BasicUserInfo GetBasicUser(string EmailId)
        {
           return _regi.GetBasicUser(EmailId);
        }
        /// <summary>
        /// Argument order is email, first name, last name, token. ForgotSendEmail below uses email,
        /// token, first name, so the two must not be mixed up.
        /// </summary>
        public void SendEmail(string emailId,string firstName,string lastname,string Token)
        {
            _regi.SendEmail(emailId,firstName,lastname,Token);
        }
        public void ForgotSendEmail(string emailId, string Token,string firstname)
        {
            _regi.ForgotSendEmail(emailId, Token,firstname);
        }
        /// <summary>
        /// Token comes before email here, the reverse of the email-first order used by the other
        /// token and email methods.
        /// </summary>
        public bool InsertTokenForCreatePass(string Token,string EmailId)
        {
            return _regi.InsertTokenForCreatePass(Token,EmailId);
        }
        /// <summary>
        /// Returns BasicUserInfo1, a different type from the BasicUserInfo that GetBasicUser
        /// returns.
        /// </summary>
        public BasicUserInfo1 Getorcid(int UserId)
        {
         return _regi.Getorcid(UserId);
        }
        public bool ForgotPassword(string EmailId,string password)
        {
          return _regi.ForgotPassword(EmailId,password);
        }
        public string ValidateMailOnTokenForgotPassword(string Token)
        {
            return _regi.ValidateMailOnTokenForgotPassword(Token);
        }
        public string GetUserNameForgotPass(string Email) 
        {
            return _regi.GetUserNameForgotPass(Email);
        }
        public bool checkuser(string EmailId)
        {
            return _regi.checkuser(EmailId);
        }
        /// <summary>
        /// Passes the orcid and the DOI together, so both are recorded in one repository call.
        /// </summary>
        public bool AddOrcid(int userId,string orcid,string DOI)
        {
            return _regi.AddOrcid(userId,orcid,DOI);
        }
        public List<Dtocolour> GetColour(int userId)
        {
            return _regi.GetColour(userId);
        }
        public bool AddUserUsingGSignOn(GsignOn signon)
        {
            return _regi.AddUserUsingGSignOn(signon);
        }
    }
}
