using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public partial class ExportContext : ExportContextBase
    {
        /// <summary>
        /// Maps a stereotype id to its default state, so exported entities can reference their
        /// lifecycle state.
        /// </summary>
        private IDictionary<long, IState> stereoTypeIdToDefaultState;
    }
}
