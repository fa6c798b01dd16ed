/*
 * Declares login and password operations plus lookup-data access. These add logins, validate
 * credentials, update or change passwords and check a mail token. They also read lookup rows by
 * table name or as JSON from a zip file path.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Domain.Model.Base;
using System.Collections.Generic;

namespace jalroNor.PeerReview.Myprofile.Application.Interface
{
    public interface Iservice
    {
        public string ValidateMailOnToken(string Token);
        public bool AddLogin(DtoLogin users);
        public validateUser ValidateUserLogin(string Username, string Password);
        /// <summary>
        /// Returns object, so callers must cast the result to the type they expect.
        /// </summary>
        public object ValidateData(string EmailId, string Password);
        public List<lookupdata> LookupData(string TableName);
        public bool UpdatePassword(string EmailId, string pass);
        public string ValidateUserOldPassword(int UserId, string Email, string OldPassword, string NewPassword);
        public string GetLookupJson(string zipFilePath);
    }
}
