/*
 * Provides text file helpers. Strip removes carriage returns, tabs and // line comments. Read and
 * Write move whole files without throwing. Save and Load wrap Windows Forms dialogs around Write
 * and Read and remember the last chosen file in lastFile.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SmashBox
{
    public class Scribe
    {
        public static string lastFile = "";
        /// <summary>
        /// One dialog of each kind is kept for the program's lifetime and reconfigured on every
        /// call.
        /// </summary>
        static System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
        static System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();

        public static string Strip(string text)
        {
            text = text.Replace("\r", "").Replace("\t", "");
            int index = 0;
            // Every '//' pair starts a comment wherever it appears, and the text up to but not
            // including the newline is cut, so 'a // b\nc' becomes 'a \nc'. After a cut, the
            // search resumes at the same index.
            while (index >= 0 && index < text.Length)
            {
                index = text.IndexOf('/', index);
                if (index >= 0 && index < text.Length - 1 && text[index + 1] == '/')
                {
                    int end = text.IndexOf('\n', index);
                    if (end < 0)
                        end = text.Length;
                    text = text.Remove(index, end - index);
                }
                else if (index < 0)
                    break;
                else
                    index++;
            }
            return text;
        }
        /// <summary>
        /// Backslashes are changed to forward slashes. Any error returns an empty string instead of
        /// throwing.
        /// </summary>
        public static string Read(string path)
        {
            try
            {
                string contents = "";

                StreamReader reader = new StreamReader((path).Replace('\\', '/'));
                contents = reader.ReadToEnd();
                reader.Close();

                return contents;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Write errors are not thrown; false tells of them.
        /// </summary>
        public static bool Write(string text, string path)
        {
            try
            {
                // Creates the file or replaces its contents.
                StreamWriter writer = new StreamWriter(path);
                writer.Write(text);
                writer.Close();
                return true;
            }
            catch { return false; }
        }
        public static bool Save(string content)
        {
            saveDialog.Filter = "Megamunt 2 Level Files|*.lvl";
            saveDialog.FilterIndex = 0;
            saveDialog.AddExtension = true;
            saveDialog.DefaultExt = "*.lvl";
            saveDialog.InitialDirectory = "//";
            saveDialog.Title = "Save Level";
            // The dialog opens on the last file. lastFile changes only when the user confirms and
            // the write succeeds.
            saveDialog.FileName = lastFile;
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && Write(content, saveDialog.FileName))
            {
                lastFile = saveDialog.FileName;
                return true;
            }
            return false;
        }
        public static string Load()
        {
            openDialog.Filter = "Megamunt 2 Level Files|*.lvl";
            openDialog.FilterIndex = 0;
            openDialog.Multiselect = false;
            openDialog.AddExtension = true;
            openDialog.DefaultExt = "*.lvl";
            openDialog.InitialDirectory = "//";
            openDialog.Title = "Load Level";
            openDialog.CheckFileExists = true;
            openDialog.FileName = lastFile;
            // Cancelling, a missing file or a failed Read all return an empty string, which
            // callers take to mean there is nothing to load.
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && File.Exists(openDialog.FileName))
            {
                lastFile = openDialog.FileName;
                return Read(openDialog.FileName);
            }
            return "";
        }
    }
}
