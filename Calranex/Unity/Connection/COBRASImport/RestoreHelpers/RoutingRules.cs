/*
 * Declares an empty RoutingRules class with only a parameterless constructor.
 */
namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    class RoutingRules    
    {
        public RoutingRules()
        {
        }
    }
}
