/*
 * Stores peer review data as files under the MailConfig.PeerReviewLocalPath root and serves it
 * back over HTTP. DOI metadata is fetched from the configured DOI endpoint and cached as one JSON
 * file per DOI, which GetDOIDataAsync later finds under the same sanitized name. Manually entered
 * reviews live in per-user folders, with one JSON array file per review kind. Each insert reads
 * the whole array, assigns the next Id, appends the record and rewrites the file, while the two
 * Get endpoints choose the file by a type keyword. Attachments go to a per-user Attachments
 * folder, and the read, insert and attachment endpoints pass each path built from request input
 * through IsWithinFolder before touching the disk.
 */
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using Jalronor.PeerReview.ORCIDname.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using PeerReviewmanuscriptmanualDto = Jalronor.PeerReview.Myprofile.Domain.Model.ManuscriptReview;
using PeerReviewBookDto = Jalronor.PeerReview.Myprofile.Domain.Model.BookReview;
using PeerReviewConferenceDto = Jalronor.PeerReview.Myprofile.Domain.Model.ConferenceReview;

namespace Jalronor.Peerreview.Myprofile.Controllers
{
    /// <summary>
    /// The [controller] token resolves to api/PeerReview, and each action appends its own segment,
    /// such as api/PeerReview/fetchDOI.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class PeerReviewController : ControllerBase
    {
        /// <summary>
        /// Log entries from this controller are written under the GetOrcidName category, because
        /// that is the logger type requested here.
        /// </summary>
        private readonly ILogger<GetOrcidName> _logger;
        private readonly HttpClient _httpClient;

        /// <summary>
        /// The injected HttpClient is kept for the outbound DOI request in
        /// FetchAndSaveDOIDataAsync.
        /// </summary>
        public PeerReviewController(ILogger<GetOrcidName> logger, HttpClient httpClient, IWebHostEnvironment env)
        {
            _logger = logger;
            _httpClient = httpClient;
        }

        [HttpPost("fetchDOI")]
        public async Task<IActionResult> FetchAndSaveDOIDataAsync([FromBody] string DOI)
        {
            try
            {
                // The DOI from the request body is appended to the configured prefix exactly as
                // sent, with no encoding applied at this step.
                string url = MailConfig.DOIAPIURL + DOI;

                var response = await _httpClient.GetAsync(url);
                // A non-success status makes EnsureSuccessStatusCode throw an
                // HttpRequestException, and the catch block turns it into a 500, so nothing is
                // written for a failed lookup.
                response.EnsureSuccessStatusCode();

                string jsonResult = await response.Content.ReadAsStringAsync();

                string folderPath = MailConfig.PeerReviewLocalPath;

                // CreateDirectory also creates any missing parent folders, so the first fetch
                // works on an empty root.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // Characters that cannot appear in a file name become underscores, so a DOI such
                // as 10.1000/abc is stored as 10.1000_abc_doi.json instead of creating a
                // subfolder.
                string safeDoi = SafeDoi(DOI);

                string filePath = Path.Combine(folderPath, $"{safeDoi}_doi.json");

                if (System.IO.File.Exists(filePath))
                {
                    await System.IO.File.WriteAllTextAsync(filePath, jsonResult);
                }

                // WriteAllTextAsync creates the file or replaces its contents, so fetching the
                // same DOI again refreshes the cached copy.
                await System.IO.File.WriteAllTextAsync(filePath, jsonResult);

                _logger.LogInformation("Saved DOI data to {FilePath}", filePath);

                // The response returns the sanitized DOI. SafeDoi leaves underscores unchanged, so
                // passing either this value or the raw DOI to getDOI resolves to the same file.
                return Ok(new { message = "DOI data saved successfully.", doi = safeDoi });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to fetch or save DOI data.");
                // Both HTTP and disk failures produce the same generic 500 body; the details go
                // only to the log.
                return StatusCode(500, "An error occurred while processing the request.");
            }
        }

        [HttpGet("getDOI")]
        public async Task<IActionResult> GetDOIDataAsync([FromQuery] string doi)
        {
            try
            {
                // A blank DOI is rejected before any path is built, so SafeDoi never receives null
                // here.
                if (string.IsNullOrWhiteSpace(doi))
                {
                    return BadRequest("DOI is required.");
                }

                string folderPath = MailConfig.PeerReviewLocalPath;
                string filePath = Path.Combine(folderPath, $"{SafeDoi(doi)}_doi.json");

                // The combined path is resolved and must stay inside the cache folder; otherwise
                // the request gets a 400 rather than a file read.
                if (!IsWithinFolder(folderPath, filePath))
                {
                    return BadRequest("Invalid DOI.");
                }

                if (!System.IO.File.Exists(filePath))
                {
                    // A DOI that was never fetched gives a 404 with the DOI as the caller sent it.
                    return NotFound($"No JSON file found for DOI: {doi}");
                }

                string jsonContent = await System.IO.File.ReadAllTextAsync(filePath);

                // The cached text is returned as it is stored, labelled as JSON, without being
                // parsed again.
                return Content(jsonContent, "application/json");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error reading DOI JSON file");
                return StatusCode(500, "An error occurred while reading DOI data.");
            }
        }

        [HttpPost("InsertManualPeerReviewMSData")]
        public IActionResult InsertManualData([FromBody] PeerReviewmanuscriptmanualDto data)
        {
            // This log call runs before the try block and reads data.OrcidId, so it happens before
            // any file work.
            _logger.LogInformation("InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, data.OrcidId);

            try
            {
                // The user's folder name comes from UserId.ToString(), giving one folder per user
                // under the root; the file inside is fixed per review kind.
                string filePath = Path.Combine(MailConfig.PeerReviewLocalPath, data.UserId.ToString(), "PeerReviewmanuscriptManual.json");
                // The path is checked once it is built, so a UserId that would resolve outside the
                // root is rejected before any directory is created.
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });
                string? directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                // A missing file leaves this list empty, so the first record for a user starts a
                // new array.
                List<PeerReviewmanuscriptmanualDto> records = new List<PeerReviewmanuscriptmanualDto>();

                if (System.IO.File.Exists(filePath))
                {
                    var existingJson = System.IO.File.ReadAllText(filePath);

                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                    // A blank file is treated like a missing one. A file holding the JSON literal
                    // null deserializes to null and is also replaced by an empty list.
                    if (!string.IsNullOrWhiteSpace(existingJson))
                    {
                        records = JsonSerializer.Deserialize<List<PeerReviewmanuscriptmanualDto>>(existingJson) ?? new List<PeerReviewmanuscriptmanualDto>();
                    }
                }

                // Ids are one more than the largest stored Id, not the count. Stored Ids 1, 2 and
                // 5 give 6, and an empty list gives 1. Any Id sent by the client is overwritten.
                data.Id = records.Any() ? records.Max(x => x.Id) + 1 : 1;
                records.Add(data);

                _logger.LogInformation("Prepared new record with Id: {Id} for UserId: {UserId}", data.Id, data.UserId);

                // The whole array, including the new record, is serialized with indentation and
                // replaces the previous file contents in one write.
                var json = JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, json);

                _logger.LogInformation("Successfully inserted record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                // The response echoes the record with its assigned Id, so the caller learns the Id
                // without another request.
                return Ok(new { message = "Peer review data inserted successfully", data });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting peer review manual data for OrcidId: {OrcidId}", data.OrcidId);
                // On failure the exception message is included in the 500 body, next to a fixed
                // message.
                return StatusCode(500, new { message = "Error saving peer review data", error = ex.Message });
            }
        }

