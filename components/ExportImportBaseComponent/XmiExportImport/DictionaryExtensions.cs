using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key; one made by create is added first when there is none.
        /// </summary>
        internal static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> create)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = create();
                dictionary.Add(key, value);
            }

            return value;
        }
    }
}
