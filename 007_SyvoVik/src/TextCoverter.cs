/*
 * Rewrites legacy XML save records so that element names carry the Sr prefix the SaveRecord
 * properties use, and cleans strings for use as file names. XmlFileNeedsUpdating scans a file for
 * any old-style opening tag. ConvertXmlFile rewrites the file line by line through
 * ConvertXmlString. MakeSafe strips the characters the platform rejects in file or path names. All
 * of the work is plain text substitution applied per line, so the XML is never parsed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;

namespace SyvoVik
{

    /// <summary>
    /// This code converts the Ziosomer .xml saveRecord to have a leading "Sr" to match old version of Omni XML.
    /// </summary>
    public class TextCoverter
    {
        /// <summary>
        /// Returns false when the file is absent or when any read, conversion or write throws;
        /// otherwise it replaces the file's contents with the converted lines and returns true.
        /// </summary>
        public static bool ConvertXmlFile(string file)
        {
            if (!File.Exists(file))
                return false;

            try
            {
                var lines = new List<string>();
                using (StreamReader inputFile = File.OpenText(file))
                {
                    string curLine;
                    while ((curLine = inputFile.ReadLine()) != null)
                        lines.Add(curLine);
                }
                if (lines.Count > 0)
                {
                    for (int i = 0; i < lines.Count; i++)
                    {
                        lines[i] = ConvertXmlString(lines[i]);
                    }
                }

                // File.CreateText truncates the original file before the converted lines are
                // written back. WriteLine ends every line, the last included, with the platform
                // newline.
                using (StreamWriter outputFile = File.CreateText(file))
                    foreach (string depositLine in lines)
                        outputFile.WriteLine(depositLine);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// NIOPI-33
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string MakeSafe(string s)
        {
            // Removes every character listed as invalid for file names or paths, then trims
            // trailing dots and spaces and the surrounding whitespace; "run/1. " becomes "run1".
            // Input made only of invalid characters yields an empty string, and a null input
            // throws inside the try and yields "A".
            try
            {
                //http://stackoverflow.com/questions/309485/c-sharp-sanitize-file-name
                string invalid = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

                // The invalid characters are escaped and wrapped in brackets to form one character
                // class that matches any single one of them.
                Regex r = new Regex(string.Format
                    ("[{0}]", Regex.Escape(invalid)));

                return r.Replace(s, "").TrimEnd(new char[] { '.',' ' }).Trim();
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return "A";
            }

        }

        private static void HandleError(Exception exception)
        {
        }


        /// <summary>
        /// Reports whether a file still contains old-style element names, returning false for a
        /// missing file or on any read error.
        /// </summary>
        public static bool XmlFileNeedsUpdating(string file)
        {
            if (!File.Exists(file))
                return false;

            try
            {
                bool needsUpdating = false;
                using (StreamReader inputFile = File.OpenText(file))
                {
                    string curLine;
                    while ((curLine = inputFile.ReadLine()) != null)
                    {

                        // A line containing "<Aperture" is skipped whole, so an Aperture tag alone
                        // never marks the file for update, and other tags on the same line are not
                        // examined.
                        if (curLine.Contains("<Aperture"))
                            continue;

                        // Matches are substring checks on "<Name", so a converted tag such as
                        // "<SrDilution" does not match, while any tag whose name merely begins
                        // with one of these names does; the scan stops at the first hit.
                        if (curLine.Contains("<Dilution"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<ElectrolyteID"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<Experiment"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<FileName"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<Notes"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<PartNumber"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<Pressure"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<RawConcentration"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<SampleName"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<Size"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<Type"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<ZetaPotential"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<RecordTime"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<BandwidthFilter"))
                        {
                            needsUpdating = true;
                            break;
                        }

                        if (curLine.Contains("<BandwidthFilterOn"))
                        {
                            needsUpdating = true;
                            break;
                        }

                    }

                }

                return needsUpdating;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Renames known elements by ordered text replacement on one string. The opening patterns
        /// omit '&gt;' so tags with attributes are renamed too: "&lt;Pressure
        /// unit=\"x\"&gt;3&lt;/Pressure&gt;" becomes "&lt;SrPressure
        /// unit=\"x\"&gt;3&lt;/SrPressure&gt;". Already converted text is left as it is, because
        /// "Sr" sits between '&lt;' and each name.
        /// </summary>
        public static string ConvertXmlString(string initialString)
        {
            StringBuilder builder = new StringBuilder(initialString);

            builder.Replace("<Aperture", "<SrAperture");
            builder.Replace("</Aperture>", "</SrAperture>");
            builder.Replace("<Dilution", "<SrDilution");
            builder.Replace("</Dilution>", "</SrDilution>");
            builder.Replace("<ElectrolyteID", "<SrElectrolyteID");
            builder.Replace("</ElectrolyteID>", "</SrElectrolyteID>");
            builder.Replace("<Experiment", "<SrExperiment");
            builder.Replace("</Experiment>", "</SrExperiment>");
            builder.Replace("<FileName", "<SrFileName");
            builder.Replace("</FileName>", "</SrFileName>");

            builder.Replace("<Notes", "<SrNotes");
            builder.Replace("</Notes>", "</SrNotes>");
            builder.Replace("<PartNumber", "<SrPartNumber");
            builder.Replace("</PartNumber>", "</SrPartNumber>");
            builder.Replace("<Pressure", "<SrPressure");
            builder.Replace("</Pressure>", "</SrPressure>");
            builder.Replace("<RawConcentration", "<SrRawConcentration");
            builder.Replace("</RawConcentration>", "</SrRawConcentration>");
            builder.Replace("<SampleName", "<SrSampleName");
            builder.Replace("</SampleName>", "</SrSampleName>");

            builder.Replace("<Size", "<SrSize");
            builder.Replace("</Size>", "</SrSize>");
            builder.Replace("<Type", "<SrType");
            builder.Replace("</Type>", "</SrType>");
            // ZetaPotential is renamed to SrMembraneCharge rather than given a prefixed form,
            // matching the SaveRecord property of that name.
            builder.Replace("<ZetaPotential", "<SrMembraneCharge");
            builder.Replace("</ZetaPotential>", "</SrMembraneCharge>");
            builder.Replace("<RecordTime", "<SrRecordTime");
            builder.Replace("</RecordTime>", "</SrRecordTime>");
            // This replacement also turns "<BandwidthFilterOn" into "<SrBandwidthFilterOn", so the
            // opening replacement below finds nothing left. The closing tag still needs its own
            // step, because "</BandwidthFilter>" requires '>' right after the name.
            builder.Replace("<BandwidthFilter", "<SrBandwidthFilter");
            builder.Replace("</BandwidthFilter>", "</SrBandwidthFilter>");

            builder.Replace("<BandwidthFilterOn", "<SrBandwidthFilterOn");
            builder.Replace("</BandwidthFilterOn>", "</SrBandwidthFilterOn>");
            
            return builder.ToString();
        }
    }
}
