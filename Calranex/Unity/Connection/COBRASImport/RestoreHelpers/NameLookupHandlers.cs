using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Restores directory (name lookup) handlers in two passes; the second also points their exits
    /// at the restored or mapped handlers.
    /// </summary>
    public class NameLookupHandlers : TwoPassObjectRestore
    {
        public NameLookupHandlers(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
            : base(pObjectStatusUpdate, pRecordedStreams, "NameLookupHandlers", "directory handler", "directoryhandler", UnityObjectType.NameLookupHandler)
        {
        }

        protected override string DefaultPartitionObjectId => FormChooseTemplates.Default.GetDirectoryHandlerPartitionObjectId;

        public void FirstPassNameLookupHandlerCreation() => CreateNewObjects("FirstPassNameLookupHandlerCreation");

        public void SecondPassNameLookupHandlerModification() => UpdateObjects("SecondPassNameLookupHandlerModification");

        protected override void AddObjectParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow, bool pCreating)
        {
            if (!pCreating)
            {
                AddExitDestinationParams(pDb, pRow);
            }
        }

        /// <summary>
        /// Where a caller goes on exit, no input, no selection and 0: the restored or mapped call
        /// handler, directory handler or interview handler. One that can't be found is logged and
        /// left as the server's default.
        /// </summary>
        private static void AddExitDestinationParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            foreach (var exit in new[] { "Exit", "NoInput", "NoSelection", "Zero" })
            {
                var mdbObjectId = pRow[exit + "ObjectId"].ToString();
                if (mdbObjectId.Length == 0)
                {
                    continue;
                }

                string newObjectId = "";
                if (new[] { UnityObjectType.CallHandler, UnityObjectType.NameLookupHandler, UnityObjectType.InterviewHandler }
                        .Any(type => DirectoryBackupDatabaseFunctions.GetNewObjectId(mdbObjectId, type, out newObjectId, false)))
                {
                    pDb.AddCommandParam("p" + exit + "_TargetHandlerObjectId", IfxType.Char, newObjectId);
                }
                else
                {
                    Logger.Log("(warning) could not resolve the " + exit + " destination of the directory handler - objectid=" + mdbObjectId, true, true);
                }
            }
        }
    }
}
