/*
 * Serves user registration, profile lookups, password reset, ORCID and colour endpoints over HTTP,
 * passing every data and mail operation to the injected IRegistrationInfo service. Registration
 * and forgot-password share a token flow: a random hex token is generated, stored against the
 * email through InsertTokenForCreatePass, then mailed. The PUT ForgotPassword endpoint later
 * changes the password only when the email that the service resolves from that token matches the
 * submitted email. Several endpoints report failure as 200 OK carrying false or a message rather
 * than an error status.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model.DtoRegistration;
using Microsoft.AspNetCore.Mvc;
using System.Security.Cryptography;

namespace Jalronor.Peerreview.Myprofile.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RegistrationController : ControllerBase
    {
        /// <summary>
        /// The only dependency, supplied by dependency injection; every endpoint works through it.
        /// </summary>
        public readonly IRegistrationInfo _reji;

        public RegistrationController(IRegistrationInfo reji)
        {
            _reji = reji;
        }

        [HttpPost("insert")]
        public IActionResult InsertUser([FromBody] UserInfo user)
        {
            if (user == null)
            {
                return BadRequest("User information is required.");
            }

            try
            {
                var responseMessage = _reji.InsertUserInfo(user);

                // Only this exact string, spelled as written, counts as success; any other return
                // value is answered with 200 and "Duplicate".
                if (responseMessage == "sucess")
                {
                    // GetHexString(32) gives 32 hexadecimal characters from a cryptographic random
                    // source. The token is stored before the email is sent, so the mailed token
                    // already exists when the user follows it.
                    var token = RandomNumberGenerator.GetHexString(32);
                    _reji.InsertTokenForCreatePass(user.Email, token);
                    _reji.SendEmail(user.Email, user.FirstName, user.LastName, token);

                    return Ok("true");
                }
                else
                {
                    return Ok("Duplicate");
                }

            }
            catch (Exception ex)
            {
                // ToString includes inner exceptions, so the email unique-key violation is found
                // even when it is wrapped; any other failure becomes a plain 400 "false".
                if (ex.ToString().Contains("UNIQUE KEY constraint 'UQ_UserInfo_Email"))
                {
                    return StatusCode(400, new
                    {
                        Message = "Duplicate Eamil Id is not accepted!",
                        Error = ex.Message // Include the exception message for debugging
                    });
                }
                return BadRequest("false");
            }
        }



        //Add user from google sign on
        [HttpPost("insertGsignOn")]
        public IActionResult InsertUserForgmail(GsignOn gsign)
        {
            bool result = _reji.AddUserUsingGSignOn(gsign);

            if (result)
            {
                return Ok(true);
            }
            else
            {
                return Ok(false);
            }
        }




        //Get particular user information

        [HttpGet("Get")]

        public IActionResult GetUserById(string EmailId)
        {

            // Only null is rejected; an empty string is passed on to the service.
            if (EmailId == null)
            {
                return Ok("Please enter the valid ID");
            }

            var user = _reji.GetuserInfo(EmailId);
            return Ok(user);

        }


        //insert in basicuserInfo table
        [HttpPost("AddBasicUser")]
        public IActionResult AddBasicuserInfo(BasicUserInfo info)
        {
            bool result = _reji.AddBasicUserInfo(info);

            if (result)
            {
                return Ok(true);
            }
            else
            {
                return Ok(false);
            }
        }




        //Get basic user info table

        [HttpGet("GetbasucUserInfo")]

        public IActionResult GetBAsicUser(string EmailId)
        {
            if (EmailId == null)
            {
                return BadRequest("Please enter valid email ID");
            }
            var basicuser = _reji.GetBasicUser(EmailId);
            return Ok(basicuser);


        }



        //Send Mail ForgotPassword

        [HttpGet("ForgotPassword")]
        public IActionResult ForgotPassword(string EmailId)
        {
            // A user unknown to checkuser gets 200 with "Invalid User" instead of an error status.
            var checkclient = _reji.checkuser(EmailId);

            if(checkclient)
            {
                var Username=_reji.GetUserNameForgotPass(EmailId);
                // A fresh token is issued on every request and stored through the same call that
                // registration uses.
                var token = RandomNumberGenerator.GetHexString(32);

                if (EmailId == null)
                {
                    return BadRequest("Please enter valid email ID");

                }
                _reji.InsertTokenForCreatePass(EmailId, token);
                _reji.ForgotSendEmail(EmailId,token, Username);

                return Ok(true);
            }

            return Ok("Invalid User");

        }

        // Get ORCID by UserId
        [HttpGet("GetOrcid")]
        public IActionResult Getorcid(int UserId)
        {
            var orcid = _reji.Getorcid(UserId);
            return Ok(orcid);
        }


        //Forgot Password Complete
        [HttpPut("ForgotPassword")]
        public IActionResult ForgorPassword([FromForm] string EmailId, [FromForm] string Password, [FromForm] string Token)
        {
            // Only the email and token are checked for blanks here; the password goes to the
            // service unchecked.
            if (string.IsNullOrWhiteSpace(EmailId) || string.IsNullOrWhiteSpace(Token))
            {
                return Ok(false);
            }

            var tokenMail = _reji.ValidateMailOnTokenForgotPassword(Token);
            if (!string.Equals(tokenMail, EmailId, StringComparison.OrdinalIgnoreCase))
            {
                return Ok(false);
            }

            bool result = _reji.ForgotPassword(EmailId, Password);

            if (result)
            {
                return Ok(true);
            }
            else
            {
                return Ok(false);
            }
        }

        [HttpGet("GetMailForgotPassWord")]

        public IActionResult GetMail(string Token)
        {
            // Whatever the service resolves, including null, is returned with 200.
            var mail = _reji.ValidateMailOnTokenForgotPassword(Token);
            return Ok(mail);
        }


        [HttpPost("updateOrcid")]
        public IActionResult UpdateOrcid([FromBody] OrcidUpdateRequest request)
        {
            // UserId must be positive and Orcid non-blank, while DOI may be null or empty.
            if (request == null || request.UserId <= 0 || string.IsNullOrWhiteSpace(request.Orcid))
            {
                return BadRequest(new { Success = false, Message = "Invalid UserId or OrcidId." });
            }

            var result = _reji.AddOrcid(request.UserId, request.Orcid, request.DOI);

            if (result)
            {
                return Ok(new { Success = true, Message = "Orcid and DOI updated successfully." });
            }
            else
            {
                // A failed update is reported as 500, unlike the other endpoints here, which
                // answer false with 200.
                return StatusCode(500, new { Success = false, Message = "Failed to update Orcid and DOI." });
            }
        }


        [HttpGet("GetColour")]
        public IActionResult GetColourName(int userId)
        {
            if (userId <= 0)
            {
                return BadRequest("Please enter a valid ID.");
            }

            var colours = _reji.GetColour(userId);

            // A null result from the service maps to 404; a non-positive id was already refused
            // with 400.
            if (colours == null)
            {
                return NotFound("No data found for the given user ID.");
            }

            return Ok(colours);
        }


    }

    /// <summary>
    /// Request body bound from JSON for updateOrcid; its fields are passed unchanged to AddOrcid.
    /// </summary>
    public class OrcidUpdateRequest
    {
        public int UserId { get; set; }
        public string Orcid { get; set; }
        public string DOI { get; set; }
    }
}
