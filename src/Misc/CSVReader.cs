using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;

namespace Misc
{
    #region CSVReader Method

    /// <summary>
    /// Reads a comma separated file one row at a time. Cells come back untrimmed, empty cells as
    /// "" and trailing empty cells kept, so callers can index fixed columns. A double-quoted cell
    /// may hold commas, with "" standing for one quote.
    /// </summary>
    public class CSVReader : IDisposable
    {
        private StreamReader reader;

        /// <summary>
        /// Opens a path relative to the program, written with backslashes as on the Xbox.
        /// </summary>
        public CSVReader(string fileName)
        {
            reader = new StreamReader(TitleContainer.OpenStream(fileName));
        }

        /// <summary>
        /// Returns the next row's cells, an empty row for a blank line, or null at the end of the file.
        /// </summary>
        public string[] GetCSVLine()
        {
            string line = reader.ReadLine();
            if (line == null)
                return null;
            if (line.Length == 0)
                return new string[0];

            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c != '"')
                        cell.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"')
                        cell.Append(line[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                }
                else
                    cell.Append(c);
            }

            if (quoted)
                throw new CSVReaderException("Unterminated quote in line: " + line);

            cells.Add(cell.ToString());
            return cells.ToArray();
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }

    #endregion
}
