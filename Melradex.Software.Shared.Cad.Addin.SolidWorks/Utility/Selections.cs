/*
 * Reads a document's current selection through its selection manager, stepping through the
 * selected objects by index under one mark. One method keeps only the objects that are components
 * themselves; the other maps each selected object to the component holding it.
 */
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melradex.Software.Shared.Cad.Addin.SolidWorks.Utility
{
    /// <summary>
    /// The components selected in a document; mark -1 takes every selection mark.
    /// </summary>
    public static class Selections
    {
        /// <summary>The selected components themselves.</summary>
        public static List<Component2> GetSelectedComponents(ModelDoc2 modelDocument, int mark)
        {
            SelectionMgr selection = (SelectionMgr)modelDocument.SelectionManager;
            List<Component2> components = new List<Component2>();
            // Indexes start at 1, and the loop runs up to and including the count for this mark;
            // with nothing selected, the list comes back empty.
            for (int index = 1; index <= selection.GetSelectedObjectCount2(mark); index++)
            {
                // Faces, edges and other selection types are skipped, so only whole-component
                // selections are cast.
                if (selection.GetSelectedObjectType3(index, mark) == (int)swSelectType_e.swSelCOMPONENTS)
                {
                    components.Add((Component2)selection.GetSelectedObject6(index, mark));
                }
            }
            return components;
        }

        /// <summary>The components the selected objects (faces, features, ...) belong to, each once.</summary>
        public static List<Component2> GetComponentOfSelectedObjects(ModelDoc2 modelDocument, int mark)
        {
            SelectionMgr selection = (SelectionMgr)modelDocument.SelectionManager;
            List<Component2> components = new List<Component2>();
            for (int index = 1; index <= selection.GetSelectedObjectCount2(mark); index++)
            {
                Component2 component = selection.GetSelectedObjectsComponent4(index, mark);
                // Objects with no component give null and are left out. Two faces of one part add
                // that part's component only once, because Contains keeps the first entry.
                if (component != null && !components.Contains(component))
                {
                    components.Add(component);
                }
            }
            return components;
        }
    }
}