        [HttpPost("InsertManualPeerReviewPublishArticleMSData")]
        public IActionResult InsertManualPublishArticleMSData([FromBody] PeerReviewMSPublishedArticleDto data)
        {
            _logger.LogInformation("InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, data.OrcidId);

            try
            {
                // The file name differs from the plain manuscript insert, so published-article
                // records and manual manuscript reviews are kept in separate arrays.
                string filePath = Path.Combine(MailConfig.PeerReviewLocalPath, data.UserId.ToString(), "PeerReviewPublishArticleMSDataManual.json");
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });
                string? directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                List<PeerReviewMSPublishedArticleDto> records = new List<PeerReviewMSPublishedArticleDto>();

                if (System.IO.File.Exists(filePath))
                {
                    var existingJson = System.IO.File.ReadAllText(filePath);

                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                    if (!string.IsNullOrWhiteSpace(existingJson))
                    {
                        records = JsonSerializer.Deserialize<List<PeerReviewMSPublishedArticleDto>>(existingJson) ?? new List<PeerReviewMSPublishedArticleDto>();
                    }
                }

                // Each file numbers its records separately, so the same Id can appear in this file
                // and in the user's other review files.
                data.Id = records.Any() ? records.Max(x => x.Id) + 1 : 1;
                records.Add(data);

                _logger.LogInformation("Prepared new record with Id: {Id} for UserId: {UserId}", data.Id, data.UserId);

                var json = JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, json);

