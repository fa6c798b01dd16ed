/*
 * Serves an ORCID-keyed GET API over the injected IAutoOrcidService. Each of the four actions
 * passes the OrcidId query value to one service lookup. It then returns 200 with the result, or
 * 200 with false when the id is null or empty.
 */
using Jalronor.PeerReview.Myprofile.Application.Interface;
using Jalronor.PeerReview.Myprofile.Domain.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Jalronor.Peerreview.Myprofile.Controllers
{   
    /// <summary>
    /// Routes resolve to api/AutoOrcid plus each action's template, e.g. api/AutoOrcid/GetBook.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class AutoOrcidController : ControllerBase
    {
        public readonly IAutoOrcidService _auto;

        public AutoOrcidController(IAutoOrcidService auto)
        {
            _auto = auto;
        }


        [HttpGet("GetAutoReview")]
        public IActionResult GetAutoReviewData(string OrcidId)
        {
            // The lookup runs before the id check, so the service also receives null or empty ids.
            var data = _auto.GetReviewByOrcid(OrcidId);

            if (!string.IsNullOrEmpty(OrcidId))
            {
                return Ok(data);
            }
            // A missing id yields false in the body, not an error status.
            return Ok(false);
        }


        /// <summary>
        /// Routing uses this template, so the method name below plays no part in the URL.
        /// </summary>
        [HttpGet("GetManualScript")]

        public IActionResult GetAutoManulData(string OrcidId)
        {
            var data = _auto.GetWorksByOrcid(OrcidId);
            if (!string.IsNullOrEmpty(OrcidId))
            {
                return Ok(data);
            }
            return Ok(false);
        }
        [HttpGet("GetBook")]
        public IActionResult GetBookData(string OrcidId)
        {
            var data = _auto.GetBookByOrcid(OrcidId);
            if (!string.IsNullOrEmpty(OrcidId))
            {
                return Ok(data);
            }
            return Ok(false);
        }
        [HttpGet("GetConference")]
        public IActionResult GetConferenceData(string OrcidId)
        {
            var data = _auto.GetConferenceByOrcid(OrcidId);
            if (!string.IsNullOrEmpty(OrcidId))
            {
                return Ok(data);
            }
            return Ok(false);
        }

    }
}
