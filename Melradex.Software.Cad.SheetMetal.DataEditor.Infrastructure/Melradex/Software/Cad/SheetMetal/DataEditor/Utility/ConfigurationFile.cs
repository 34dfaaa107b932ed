/*
 * Reads a plain-text settings file of "tag : value" lines lazily. The DataPath, Language and
 * UseInchUnits getters each call ReadConfiguration, which parses the whole file once and then sets
 * HasRead, so later reads return the cached fields. Changing Filename to a different value clears
 * HasRead, so the next getter parses the new file; the fields are not reset first, so a tag
 * missing from the new file keeps its earlier value. Blank lines, lines starting with ';' and
 * lines without a colon are skipped, unknown tags are ignored, and a repeated tag keeps its last
 * value.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Utility
{
    using System;
    using System.IO;
    using System.Text;

    public class ConfigurationFile
    {
        private bool useInchUnits;

        private string filename = string.Empty;

        private string dataPath = string.Empty;

        private string language = string.Empty;

        /// <summary>
        /// Filename stays empty here, so it must be set before any setting getter is read, because
        /// ReadConfiguration opens the file named by Filename.
        /// </summary>
        public ConfigurationFile()
        {
            this.HasRead = false;
        }

        public ConfigurationFile(string configurationFilename)
            : this()
        {
            this.filename = configurationFilename;
        }

        public string Filename
        {
            get
            {
                return this.filename;
            }

            set
            {
                // Assigning the same name keeps the cached values; only a different name forces
                // the next getter to read the file again.
                if (this.filename != value)
                {
                    this.filename = value;
                    this.HasRead = false;
                }
            }
        }

        public string DataPath
        {
            get
            {
                this.ReadConfiguration();
                return this.dataPath;
            }
        }

        public string Language
        {
            get
            {
                this.ReadConfiguration();
                return this.language;
            }
        }

        public bool UseInchUnits
        {
            get
            {
                this.ReadConfiguration();
                return this.useInchUnits;
            }
        }

        private bool HasRead { get; set; }

        private void ReadConfiguration()
        {
            // HasRead is set only after the loop ends, so if opening or reading throws, the flag
            // stays false and the next getter tries again.
            if (!this.HasRead)
            {
                using (StreamReader file = new StreamReader(this.Filename, Encoding.ASCII, false))
                {
                    var eof = false;
                    while (!eof)
                    {
                        var line = file.ReadLine();
                        if (line != null)
                        {
                            // Only spaces are stripped, so a line that starts with a tab before
                            // ';' is not treated as a comment; it is still dropped unless it
                            // contains a colon.
                            line = line.TrimStart(' ');
                            if (string.IsNullOrEmpty(line) || line.StartsWith(";"))
                            {
                                continue;
                            }

                            // Splits at the first colon, so any colon inside the value is kept, as
                            // in the drive letter of D:\Data.
                            var position = line.IndexOf(':');
                            if (position < 0)
                            {
                                continue;
                            }

                            // Example: '  melradex_datapath : "D:\Data"' gives tag
                            // MELRADEX_DATAPATH and value D:\Data once the quotes are trimmed.
                            var tag = line.Substring(0, position);
                            var value = line.Substring(position + 1);
                            tag = tag.TrimEnd();
                            // Uppercasing makes tag matching case-insensitive, so melradex_msglang
                            // and MELRADEX_MSGLANG select the same case.
                            tag = tag.ToUpper();
                            value = value.Trim();

                            switch (tag)
                            {
                                case "MELRADEX_DATAPATH":
                                    this.dataPath = this.GetPathFromValue(value);
                                    continue;
                                case "MELRADEX_MSGLANG":
                                    this.language = this.GetLanguageFromValue(value);
                                    continue;
                                case "MELRADEX_UNITS_INCH":
                                    this.useInchUnits = this.GetBoolFromValue(value);
                                    continue;
                            }
                        }
                        else
                        {
                            eof = true;
                        }
                    }

                    this.HasRead = true;
                }
            }
        }

        /// <summary>
        /// Trim('"') removes every quote at either end, so both "D:\Data" and ""D:\Data"" yield
        /// D:\Data, while spaces inside the quotes are kept.
        /// </summary>
        private string GetPathFromValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value.Trim('"');
        }

        /// <summary>
        /// Lowercases the code, so DE becomes de; this Trim repeats the one the caller already
        /// applied.
        /// </summary>
        private string GetLanguageFromValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var languageText = value.Trim();
            return languageText.ToLower();
        }

        /// <summary>
        /// Only the exact text 1 gives true; true, yes, 01 or any other text gives false.
        /// </summary>
        private bool GetBoolFromValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (value == "1")
            {
                return true;
            }

            return false;
        }
    }
}
