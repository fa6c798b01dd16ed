/*
 * Exposes mail, path and API settings as static read-only properties, each reading one key from a
 * single shared IConfiguration built from appsettings.json. No instance is needed. The first
 * property access runs the static initializer that loads the file, and every access looks its key
 * up again, so values reloaded from the file show through without a restart.
 */
using Microsoft.Extensions.Configuration;
using System;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase
{
    public class MailConfig
    {
        /// <summary>
        /// Colon-separated keys address nested JSON: this reads DbConnection inside the
        /// ConnectionStrings object, and a missing key yields null rather than an exception.
        /// </summary>
        public static string connection
        {
            get
            {
                return config["ConnectionStrings:DbConnection"];
            }

          

        }
        public static  string FromMail
        {
            get
            {
                return config["EmailSettings:FromEmail"];
            }
           
        }
        public static string FromName
        {
            get
            {
                return config["EmailSettings:FromName"];
            }
           
        }
        public static string Password
        {
            get
            {
                return config["EmailSettings:Password"];
            }
           
        }
        public static string SmtpHost
        {
            get
            {
                return config["EmailSettings:SmtpHost"];
            }
           
        }
        /// <summary>
        /// Int32.Parse throws if the key is missing or not an integer, and a stored "587" returns
        /// 587; because the lookup runs on each access, such an error appears where the port is
        /// used, not at startup.
        /// </summary>
        public static int SmtpPort
        {
            get
            {
                return Int32.Parse(config["EmailSettings:SmtpPort"]);
            }
        
        }
        /// <summary>
        /// Boolean.Parse accepts only true or false, ignoring case, so "True" gives true while "1"
        /// or "yes" throws a FormatException.
        /// </summary>
        public static bool EnableSsl
        {
            get
            {
                return Boolean.Parse(config["EmailSettings:EnableSsl"]);
            }
           
        }
        public static string TemplatePath
        {
            get
            {
                return config["EmailSettings:TemplatePath"];
            }
           
        }
        public static string forgotPath
        {
            get
            {
                return config["EmailSettings:ForgotMailPath"];
            }
           
        }
        /// <summary>
        /// Reads the ConnectionStrings section like connection, but its File key.
        /// </summary>
        public static string BasePath
        {
            get
            {
                return config["ConnectionStrings:File"];
            }
            
        }
        public static string Link
        {
            get
            {
                return config["EmailSettings:CreatePasswordLink"];
            }
           
        }
        public static string ForgotLink
        {
            get
            {
                return config["EmailSettings:ForgotPasswordLink"];
            }
           
        }
        public static string ImagePath
        {
            get
            {
                return config["EmailSettings:ImagePath"];
            }
          
        }
        public static string ImagePathbtn
        {
            get
            {
                return config["EmailSettings:ImagePathbtn"];
            }
          
        }
        public static string ImageReset
        {
            get
            {
                return config["EmailSettings:ImageReset"];
            }
           
        }
        public static string display
        {
            get
            {
                return config["EmailSettings:Senderdisplay"];
            }
           
        }
        public static string Subject
        {
            get
            {
                return config["EmailSettings:subject"];
            }
           
        }
        /// <summary>
        /// Configuration keys ignore case, so subject and subjects differ only by the trailing s.
        /// </summary>
        public static string Subjects
        {
            get
            {
                return config["EmailSettings:subjects"];
            }
           
        }
        /// <summary>
        /// This and the properties below read top-level keys with no section prefix.
        /// </summary>
        public static string ProfileImage
        {
            get
            {
                return config["Profileimg"];
            }
            
        }


        public static string jsonpath
        {
            get
            {
                return config["JsonPath"];
            }
            
        }


        public static string OrcidLocalPath
        {
            get
            {
                return config["OrcidLocalPath"];
            }
          
        }


        public static string OrcidAPIURL
        {
            get
            {
                return config["OrcidAPIURL"];
            }
            
        }



        public static string DOIAPIURL
        {
            get
            {
                return config["DOIAPIURL"];
            }
           
        }


        public static string PeerReviewLocalPath
        {
            get
            {
                return config["PeerReviewLocalPath"];
            }
          
        }


        public static string AnotherProfileLocalPath
        {
            get
            {
                return config["AnotherProfileLocalPath"];
            }
           
        }



        /// <summary>
        /// Static field initializers run before any static member is used, so the getters above can
        /// rely on config even though it is declared last. Passing false makes appsettings.json
        /// required: if it is missing, the failed type initializer makes this and every later
        /// property access throw. Passing true reloads the values when the file changes.
        /// </summary>
        public readonly static IConfiguration config = new ConfigurationBuilder()
          .AddJsonFile(@"appsettings.json", false, true)
          .Build();
    }
}
