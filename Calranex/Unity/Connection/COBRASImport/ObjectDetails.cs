/*
 * Plain public fields describing one directory object, with no logic or checks.
 */
namespace Calranex.Unity.Connection.COBRASImport
{
    public class ObjectDetails
    {
        public string Alias;
        public string ObjectId;
        public string DisplayName;
        public string DtmfAccessId;
        public bool IsTemplate;
    }
}
