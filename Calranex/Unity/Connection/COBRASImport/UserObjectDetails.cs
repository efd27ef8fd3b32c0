/*
 * Plain public fields for one user's identity and names, including a call handler id, with no
 * logic or checks.
 */
namespace Calranex.Unity.Connection.COBRASImport
{
    public class UserObjectDetails
    {
        public string Alias;
        public string ObjectId;
        public string CallHandlerObjectId;
        public string DisplayName;
        public string Extension;
        public string FirstName;
        public string LastName;
        public bool IsTemplate;
    }
}
