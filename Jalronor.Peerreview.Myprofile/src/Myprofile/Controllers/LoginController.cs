/*
 * Exposes login and account endpoints that read form, query or header values and hand them to the
 * injected Iservice, mostly returning its result as 200. Password reset is allowed only when the
 * token resolves, through the service, to the same email as the request. The LookupJson endpoint
 * resolves a ZIP name from a header inside the configured jsonpath folder, checks it stays there,
 * and returns the JSON the service extracts.
 */
using jalroNor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Serilog;

using System;
using System.Security;
using System.Linq;
namespace Jalronor.Peerreview.Myprofile.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LoginController : ControllerBase
    {
        /// <summary>
        /// This controller help to add login details.
        /// </summary>
        public readonly jalroNor.PeerReview.Myprofile.Application.Interface.Iservice _serv;
        /// <summary>
        /// The service is supplied through constructor injection, and every action here calls it.
        /// </summary>
        public LoginController(jalroNor.PeerReview.Myprofile.Application.Interface.Iservice serv)
        {
            _serv = serv;
        }
        /// <summary>
        /// This controller is to Insert the data;
        /// </summary>
        [HttpPost("Add")]
        public IActionResult AddLoginDetails(DtoLogin users)
        {

           // Both outcomes are 200; the body true or false carries the result.
           var data = _serv.AddLogin(users);
            if (data) { 
            return Ok(true);
            }
            return Ok(false);
        }
      
        /// <summary>
        /// This controller is to validate the login.
        /// </summary>
        [HttpPost("ValidateLogin")]
        public IActionResult ValidateLogin([FromForm] string Username, [FromForm] string Password)
        {
            // Both branches return 200 with the same object, so the caller has to read its status
            // field; only the exact text "Success" takes the first branch.
            var data = _serv.ValidateUserLogin(Username, Password);
            if (data.status == "Success")
            {
                return Ok(data);
            }
            else
            {
                return Ok(data);
            }
        }

        [HttpPost("ValidateData")]
        public IActionResult ValidateData([FromForm] string EmailId, [FromForm] string Password)
        {
            var data = _serv.ValidateData(EmailId, Password);
            return Ok(data);
        }
        [HttpGet("Lookup")]
        public IActionResult LookupData(string TableName)
        {
            // Fetch the data from the service
            var data = _serv.LookupData(TableName);

            // Check if data is not empty
            if (data != null && data.Any())
            {
                return Ok(data); // Return a 200 OK with the data
            }
            else
            {
                return NotFound("No data found."); // Return a 404 if no data is found
            }
        }


        [HttpPut("UpdatePassword")]
        public IActionResult UpdatePassword([FromForm] string EmailId, [FromForm] string password, [FromForm] string Token)
        {
            if (string.IsNullOrWhiteSpace(Token) || !string.Equals(_serv.ValidateMailOnToken(Token), EmailId, StringComparison.OrdinalIgnoreCase))
            {
                return Ok(false);
            }

            // Runs only after the token check above has passed.
            var data = _serv.UpdatePassword(EmailId, password);
            if (data)
            {
                return Ok(true);
            }

            return Ok(false);
        }

        [HttpGet("GetMailIdByToken")]
        public IActionResult GetMailByToken(string Token)
        {

            // The resolved email, or whatever the service returns for an unknown token, is passed
            // back as is.
            var data = _serv.ValidateMailOnToken(Token);
            return Ok(data);
        }


        [HttpPut("ChangeOldPassword")]public IActionResult ChangeOldPassword([FromForm] int UserId, [FromForm] string Email, [FromForm] string OldPassword, [FromForm] string NewPassword)
        {
            // The service does both the old-password check and the update; its result is returned
            // as is.
            var data = _serv.ValidateUserOldPassword(UserId, Email, OldPassword, NewPassword);
            return Ok(data);

        }

        /// <summary>
        /// The ZIP name comes from the FileName request header, not from the query string.
        /// </summary>
        [HttpGet("LookupJson")]
        public IActionResult ProcessReviewZip([FromHeader(Name = "FileName")] string zipFileName)
        {
            if (string.IsNullOrEmpty(zipFileName))
            {
                return BadRequest("File name header is missing.");
            }

            // Define the base path where the ZIP file is located
            string baseFolder = Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase.MailConfig.jsonpath;
            string zipFilePath = Path.Combine(baseFolder, zipFileName); // Combine base path with file name

            // Names such as "../other.zip" that resolve outside jsonpath are refused before
            // checking that the file exists.
            if (!IsInsideFolder(baseFolder, zipFilePath))
            {
                return BadRequest("Invalid file name.");
            }

            if (!System.IO.File.Exists(zipFilePath))
            {
                return NotFound("ZIP file not found in configured path.");
            }
            // The service receives the full checked path and reports failure as a string rather
            // than by throwing.
            var jsonData = _serv.GetLookupJson(zipFilePath);

            // Any result starting with "Error" is treated as a failure message and returned as
            // 400.
            if (jsonData.StartsWith("Error"))
            {
                return BadRequest(jsonData);
            }

            return Ok(jsonData); // Return extracted JSON
        }

        /// <summary>
        /// Same containment rule as FileUpload.IsInsideFolder: the resolved path must start with
        /// the resolved folder plus a trailing separator, compared case-sensitively.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!Path.EndsInDirectorySeparator(root))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

    }
}
