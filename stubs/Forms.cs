// Small replacement for the two System.Windows.Forms file dialogs the game uses, which .NET has no
// Linux version of. ShowDialog asks for the file name on the program's console.
using System;
using System.IO;

namespace System.Windows.Forms
{
    public enum DialogResult { None, OK, Cancel }

    public abstract class FileDialog
    {
        public string Filter = "";
        public int FilterIndex;
        public bool AddExtension;
        public string DefaultExt = "";
        public string InitialDirectory = "";
        public string Title = "";
        public string FileName = "";

        /// <summary>
        /// Shows Title and Filter and reads one line: an empty line or the end of input cancels.
        /// </summary>
        public DialogResult ShowDialog()
        {
            Console.WriteLine(Title + " (" + Filter + ")" + (FileName == "" ? "" : " [" + FileName + "]"));
            Console.Write("File name: ");
            string line = Console.In.ReadLine();
            if (string.IsNullOrWhiteSpace(line))
                return DialogResult.Cancel;
            line = line.Trim();
            string ext = DefaultExt.TrimStart('*', '.');
            if (AddExtension && ext != "" && !Path.HasExtension(line))
                line += "." + ext;
            FileName = line;
            return DialogResult.OK;
        }
    }

    public class SaveFileDialog : FileDialog { }

    public class OpenFileDialog : FileDialog
    {
        public bool Multiselect;
        public bool CheckFileExists;
    }
}
