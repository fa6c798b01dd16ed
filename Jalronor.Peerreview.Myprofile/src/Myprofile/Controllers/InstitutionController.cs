/*
 * Exposes two endpoints that pass institution data to the injected IInstitution service and return
 * its result. Insert errors become a 500 response with false as the body, and a zero id on lookup
 * is answered with 400.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Microsoft.AspNetCore.Mvc;

namespace Jalronor.Peerreview.Myprofile.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class InstitutionController : ControllerBase
    {
        private readonly IInstitution _instis;

        public InstitutionController(IInstitution instis)
        {
            _instis = instis;
        }
        /// <summary>
        /// insert Institution Details.
        /// </summary>
        [HttpPost("insertInstitution")]
        public IActionResult InsertInstitutional([FromBody] DtoInstitution institution)
        {
            if (institution == null)
                return BadRequest("institution information is required.");

            try
            {
                // The service result is returned unchanged inside the 200 response.
                var result = _instis.InsertInstitutional(institution);
                return Ok(result);
            }
            catch (Exception)
            {
                // The exception detail is dropped; the caller only sees status 500 with false.
                return StatusCode(500, false);
            }
        }

        /// <summary>
        /// Gets the Institution details.
        /// </summary>
        [HttpGet("getInstitution")]
        public IActionResult GetInstitution(int id)
        {
            var data = _instis.GetInstitution(id);

            // Only id 0 gets 400; any other id, including a negative one, returns whatever the
            // service produced.
            if (id == 0)
                return BadRequest(false);
            return Ok(data);


        }


    }
}
