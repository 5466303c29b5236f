/*
 * Supplies the fixed XML namespace string used for entity elements.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public static class XmiConstants
    {
        public static string EntitiesNamespace
        {
            get { return "http://www.ixtevo.de/ObjectiF/Entities"; }
        }
    }
}
