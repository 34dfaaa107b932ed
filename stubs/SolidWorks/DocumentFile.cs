// Stands in for SolidWorks: reads and writes the stand-in's documents in a text format of its own.
//
// One entry per line; blank lines and lines starting with '#' are ignored; numbers use the invariant
// culture; the last field of a line takes the rest of it (it may hold spaces).
//
//   type part|assembly                                  the first entry
//   version <major revision>                            the revision that saved it (year minus 1992); none: the
//                                                       running one; a later one makes it a future version
//   configuration <name>                                one per configuration, the first is the active one
//                                                       (none: one named "Default")
//   preference <swUserPreferenceIntegerValue_e name or number> <integer>    e.g. preference swUnitSystem 0
//   toggle <swUserPreferenceToggle_e name or number> true|false
//   feature <type> frozen|- <name>                      the feature tree from top to bottom
//   dimension <name> linear|angular|integer [driven] <value per configuration ...>
//                                                       a dimension of the last feature; SI values (m, rad);
//                                                       missing values repeat the last one; "driven": a
//                                                       reference dimension; the dimensions of a feature of
//                                                       type EqnFolder are the global variables
//   attribute <definition> hidden|- <instance name>     an attribute instance, a feature of type "Attribute"
//   parameter <name> double|integer|string <value>      a parameter of the last attribute
//   component <state> virtual|- <file>                  assemblies: a top-level component; <state> is a
//                                                       swComponentSuppressionState_e name without "swComponent"
//                                                       (Suppressed, Lightweight, FullyLightweight, Resolved,
//                                                       FullyResolved, FullyLoaded); <file> is absolute or
//                                                       relative to the document's folder
//
// Example:
//   type part
//   configuration Default
//   configuration Long
//   preference swUnitSystem 0
//   feature OriginProfileFeature - Origin
//   feature Extrusion - Boss-Extrude1
//   dimension MelradexLength linear 0.1 0.25
//   attribute ComponentManager.ComponentIdentification hidden ComponentIdentification
//   parameter ComponentGuid string 5d0c…
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SolidWorks.Interop.swconst;

namespace SolidWorks.StandIn
{
    public static class DocumentFile
    {
        static readonly string[] Kinds = { "", "linear", "angular", "integer" };
        static readonly string[] ParameterTypes = { "double", "integer", "string" };
        const string StatePrefix = "swComponent";

        /// <summary>Reads a document; with an application the models of its resolved components are loaded too.</summary>
        public static SwDocument Read(string path, SwApplication app)
        {
            path = Path.GetFullPath(path);
            string folder = Path.GetDirectoryName(path);
            SwDocument doc = null;
            SwFeature feature = null;
            SwAttribute attribute = null;
            int number = 0;
            foreach (string text in File.ReadAllLines(path))
            {
                number++;
                string line = text.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (doc == null && f[0] != "type") throw new FormatException("'type' must come first");
                    switch (f[0])
                    {
                        case "type":
                            doc = f[1] == "part" ? new SwPart(app, path) : f[1] == "assembly" ? (SwDocument)new SwAssembly(app, path) : throw new FormatException("unknown type");
                            break;
                        case "version":
                            doc.Version = int.Parse(f[1], CultureInfo.InvariantCulture);
                            break;
                        case "configuration":
                            doc.Configurations.Add(Rest(line, 1));
                            break;
                        case "preference":
                            doc.Preferences[EnumValue<swUserPreferenceIntegerValue_e>(f[1])] = int.Parse(f[2], CultureInfo.InvariantCulture);
                            break;
                        case "toggle":
                            doc.Toggles[EnumValue<swUserPreferenceToggle_e>(f[1])] = bool.Parse(f[2]);
                            break;
                        case "feature":
                            feature = doc.AddFeature(Rest(line, 3), f[1], f[2] == "frozen");
                            break;
                        case "dimension":
                            int kind = Array.IndexOf(Kinds, f[2]);
                            if (kind < 1) throw new FormatException("unknown dimension kind");
                            bool driven = f.Length > 3 && f[3] == "driven";
                            feature.Dimensions.Add(new SwDimension(feature, f[1], (swDimensionParamType_e)kind, f.Skip(driven ? 4 : 3).Select(v => double.Parse(v, CultureInfo.InvariantCulture))) { Driven = driven });
                            break;
                        case "attribute":
                            feature = null;
                            attribute = new SwAttribute(f[1], doc.AddFeature(Rest(line, 3), "Attribute", false));
                            attribute.Feature.Hidden = f[2] == "hidden";
                            break;
                        case "parameter":
                            int type = Array.IndexOf(ParameterTypes, f[2]);
                            if (type < 0) throw new FormatException("unknown parameter type");
                            attribute.Parameters.Add(new SwParameter(attribute, f[1], (swParamType_e)type, Rest(line, 3)));
                            break;
                        case "component":
                            var state = (swComponentSuppressionState_e)Enum.Parse(typeof(swComponentSuppressionState_e), StatePrefix + f[1]);
                            ((SwAssembly)doc).Add(Path.GetFullPath(Path.Combine(folder, Rest(line, 3))), state, f[2] == "virtual");
                            break;
                        default:
                            throw new FormatException("unknown entry '" + f[0] + "'");
                    }
                }
                catch (Exception ex) when (!(ex is FileNotFoundException))
                {
                    throw new FormatException(string.Format("{0}({1}): {2}", path, number, ex.Message), ex);
                }
            }
            if (doc == null) throw new FormatException(path + ": no 'type' entry");
            if (doc.Configurations.Count == 0) doc.Configurations.Add("Default");
            foreach (SwDimension dimension in doc.Features.SelectMany(x => x.Dimensions))
                while (dimension.Values.Count < doc.Configurations.Count) dimension.Values.Add(dimension.Values.LastOrDefault());
            return doc;
        }

