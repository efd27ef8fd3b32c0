/*
 * Holds one mapping between an object in the backup (Old fields) and its chosen counterpart on the
 * destination (New fields). The partition page fills only ids and descriptions.
 */
namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// General user class used for mapping purposes.  
    /// 
    /// </summary>
    public class MappingObjectDetails
    {
        
        public string OldObjectId;
        public string OldObjectDescription;
        public string OldObjectExtension;
        public bool IsTemplate;

        public string NewObjectId;
        public string NewObjectDescription;
        public string NewObjectExtension;
        public string NewObjectPartitionObjectId;
        public string NewObjectSearchSpaceObjectId;



    }
}
