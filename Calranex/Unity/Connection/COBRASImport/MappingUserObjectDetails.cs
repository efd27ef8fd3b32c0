/*
 * Holds one user from the backup (Old fields) and the destination user it maps to (New fields),
 * plus that destination user's primary call handler id.
 */
namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// User object class used for user mapping purposes
    /// </summary>
    public class MappingUserObjectDetails
    {
        public string OldUserObjectId;
        public string OldUserDisplayName;
        public string OldUserAlias;
        public string OldUserExtension;    

        public string NewUserObjectId;
        public string NewUserDisplayName;
        public string NewUserAlias;
        public string NewUserExtension;
        public string NewPrimaryCallHandlerObjectId;

    
    }
}