        /// <summary>Writes a document to a file.</summary>
        public static void Write(SwDocument doc, string path)
        {
            var w = new StringBuilder();
            w.AppendLine("type " + (doc is SwAssembly ? "assembly" : "part"));
            if (doc.Version != 0) w.AppendLine("version " + doc.Version.ToString(CultureInfo.InvariantCulture));
            foreach (string configuration in doc.Configurations) w.AppendLine("configuration " + configuration);
            foreach (var p in doc.Preferences) w.AppendLine("preference " + EnumName<swUserPreferenceIntegerValue_e>(p.Key) + " " + p.Value.ToString(CultureInfo.InvariantCulture));
            foreach (var t in doc.Toggles) w.AppendLine("toggle " + EnumName<swUserPreferenceToggle_e>(t.Key) + " " + (t.Value ? "true" : "false"));
            foreach (SwFeature feature in doc.Features)
            {
                if (feature.Attribute != null)
                {
                    w.AppendLine("attribute " + feature.Attribute.DefinitionName + " " + (feature.Hidden ? "hidden" : "-") + " " + feature.Name);
                    foreach (SwParameter p in feature.Attribute.Parameters)
                        w.AppendLine(("parameter " + p.Name + " " + ParameterTypes[(int)p.Type] + " " + p.Value).TrimEnd());
                    continue;
                }
                w.AppendLine("feature " + feature.Type + " " + (feature.Frozen ? "frozen" : "-") + " " + feature.Name);
                foreach (SwDimension d in feature.Dimensions)
                    w.AppendLine("dimension " + d.Name + " " + Kinds[(int)d.Kind] + (d.Driven ? " driven " : " ") + string.Join(" ", d.Values.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
            }
            foreach (SwComponent c in (doc as SwAssembly)?.Components ?? new List<SwComponent>())
                w.AppendLine("component " + c.State.ToString().Substring(StatePrefix.Length) + " " + (c.IsVirtual ? "virtual" : "-") + " " + c.Path);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, w.ToString());
        }

        /// <summary>The line without its first <paramref name="skip"/> fields.</summary>
        static string Rest(string line, int skip)
        {
            string[] parts = line.Split(new[] { ' ', '\t' }, skip + 1, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > skip ? parts[skip].Trim() : "";
        }

        static int EnumValue<T>(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : (int)Enum.Parse(typeof(T), text);
        }

        static string EnumName<T>(int value) { return Enum.IsDefined(typeof(T), value) ? Enum.GetName(typeof(T), value) : value.ToString(CultureInfo.InvariantCulture); }
    }
}
