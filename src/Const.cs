/// <summary>
/// Constants of the assignment rules (PathMapTable).
/// </summary>
internal static class Const
{
    /// <summary>
    /// The form of an assignment list: items split by Separator, each "type" + path. A type is the
    /// item's text up to its first space and one character more, in lower case.
    /// </summary>
    internal static class Assignment
    {
        public const string Separator = ";";
        public const string PathFormat = "{0}{1}";
        public const string HarddiskFile = "hdfile =";
        public const string OldHarddiskArchive = "hdarchive =";
        public const string LocalDirectory = "localdir =";
        public const string OldHarddiskDirectory = "hddir =";
        /// <summary>An item that holds this is not local.</summary>
        public const string RootingSymbol = "@";
        /// <summary>Stands for the folder that holds the projects.</summary>
        public const string LocalRootToken = "%ROOT%";
        /// <summary>Stands for the project's own folder.</summary>
        public const string GlobalRootToken = "%PROJECT%";
    }

    /// <summary>
    /// Report lines; {0} is the assignment's name.
    /// </summary>
    internal static class Messages
    {
        public const string AssignmentIsPointingToNoFile = "{0}: file not found: {1}";
        public const string LocalAssignmentFileNotFound = "{0}: file not found: {1}";
        public const string CantReroot_FileNotFound = "{0}: {1} not moved, {2} not found";
        public const string CantRerootEntry_FileNotFound = "{0}: {1} not moved, {2} not found";
        public const string ChangedAssignment = "{0}{1}: {2} {3} {4}";
        public const string ChangedEntry = "{0}{1}: {2} {3} {4}";
        public const string ChangedAssignment_ModalPrefix = "Preview: ";
        public const string ChangedAssignment_Modal = "would change to";
        public const string ChangedAssignment_NonModal = "changed to";
    }
}
