/*
 * Exposes HTTP endpoints that keep per-user files on disk: general attachments go under
 * BasePath/{userId} and profile images under PathProfile/{userId}, both roots read from MailConfig
 * when the controller is created. Uploads write into the user's folder. The listing endpoint
 * builds links that point back at getFile, and downloads and deletes resolve the name inside that
 * same folder. GetFile and DeleteFile use IsInsideFolder to refuse names that resolve outside the
 * user's folder. The image upload clears the user's image folder before writing the new batch, and
 * GetProfileImage serves one image from it.
 */
using jalroNor.PeerReview.Myprofile.Application.Interface;
using Microsoft.AspNetCore.Mvc;
using System.IO;
using System.IO.Compression;
using Jalronor.PeerReview.Myprofile.Infrastructurres;
using System.Text.Json;

namespace Jalronor.Peerreview.Myprofile.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class FileUpload : ControllerBase
    {
        /// <summary>
        /// Root for attachment folders, read once per controller instance; each user gets a
        /// subfolder named by the numeric id, e.g. UserID 42 maps to BasePath/42.
        /// </summary>
        private string BasePath = Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase.MailConfig.BasePath;
        /// <summary>
        /// Root for profile-image folders, shared by UploadAttachedImageFiles (writer) and
        /// GetProfileImage (reader) through the same PathProfile/{userId} layout.
        /// </summary>
        private string PathProfile = Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase.MailConfig.ProfileImage;
        /// <summary>
        /// Both attributes raise the framework limits to 2147483648 bytes (2^31, 2 GiB), so a large
        /// multipart body gets past the framework and reaches the action.
        /// </summary>
        [HttpPost("uploadFile")]
        [RequestSizeLimit(2147483648)] // Set request size limit to 2 GB
        [RequestFormLimits(MultipartBodyLengthLimit = 2147483648)] // Same limit for form content

        public async Task<ActionResult> UploadAttachedFiles(IFormFile file, int UserID)
        {

            // The folder name comes from the integer id, so it cannot contain path separators.
            string FilePath = Path.Combine(BasePath, UserID.ToString());


            try
            {
                // Ensure the directory exists
                if (!Directory.Exists(FilePath))
                {
                    // CreateDirectory also creates any missing parent folders, so BasePath itself
                    // need not exist beforehand.
                    Directory.CreateDirectory(FilePath);
                }

                // Check if the file is null or empty
                if (file == null || file.Length == 0)
                {
                    // A missing form field binds as null and a zero-byte part has Length 0; both
                    // are refused before anything is written.
                    return BadRequest("File is null or empty.");
                }

                // Check if the file size is within the limit (2 GB)
                if (file.Length > 2147483648)
                {
                    return BadRequest("File size exceeds the 2 GB limit.");
                }

                // Sanitize the file name, maintaining the original name intact
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file.FileName);
                // The name is split so the conflict loop below can put the counter between the
                // base name and the extension.
                string fileExtension = Path.GetExtension(file.FileName);
                string originalFileName = fileNameWithoutExtension + fileExtension;
                // Path.Combine is given only the client's name with any directory parts removed by
                // the two Path calls above.
                string filePath = Path.Combine(FilePath, originalFileName);

                // Handle filename conflicts by appending a number if the file already exists
                int counter = 1;
                // Existing files are never overwritten: if report.pdf exists the loop tries
                // report(1).pdf, then report(2).pdf, and so on until a free name is found.
                while (System.IO.File.Exists(filePath))
                {
                    originalFileName = $"{fileNameWithoutExtension}({counter}){fileExtension}";
                    filePath = Path.Combine(FilePath, originalFileName);
                    counter++;
                }

                // Save the file to the server
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    // FileMode.Create would truncate an existing file, but the loop above has
                    // already picked a name that did not exist.
                    await file.CopyToAsync(stream);
                }

                return Ok("File uploaded successfully.");
            }
            catch (UnauthorizedAccessException)
            {
                // A permission failure on the folder or file becomes 403 instead of the generic
                // 400 below.
                return StatusCode(StatusCodes.Status403Forbidden, "Access denied. Ensure the application has write permissions to the directory.");
            }
            catch (Exception ex)
            {
                // Any other failure, such as an I/O error while copying, is returned as 400 with
                // the exception message.
                return BadRequest("An error occurred: " + ex.Message);
            }
        }

        /// <summary>
        /// Lists the files in the user's attachment folder together with relative links to the
        /// getFile endpoint.
        /// </summary>
        [HttpGet("listFiles")]
        public IActionResult ListUserFiles(int userId)
        {
            string userFolder = Path.Combine(BasePath, userId.ToString());
            // A user who has never uploaded has no folder, which gives 404 rather than an empty
            // list.
            if (!Directory.Exists(userFolder))
            {
                return NotFound("User folder not found.");
            }

            // Directory.GetFiles without a search option returns only the top level of the folder;
            // for userId 7 and a.txt the link is "getFile?userId=7&fileName=a.txt".
            var files = Directory.GetFiles(userFolder).Select(f => new
            {
                fileName = Path.GetFileName(f),
                fileLink = $"getFile?userId={userId}&fileName={Path.GetFileName(f)}"
            }).ToList();

            return Ok(files);
        }

        [HttpGet("getFile")]
        public IActionResult GetFile(int userId, string fileName)
        {
            var userFolder = Path.Combine(BasePath, userId.ToString());
            var filePath = Path.Combine(userFolder, fileName);

            // A name such as "../8/x.txt" resolves outside BasePath/{userId} and is answered with
            // 400 before any file access.
            if (!IsInsideFolder(userFolder, filePath))
                return BadRequest("Invalid file name.");

            if (!System.IO.File.Exists(filePath))
                return NotFound("File not found.");

            // The whole file is read into memory and sent as a download, with the requested name
            // as the suggested file name.
            return File(System.IO.File.ReadAllBytes(filePath), "application/octet-stream", fileName);
        }

        [HttpDelete("DeleteFile")]
        public IActionResult DeleteFile(string filename, int UserId)
        {

            // Path to the user's folder and file
            var userFolder = Path.Combine(BasePath, UserId.ToString());
            var filePath = Path.Combine(userFolder, filename);

            // A name outside the folder gives the same Ok(false) as a missing file, so the
            // response does not show which case happened.
            if (!IsInsideFolder(userFolder, filePath))
            {
                return Ok(false); // File not found
            }

            // Check if the file exists
            bool fileExists = System.IO.File.Exists(filePath);

            if (fileExists)
            {
                // Delete the file
                System.IO.File.Delete(filePath);
                return Ok(true); // File deleted successfully
            }

            return Ok(false); // File not found
        }

        /// <summary>
        /// Returns true only when path, fully resolved, lies under folder; an empty or null folder
        /// is treated as the current directory. A separator is appended to the root so that
        /// "/data/4" does not match "/data/42/x". The comparison is ordinal, so it is
        /// case-sensitive.
        /// </summary>
        internal static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!Path.EndsInDirectorySeparator(root))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Replaces the whole set of profile images for a user with the files in this request.
        /// </summary>
        [HttpPost("uploadImage")]
        [RequestSizeLimit(2147483648)] // Set request size limit to 2 GB
        [RequestFormLimits(MultipartBodyLengthLimit = 2147483648)] // Same limit for form content
        public async Task<ActionResult> UploadAttachedImageFiles([FromForm] List<IFormFile> files, [FromForm] int userId)
        {
            if (files == null || files.Count == 0)
            {
                return BadRequest("No files received.");
            }

            // A single zero-length file rejects the whole batch before the existing folder is
            // touched.
            var emptyFile = files.FirstOrDefault(file => file.Length == 0);
            if (emptyFile != null)
            {
                return BadRequest($"File '{emptyFile.FileName}' is empty.");
            }

            // Create a folder based on userId inside PathProfile
            string userFolder = Path.Combine(PathProfile, userId.ToString());

            // If the folder exists, delete it
            if (Directory.Exists(userFolder))
            {
                // Removing the old folder and its contents means the folder afterwards holds only
                // this batch.
                Directory.Delete(userFolder, true); // `true` ensures it deletes all files inside
            }

            // Create a new empty folder for the user
            Directory.CreateDirectory(userFolder);
            var savedFilePaths = new List<string>();

            foreach (var file in files)
            {
                // The size check runs inside the loop, so files earlier in the list have already
                // been written when a later file is refused.
                if (file.Length > 2147483648) // 2GB limit
                {
                    return BadRequest($"File '{file.FileName}' exceeds the 2 GB limit.");
                }

                // Get only the file name without modifying it
                string fileName = Path.GetFileName(file.FileName);

                // If two uploaded files share a name, the later one overwrites the earlier through
                // FileMode.Create.
                string filePath = Path.Combine(userFolder, fileName);

                // Store files in a new folder
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }

                // Full server-side paths are collected and returned to the caller in the response
                // body.
                savedFilePaths.Add(filePath);
            }

            return Ok(new
            {
                status = true,
                message = "Files uploaded successfully.",
                userId = userId,
                filePaths = savedFilePaths
            });
        }

        [HttpGet("GetProfileImage")]
        public IActionResult GetProfileImage(int userId)
        {
            try
            {
                // Ids of zero or below are refused before any disk access.
                if (userId <= 0)
                    return BadRequest("Invalid UserId.");

                // Define user profile image folder path
                string userProfilePath = Path.Combine(PathProfile, userId.ToString());

                // Check if the folder exists
                if (!Directory.Exists(userProfilePath))
                    return NotFound("User folder not found.");

                // Get all image files in the folder
                var imageFiles = Directory.GetFiles(userProfilePath, "*.*")
                                          .Where(f => f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                                                      f.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) ||
                                                      f.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ||
                                                      f.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
                                          .ToArray();

                // The folder can exist but hold no image, for example when only other file types
                // were uploaded.
                if (imageFiles.Length == 0)
                    return NotFound("No image found for this user.");

                // Directory.GetFiles does not guarantee any order, so when several images are
                // present which one is served is not fixed.
                string imagePath = imageFiles.First();

                // Check file extension and assign correct MIME type
                string contentType;
                // The extension is lowercased so that, for example, PHOTO.JPG matches the ".jpg"
                // case.
                string extension = Path.GetExtension(imagePath).ToLowerInvariant();

                switch (extension)
                {
                    case ".png":
                        contentType = "image/png";
                        break;
                    case ".jpg":
                    case ".jpeg":
                        contentType = "image/jpeg";
                        break;
                    case ".gif":
                        contentType = "image/gif";
                        break;
                    default:
                        contentType = "application/octet-stream"; // Fallback for unknown types
                        break;
                }

                byte[] imageBytes = System.IO.File.ReadAllBytes(imagePath);

                // Return with correct content type
                return File(imageBytes, contentType);
            }
            catch (Exception ex)
            {
                // Any failure, including read errors, is reported as 400 with the exception
                // message.
                return BadRequest("Error fetching image: " + ex.Message);
            }
        }


    }
}
