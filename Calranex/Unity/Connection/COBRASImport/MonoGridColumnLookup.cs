using System;
using System.Linq;
using System.Windows.Forms;
using HarmonyLib;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// The pages look grid columns up by name in any case ("Alias", "alias"), as .NET allows. Mono's
    /// DataGridView matches column names case-sensitively, so under Mono the lookup is patched to
    /// ignore case, as it does on .NET.
    /// </summary>
    internal static class MonoGridColumnLookup
    {
        private static bool _applied;

        internal static void Apply()
        {
            if (_applied || Type.GetType("Mono.Runtime") == null) return;
            _applied = true;
            var harmony = new Harmony("COBRASImport.GridColumnLookup");
            var collection = typeof(DataGridViewColumnCollection);
            harmony.Patch(AccessTools.Method(collection, "get_Item", new[] { typeof(string) }),
                          prefix: new HarmonyMethod(typeof(MonoGridColumnLookup), nameof(FindColumn)));
            harmony.Patch(AccessTools.Method(collection, "Contains", new[] { typeof(string) }),
                          prefix: new HarmonyMethod(typeof(MonoGridColumnLookup), nameof(ContainsColumn)));
        }

        private static DataGridViewColumn Lookup(DataGridViewColumnCollection pColumns, string pName) =>
            pColumns.Cast<DataGridViewColumn>().FirstOrDefault(c => string.Equals(c.Name, pName, StringComparison.OrdinalIgnoreCase));

        private static bool FindColumn(DataGridViewColumnCollection __instance, string columnName, ref DataGridViewColumn __result)
        {
            __result = Lookup(__instance, columnName);
            return false;
        }

        private static bool ContainsColumn(DataGridViewColumnCollection __instance, string columnName, ref bool __result)
        {
            __result = Lookup(__instance, columnName) != null;
            return false;
        }
    }
}
