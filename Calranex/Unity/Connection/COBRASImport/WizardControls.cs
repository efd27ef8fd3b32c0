/*
 * Holds a fixed table of the import wizard's pages and decides which page comes before or after
 * each one. The static constructor fills a dictionary keyed by lower-case form name with each
 * page's number, title strings and description text. The label, description and title-bar getters
 * read from that dictionary, and each answers "ERROR" for a name it does not hold.
 * GetNextPageInWizard and GetPreviousPageInWizard lower the current form's name and return the
 * shared Default instance of the neighbouring page, choosing the branch from
 * GlobalItems.RestoreMode, the backed-up version and the backup database revision. Branches in one
 * switch are paired with reverse branches in the other, so changing a route means editing both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport.WizardPages;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// This static class contains the data for all the wizard pages that COBRAS will use for navigation 
    /// </summary>
    public static class WizardControls
    {
        /// <summary>
        /// Maps a lower-case form name to its PageDetails. Every key is written in lower case, and
        /// the getters lower the incoming name, so lookups match however the caller capitalises it.
        /// The static constructor fills it once, and the rest of this class only reads it.
        /// </summary>
        private static Dictionary<string, PageDetails> _wizardPageList;

        /// <summary>
        /// Class constructor
        /// </summary>
        static WizardControls()
        {
            // Runs once, before the first use of any member, so the table exists before any getter
            // is called. Dictionary.Add throws on a repeated key. Thrown here, that exception
            // surfaces as a TypeInitializationException and leaves every member of this class
            // unusable for the rest of the process, so each new key must be unique.
            GenerateWizardPageList();
        }

        /// <summary>
        /// This generates the wizard page list for navigation and labeling and stores it in a static dictionary
        /// </summary>
        private static void GenerateWizardPageList()
        {
            // Each entry passes a title, a page number, the text shown on the page and a second
            // title string, with empty strings where a page has none. Page numbers run 1 to 47 in
            // the order of these calls, not in the order the routing switches visit pages. For
            // example, search spaces (41) leads to routing rule conflicts (42), then custom key
            // map links (45), then notification templates (43).
            _wizardPageList = new Dictionary<string, PageDetails>();

            // The start of the route; GetPreviousPageInWizard returns null for this name.
            _wizardPageList.Add("formmain", new PageDetails("Select Restore Options", 1, // Description of what the page wants you to do
                "The COBRAS import utility works in conjunction with the COBRAS export tool to allow restores, moves and migrations of Subscribers, Call Handlers, Interview handlers, Schedules and/or Public Distribution Lists and their membership information.  In the following wizard pages you will select which objects you wish to restore onto the Unity Connection server and then be asked to resolve all conflicts and missing links associated with those items you choose to restore.", ""));

            // From here on most selection pages pass a non-empty last string. When the mode is not
            // Briefcase, GetWizardPageLabel shows AlternatePageTitle whenever that property is
            // non-empty.
            _wizardPageList.Add("formchoosesubscribers", new PageDetails("Choose Subscribers to Restore", 2, "", "Choose Subscribers to Move"));

            _wizardPageList.Add("formchoosehandlers", new PageDetails("Choose Call Handlers to Restore", 3, "", "Choose Call Handlers to Copy"));

            _wizardPageList.Add("formchoosepostgreetingrecordings", new PageDetails("Choose Post Greeting Recordings to Restore", 4, "", "Choose Post Greeting Recordings to Copy"));

            _wizardPageList.Add("formchooseinterviewers", new PageDetails("Choose Interview Handlers to Restore", 5, "", "Choose Interview Handlers to Copy"));

            _wizardPageList.Add("formchoosedirectoryhandlers", new PageDetails("Choose Directory Handlers to Restore", 6, "", "Choose Directory Handlers To Copy"));

            _wizardPageList.Add("formchoosecustomkeymaps", new PageDetails("Choose Custom Key Maps to Restore", 7,
                "Your backup contains information about the custom key mapping conversations you had configured on the system you backed up.  You can choose to restore those mappings for any of the key map conversation you like, or all of them if you prefer.  Note, however, that your existing mappings you may have defined on the target Connection system will be REPLACED with those mappings from the backup for each custom map you choose to restore.  Any key maps you choose NOT to restore will not be touched.", "Choose Custom Key Maps to Copy"));

            // Reached from the directory handler page for older non-Connection backups, and from
            // the custom key map page in every mode except hot mode. The hot-mode forward route
            // passes it by.
            _wizardPageList.Add("formchoosedistributionlists", new PageDetails("Choose Distribution Lists to Restore", 8, "", ""));

            _wizardPageList.Add("formchooseconfigurationsettings", new PageDetails("Select Configuration Settings to Restore", 9, "Choose which configuration settings to update on the target Connection server.  You can select multiple rows and use the 'select all' checkbox to check or uncheck blocks of settings if you like.  NOTE: If restoring to a later version of connection restoring settings is NOT recommended as defaults have likely changed.", ""));

            _wizardPageList.Add("formchooseuserswithoutmailboxes", new PageDetails("Choose Users without Mailboxes to Restore", 10, "", "Choose Users without Mailboxes to Copy"));

            _wizardPageList.Add("formchooseschedules", new PageDetails("Choose Schedules to Restore", 11, "", "Choose Schedules to Copy"));

            _wizardPageList.Add("formchooseroutingrules", new PageDetails("Choose Routing Rules to Restore", 12, "", "Choose Routing Rules To Copy"));
            _wizardPageList.Add("formroutingruleplacement", new PageDetails("Insert Restored Routing Rules", 13, "", ""));
            // The forward route reaches this page only in hot mode, from schedules or routing
            // rules. In that mode GetPreviousPageInWizard returns null for the templates page that
            // follows it, so going Back cannot re-enter the pages before it.
            _wizardPageList.Add("formbuildmigrationdatabase", new PageDetails("Build Migration Database", 14, "WARNING: When you hit the 'Next' button COBRAS will create a backup that contains the objects you've selected to copy or move to the remote Connection server as well as additional objects that those handlers, users and interviewers may reference.  This may take a while and you cannot exit out of it.  This will NOT backup your entire Unity directory and will not get any messages.  When it's complete you will be able to continue with the migration wizard.", ""));

            _wizardPageList.Add("formchoosetemplates", new PageDetails("Select Templates to Use", 15, "COBRAS will use the following templates or partitions when creating new objects only - they will be used to fill in information not included in the backup.  For instance when restoring from an older Unity installation many data items in Connection will not be represented in the backup and the template will be used to fill those in.  In particular the partition that an object's extension will be created when creating new objects from a Unity restore are determined by your selections on this page.", ""));

            _wizardPageList.Add("formcorporateemailchoice", new PageDetails("Select to Restore Corporate Email", 16, "The backup you are restoring includes corporate email addresses in it.  You can choose to include that information for new users created in Unity Connection or not.", ""));

            _wizardPageList.Add("formlinkresolutionpartitions", new PageDetails("Resolve Partition References", 17, "This table includes a list of partitions that are referenced by the subscribers, name lookup handlers and call handlers you've selected to restore.  Please resolve all unmapped entries by selecting a partition on the voice mail system to use for that item before continuing.  The Refresh button can be used to force the grid to update the list of available partitions if you change this on the voice mail server while COBRAS is running.", ""));

            _wizardPageList.Add("formconflictresolutioncallhandlers", new PageDetails("Resolve Call Handler Conflicts", 18, "Select what action to take for all call handlers selected for restore that conflict with existing objects in the voice mail database.  All conflicts with extensions or display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect a handler you do not wish to restore, however any options you've made for overwriting existing call handlers on this page will be lost.", ""));

            _wizardPageList.Add("formconflictresolutionsubscribers", new PageDetails("Resolve Users With Mailboxes Conflicts", 19, "Select what action to take for all users with mailboxes selected for restore that conflict with existing objects in the voice mail database.  All conflicts with extensions or alias must be resolved before continuing.  You can use the 'previous' button to go back and unselect a user you do not wish to restore, however any options you've made for overwriting an existing user on this page will be lost.", ""));

            _wizardPageList.Add("formconflictresolutionuserswithoutmailboxes", new PageDetails("Resolve Users Without Mailboxes Conflicts", 20, "Select what action to take for all users without mailboxes selected for restore.", ""));

            _wizardPageList.Add("formconflictresolutionsubscribershotmode", new PageDetails("Resolve Users With Mailboxes Extension Conflicts", 21, "Select what action to take for all users with mailboxes selected to move that conflict with existing objects on the target Connection server.  All conflicts with extensions must be resolved before continuing.  NOTE that these users will be MOVED to the target Connection server in hot mode, not copied as other objects are.", ""));

            _wizardPageList.Add("formconflictresolutiondistributionlists", new PageDetails("Resolve Distribution List Conflicts", 22, "Select what action to take for all public distribution lists selected for restore that conflict with existing objects in the voice mail database.  All conflicts with extensions, alias or display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect a distribution list you do not wish to restore, however any options you've made for adding members to an existing list on this page will be lost.", ""));

            _wizardPageList.Add("formconflictresolutioninterviewers", new PageDetails("Resolve Interview Handler Conflicts", 23, "Select what action to take for all interview handlers selected for restore that conflict with existing objects in the voice mail database.  All conflicts with extensions or display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect an interview handler you do not wish to restore, however any options you've made for mapping to remote interview handlers on this page will be lost.", ""));

            _wizardPageList.Add("formconflictresolutiondirectoryhandlers", new PageDetails("Resolve Directory Handler Conflicts", 24, "Select what action to take for all directory handlers selected for restore that conflict with existing objects in the voice mail database.  All conflicts with extensions or display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect a directory handler you do not wish to restore, however any options you've made for mapping to remote directory handlers on this page will be lost.", ""));

            _wizardPageList.Add("formconflictresolutionpostgreetingrecordings", new PageDetails("Resolve Post Greeting Recording Conflicts", 25, "Select what action to take for all post greeting recordings selected for restore that conflict with existing objects in the voice mail database.  All conflicts with display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect a post greeting recording you do not wish to restore, however any options you've made for overwriting existing greetings on this page will be lost.", ""));

            _wizardPageList.Add("formconflictresolutionschedules", new PageDetails("Resolve Schedule Conflicts", 26, "Select what action to take for all schedules selected for restore that conflict with existing objects in the voice mail database.  All conflicts with extensions or display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect a schedule you do not wish to restore, however any options you've made for overwriting existing schedules on this page will be lost.", ""));

            _wizardPageList.Add("formusermovereplacementmap", new PageDetails("Select Replacements for Moving Users", 27, "When moving users from one Connection server to another in a network, the user on the source Connection server is removed.  References to this user must be redirected to another user on the source server.  You must select a replacement for each user you plan to move - you may choose the same user for all replacements if you like.  References to moving users as a message recipient will be preserved without using the replacement users you select here.  In other words the users you are moving will still receive messages from call handlers and interviewers you've configured to send them messages even after they move.", ""));
            _wizardPageList.Add("formlinkresolutionschedules", new PageDetails("Resolve Schedule References", 28, "This table includes a list of Schedules that are referenced by the subscribers and call handlers you've selected to restore that are not being restored themselves.  COBRAS attempts to make a best-fit guess for which Schedules on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a Schedule on the voice mail system to use for that item before continuing.", ""));

            _wizardPageList.Add("formlinkresolutionpostgreetingrecordings", new PageDetails("Resolve Greeting References", 29, "This table includes a list of custom greeting recordings used for post greeting or post message recordings that are referenced by the subscribers and call handlers you've selected to restore that are not being restored themselves.  COBRAS attempts to make a best-fit guess for which greeting on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a post greeting recording on the voice mail system to use for that item before continuing.", ""));

            _wizardPageList.Add("formlinkresolutionswitches", new PageDetails("Resolve Phone System References", 30, "This table includes a list of Switches that are referenced by the subscribers and call handlers you've selected to restore.  If more than one switch is installed on the voice mail system, they can be found in the drop down in the list by clicking on the down arrow on the right.  Please resolve all unmapped entries by selecting a Switch on the voice mail system to use for that item before continuing.  The Refresh button can be used to force the grid to update the list of available switches if you change this on the voice mail server while COBRAS is running.", ""));

            _wizardPageList.Add("formlinkresolutionexternalservices", new PageDetails("Resolve External Service References", 31, "This table includes a list of external services (meeting servers and external messaging servers) that are referenced by the subscribers you've selected to restore that are being created as new.  COBRAS includes all the external services on the voice mail server in the drop down list available in the grid on the right.  Please resolve all unmapped entries by selecting an external service of the same type on the voice mail system to use for that item before continuing.  The refresh button will force a rebuild of the list of available external services if you edit them on the voice mail server while COBRAS is running.", ""));

            _wizardPageList.Add("formlinkresolutionmessagestores", new PageDetails("Resolve Message Store References", 32, "This table includes a list of message stores that are referenced by the subscribers you've selected to restore.  If more than one message store is installed on the voice mail system, they can be found in the drop down in the list by clicking on the down arrow on the right.  Please resolve all unmapped entries by selecting a message store on the voice mail system to use for that item before continuing.  The Refresh button can be used to force the grid to update the list of available message stores if you change this on the voice mail server while COBRAS is running.", ""));
            _wizardPageList.Add("formlinkresolutionsmmp", new PageDetails("Resolve SMPP References", 33, "This table includes a list of SMMP providers that are referenced by the subscribers you've selected to restore.  If more than one SMMP Provider is installed on the voice mail system, they can be found in the drop down in the list by clicking on the down arrow on the right.  Please resolve all unmapped entries by selecting a provider on the voice mail system to use for that item before continuing.  The Refresh button can be used to force the grid to update the list of available SMMP providers if you change this on the voice mail server while COBRAS is running.", ""));

            _wizardPageList.Add("formlinkresolutionfax", new PageDetails("Resolve Fax References", 34, "This table includes a list of fax servers that are referenced by the subscribers you've selected to restore.  If more than one fax server is installed on the voice mail system, they can be found in the drop down in the list by clicking on the down arrow on the right.  Please resolve all unmapped entries by selecting a fax server on the voice mail system to use for that item before continuing.  The Refresh button can be used to force the grid to update the list of available fax servers if you change this on the voice mail server while COBRAS is running.", ""));

            _wizardPageList.Add("formlinkresolutioncos", new PageDetails("Resolve Class of Service References", 35, "This table includes a list of Class of Service objects that are referenced by the subscribers you've selected to restore.  COBRAS includes all the COS objects on the voice mail server in the drop down list available in the grid on the right and then attempts to make a best-fit guess for which COS object on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a COS on the voice mail system to use for that item before continuing.  The refresh button will force a rebuild of the list of available COS objects if you edit them on the voice mail server while COBRAS is running.", ""));
            _wizardPageList.Add("formlinkresolutiondirectoryhandlers", new PageDetails("Resolve Name Lookup Handler References", 36, "This table includes a list of Directory Handlers  that are referenced by the subscribers and call handlers you've selected to restore.  COBRAS attempts to make a best-fit guess for which Directory Handler on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a Directory Handler on the voice mail system to use for that item before continuing.", ""));
            _wizardPageList.Add("formlinkresolutioninterviewhandlers", new PageDetails("Resolve Interview Handler References", 37, "This table includes a list of Interview Handlers that are referenced by the subscribers and call handlers you've selected to restore.  COBRAS attempts to make a best-fit guess for which Interview Handler on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting an Interview Handler on the voice mail system to use for that item before continuing.", ""));

            _wizardPageList.Add("formlinkresolutioncallhandlers", new PageDetails("Resolve Call Handler References", 38, "This table includes a list of call handlers that are referenced in one way or another by the subscribers or call handlers you've selected to restore which are not being restored themselves.  COBRAS attempts to make a best-fit guess for which call handlers on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a call handler on the voice mail system to use for that item before continuing.", ""));
            _wizardPageList.Add("formlinkresolutionsubscribers", new PageDetails("Resolve User References", 39, "This table includes a list of Subscribers that are referenced in some way by the subscribers and call handlers you've selected to restore which are not being restored themselves.  COBRAS attempts to make a best-fit guess for which Subscribers on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a Subscriber on the voice mail system to use for that item before continuing.", ""));
            _wizardPageList.Add("formlinkresolutiondistributionlists", new PageDetails("Resolve Distribution List References", 40, "This table includes a list of Public Distribution Lists that are referenced by the subscribers and call handlers you've selected to restore that are not being restored themselves.  COBRAS attempts to make a best-fit guess for which Public Distribution List on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a Public Distribution List on the voice mail system to use for that item before continuing.", ""));
            _wizardPageList.Add("formlinkresolutionsearchspaces", new PageDetails("Resolve Search Space References", 41, "This table includes a list of search spaces that are referenced by the subscribers or call handlers you've selected to restore.  Please resolve all unmapped entries by selecting a search space on the voice mail system to use for that item before continuing.  The Refresh button can be used to force the grid to update the list of available search spaces if you change this on the voice mail server while COBRAS is running.", ""));

            _wizardPageList.Add("formconflictresolutionroutingrules", new PageDetails("Resolve Routing rules conflicts", 42, "Select what action to take for all Routing rules selected for restore that conflict with existing objects in the voice mail database.  All conflicts with display names must be resolved before continuing.  You can use the 'previous' button to go back and unselect a post greeting recording you do not wish to restore, however any options you've made for overwriting existing Routing rules on this page will be lost.", ""));
            _wizardPageList.Add("formlinkresolutionnotificationtemplates", new PageDetails("Resolve Notification Template References", 43, "This table includes a list of notification templates used for HTML notification devices that are referenced by the subscribers you've selected to restore that are not being restored themselves.  COBRAS attempts to make a best-fit guess for which template on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a notification template on the voice mail system to use for that item before continuing.", ""));

            _wizardPageList.Add("formlinkresolutionauthenticationrule", new PageDetails("Resolve Authentication rule", 44, "This table includes a list of authentication rules that are referenced by the subsctibers or subscriber templates you've selected to restore that are not present in the target system", ""));
            // The key is formlinkcustomkeymap, singular, and both switches use exactly this
            // spelling while returning the class FormLinkCustomKeyMaps. A name with any other
            // spelling gets the "ERROR" results from the getters and the default branch of both
            // switches.
            _wizardPageList.Add("formlinkcustomkeymap", new PageDetails("Resolve Custom Key Map Refernces", 45, "This table includes a list of custom key pad associations that are referenced by the phone menu conversation of subscribers or subscriber templates you've selected to restore that are not being restored themselves. COBRAS attempts to make a best-fit guess for which custom key pad map on the voice mail system to use for these and preselects them for you which are presented in green.  Others it cannot resolve are noted as \"[UNMAPPED]\".  Please resolve all unmapped entries by selecting a Custom Key Map on the voice mail system to use for that item before continuing.", ""));

            // Environment.NewLine is joined in twice to leave a blank line between the two
            // paragraphs of this page's text.
            _wizardPageList.Add("formuseroverrides", new PageDetails("Select User Settings Overrides", 46,
                "By default COBRAS will always use what's in the backup for all user settings or fall back on what's in the subscriber template you select when restoring properties.  In a few cases it may be desirable to force new values for user on restore without referencing what's in the backup or what's in  the subscriber template.  You can choose to have COBRAS force any or all of the values on this page for all users being created or updated during the restore process.  WARNING - be very careful as these settings get applied to ALL users that COBRAS is importing new OR updating that already exist." + System.Environment.NewLine + System.Environment.NewLine + "Selecting the \"Override default\" checkbox for any setting will tell COBRAS to force that corresponding value (checked or unchecked) into the database for all new or updated users it processes.  Leaving the \"Override default\" unchecked will tell COBRAS to use what's in the backup for that value or defer to the subscriber template for it.", ""));

            // The last of 47 entries, so _wizardPageList.Count is 47 and every title bar reads "(n
            // of 47)" whatever the mode. No single route visits every page; for example, hot mode
            // shows the hot-mode subscriber conflict page and never the other one.
            _wizardPageList.Add("formimportobjects", new PageDetails("Import Objects", 47, "You can select to restore messages if a message backup file is found in the same folder that the directory backup is running from and at least one subscriber is selected for restore.  You can choose to only restore messages and not update any directory information for users that already exist in the Connection directory.  ", ""));

        }

        /// <summary>
        /// Gets the title bar and label for each wizard page passed to it
        /// </summary>
        /// <param name="pFormName">the name of the current wizard page form you want to get the title for</param>
        /// <returns>The text for the label and title bar for the wizard page</returns>
        public static string GetWizardPageLabel(string pFormName)
        {
            // The lookup below calls ToLower on pFormName, so a null name throws there rather than
            // returning "ERROR".
            PageDetails myPageDetails;

            // Try to get the form name from the list
            if (!_wizardPageList.TryGetValue(pFormName.ToLower(), out myPageDetails))
            {
                // An unknown name yields the literal text "ERROR", which the caller receives in
                // place of a label rather than an exception.
                return "ERROR";
            }
            // If we are set for importing standalone we want a different label for the title
            if (GlobalItems.RestoreMode != COBRASRestoreType.Briefcase)
            {
                // Only modes other than Briefcase reach this test, and an empty or null
                // AlternatePageTitle falls through to PageTitle. For example, Briefcase mode
                // always shows PageTitle, while hot mode shows the alternate wherever a page has
                // one.
                if (!String.IsNullOrEmpty(myPageDetails.AlternatePageTitle))
                    return myPageDetails.AlternatePageTitle;
            }

            // PageTitle is the result for Briefcase mode and for any page without an alternate
            // title.
            return myPageDetails.PageTitle;
        }

        /// <summary>
        /// Gets the description of this wizard page - aka the text that's displayed on the page
        /// </summary>
        /// <param name="pFormName">the name of the current wizard page form you want to get the description for</param>
        /// <returns></returns>
        public static string GetWizardPageDescription(string pFormName)
        {
            PageDetails myPageDetails;

            // Try to get the form name from the list
            if (!_wizardPageList.TryGetValue(pFormName.ToLower(), out myPageDetails))
            {
                // The same "ERROR" fallback as the label getter, so an unknown page shows that
                // word as its body text.
                return "ERROR";
            }

            // Returned without any RestoreMode check, so a page's description is the same in every
            // mode, unlike its label. Pages registered with an empty description return an empty
            // string.
            return myPageDetails.PageDescription;
        }

        /// <summary>
        /// Gets the text for the bar at the top of a wizard page that displays the current progress
        /// </summary>
        /// <param name="pFormName">figure out what form to use based on the name of the current page</param>
        /// <returns></returns>
        public static string GetWizardPageTitle(string pFormName)
        {
            PageDetails myPageDetails;

            // Try to get the form name from the list so we can get the page number and return it as the title bar
            if (!_wizardPageList.TryGetValue(pFormName.ToLower(), out myPageDetails))
            {
                // An unknown name gives "ERROR" as the whole title, with no progress count and no
                // server suffix.
                return "ERROR";
            }

            // Builds the progress text from this page's stored number and the table size. For
            // formchoosehandlers, stored as 3, this gives "(3 of 47) COBRAS Import for Unity
            // Connection" before any server part. Because the number is the table position, the
            // count can jump: StandalonetoTenantBackup goes from subscribers (2) straight to
            // templates (15).
            string myReturnValue = String.Format("({0} of {1}) COBRAS Import for Unity Connection", myPageDetails.PageNumber, _wizardPageList.Count);

            // Adds the server part of the title by mode: the four import modes name one server,
            // and hot mode names a source and a target.
            switch (GlobalItems.RestoreMode)
            {
                case COBRASRestoreType.Briefcase:
                case COBRASRestoreType.TenantModeBackupToTenantSystem:
                case COBRASRestoreType.TenantModeBackupToStandalone:
                case COBRASRestoreType.StandalonetoTenantBackup:
                    // Appends DatabaseServerName of CurrentConnectionServer. Briefcase mode on
                    // page 1 therefore reads "(1 of 47) COBRAS Import for Unity Connection -
                    // Import to " followed by that server name.
                    myReturnValue += " - Import to " + GlobalItems.CurrentConnectionServer.DatabaseServerName;
                    break;
                case COBRASRestoreType.HotModeConnectionToConnection:
                    // Hot mode reads two servers: CurrentConnectionServer is named after "From"
                    // and TargetConnectionServer after "to".
                    myReturnValue += " - Hot Mode From " + GlobalItems.CurrentConnectionServer.DatabaseServerName + " to " + GlobalItems.TargetConnectionServer.DatabaseServerName;
                    break;
                default:
                    // Any other RestoreMode value stops in an attached debugger and otherwise
                    // falls through, so the title is returned without a server part.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    break;
            }
            return myReturnValue;
        }

        /// <summary>
        /// Gets the next form in the wizard
        /// </summary>
        /// <param name="pCurrentFormName"></param>
        /// <returns>The next wizard page to display</returns>
        public static Form GetNextPageInWizard(string pCurrentFormName)
        {
            #region switch statement to return the next form in the wizard
            // Forward routing. The current form's name is lowered and matched against the same
            // keys as the page table, and each case returns the shared Default instance of the
            // next form. A null pFormName throws at ToLower.
            switch (pCurrentFormName.ToLower())
            {
                case "formmain":
                    // Always the same successor; the mode is first consulted on the subscriber
                    // page.
                    return FormChooseSubscribers.Default;
                case "formchoosesubscribers":
                    // StandalonetoTenantBackup skips every other selection page and the schedule
                    // steps and lands on templates. The templates case of GetPreviousPageInWizard
                    // sends this mode back to subscribers to match.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                        return FormChooseTemplates.Default;
                    return FormChooseHandlers.Default;
                case "formchoosehandlers":
                    // Briefcase or either tenant-backup mode with a backup whose version is not
                    // Connection skips post greeting recordings and goes to interviewers. Every
                    // other case, including hot mode and any Connection backup, goes to post
                    // greeting recordings. The interviewers case of GetPreviousPageInWizard
                    // repeats this test in reverse.
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)) && !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormChooseInterviewers.Default;
                    else
                        return FormChoosePostGreetingRecordings.Default;
                // From post greeting recordings the route always continues to interviewers, so the
                // condition above only decides whether this page appears.
                case "formchoosepostgreetingrecordings":
                    return FormChooseInterviewers.Default;
                case "formchooseinterviewers":
                    return FormChooseDirectoryHandlers.Default;
                case "formchoosedirectoryhandlers":
                    // The same condition as the handlers case: older non-Connection backups in
                    // Briefcase or tenant-backup modes skip custom key maps and go to distribution
                    // lists. The distribution lists case of GetPreviousPageInWizard reverses this.
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)) && !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormChooseDistributionLists.Default;
                    else
                        return FormChooseCustomKeyMaps.Default;
                case "formchoosecustomkeymaps":
                    // Hot mode jumps to schedules, passing distribution lists, configuration
                    // settings and users without mailboxes; every other mode continues to
                    // distribution lists.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        // We don't need to restore distribution lists because they can't be a subset of existing lists
                        return FormChooseSchedules.Default;
                    else
                        return FormChooseDistributionLists.Default;
                case "formchoosedistributionlists":
                    // Every route that shows distribution lists continues to configuration
                    // settings.
                    return FormChooseConfigurationSettings.Default;
                case "formchooseconfigurationsettings":
                    // Users without mailboxes appear only when the backup database revision is 47
                    // or higher; a revision of 46 goes straight to schedules. The schedules case
                    // of GetPreviousPageInWizard repeats the same comparison, so Back lands on the
                    // page that was actually shown.
                    if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 47)
                        return FormChooseUsersWithoutMailboxes.Default;
                    else
                        return FormChooseSchedules.Default;
                case "formchooseuserswithoutmailboxes":
                    return FormChooseSchedules.Default;
                // Routing rules follow only for Briefcase with a Connection backup or for
                // tenant-to-tenant restores. Hot mode goes to building the migration database, and
                // every other case, such as Briefcase with an older backup or
                // StandalonetoTenantBackup, goes to templates. The templates case of
                // GetPreviousPageInWizard reverses these tests in the same order.
                case "formchooseschedules":
                    // Unity schedules are restored in a later version than legacy calranex unified messaging - schedules can't be restored from legacy to
                    // CUC anyway
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)) && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormChooseRoutingRules.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
                        return FormChooseRoutingRules.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormBuildMigrationDatabase.Default;
                    else return FormChooseTemplates.Default;
                // Once the migration database is built, the route always continues to templates.
                case "formbuildmigrationdatabase":
                    return FormChooseTemplates.Default;
                case "formchooseroutingrules":
                    // Hot mode builds the migration database after routing rules; other modes go
                    // to templates.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormBuildMigrationDatabase.Default;
                    else
                        return FormChooseTemplates.Default;
                // Routing rule placement always leads on to templates.
                case "formroutingruleplacement":
                    return FormChooseTemplates.Default;
                // Hot mode skips the corporate email page. The partitions case in
                // GetPreviousPageInWizard returns templates in hot mode to match.
                case "formchoosetemplates":
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        // Don't restore user templates on move
                        return FormLinkResolutionPartitions.Default;
                    else
                        return FormCorporateEmailChoice.Default;
                // Outside hot mode, corporate email sits between templates and partitions.
                case "formcorporateemailchoice":
                    return FormLinkResolutionPartitions.Default;
                // Every mode passes through call handler conflicts after partitions.
                case "formlinkresolutionpartitions":
                    return FormConflictResolutionCallHandlers.Default;
                case "formconflictresolutioncallhandlers":
                    // Hot mode uses a separate subscriber conflict page for moved users. Both
                    // pages share one successor below, and the users without mailboxes case of
                    // GetPreviousPageInWizard uses the same mode test to pick between them.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormConflictResolutionSubscribersHotMode.Default;
                    else
                        return FormConflictResolutionSubscribers.Default;
                // Two labels share one case: whichever subscriber conflict page was shown, users
                // without mailboxes conflicts come next.
                case "formconflictresolutionsubscribers":
                case "formconflictresolutionsubscribershotmode":
                    return FormConflictResolutionUsersWithoutMailboxes.Default;
                // From here to search spaces the route is a fixed chain with no mode or version
                // tests. For each step, GetPreviousPageInWizard returns the page whose case here
                // led to it, so an insertion must be made in both switches.
                case "formconflictresolutionuserswithoutmailboxes":
                    return FormConflictResolutionDistributionLists.Default;
                case "formconflictresolutiondistributionlists":
                    return FormConflictResolutionInterviewers.Default;
                case "formconflictresolutioninterviewers":
                    return FormConflictResolutionDirectoryHandlers.Default;
                case "formconflictresolutiondirectoryhandlers":
                    return FormConflictResolutionPostGreetingRecordings.Default;
                case "formconflictresolutionpostgreetingrecordings":
                    return FormConflictResolutionSchedules.Default;
                case "formconflictresolutionschedules":
                    return FormUserMoveReplacementMap.Default;
                // The user move replacement map is on the forward route in every mode, not only in
                // hot mode.
                case "formusermovereplacementmap":
                    return FormLinkResolutionSchedules.Default;
                case "formlinkresolutionschedules":
                    return FormLinkResolutionPostGreetingRecordings.Default;
                case "formlinkresolutionpostgreetingrecordings":
                    return FormLinkResolutionSwitches.Default;
                case "formlinkresolutionswitches":
                    return FormLinkResolutionExternalServices.Default;
                case "formlinkresolutionexternalservices":
                    return FormLinkResolutionMessageStores.Default;
                case "formlinkresolutionmessagestores":
                    return FormLinkResolutionSMMP.Default;
                case "formlinkresolutionsmmp":
                    return FormLinkResolutionFax.Default;
                case "formlinkresolutionfax":
                    return FormLinkResolutionCOS.Default;
                case "formlinkresolutioncos":
                    return FormLinkResolutionDirectoryHandlers.Default;
                case "formlinkresolutiondirectoryhandlers":
                    return FormLinkResolutionInterviewHandlers.Default;
                case "formlinkresolutioninterviewhandlers":
                    return FormLinkResolutionCallHandlers.Default;
                case "formlinkresolutioncallhandlers":
                    return FormLinkResolutionSubscribers.Default;
                case "formlinkresolutionsubscribers":
                    return FormLinkResolutionDistributionLists.Default;
                case "formlinkresolutiondistributionlists":
                    return FormLinkResolutionSearchSpaces.Default;
                // The same two conditions that send schedules to routing rules add routing rule
                // conflicts here; other modes go directly to the custom key map link page. The
                // custom key map case of GetPreviousPageInWizard tests the same conditions.
                case "formlinkresolutionsearchspaces":
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)) && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormConflictResolutionRoutingRules.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
                        return FormConflictResolutionRoutingRules.Default;
                    else return FormLinkCustomKeyMaps.Default;
                // Routing rule conflicts always lead to the custom key map link page.
                case "formconflictresolutionroutingrules":
                    return FormLinkCustomKeyMaps.Default;
                // These cases are not listed in route order. The route runs from custom key map
                // links to notification templates (newer backups only), then to authentication
                // rules, then to user overrides.
                case "formlinkresolutionauthenticationrule":
                    return FormUserOverrides.Default;
                case "formlinkresolutionnotificationtemplates":
                    return FormLinkResolutionAuthenticationRule.Default;
                case "formlinkcustomkeymap":
                    // Notification templates are shown only when IsVersionAtLeast reports the
                    // backed-up version as at least 9.0; an older backup goes straight to
                    // authentication rules. The authentication rule case of
                    // GetPreviousPageInWizard uses the same call to go back.
                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(9, 0, 0, 0, 0, true))
                        return FormLinkResolutionNotificationTemplates.Default;
                    else
                        return FormLinkResolutionAuthenticationRule.Default;
                case "formuseroverrides":
                    return FormImportObjects.Default;
                // The null returned here is the same value as the unknown-name branch, so a caller
                // cannot tell the end of the route from a bad name by the result alone.
                case "formimportobjects":
                    // That's the last form open
                    return null;
                // An unknown name breaks into an attached debugger and is written to the log along
                // with the name that failed; null is then returned, as at the end of the route.
                default:
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    Logger.Log("(error) invalid form name in GetNextPageInWizard on WizardControls.cs:" + pCurrentFormName, true, true, false, false, false, false, false);
                    return null;
            }
            #endregion
        }


        /// <summary>
        /// Gets the previous form in the wizard
        /// </summary>
        /// <param name="pCurrentFormName"></param>
        /// <returns>The previous wizard page to display</returns>
        public static Form GetPreviousPageInWizard(string pCurrentFormName)
        {
            #region switch statement to return the previous form in the wizard
            // Backward routing, mirroring GetNextPageInWizard: the same lower-cased keys and
            // shared Default instances, with null when there is no earlier page or the name is
            // unknown. A null pFormName throws at ToLower.
            switch (pCurrentFormName.ToLower())
            {
                case "formmain":
                    // That's the first form open
                    return null;
                // The subscriber page also returns null, although formmain comes before it on the
                // forward route, so going Back stops here.
                case "formchoosesubscribers":
                    return null;
                case "formchoosehandlers":
                    // Only routes that went from subscribers to handlers reach this page;
                    // StandalonetoTenantBackup never does.
                    return FormChooseSubscribers.Default;
                case "formchoosepostgreetingrecordings":
                    return FormChooseHandlers.Default;
                case "formchooseinterviewers":
                    // Reverses the handlers case of the forward switch: older non-Connection
                    // backups in Briefcase or tenant-backup modes came straight from call
                    // handlers.
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)) && !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormChooseHandlers.Default;
                    else
                        return FormChoosePostGreetingRecordings.Default;
                case "formchoosedirectoryhandlers":
                    return FormChooseInterviewers.Default;
                case "formchoosecustomkeymaps":
                    return FormChooseDirectoryHandlers.Default;
                case "formchoosedistributionlists":
                    // Reverses the directory handlers case: under the same condition, custom key
                    // maps were skipped on the way in.
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)) && !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormChooseDirectoryHandlers.Default;
                    else
                        return FormChooseCustomKeyMaps.Default;
                case "formchooseconfigurationsettings":
                    // In hot mode this returns custom key maps, the page the forward route leaves
                    // to jump to schedules; other modes return distribution lists.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormChooseCustomKeyMaps.Default;
                    else
                        return FormChooseDistributionLists.Default;
                case "formchooseuserswithoutmailboxes":
                    return FormChooseConfigurationSettings.Default;
                case "formchooseschedules":
                    // Three possible predecessors: custom key maps in hot mode, users without
                    // mailboxes when the backup database revision is 47 or more, and configuration
                    // settings otherwise. For example, revision 50 outside hot mode returns users
                    // without mailboxes, matching the configuration settings case of the forward
                    // switch.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormChooseCustomKeyMaps.Default;
                    else if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 47)
                        return FormChooseUsersWithoutMailboxes.Default;
                    else
                        return FormChooseConfigurationSettings.Default;
                // Building the migration database is reached from schedules, so Back returns
                // there.
                case "formbuildmigrationdatabase":
                    return FormChooseSchedules.Default;
                case "formchooseroutingrules":
                    // In hot mode, Back from routing rules yields null, the same value returned
                    // for the first page; other modes return schedules.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return null;
                    else
                        return FormChooseSchedules.Default;
                // Routing rule placement goes back to routing rule selection.
                case "formroutingruleplacement":
                    return FormChooseRoutingRules.Default;
                case "formchoosetemplates":
                    // Reverses every forward branch that reaches templates. Routing rules are
                    // returned for Briefcase with a Connection backup and for tenant-to-tenant,
                    // subscribers for StandalonetoTenantBackup, null in hot mode so Back stops
                    // here, and schedules for the rest. The Briefcase test comes first, as in the
                    // schedules case of the forward switch.
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)) && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormChooseRoutingRules.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
                        return FormChooseRoutingRules.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                        return FormChooseSubscribers.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return null;
                    else return FormChooseSchedules.Default;
                case "formcorporateemailchoice":
                    // Corporate email is entered only from templates.
                    return FormChooseTemplates.Default;
                // Back goes to corporate email, except in hot mode, where the forward route went
                // from templates straight to partitions.
                case "formlinkresolutionpartitions":
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormChooseTemplates.Default;
                    return FormCorporateEmailChoice.Default;
                case "formconflictresolutioncallhandlers":
                    return FormLinkResolutionPartitions.Default;
                // Both subscriber conflict pages go back to call handler conflicts.
                case "formconflictresolutionsubscribers":
                case "formconflictresolutionsubscribershotmode":
                    return FormConflictResolutionCallHandlers.Default;
                case "formconflictresolutionuserswithoutmailboxes":
                    // Picks the subscriber conflict page with the same hot-mode test that the
                    // forward call handler conflicts case used to choose it.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                        return FormConflictResolutionSubscribersHotMode.Default;
                    else
                        return FormConflictResolutionSubscribers.Default;
                case "formconflictresolutiondistributionlists":
                    return FormConflictResolutionUsersWithoutMailboxes.Default;
                case "formconflictresolutioninterviewers":
                    return FormConflictResolutionDistributionLists.Default;
                case "formconflictresolutiondirectoryhandlers":
                    return FormConflictResolutionInterviewers.Default;
                case "formconflictresolutionpostgreetingrecordings":
                    return FormConflictResolutionDirectoryHandlers.Default;
                case "formconflictresolutionschedules":
                    return FormConflictResolutionPostGreetingRecordings.Default;
                case "formusermovereplacementmap":
                    return FormConflictResolutionSchedules.Default;
                case "formlinkresolutionschedules":
                    return FormUserMoveReplacementMap.Default;
                case "formlinkresolutionpostgreetingrecordings":
                    return FormLinkResolutionSchedules.Default;
                case "formlinkresolutionswitches":
                    return FormLinkResolutionPostGreetingRecordings.Default;
                case "formlinkresolutionexternalservices":
                    return FormLinkResolutionSwitches.Default;
                case "formlinkresolutionmessagestores":
                    return FormLinkResolutionExternalServices.Default;
                case "formlinkresolutionsmmp":
                    return FormLinkResolutionMessageStores.Default;
                case "formlinkresolutionfax":
                    return FormLinkResolutionSMMP.Default;
                case "formlinkresolutioncos":
                    return FormLinkResolutionFax.Default;
                case "formlinkresolutiondirectoryhandlers":
                    return FormLinkResolutionCOS.Default;
                case "formlinkresolutioninterviewhandlers":
                    return FormLinkResolutionDirectoryHandlers.Default;
                case "formlinkresolutioncallhandlers":
                    return FormLinkResolutionInterviewHandlers.Default;
                case "formlinkresolutionsubscribers":
                    return FormLinkResolutionCallHandlers.Default;
                case "formlinkresolutiondistributionlists":
                    return FormLinkResolutionSubscribers.Default;
                case "formlinkresolutionsearchspaces":
                    return FormLinkResolutionDistributionLists.Default;
                // Reverses the search spaces case: the two conditions that inserted routing rule
                // conflicts send Back there, and otherwise Back goes to search spaces.
                case "formlinkcustomkeymap":
                    if (((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)) && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        return FormConflictResolutionRoutingRules.Default;
                    else if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
                        return FormConflictResolutionRoutingRules.Default;
                    else return FormLinkResolutionSearchSpaces.Default;
                // Notification templates are entered only from the custom key map link page.
                case "formlinkresolutionnotificationtemplates":
                    return FormLinkCustomKeyMaps.Default;
                // User overrides are entered only from authentication rules.
                case "formuseroverrides":
                    return FormLinkResolutionAuthenticationRule.Default;
                case "formlinkresolutionauthenticationrule":
                    // Backups of version 9.0 or later came through notification templates and
                    // older ones straight from custom key maps; this uses the same
                    // IsVersionAtLeast call as the forward switch.
                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(9, 0, 0, 0, 0, true))
                        return FormLinkResolutionNotificationTemplates.Default;
                    else
                        return FormLinkCustomKeyMaps.Default;
                // Routing rule conflicts are entered only from search spaces.
                case "formconflictresolutionroutingrules":
                    return FormLinkResolutionSearchSpaces.Default;
                // Back from the last page returns user overrides.
                case "formimportobjects":
                    return FormUserOverrides.Default;
                // An unknown name breaks into an attached debugger and returns null; unlike the
                // forward switch, nothing is written to the log.
                default:
                    if (Debugger.IsAttached)
                        Debugger.Break();

                    return null;
            }
            #endregion
        }
    }
}
