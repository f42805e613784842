/*
 * Extracts a ZIP archive named by the first argument into a target directory using SharpZipLib's
 * FastZip, and reports the outcome as the process exit code. The target comes from the optional
 * second argument and defaults to "zip"; a relative target is resolved against the archive's
 * directory. The directory is created if it is absent before extraction runs.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;

namespace unzip
{
	/// <summary>
	/// ZIPファイル展開処理
	/// </summary>
	class Program
	{
		/// <summary>
		/// ERREXIT_INVARG
		/// </summary>
		public const int ERREXIT_INVARG = 9;
		/// <summary>
		/// ERREXIT_EXTRACT
		/// </summary>
		public const int ERREXIT_EXTRACT = 1;
		/// <summary>
		/// ERREXIT_MKDIR
		/// </summary>
		public const int ERREXIT_MKDIR = 2;

		/// <summary>
		/// Main
		/// </summary>
		static int Main(string[] args)
		{
			ICSharpCode.SharpZipLib.Zip.FastZip fz;
			bool bLogging = false;
			if( args.Length < 1 )
			{
				System.Console.Error.WriteLine( "usage: unzip zipfile [targetdir] [log]" );
				return ERREXIT_INVARG;
			}
			// Any third argument turns on logging; its value is never read.
			if (args.Length >= 3)
			{
				bLogging = true;
			}
			string sTargetdir;
			if( args.Length >= 2 )
			{
				sTargetdir = args[1];
			}
			else
			{
				sTargetdir = "zip";
			}

			if (bLogging)
			{
				System.Console.WriteLine(System.DateTime.Now + ":引数=" + args.Length);
				for (int i = 0; i < args.Length; i++)
				{
					System.Console.WriteLine(System.DateTime.Now + ":" + i + ":" + args[i]);
				}
			}

			string targetdir;

			//相対パスだったら、ZIPファイルディレクトリ相対にする
			try
			{
				if (System.IO.Path.IsPathRooted(sTargetdir))
				{
					targetdir = sTargetdir;
				}
				else
				{
					// For example, archive "data/a.zip" with no target gives "data" plus the
					// separator plus "zip", while a bare "a.zip" gives an empty directory, so the
					// target stays relative to the current directory.
					targetdir = System.IO.Path.GetDirectoryName(args[0]);
					if (targetdir.Length != 0)
					{
						targetdir = targetdir + System.IO.Path.DirectorySeparatorChar + sTargetdir;
					}
					else
					{
						targetdir = sTargetdir;
					}
				}
			}
			catch (Exception ex)
			{
				System.Console.Error.WriteLine("waittime Parse error: {0}", ex.ToString());
				System.Console.Error.WriteLine("args.Length=" + args.Length);
				for (int i = 0; i < args.Length; i++)
				{
					System.Console.Error.WriteLine(i + ":arg=" + args[i]);
				}
				return ERREXIT_INVARG;
			}

			//ディレクトリ作成
			try
			{
				if (!System.IO.Directory.Exists(targetdir))
				{
					System.IO.Directory.CreateDirectory(targetdir);
				}
			}
			catch (Exception ex)
			{
				System.Console.Error.WriteLine("Delete failed: {0}", ex.ToString());
				return ERREXIT_MKDIR;
			}

			//ZIPファイル展開
			try
			{
				fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
				fz.ExtractZip(args[0], targetdir, "");
			}
			catch( Exception ex )
			{
				System.Console.Error.WriteLine( "ExtractZip failed: {0}", ex.ToString() );
				return ERREXIT_EXTRACT;
			}
			// Exit codes are 0 for success, 9 for bad arguments, 2 when directory creation fails
			// and 1 when extraction fails.
			return 0;
		}
	}
}
