/*
 * Runs the zip and unzip programs in-process through their entry points and checks the archives,
 * extracted files, console output and exit codes they produce. Each test gets its own temporary
 * folder, which Dispose deletes recursively. MakeArchive builds a small source tree and zips it,
 * so most tests start from the same two-entry archive. Run swaps Console.Out and Console.Error for
 * each call and restores them in a finally block, even if the program throws.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Xunit;

namespace tests
{
	// One class, so the tests that swap Console.Out never run at the same time.
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh folder.
		/// </summary>
		readonly string dir = Directory.CreateTempSubdirectory("ziptools").FullName;

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		// Starts a program through its own entry point, as "dotnet run" does.
		static (int code, string output, string error) Run(string program, params string[] args)
		{
			TextWriter oldOut = Console.Out, oldError = Console.Error;
			StringWriter output = new StringWriter(), error = new StringWriter();
			Console.SetOut(output);
			Console.SetError(error);
			try
			{
				// Assembly.Load takes an assembly name, so the program must be loadable from the
				// test's references. The cast needs Main to return int. The args array is wrapped
				// so that it arrives as Main's single string[] parameter.
				int code = (int)Assembly.Load(program).EntryPoint.Invoke(null, new object[] { args });
				return (code, output.ToString(), error.ToString());
			}
			finally
			{
				Console.SetOut(oldOut);
				Console.SetError(oldError);
			}
		}

		// Zips a folder holding a.txt and sub/b.txt into dir/out/a.zip.
		string MakeArchive()
		{
			string src = Path.Combine(dir, "src");
			Directory.CreateDirectory(Path.Combine(src, "sub"));
			File.WriteAllText(Path.Combine(src, "a.txt"), "hello");
			File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "world");
			string zipfile = Path.Combine(dir, "out", "a.zip");
			Directory.CreateDirectory(Path.GetDirectoryName(zipfile));
			// The non-zip file at the target lets the entry check below show that zip overwrites
			// the file rather than adding to it.
			File.WriteAllText(zipfile, "an older archive");
			Assert.Equal(0, Run("zip", src, zipfile).code);
			return zipfile;
		}

		[Fact]
		public void ZipReplacesTheArchiveWithTheFolderTree()
		{
			string zipfile = MakeArchive();
			using (ZipArchive archive = ZipFile.OpenRead(zipfile))
			{
				// Entry names use forward slashes and are sorted, so the order in which zip writes
				// them does not matter.
				Assert.Equal(new[] { "a.txt", "sub/b.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
			}
		}

		[Fact]
		public void UnzipExtractsIntoARootedTarget()
		{
			string zipfile = MakeArchive();
			string target = Path.Combine(dir, "extracted");
			Assert.Equal(0, Run("unzip", zipfile, target).code);
			Assert.Equal("hello", File.ReadAllText(Path.Combine(target, "a.txt")));
			Assert.Equal("world", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
		}

		[Fact]
		public void UnzipPutsARelativeTargetInsideTheArchiveFolder()
		{
			string zipfile = MakeArchive();
			string folder = Path.GetDirectoryName(zipfile);
			Assert.Equal(0, Run("unzip", zipfile).code);
			// With no target, files are extracted into a folder named zip beside the archive. A
			// relative target is resolved against the archive's folder.
			Assert.Equal("world", File.ReadAllText(Path.Combine(folder, "zip", "sub", "b.txt")));
			Assert.Equal(0, Run("unzip", zipfile, "rel").code);
			Assert.Equal("world", File.ReadAllText(Path.Combine(folder, "rel", "sub", "b.txt")));
		}

		[Fact]
		public void AnyThirdArgumentLogsTheArguments()
		{
			string zipfile = MakeArchive();
			var run = Run("unzip", zipfile, Path.Combine(dir, "x"), "yes", "more");
			Assert.Equal(0, run.code);
			// The four arguments are counted, and the last one is logged with its zero-based index
			// 3.
			Assert.Contains(":引数=4", run.output);
			Assert.Contains(":3:more", run.output);
		}

		[Fact]
		public void ErrorsGiveTheirExitCodes()
		{
			var run = Run("zip");
			Assert.Equal(9, run.code);
			Assert.Contains("usage: zip srcfile zipfile [log]", run.error);
			run = Run("unzip");
			Assert.Equal(9, run.code);
			Assert.Contains("usage: unzip zipfile [targetdir] [log]", run.error);

			// A missing source folder gives exit code 4, and a missing folder for the archive
			// gives 6.
			Assert.Equal(4, Run("zip", Path.Combine(dir, "missing"), Path.Combine(dir, "a.zip")).code);
			Assert.Equal(6, Run("zip", dir, Path.Combine(dir, "missing", "a.zip")).code);

			string notzip = Path.Combine(dir, "not.zip");
			File.WriteAllText(notzip, "not a zip");
			Assert.Equal(1, Run("unzip", notzip, Path.Combine(dir, "t")).code);
			// The same non-zip file gives 1 with a new target but 2 when the target is that file
			// itself.
			Assert.Equal(2, Run("unzip", notzip, notzip).code);
		}
	}
}