                _logger.LogInformation("Successfully inserted record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                return Ok(new { message = "Peer review data inserted successfully", data });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting peer review manual data for OrcidId: {OrcidId}", data.OrcidId);
                return StatusCode(500, new { message = "Error saving peer review data", error = ex.Message });
            }
        }
        [HttpPost("InsertManualPeerReviewPublishArticleBookData")]
        public IActionResult InsertManualPublishArticleBookData([FromBody] PeerReviewMSPublishedArticleDto data)
        {
            _logger.LogInformation("InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, data.OrcidId);

            try
            {
                // Only the file name sets this endpoint apart from the manuscript and conference
                // published-article inserts.
                string filePath = Path.Combine(MailConfig.PeerReviewLocalPath, data.UserId.ToString(), "PeerReviewPublishArticleBookDataManual.json");
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });
                string? directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                List<PeerReviewMSPublishedArticleDto> records = new List<PeerReviewMSPublishedArticleDto>();

                if (System.IO.File.Exists(filePath))
                {
                    var existingJson = System.IO.File.ReadAllText(filePath);

                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                    if (!string.IsNullOrWhiteSpace(existingJson))
                    {
                        records = JsonSerializer.Deserialize<List<PeerReviewMSPublishedArticleDto>>(existingJson) ?? new List<PeerReviewMSPublishedArticleDto>();
                    }
                }

                data.Id = records.Any() ? records.Max(x => x.Id) + 1 : 1;
                records.Add(data);

                _logger.LogInformation("Prepared new record with Id: {Id} for UserId: {UserId}", data.Id, data.UserId);

                var json = JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, json);

                _logger.LogInformation("Successfully inserted record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                return Ok(new { message = "Peer review data inserted successfully", data });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting peer review manual data for OrcidId: {OrcidId}", data.OrcidId);
                return StatusCode(500, new { message = "Error saving peer review data", error = ex.Message });
            }
        }

        [HttpPost("InsertManualPeerReviewPublishArticleConferenceData")]
        public IActionResult InsertManualPublishArticleConferenceData([FromBody] PeerReviewMSPublishedArticleDto data)
        {
            _logger.LogInformation("InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, data.OrcidId);

            try
            {
                // This file name must match the conference entry in
                // GetManualDataPublishedArticles, or inserted records will not be returned.
                string filePath = Path.Combine(MailConfig.PeerReviewLocalPath, data.UserId.ToString(), "PeerReviewPublishArticleConferenceDataManual.json");
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });
                string? directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                List<PeerReviewMSPublishedArticleDto> records = new List<PeerReviewMSPublishedArticleDto>();

                if (System.IO.File.Exists(filePath))
                {
                    var existingJson = System.IO.File.ReadAllText(filePath);

                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                    if (!string.IsNullOrWhiteSpace(existingJson))
                    {
                        records = JsonSerializer.Deserialize<List<PeerReviewMSPublishedArticleDto>>(existingJson) ?? new List<PeerReviewMSPublishedArticleDto>();
                    }
                }

                data.Id = records.Any() ? records.Max(x => x.Id) + 1 : 1;
                records.Add(data);

                _logger.LogInformation("Prepared new record with Id: {Id} for UserId: {UserId}", data.Id, data.UserId);

                var json = JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, json);

                _logger.LogInformation("Successfully inserted record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                return Ok(new { message = "Peer review data inserted successfully", data });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting peer review manual data for OrcidId: {OrcidId}", data.OrcidId);
                return StatusCode(500, new { message = "Error saving peer review data", error = ex.Message });
            }
        }

        [HttpGet("GetManualDataPublishedArticles")]
        public IActionResult GetManualDataPublishedArticles([FromQuery] string UserId, [FromQuery] string type)
        {
            _logger.LogInformation("GetManualData called for UserId: {OrcidId}, Type: {Type}", UserId, type);

            try
            {
                // Both query values are required. This check also keeps type.ToLower() below from
                // running on null.
                if (string.IsNullOrWhiteSpace(UserId) || string.IsNullOrWhiteSpace(type))
                    return BadRequest(new { message = "Parameters 'UserId' and 'type' are required." });

                // The keyword is lower-cased first, so Book and BOOK match book; any other value
                // maps to null and is reported as an invalid type.
                string? filePath = type.ToLower() switch
                {
                    "manuscript" => Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "PeerReviewPublishArticleMSDataManual.json"),
                    "book" => Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "PeerReviewPublishArticleBookDataManual.json"),
                    "conference" => Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "PeerReviewPublishArticleConferenceDataManual.json"),
                    _ => null
                };

                if (filePath == null)
                {
                    _logger.LogWarning("Invalid review type: {Type}", type);
                    return BadRequest(new { message = "Invalid type. Allowed values: manuscript, book, conference." });
                }

                // UserId arrives as a raw string and is checked after combining, so a value such
                // as ../other that resolves outside the root is refused.
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });

                // A user with no file yet gets a 200 with an empty data list instead of a 404, so
                // callers can treat missing and empty alike.
                if (!System.IO.File.Exists(filePath))
                {
                    _logger.LogInformation("No data found for OrcidId: {OrcidId}, Type: {Type}", UserId, type);
                    return Ok(new { message = "No data found for the given ORCID and type.", data = new List<object>() });
                }

                var existingJson = System.IO.File.ReadAllText(filePath);
                _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                if (string.IsNullOrWhiteSpace(existingJson))
                    return Ok(new { message = "Data file is empty.", data = new List<object>() });

                // All three kinds deserialize to PeerReviewMSPublishedArticleDto, so each returned
                // record carries only Id, UserId and OrcidId.
                object records = type.ToLower() switch
                {
                    "manuscript" => JsonSerializer.Deserialize<List<PeerReviewMSPublishedArticleDto>>(existingJson),
                    "book" => JsonSerializer.Deserialize<List<PeerReviewMSPublishedArticleDto>>(existingJson),
                    "conference" => JsonSerializer.Deserialize<List<PeerReviewMSPublishedArticleDto>>(existingJson),
                    _ => new List<object>()
                };

                return Ok(new { message = "Data fetched successfully.", data = records });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error fetching manual peer review data for OrcidId: {OrcidId}", UserId);
                return StatusCode(500, new { message = "Error fetching data.", error = ex.Message });
            }
        }

        [HttpPost("InsertManualPeerReviewBookData")]
        public IActionResult InsertManualData([FromBody] PeerReviewBookDto data)
        {
            _logger.LogInformation("InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, data.OrcidId);

            try
            {
                string filePath = Path.Combine(MailConfig.PeerReviewLocalPath, data.UserId.ToString(), "PeerReviewBookManual.json");
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });
                string? directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                // The target-typed new() builds the same empty List of book reviews as the
                // explicit constructors in the other inserts.
                List<PeerReviewBookDto> records = new();

                if (System.IO.File.Exists(filePath))
                {
                    var existingJson = System.IO.File.ReadAllText(filePath);

                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                    if (!string.IsNullOrWhiteSpace(existingJson))
                    {
                        records = JsonSerializer.Deserialize<List<PeerReviewBookDto>>(existingJson) ?? new List<PeerReviewBookDto>();
                    }
                }

                // As in the other inserts, the Id is the file's current maximum plus one, or 1 for
                // an empty file.
                data.Id = records.Any() ? records.Max(x => x.Id) + 1 : 1;
                records.Add(data);

                _logger.LogInformation("Prepared new record with Id: {Id} for UserId: {UserId}", data.Id, data.UserId);

                var json = JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, json);

                _logger.LogInformation("Successfully inserted record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                return Ok(new { message = "Book peer review data inserted successfully", data });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting book peer review data for OrcidId: {OrcidId}", data.OrcidId);
                return StatusCode(500, new { message = "Error saving data", error = ex.Message });
            }
        }

        [HttpPost("InsertManualPeerReviewConferenceData")]
        public IActionResult InsertManualData([FromBody] PeerReviewConferenceDto data)
        {
            _logger.LogInformation("InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, data.OrcidId);

            try
            {
                string filePath = Path.Combine(MailConfig.PeerReviewLocalPath, data.UserId.ToString(), "PeerReviewConferenceManual.json");
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });
                string? directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                List<PeerReviewConferenceDto> records = new List<PeerReviewConferenceDto>();

                if (System.IO.File.Exists(filePath))
                {
                    var existingJson = System.IO.File.ReadAllText(filePath);

                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                    if (!string.IsNullOrWhiteSpace(existingJson))
                    {
                        records = JsonSerializer.Deserialize<List<PeerReviewConferenceDto>>(existingJson) ?? new List<PeerReviewConferenceDto>();
                    }
                }

                // The Id is computed from this user's conference file alone, in the same way as in
                // the other inserts.
                data.Id = records.Any() ? records.Max(x => x.Id) + 1 : 1;
                records.Add(data);

                _logger.LogInformation("Prepared new conference review record with Id: {Id} for UserId: {UserId}", data.Id, data.UserId);

                var json = JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, json);

                _logger.LogInformation("Successfully inserted conference review record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                return Ok(new { message = "Conference peer review data inserted successfully", data });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting conference peer review data for OrcidId: {OrcidId}", data.OrcidId);
                return StatusCode(500, new { message = "Error saving conference review data", error = ex.Message });
            }
        }

        [HttpGet("GetManualData")]
        public IActionResult GetManualData([FromQuery] string UserId, [FromQuery] string type)
        {
            _logger.LogInformation("GetManualData called for UserId: {OrcidId}, Type: {Type}", UserId, type);

            try
            {
                if (string.IsNullOrWhiteSpace(UserId) || string.IsNullOrWhiteSpace(type))
                    return BadRequest(new { message = "Parameters 'UserId' and 'type' are required." });

                // Each keyword names the file written by the matching InsertManualData overload. A
                // file name changed on only one side would make reads come back empty.
                string? filePath = type.ToLower() switch
                {
                    "manuscript" => Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "PeerReviewmanuscriptManual.json"),
                    "book" => Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "PeerReviewBookManual.json"),
                    "conference" => Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "PeerReviewConferenceManual.json"),
                    _ => null
                };

                if (filePath == null)
                {
                    _logger.LogWarning("Invalid review type: {Type}", type);
                    return BadRequest(new { message = "Invalid type. Allowed values: manuscript, book, conference." });
                }

                // As in the other readers, the resolved path must stay under the root, which
                // blocks UserId values that climb out of it.
                if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, filePath))
                    return BadRequest(new { message = "Invalid UserId." });

                if (!System.IO.File.Exists(filePath))
                {
                    _logger.LogInformation("No data found for OrcidId: {OrcidId}, Type: {Type}", UserId, type);
                    return Ok(new { message = "No data found for the given ORCID and type.", data = new List<object>() });
                }

                var existingJson = System.IO.File.ReadAllText(filePath);
                _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, existingJson.Length);

                // An existing but blank file also gives a 200 with an empty list rather than a
                // parse error.
                if (string.IsNullOrWhiteSpace(existingJson))
                    return Ok(new { message = "Data file is empty.", data = new List<object>() });

                // Each kind is deserialized into its own model, so the response keeps every
                // property those models define.
                object records = type.ToLower() switch
                {
                    "manuscript" => JsonSerializer.Deserialize<List<PeerReviewmanuscriptmanualDto>>(existingJson),
                    "book" => JsonSerializer.Deserialize<List<PeerReviewBookDto>>(existingJson),
                    "conference" => JsonSerializer.Deserialize<List<PeerReviewConferenceDto>>(existingJson),
                    _ => new List<object>()
                };

                return Ok(new { message = "Data fetched successfully.", data = records });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error fetching manual peer review data for OrcidId: {OrcidId}", UserId);
                return StatusCode(500, new { message = "Error fetching data.", error = ex.Message });
            }
        }



        [HttpPost("UploadAttachments")]
        [RequestSizeLimit(100_000_000)]
        public async Task<IActionResult> UploadAttachments(List<IFormFile> files, string UserId)
        {
            if (files == null || files.Count == 0)
                return BadRequest("No files were uploaded.");

            string uploadPath = Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "Attachments");

            // The Attachments folder must resolve inside the root before it is created or written
            // to.
            if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, uploadPath))
                return BadRequest("Invalid UserId.");

            if (!Directory.Exists(uploadPath))
            {
                Directory.CreateDirectory(uploadPath);
            }

            var uploadedFiles = new List<object>();

            foreach (var file in files)
            {
                // Zero-length uploads are skipped without error and do not appear in the response
                // list.
                if (file.Length > 0)
                {
                    // A missing or empty name combines to the Attachments folder itself. That
                    // resolved path lacks the trailing separator IsWithinFolder adds to the
                    // folder, so the check fails with 400.
                    var fileName = file.FileName ?? "";
                    var filePath = Path.Combine(uploadPath, fileName);

                    // The client's file name is checked after combining, so a name with separators
                    // or .. that leaves the folder is refused. Files saved earlier in the same
                    // request stay on disk.
                    if (!IsWithinFolder(uploadPath, filePath))
                        return BadRequest("Invalid file name.");

                    // FileMode.Create replaces an existing file of the same name, so uploading the
                    // same name again overwrites the earlier attachment.
                    using (var stream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(stream);
                    }

                    // The name is not altered before saving, so OriginalFileName and SavedFileName
                    // always hold the same value.
                    uploadedFiles.Add(new
                    {
                        OriginalFileName = file.FileName,
                        SavedFileName = fileName,
                        Size = file.Length,
                        FullPath = filePath
                    });
                }
            }

            return Ok(new { message = "Files uploaded successfully!", files = uploadedFiles });
        }

        [HttpGet("GetAttachments")]
        public IActionResult GetAttachments(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
                return BadRequest("Invalid UserId.");

            string folderPath = Path.Combine(MailConfig.PeerReviewLocalPath, userId, "Attachments");

            if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, folderPath))
                return BadRequest("Invalid UserId.");

            // A user who never uploaded gets a 200 with an empty list, not a 404.
            if (!Directory.Exists(folderPath))
                return Ok(new List<AttachmentDto>());

            // Only files directly in the folder are listed. Size is the byte count as text, so a
            // 2048-byte file reports "2048".
            var files = Directory.GetFiles(folderPath)
                .Select(path => new FileInfo(path))
                .Select(file => new AttachmentDto
                {
                    FileName = file.Name,
                    Size = file.Length.ToString(),
                    FullPath = file.FullName
                }).ToList();

            return Ok(files);
        }

        [HttpGet("Download/{fileName}")]
        public IActionResult Download(string fileName, string UserId)
        {
            string folderPath = Path.Combine(MailConfig.PeerReviewLocalPath, UserId, "Attachments");

            string filePath = Path.Combine(folderPath, fileName);

            // Two checks are needed: the user folder must lie under the root, and the requested
            // file must lie inside that folder.
            if (!IsWithinFolder(MailConfig.PeerReviewLocalPath, folderPath) || !IsWithinFolder(folderPath, filePath))
                return BadRequest("Invalid file name.");

            if (!System.IO.File.Exists(filePath))
                return NotFound("File not found.");

            // The whole file is loaded into memory before the response is built, so memory use
            // grows with the file size.
            var bytes = System.IO.File.ReadAllBytes(filePath);

            string contentType = "application/octet-stream";

            // The generic binary content type together with the file name makes the client treat
            // the response as a download with that name.
            return File(bytes, contentType, fileName);
        }

        private static string SafeDoi(string doi)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(doi.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        private static bool IsWithinFolder(string baseFolder, string path)
        {
            // An empty or null base folder is treated as the current working directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // Appending the separator stops sibling names from matching. A root of /data/peer then
            // matches /data/peer/5 but not /data/peerX/5.
            if (!root.EndsWith(Path.DirectorySeparatorChar))
                root += Path.DirectorySeparatorChar;
            // The comparison is ordinal, so it is case-sensitive. A path equal to the root itself
            // has no trailing separator and does not count as inside.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

    }

    public class PeerReviewMSPublishedArticleDto
    {
        public int Id { get; set; }
        /// <summary>
        /// UserId is an int, so the folder name built from it always consists of digits, with a
        /// leading minus sign for negative values.
        /// </summary>
        public int UserId { get; set; }
        public string OrcidId { get; set; }
    }

    public class AttachmentDto
    {
        public string FileName { get; set; }
        public string Size { get; set; }
        public string FullPath { get; set; }
    }
}
