/*
 * Zips a directory (first argument) into an archive path (second argument) and returns a process
 * exit code. It deletes the old archive, builds tmp.zip in a tmpwork folder beside the target,
 * moves it onto the target name, then removes the folder. Any third argument turns on timestamped
 * progress output.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace zip
{
	class MainClass
	{
/// <summary>
/// Exit codes returned by Main on each failure path; success returns 0.
/// </summary>
public const int ERREXIT_INVARG = 9;	  
public const int ERREXIT_COPYZIP = 4;	  
public const int ERREXIT_RENAMEZIP = 5;	  
public const int ERREXIT_DELZIP = 6;	  
		[STAThread]
		static int Main(string[] args)
		{
			FastZip zip;
			bool debug = false;
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: zip srcfile zipfile [log]");
				return (ERREXIT_INVARG);
			}
			
			if (args.Length >= 3)
			{
				debug = true;
			}
			
			if (debug)
			{
				Console.WriteLine(DateTime.Now + ":引数=" + args.Length);
				
				for (int i = 0; i < args.Length; i++)
				{
					Console.WriteLine(DateTime.Now + ":" + i + ":" + args[i]);
					
				}
			}
			
			string tmpfoldername;
			try
			{
				// For example, "out/a.zip" gives "out/", so the work folder becomes "out/tmpwork".
				// A bare "a.zip" gives an empty name, which puts tmpwork in the current directory.
				tmpfoldername = System.IO.Path.GetDirectoryName(args[1]);
				if (tmpfoldername.Length != 0)
				{
					tmpfoldername += Path.DirectorySeparatorChar;
				}
			}
			
			catch (Exception e)
			{
				Console.Error.WriteLine("waittime Parse error: {0}", e.ToString());
				Console.Error.WriteLine("args.Length=" + args.Length);
				for (int i = 0; i < args.Length; i++)
				{
					Console.Error.WriteLine(i + ":arg=" + args[i]);
				}

				return (ERREXIT_INVARG);
			}
			
			string ZipWorkFolderName = tmpfoldername + "tmpwork";

			string TmpZipFilename = ZipWorkFolderName + Path.DirectorySeparatorChar + "tmp.zip";
			string OrgZipFilename = args[1];

			if (debug)
			{
				Console.WriteLine(DateTime.Now + ":作業ファイル削除:" + ZipWorkFolderName);
			}
			
			try
			{
				// Removes the old archive and any leftover work folder so each run starts from a
				// fresh, empty work folder.
				File.Delete(OrgZipFilename);
				if (Directory.Exists(ZipWorkFolderName))
				{
					Directory.Delete(ZipWorkFolderName, true);
				}
				Directory.CreateDirectory(ZipWorkFolderName);
			}
			
			catch (FileNotFoundException)
			{
			}
			
			catch (Exception e)
			{
				Console.Error.WriteLine("Delete failed: {0}", e.ToString());
				return (ERREXIT_DELZIP);
			}
			
			// Zip initialise
			if (debug)
			{
				Console.WriteLine(DateTime.Now + ":ZIP初期化");
			}
			
			if (debug)
			{
				Console.WriteLine(DateTime.Now + ":圧縮開始");
			}
			
			try
			{
				zip = new FastZip();
				// The source directory's contents are added recursively.
				zip.CreateZip(TmpZipFilename, args[0], true, "");
			}
			
			catch (Exception e)
			{
				Console.Error.WriteLine("CreateZip failed: {0}", e.ToString());
				return (ERREXIT_COPYZIP);
			}
			
			try
			{
				
				if (debug)
				{
					Console.WriteLine(DateTime.Now + ":ZIPファイル名を正式名称に変更");
				}
				
				File.Move(TmpZipFilename, OrgZipFilename);
				// A non-recursive delete is enough because the move has just emptied the folder.
				Directory.Delete(ZipWorkFolderName, false);
			}
			
			catch (Exception e)
			{
				Console.Error.WriteLine("Rename failed: {0}", e.ToString());
				// This delete is recursive because tmp.zip may still be inside the folder if the
				// move failed.
				Directory.Delete(ZipWorkFolderName, true);
				return (ERREXIT_RENAMEZIP);
			}

			return(0);
		}
	}
}
