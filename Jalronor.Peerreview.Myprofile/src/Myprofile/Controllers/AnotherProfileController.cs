/*
 * Keeps each user's profile entries as a JSON array in one file per user, at
 * Profiles/<userId>/<userId>.json under MailConfig.PeerReviewLocalPath. AddProfile inserts or
 * updates an entry keyed on Label and Type. GetProfile returns the whole array, and DeleteProfile
 * removes one entry by its numeric Id. Every endpoint builds the path from the user ID and runs it
 * through IsInsideProfiles before touching the disk. Each write reads the whole file, changes the
 * list in memory and rewrites the file.
 */
using Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase;
using Jalronor.PeerReview.ORCIDname.Controllers;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

namespace Jalronor.Peerreview.Myprofile.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AnotherProfileController : ControllerBase
    {
        private readonly ILogger<GetOrcidName> _logger;
        public AnotherProfileController(ILogger<GetOrcidName> logger)
        {
            _logger = logger;
        }

        [HttpPost("AddProfile")]
        public IActionResult AddProfile([FromBody] DtoProfile profile)
        {
            // A null body or a missing UserId stops here, before any path is built from the ID.
            if (profile == null || string.IsNullOrEmpty(profile.UserId))
            {
                return BadRequest("UserId is required.");
            }

            // For UserId "abc" this gives .../Profiles/abc and .../Profiles/abc/abc.json.
            var userFolderPath = Path.Combine(MailConfig.PeerReviewLocalPath, "Profiles", profile.UserId);
            var filePath = Path.Combine(userFolderPath, profile.UserId + ".json");

            if (!IsInsideProfiles(userFolderPath, filePath))
            {
                return BadRequest("Invalid UserId.");
            }

            if (!Directory.Exists(userFolderPath))
            {
                Directory.CreateDirectory(userFolderPath);
            }

            List<DtoProfile> profiles = new List<DtoProfile>();
            
            if (System.IO.File.Exists(filePath))
            {
                var jsonData = System.IO.File.ReadAllText(filePath);
                // A file holding the JSON literal null deserializes to null and is treated as an
                // empty list.
                profiles = JsonSerializer.Deserialize<List<DtoProfile>>(jsonData) ?? new List<DtoProfile>();
            }

            
            // Label and Type together identify an entry. On a match only Value is overwritten, and
            // the stored Id and UserId are kept.
            var existingProfile = profiles.FirstOrDefault(p => p.Label == profile.Label && p.Type == profile.Type);
            if (existingProfile != null)
            {
                existingProfile.Value = profile.Value;
            }
            else
            {
                
                // Ids continue from the largest one in the file. Ids 1, 2 and 5 give 6, and an
                // empty list gives 1. After deleting 5, the next new entry gets 3 again.
                int newId = profiles.Any() ? profiles.Max(p => p.Id) + 1 : 1;
                profile.Id = newId;

                
                profiles.Add(profile);
            }

            var updatedJson = JsonSerializer.Serialize(profiles, new JsonSerializerOptions { WriteIndented = true });
            System.IO.File.WriteAllText(filePath, updatedJson);

            // On update the returned profile is the request body, so its Id is whatever the caller
            // sent, not the stored entry's Id.
            return Ok(new
            {
                message = existingProfile != null ? "Profile updated successfully." : "Profile added successfully.",
                profile
            });
        }


        [HttpGet("GetProfile/{userId}")]
        public IActionResult GetProfile(string userId)
        {
            var userFolderPath = Path.Combine(MailConfig.PeerReviewLocalPath, "Profiles", userId);
            var filePath = Path.Combine(userFolderPath, userId + ".json");

            if (!IsInsideProfiles(userFolderPath, filePath))
            {
                return BadRequest("Invalid UserId.");
            }

            if (!System.IO.File.Exists(filePath))
            {
                return NotFound("No profile found for this user.");
            }

            var jsonData = System.IO.File.ReadAllText(filePath);
            var profile = JsonSerializer.Deserialize<List<DtoProfile>>(jsonData);

            return Ok(profile);
        }

        [HttpDelete("DeleteProfile/{userId}/{id}")]
        public IActionResult DeleteProfile(string userId, int id)
        {
            if (string.IsNullOrWhiteSpace(userId))
                return BadRequest("Invalid userId.");

            var folderPath = Path.Combine(MailConfig.PeerReviewLocalPath, "Profiles", userId);
            var filePath = Path.Combine(folderPath, userId + ".json");

            if (!IsInsideProfiles(folderPath, filePath))
                return BadRequest("Invalid userId.");

            if (!System.IO.File.Exists(filePath))
                return NotFound("Profile file not found.");

            var jsonData = System.IO.File.ReadAllText(filePath);
            var profiles = JsonSerializer.Deserialize<List<DtoProfile>>(jsonData) ?? new List<DtoProfile>();

            // Ids are unique only within one user's file, so the same id can name different
            // entries for different users.
            var profileToRemove = profiles.FirstOrDefault(p => p.Id == id);

            if (profileToRemove == null)
                return NotFound($"No profile record found with Id {id}.");

            profiles.Remove(profileToRemove);

            var updatedJson = JsonSerializer.Serialize(profiles, new JsonSerializerOptions { WriteIndented = true });
            System.IO.File.WriteAllText(filePath, updatedJson);

            return Ok(new
            {
                message = "Profile record deleted successfully.",
                deletedProfileId = id
            });
        }

        /// <summary>
        /// Passes only when both FileUpload.IsInsideFolder checks succeed: the user folder against
        /// the Profiles root, and the file against the user folder.
        /// </summary>
        private static bool IsInsideProfiles(string userFolderPath, string filePath)
        {
            return FileUpload.IsInsideFolder(Path.Combine(MailConfig.PeerReviewLocalPath, "Profiles"), userFolderPath) && FileUpload.IsInsideFolder(userFolderPath, filePath);
        }
    }

    /// <summary>
    /// One profile entry as stored in a user's JSON file. Id is assigned by AddProfile when the
    /// entry is first added.
    /// </summary>
    public class DtoProfile
    {
        public int Id { get; set; }  
        public string UserId { get; set; }  
        public string Label { get; set; }  
        public string Value { get; set; }  
        public string Type { get; set; }  
    }
}
