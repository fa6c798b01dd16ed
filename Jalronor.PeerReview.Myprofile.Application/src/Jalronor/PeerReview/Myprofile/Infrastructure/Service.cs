/*
 * Implements Iservice by forwarding each call, with its arguments unchanged, to an injected
 * IRepository and returning that result as is. No validation, caching or exception handling
 * happens here, so the handling of null arguments, failures and result meanings all come from the
 * repository. The class sits in the jalroNor namespace, with a lower-case j, unlike the Jalronor
 * services.
 */
using jalroNor.PeerReview.Myprofile.Application.Interface;
using jalroNor.PeerReview.Myprofile.Infrastructure;
using jalroNor.PeerReview.Myprofile.Appliccation.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Domain.Model.Base;
using System.Collections.Generic;

namespace jalroNor.PeerReview.Myprofile.Infrastructure
{
    public class Service:Iservice
    {

        /// <summary>
        /// Set once in the constructor and the only state the class holds; a null repository is not
        /// rejected and would fail only at the first call.
        /// </summary>
        public readonly IRepository _repo;
        public Service(IRepository repo)
        {
            _repo = repo;

        }
        public bool AddLogin(DtoLogin users)
        {
            return _repo.AddLogin(users);
        }
        public validateUser ValidateUserLogin(string Username,string Password)
        {
            return _repo.ValidateUserLogin(Username,Password);
        }
        public object ValidateData(string EmailId, string Password)
        {
            return _repo.ValidateData(EmailId, Password);
        }
        public List<lookupdata> LookupData(string TableName)
        {
            return _repo.LookupData(TableName);
        }
        public bool UpdatePassword(string EmailId, string pass) 
        {
            return _repo.UpdatePassword(EmailId,pass);
        }
        public string ValidateMailOnToken(string Token)
        {
           return _repo.ValidateMailOnToken(Token);
        }
        /// <summary>
        /// The old-password check and the new password go to the repository in one call, and its
        /// string result is passed back unexamined.
        /// </summary>
        public string ValidateUserOldPassword(int UserId, string Email, string OldPassword, string NewPassword)
        {
            return _repo.ValidateUserOldPassword(UserId, Email, OldPassword, NewPassword);
        }
        /// <summary>
        /// The zip file path is passed through without any check here.
        /// </summary>
        public string GetLookupJson(string zipFilePath)
        {
            return _repo.GetLookupJson(zipFilePath);
        }
    }
}
