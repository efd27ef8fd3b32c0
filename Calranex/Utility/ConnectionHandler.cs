/*
 * Plain data holders for a user and a handler, each carrying object ids and display fields, with a
 * ToString that renders a one-line label.
 */
namespace Calranex.Utility
{
    public class ConnectionUser
    {
        public string ObjectId;
        public string PrimaryCallHandlerObjectId;
        public string LocationObjectId;
        public string DisplayName;
        public string Alias;
        public string PrimaryExtension;

        public string FirstName;
        public string LastName;

        public override string ToString()
        {
            // The first and last names are joined with no space, so "First", "Last", alias "fl"
            // and extension 100 give "FirstLast [fl], x100".
            return string.Format("{0}{1} [{2}], x{3}", FirstName, LastName, Alias, PrimaryExtension);
        }
    }

    public class ConnectionHandler
    {
        public string ObjectId;
        public string LocationObjectId;
        public string DisplayName;
        public string Extension;

        public UnityObjectType HandlerType;

        public override string ToString()
        {
            // The handler type prints by its enum name inside brackets.
            return string.Format("{0} x{1} [{2}]", DisplayName, Extension, HandlerType.ToString());
        }
    }
}
