using System;
using System.IO;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;

namespace zip
{
    class Program
    {
        private static bool logging = false;
        public static TextWriter logFile;

        public static void ZipFiles(string inputFolderPath, string outputPathAndFile, string password)
        {
            // A trailing separator is removed so the trim length below cuts exactly the root plus
            // one separator.
            if (inputFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString())) { inputFolderPath = inputFolderPath.Remove(inputFolderPath.Length - 1, 1); }

            ArrayList fileList = GenerateFileList(inputFolderPath); // generate file list
            // Entry names drop this many characters plus one for the separator, so "C:\data\a.txt"
            // under "C:\data" becomes "a.txt".
            int TrimLength = inputFolderPath.Length; // find number of chars to remove from original file path
            FileStream fsOut;
            byte[] dataByte;

            ZipOutputStream zipOut = new ZipOutputStream(File.Create(outputPathAndFile));
            if (password != null && password != string.Empty)
            {
                zipOut.Password = password;
            }

            zipOut.SetLevel(5); // compression level
            try
            {
                ZipEntry newEntry;
                // -- Using file list for the Zip entry names
                foreach (string Fil in fileList)
                {
                    // Creates a new Zip entry with trimmed path

                    newEntry = new ZipEntry(Fil.Remove(0, TrimLength + 1));

                    zipOut.PutNextEntry(newEntry);

                    // Zips up the files
                    if (!Fil.EndsWith(@"/"))  // if a file ends with '/' its a directory
                    {
                        logFile.Write("ZipEntry: " + Fil.Remove(0, TrimLength + 1));
                        fsOut = File.OpenRead(Fil);
                        dataByte = new byte[fsOut.Length];

                        // One Read call is relied on to fill the whole buffer, and the whole file
                        // is held in memory, so very large files need enough free memory.
                        fsOut.Read(dataByte, 0, dataByte.Length);
                        zipOut.Write(dataByte, 0, dataByte.Length);
                        fsOut.Close();
                        logFile.WriteLine("...Ok!");
                    }
                    else
                    {
                        logFile.WriteLine("ZipEntry is a folder: " + Fil);
                    }
                }
            }
            catch (Exception err)
            {
                logFile.WriteLine("Error! " + err.Message);
                // A failure removes the partial archive and is passed on to the caller.
                zipOut.Close();
                File.Delete(outputPathAndFile);
                throw;
            }
            zipOut.Finish();
            zipOut.Close();
            logFile.WriteLine("Zip created ");

        }


        private static ArrayList GenerateFileList(string Dir)
        {
            ArrayList fils = new ArrayList();
            bool empty = true;
            foreach (string file in Directory.GetFiles(Dir))
            {
                // All files in the root are included
                logFile.WriteLine("File added: " + file);
                fils.Add(file);
                empty = false;
            }

            if (empty)
                if (Directory.GetDirectories(Dir).Length == 0)
                {
                    logFile.WriteLine("Dir added: " + Dir + "/");
                    // Empty directories are included (added with a / at the end like zip standards)
                    fils.Add(Dir + "/");
                }

            foreach (string subDir in Directory.GetDirectories(Dir))
                foreach (object obj in GenerateFileList(subDir))
                    // recursive part
                    // Directories are also recursively added
                    fils.Add(obj);
            return fils;
        } // END GenerateFileList


        private static void Main(string[] args)
        {

            // The log is recreated on each run, before argument checks, so a usage error still
            // leaves an empty log.
            logFile = new StreamWriter("ziplog.txt", false);

            if (args.Length < 2)
            {
                Console.WriteLine("Usage: Zip <Archive-Name> <Folder-To-Compress>");
                Console.WriteLine("       Both arguments must have full path");
                return;
            }
            try
            {
                if (!Directory.Exists(args[1]))
                {
                    Console.WriteLine("Cannot find folder '{0}'", args[1]);
                    return;
                }

                // An existing archive is deleted first; File.Create would also truncate it, but
                // this reports the overwrite.
                if (File.Exists(args[0]))
                {
                    Console.WriteLine("'{0}' already exists. Overwriting...", args[0]);
                    File.Delete(args[0]);
                }

                ZipFiles(args[1], args[0], null);

                // This message is printed only after compression has already finished.
                Console.WriteLine("Compressing folder, please wait...");
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                logFile.WriteLine(ex.Message);
            }

            logFile.Close();



        }

    }
}
