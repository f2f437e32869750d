/*
 * Callers first register a PDF with PreparePdfPages, which stores the name and dpi and returns a
 * handle. PdfLoadPage renders one page of that handle under the temp folder with a random name and
 * opens it into the given document or a new one. PagesNo reads the page count from pdfinfo, and
 * DeleteImagesPath removes all rendered images at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using VectorDraw.Professional.vdObjects;

namespace ObroRel
{
    // PDF pages as image drawings: a page is turned into a JPG at the given dpi by poppler's pdftoppm
    // (Debian package poppler-utils), in the images folder, and opened as an image drawing.
    public static class PdfLoad
    {
        /// <summary>
        /// Handles are list positions and entries are never removed, so each handle stays valid;
        /// the same PDF registered twice gets two handles.
        /// </summary>
        static List<KeyValuePair<string, int>> m_Prepared = new List<KeyValuePair<string, int>>();

        static string ImagesPath { get { return Path.Combine(Path.GetTempPath(), "ObroRelPdfImages"); } }

        public static int PagesNo(string pdfName)
        {
            foreach (string line in Run("pdfinfo", Quote(pdfName)).Split('\n'))
                if (line.StartsWith("Pages:"))
                    return int.Parse(line.Substring(6).Trim());
            throw new Exception("Not a readable PDF file: " + pdfName);
        }

        public static int PreparePdfPages(string pdfName, int dpi)
        {
            m_Prepared.Add(new KeyValuePair<string, int>(pdfName, dpi));
            return m_Prepared.Count - 1;
        }

        public static vdDocument PdfLoadPage(vdDocument doc, string pdfName, int fileHandle, int pageNo)
        {
            Directory.CreateDirectory(ImagesPath);
            string image = Path.Combine(ImagesPath, Guid.NewGuid().ToString("N"));
            // With -singlefile pdftoppm writes image.jpg without a page suffix, the name the Open
            // below expects.
            Run("pdftoppm", string.Format("-jpeg -r {0} -f {1} -l {1} -singlefile {2} {3}", m_Prepared[fileHandle].Value, pageNo, Quote(pdfName), Quote(image)));
            if (doc == null)
                doc = new vdDocument();
            if (!doc.Open(image + ".jpg"))
                throw new Exception("The page " + pageNo + " of " + pdfName + " does not open.");
            return doc;
        }

        public static void DeleteImagesPath()
        {
            if (Directory.Exists(ImagesPath))
                Directory.Delete(ImagesPath, true);
        }

        static string Quote(string s) { return "\"" + s.Replace("\"", "\\\"") + "\""; }

        static string Run(string program, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
            Process p;
            try { p = Process.Start(psi); }
            catch (Exception) { throw new Exception(program + " (Debian package poppler-utils) is needed to open PDF files."); }
            // Standard error is read in the background while standard output is read to the end,
            // so neither pipe can fill up and stall the tool.
            System.Threading.Tasks.Task<string> errorTask = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            string error = errorTask.Result;
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new Exception(error.Trim());
            return output;
        }
    }
}
