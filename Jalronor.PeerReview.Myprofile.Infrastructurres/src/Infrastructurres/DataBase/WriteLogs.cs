/*
 * Appends timestamped lines to one log file, creating its folder first when needed; LogPath is a
 * public mutable static shared by every caller of Log.
 */
using System;
using System.IO;

namespace Jalronor.PeerReview.Myprofile.Infrastructurres.DataBase
{
	internal class WriteLogs
	{
		public static string LogPath = "/home/jalronor/Pr-reviewr-EXE/LOG.txt";

		public static void Log(string Logs)
		{

			string logDirectory = Path.GetDirectoryName(LogPath);
			if (!string.IsNullOrEmpty(logDirectory) && !Directory.Exists(logDirectory))
			{
				Directory.CreateDirectory(logDirectory);
			}


			File.AppendAllText(LogPath, $"At {DateTime.Now} : {Logs} {Environment.NewLine}");

		}
	}
}
