/*
 * Objects that expose all attribute definitions that apply to them.
 */
using System.Collections.Generic;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces
{
    public interface IHasAttributes
    {
        ICollection<IAttributeDefinition> GetAllAttributeDefinitions();
    }
}
