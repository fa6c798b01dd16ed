/*
 * Fetches ORCID record data from a remote API and keeps it, along with manually entered records,
 * in per-ID folders under MailConfig.OrcidLocalPath. FetchAndSaveOrcidDataAsync posts the ID to
 * MailConfig.OrcidAPIURL and writes the raw response to <id>/<id>.json, which Read later parses
 * and returns. InsertManualData, GetManualData, UpdateManualData and DeleteManualData keep a JSON
 * array of ManualDataDto in <id>/ManualData.json. Each of them reads the whole file, changes the
 * list in memory and rewrites it. Every endpoint checks the built path with
 * FileUpload.IsInsideFolder before reading or writing.
 */
using Jalronor.Peerreview.Myprofile.Controllers;
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using System.Text;
using System.Text.Json;

namespace Jalronor.PeerReview.ORCIDname.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class GetOrcidName : ControllerBase
    {
        private readonly ILogger<GetOrcidName> _logger;
        private readonly HttpClient _httpClient;
        private readonly IWebHostEnvironment _env;
        public GetOrcidName(ILogger<GetOrcidName> logger, HttpClient httpClient, IWebHostEnvironment env)
        {
            _logger = logger;
            _httpClient = httpClient;
            _env = env;
        }

        /// <summary>
        /// orcidId is a simple parameter, so under [ApiController] it binds from the query string
        /// rather than the body. On success the method returns the saved file's path. On failure it
        /// logs the error and rethrows it instead of building an error response.
        /// </summary>
        [HttpPost("fetch")]
        public async Task<string> FetchAndSaveOrcidDataAsync(string orcidId)
        {
            // A new GUID for each call tags every log line of this request, so concurrent fetches
            // can be told apart in the logs.
            var correlationId = Guid.NewGuid().ToString();
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            _logger.LogInformation(
                "[{CorrelationId}] Starting ORCID data fetch for ID: {OrcidId}",
                correlationId, orcidId);

            try
            {
                if (string.IsNullOrWhiteSpace(orcidId))
                {
                    _logger.LogWarning("[{CorrelationId}] Empty ORCID ID provided", correlationId);
                    // This is thrown inside the try, so the general catch below logs it and then
                    // rethrows it to the caller.
                    throw new ArgumentException("ORCID ID cannot be empty or null");
                }

                // The API takes a list of IDs. For the ID "X" the body is {"orcidIds":["X"]}.
                var body = new { orcidIds = new[] { orcidId } };
                var json = JsonSerializer.Serialize(body);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                _logger.LogInformation(
                    "[{CorrelationId}] Sending POST request to ORCID API for ID {OrcidId}. Payload: {Payload}",
                    correlationId, orcidId, json);

                var response = await _httpClient.PostAsync(MailConfig.OrcidAPIURL, content);

                _logger.LogInformation(
                    "[{CorrelationId}] Received response with status code {StatusCode} for ORCID ID {OrcidId}",
                    correlationId, response.StatusCode, orcidId);

                // A non-success status throws HttpRequestException here, which the first catch
                // logs and rethrows. Nothing is written to disk in that case.
                response.EnsureSuccessStatusCode();

                var responseBody = await response.Content.ReadAsStringAsync();
                _logger.LogInformation(
                    "[{CorrelationId}] ORCID API response length: {Length} bytes",
                    correlationId, responseBody.Length);

                // The response is saved as received, without parsing. The path check below runs
                // only after the remote call has finished, so a rejected ID still costs one
                // request.
                var directoryPath = Path.Combine(MailConfig.OrcidLocalPath, orcidId);
                var filePath = Path.Combine(directoryPath, $"{orcidId}.json");

                // Two checks must both pass: the folder against the ORCID root, and the file
                // against that folder.
                if (!FileUpload.IsInsideFolder(MailConfig.OrcidLocalPath, directoryPath) || !FileUpload.IsInsideFolder(directoryPath, filePath))
                {
                    throw new ArgumentException("Invalid ORCID ID");
                }

                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                    _logger.LogInformation(
                        "[{CorrelationId}] Created directory {DirectoryPath}",
                        correlationId, directoryPath);
                }

                // Any earlier file for the same ID is overwritten with the new response.
                await System.IO.File.WriteAllTextAsync(filePath, responseBody);

                stopwatch.Stop();
                _logger.LogInformation(
                    "[{CorrelationId}] Data for ORCID {OrcidId} successfully saved to {FilePath} in {ElapsedMs} ms",
                    correlationId, orcidId, filePath, stopwatch.ElapsedMilliseconds);

                return filePath;
            }
            catch (HttpRequestException httpEx)
            {
                _logger.LogError(httpEx,
                    "[{CorrelationId}] HTTP error occurred while fetching data for ORCID {OrcidId}",
                    correlationId, orcidId);
                // The HTTP catch comes before the general one so HTTP failures get their own log
                // message. A bare throw keeps the original stack trace.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "[{CorrelationId}] Unexpected error while fetching ORCID data for {OrcidId}",
                    correlationId, orcidId);
                throw;
            }
        }


        /// <summary>
        /// Returns the JSON that FetchAndSaveOrcidDataAsync saved for this ID. It answers 400 for
        /// an empty or rejected ID and 404 when nothing has been fetched for it yet.
        /// </summary>
        [HttpGet("read/{orcidId}")]
        public async Task<IActionResult> Read(string orcidId)
        {
            var correlationId = Guid.NewGuid().ToString();
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            _logger.LogInformation(
                "[{CorrelationId}] Starting ORCID data read for ID: {OrcidId}",
                correlationId, orcidId);

            try
            {
                if (string.IsNullOrEmpty(orcidId))
                {
                    _logger.LogWarning(
                        "[{CorrelationId}] ORCID ID is missing in the request",
                        correlationId);
                    return BadRequest("ORCID ID is required.");
                }

                var directoryPath = Path.Combine(MailConfig.OrcidLocalPath, orcidId);
                var filePath = Path.Combine(directoryPath, $"{orcidId}.json");

                if (!FileUpload.IsInsideFolder(MailConfig.OrcidLocalPath, directoryPath) || !FileUpload.IsInsideFolder(directoryPath, filePath))
                {
                    return BadRequest("Invalid ORCID ID.");
                }

                _logger.LogInformation(
                    "[{CorrelationId}] Checking if file exists at path: {FilePath}",
                    correlationId, filePath);

                if (!System.IO.File.Exists(filePath))
                {
                    _logger.LogWarning(
                        "[{CorrelationId}] No JSON file found for ORCID ID {OrcidId} at {FilePath}",
                        correlationId, orcidId, filePath);
                    return NotFound($"No JSON file found for ORCID ID {orcidId}");
                }

                var json = await System.IO.File.ReadAllTextAsync(filePath);
                _logger.LogInformation(
                    "[{CorrelationId}] Successfully read JSON file ({Length} bytes)",
                    correlationId, json.Length);

                // Deserializing to object yields a JsonElement, so the client receives the parsed
                // document rather than a quoted string.
                var data = System.Text.Json.JsonSerializer.Deserialize<object>(json);

                stopwatch.Stop();
                _logger.LogInformation(
                    "[{CorrelationId}] Successfully processed ORCID {OrcidId} read request in {ElapsedMs} ms",
                    correlationId, orcidId, stopwatch.ElapsedMilliseconds);

                return Ok(data);
            }
            catch (System.Text.Json.JsonException jsonEx)
            {
                // A saved file that is not valid JSON answers 400 instead of propagating. Other
                // failures, such as read errors, are logged and rethrown.
                _logger.LogError(jsonEx,
                    "[{CorrelationId}] JSON parsing error for ORCID ID {OrcidId}",
                    correlationId, orcidId);
                return BadRequest("Invalid JSON format in saved file.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "[{CorrelationId}] Unexpected error while reading ORCID data for {OrcidId}",
                    correlationId, orcidId);
                throw;
            }
        }

        /// <summary>
        /// Appends one record to &lt;OrcidId&gt;/ManualData.json and creates the folder and file
        /// when they are absent. Any Id the client sent is replaced with the next free one.
        /// </summary>
        [HttpPost("InsertManualData")]
        public IActionResult InsertManualData([FromBody] ManualDataDto data)
        {
            _logger.LogInformation(
                "InsertManualData called at {TimeUtc} for OrcidId: {OrcidId}",
                DateTime.UtcNow, data.OrcidId);

            // Only the file path is checked against the ORCID root here, a single check rather
            // than the two-step check used by Read.
            string filePath = Path.Combine(MailConfig.OrcidLocalPath, data.OrcidId, "ManualData.json");

            if (!FileUpload.IsInsideFolder(MailConfig.OrcidLocalPath, filePath))
                return BadRequest(new { message = "Invalid OrcidId." });

            try
            {
                var directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                    _logger.LogInformation("Created directory at path: {Directory}", directory);
                }

                var dataList = new List<ManualDataDto>();

                if (System.IO.File.Exists(filePath))
                {
                    var jsonContent = System.IO.File.ReadAllText(filePath);
                    _logger.LogInformation("Loaded JSON file from {FilePath}, Size: {Size} bytes", filePath, jsonContent.Length);

                    // An empty or whitespace-only file counts as no records instead of failing to
                    // parse.
                    if (!string.IsNullOrWhiteSpace(jsonContent))
                    {
                        dataList = JsonSerializer.Deserialize<List<ManualDataDto>>(jsonContent)
                                   ?? new List<ManualDataDto>();
                    }
                }

                
                // Ids are per file. Existing ids 1 and 4 give 5, and an empty or missing file
                // gives 1.
                int newId = dataList.Count > 0 ? dataList.Max(x => x.Id) + 1 : 1;
                data.Id = newId;

                dataList.Add(data);
                _logger.LogInformation("Prepared new record with Id: {Id} for UserId: {UserId}", data.Id, data.UseInfoId);

                var updatedJson = JsonSerializer.Serialize(dataList, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, updatedJson);

                _logger.LogInformation("Successfully inserted record with Id {Id} for OrcidId {OrcidId}", data.Id, data.OrcidId);

                return Ok(new
                {
                    message = "Data inserted successfully",
                    data
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while inserting manual data for OrcidId: {OrcidId}", data.OrcidId);
                // Read, parse and write failures all answer 500, with the exception message in the
                // body.
                return StatusCode(500, new { message = "Error saving data", error = ex.Message });
            }
        }


        /// <summary>
        /// Reads &lt;orcidId&gt;/ManualData.json and returns only the records whose stored OrcidId
        /// matches the query, ignoring case. A missing file, an empty file and no matching record
        /// each answer 404 with a different message.
        /// </summary>
        [HttpGet("GetManualData")]
        public IActionResult GetManualData([FromQuery] string orcidId)
        {
            _logger.LogInformation("GetManualData called at {TimeUtc} for OrcidId: {OrcidId}", DateTime.UtcNow, orcidId);

            string filePath = Path.Combine(MailConfig.OrcidLocalPath,orcidId, $"ManualData.json");

            if (!FileUpload.IsInsideFolder(MailConfig.OrcidLocalPath, filePath))
                return BadRequest(new { message = "Invalid OrcidId." });

            try
            {


                if (!System.IO.File.Exists(filePath))
                {
                    _logger.LogWarning("JSON file not found at {FilePath}", filePath);
                    return NotFound(new { message = "No data file found." });
                }

                var jsonContent = System.IO.File.ReadAllText(filePath);

                if (string.IsNullOrWhiteSpace(jsonContent))
                {
                    _logger.LogWarning("Data file {FilePath} is empty.", filePath);
                    return NotFound(new { message = "Data file is empty." });
                }

                var allData = JsonSerializer.Deserialize<List<ManualDataDto>>(jsonContent);
                // Records in this file whose OrcidId differs from the folder's ID by more than
                // letter case are left out. An entry whose OrcidId was changed by UpdateManualData
                // therefore stops showing up here.
                var filteredData = allData?.Where(d => d.OrcidId.Equals(orcidId, StringComparison.OrdinalIgnoreCase)).ToList();

                if (filteredData == null || filteredData.Count == 0)
                {
                    _logger.LogInformation("No records found for OrcidId: {OrcidId}", orcidId);
                    return NotFound(new { message = "No records found for OrcidId: " + orcidId });
                }

                _logger.LogInformation("Found {Count} record(s) for OrcidId: {OrcidId}", filteredData.Count, orcidId);
                return Ok(filteredData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while fetching data for OrcidId: {OrcidId}", orcidId);
                return StatusCode(500, new { message = "Error reading data", error = ex.Message });
            }
        }


        /// <summary>
        /// Replaces every field of the record found by Id, in the file named by
        /// updatedData.OrcidId. The request must carry the full record, because any property
        /// missing from the body is deserialized to its default (null, 0 or false) and overwrites
        /// the stored value.
        /// </summary>
        [HttpPost("UpdateManualData")]
        public IActionResult UpdateManualData([FromBody] ManualDataDto updatedData)
        {
            _logger.LogInformation("UpdateManualData called at {TimeUtc} for Id: {Id}", DateTime.UtcNow, updatedData.Id);

            string filePath = Path.Combine(MailConfig.OrcidLocalPath, updatedData.OrcidId ,$"ManualData.json");

            if (!FileUpload.IsInsideFolder(MailConfig.OrcidLocalPath, filePath))
                return BadRequest(new { message = "Invalid OrcidId." });


            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    _logger.LogWarning("JSON file not found at {FilePath}", filePath);
                    return NotFound(new { message = "No data file found." });
                }

                var jsonContent = System.IO.File.ReadAllText(filePath);
                var dataList = JsonSerializer.Deserialize<List<ManualDataDto>>(jsonContent) ?? new List<ManualDataDto>();

                // Only Id is matched, and only within the one file chosen by OrcidId.
                var existingEntry = dataList.FirstOrDefault(d => d.Id == updatedData.Id);
                if (existingEntry == null)
                {
                    _logger.LogInformation("Record with Id {Id} not found for update.", updatedData.Id);
                    return NotFound(new { message = $"Record with Id {updatedData.Id} not found." });
                }

                _logger.LogInformation("Updating record with Id {Id} (OrcidId: {OrcidId})", updatedData.Id, existingEntry.OrcidId);

                // Update values
                existingEntry.UseInfoId = updatedData.UseInfoId;
                existingEntry.Id = updatedData.Id;
                existingEntry.DepartmentName = updatedData.DepartmentName;
                existingEntry.InstitutionName = updatedData.InstitutionName;
                existingEntry.Degree = updatedData.Degree;
                existingEntry.State = updatedData.State;
                existingEntry.City = updatedData.City;
                existingEntry.Country = updatedData.Country;
                existingEntry.StartDate = updatedData.StartDate;
                existingEntry.EndDate = updatedData.EndDate;
                existingEntry.IsCheckBox = updatedData.IsCheckBox;
                // OrcidId is copied as well, so a record can end up holding an ID other than its
                // folder's name.
                existingEntry.OrcidId = updatedData.OrcidId;

                var updatedJson = JsonSerializer.Serialize(dataList, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, updatedJson);

                _logger.LogInformation("Successfully updated record with Id {Id}", updatedData.Id);

                // The response echoes the request body, which after the copy holds the same values
                // as the stored entry.
                return Ok(new { message = $"Record with Id {updatedData.Id} updated successfully.", data = updatedData });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while updating record with Id {Id}", updatedData.Id);
                return StatusCode(500, new { message = "Error updating data", error = ex.Message });
            }
        }


        /// <summary>
        /// Both filters are optional query values, but at least one is required. When id is given
        /// it decides which records are removed, and orcidId then only picks the file.
        /// </summary>
        [HttpDelete("DeleteManualData")]
        public IActionResult DeleteManualData([FromQuery] int? id = null, [FromQuery] string orcidId = null)
        {
            _logger.LogInformation("DeleteManualData called at {TimeUtc} with Id: {Id}, OrcidId: {OrcidId}",
                DateTime.UtcNow, id, orcidId);

            if (id == null && string.IsNullOrWhiteSpace(orcidId))
            {
                _logger.LogWarning("DeleteManualData request missing both Id and OrcidId.");
                return BadRequest(new { message = "Please provide either Id or OrcidId to delete." });
            }

            // Path.Combine skips the empty segment, so without orcidId the path is ManualData.json
            // directly under the ORCID root. A call with only id=3 therefore deletes record 3 from
            // that root file, not from any per-ID folder.
            string filePath = Path.Combine(MailConfig.OrcidLocalPath,orcidId ?? string.Empty,"ManualData.json");

            if (!FileUpload.IsInsideFolder(MailConfig.OrcidLocalPath, filePath))
                return BadRequest(new { message = "Invalid OrcidId." });

            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    _logger.LogWarning("JSON file not found at {FilePath}", filePath);
                    return NotFound(new { message = "No data file found." });
                }

                var jsonContent = System.IO.File.ReadAllText(filePath);
                var dataList = JsonSerializer.Deserialize<List<ManualDataDto>>(jsonContent) ?? new List<ManualDataDto>();

                int originalCount = dataList.Count;

                // id takes priority over orcidId. With id=3 and orcidId="X", only record 3 in
                // X/ManualData.json is removed, even if other records in that file carry X.
                if (id != null)
                {
                    _logger.LogInformation("Attempting to delete record with Id: {Id}", id);
                    dataList = dataList.Where(d => d.Id != id).ToList();
                }
                else if (!string.IsNullOrWhiteSpace(orcidId))
                {
                    _logger.LogInformation("Attempting to delete all records for OrcidId: {OrcidId}", orcidId);
                    // Without an id, every record whose OrcidId matches, ignoring case, is removed
                    // from the file.
                    dataList = dataList.Where(d => !d.OrcidId.Equals(orcidId, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                // An unchanged count means nothing matched. In that case the file is not rewritten
                // and 404 is returned.
                if (dataList.Count == originalCount)
                {
                    _logger.LogInformation("No records matched for deletion. Id: {Id}, OrcidId: {OrcidId}", id, orcidId);
                    return NotFound(new { message = "No matching record found to delete." });
                }

                var updatedJson = JsonSerializer.Serialize(dataList, new JsonSerializerOptions { WriteIndented = true });
                System.IO.File.WriteAllText(filePath, updatedJson);

                _logger.LogInformation("Record(s) successfully deleted. Remaining records: {Count}", dataList.Count);
                return Ok(new { message = "Record(s) deleted successfully." });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while deleting record with Id: {Id}, OrcidId: {OrcidId}", id, orcidId);
                return StatusCode(500, new { message = "Error deleting data", error = ex.Message });
            }
        }

    }

    /// <summary>
    /// One manually entered record as stored in ManualData.json. Id is assigned by
    /// InsertManualData, and UpdateManualData and DeleteManualData use it to find the record.
    /// StartDate and EndDate are kept exactly as the strings that were sent.
    /// </summary>
    public class ManualDataDto
    {
        public int UseInfoId { get; set; }
        public int Id { get; set; }
        public string OrcidId { get; set; }
        public string DepartmentName { get; set; }
        public string InstitutionName { get; set; }
        public string Degree { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public bool IsCheckBox { get; set; }
    }

    public class OrcidRequest
    {
        public string OrcidId { get; set; }
    }
}
