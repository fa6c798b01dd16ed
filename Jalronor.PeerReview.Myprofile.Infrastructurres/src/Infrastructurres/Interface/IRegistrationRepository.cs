/*
 * Declares registration storage and mail operations: user and basic user records fetched by email,
 * tokens for password creation and forgotten-password flows, ORCID and DOI storage per user,
 * colour lists, and GsignOn users.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Domain.Model.Base;
using System.Collections.Generic;
using DtoRegistration = Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.Interface
{
    public interface IRegistrationRepository
    {
        bool InsertTokenForCreatePass(string Token,string EmailId);
        string InsertUserInfo(DtoRegistration.UserInfo user);
        DtoRegistration.UserInfo GetuserInfo(string EmailId);
        bool AddBasicUserInfo(DtoRegistration.BasicUserInfo info);
        DtoRegistration.BasicUserInfo GetBasicUser(string EmailId);
        /// <summary>
        /// SendEmail and ForgotSendEmail order their parameters differently, with the first name
        /// before the token here and after it below, so positional calls must follow each
        /// signature.
        /// </summary>
        void SendEmail(string emailId, string firstName,string lastname, string Token);
        void ForgotSendEmail(string emailId, string Token, string firstName);

        DtoRegistration.BasicUserInfo1 Getorcid(int UserId);
        bool ForgotPassword(string EmailId,string password);
        string ValidateMailOnTokenForgotPassword(string Token);
        string GetUserNameForgotPass(string Email);
        bool checkuser(string EmailId);
        bool AddOrcid(int userId,string orcid,string DOI);
        List<DtoRegistration.Dtocolour> GetColour(int userId);
        bool AddUserUsingGSignOn(DtoRegistration.GsignOn signon);
    }
}
