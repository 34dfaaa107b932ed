using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// Stellt Informationen zum Copyright bereit.
    /// </summary>
    public class CopyrightInformation : ICopyrightInformation
    {
        /// <summary>
        /// Leaves Text and Link null until they are set.
        /// </summary>
        public CopyrightInformation()
        {
        }

        public CopyrightInformation(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Link is set only by this overload; the other constructors leave it null.
        /// </summary>
        public CopyrightInformation(string text, string link)
        {
            Text = text;
            Link = link;
        }

        public string Text { get; set; }

        public string Link { get; set; }
    }
}
