/*
 * Declares the account operations an implementation must supply: token and credential checks,
 * login and password writes, password updates, and lookups by table name or zip file path. Each
 * write reports success as a bool, while ValidateMailOnToken and ValidateUserOldPassword return
 * strings.
 */
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Jalronor.PeerReview.Myprofile.Domain.Model.Base;
using System.Collections.Generic;

namespace jalroNor.PeerReview.Myprofile.Appliccation.Interface
{
    public interface IRepository
    {
        string ValidateMailOnToken(string Token);
        bool AddLogin(DtoLogin users);
        validateUser ValidateUserLogin(string Username, string Password);
        object ValidateData(string EmailId, string Password);
        bool InsertLoginEntry(string Username, string Password);
        bool InsertPassword(string EmailId, string Password);
        List<lookupdata> LookupData(string TableName);

        bool UpdatePassword(string EmailId,string pass);
        string ValidateUserOldPassword(int UserId, string Email, string OldPassword, string NewPassword);


        string GetLookupJson(string zipFilePath);
    }
}
