using System.Collections.Generic;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Utility
{
	public class CopyrightsCollector : ICopyrightsCollector
	{
		private readonly List<ICopyrightInformation> copyrights = new List<ICopyrightInformation>();

		internal IList<ICopyrightInformation> List
		{
			get { return copyrights; }
		}

		public void Add(ICopyrightInformation item)
		{
			// Null items are ignored, so Add never stores null.
			if (item != null)
			{
				copyrights.Add(item);
			}
		}
	}
}
