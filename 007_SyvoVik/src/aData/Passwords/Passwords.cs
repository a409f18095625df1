using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SyvoVik.aData.Passwords
{
    /// <summary>
    /// The data directory's lock: the locked name of the data folder and the access rules the
    /// main window puts on its folders and files. A rule is given to the file system through
    /// Directory/File.SetAccessControl. Where the file system keeps no access-control lists (Mono
    /// on Unix answers PlatformNotSupportedException), a rule cannot be set and the path keeps the
    /// permissions the file system gives it; every other failure goes to the caller.
    /// </summary>
    public static class Passwords
    {
        /// <summary>
        /// A locked data folder is told by this ending of its name.
        /// </summary>
        private const string LockedSuffix = ".locked";

        private static readonly SecurityIdentifier Everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

        public static bool FolderLocked(string path)
        {
            return TrimSeparators(path).EndsWith(LockedSuffix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The locked name of a folder, without a trailing separator: "C:\SyvoVik\" gives
        /// "C:\SyvoVik.locked", and a locked name is given back as it is. Only the name is made;
        /// nothing on disk is renamed.
        /// </summary>
        public static string LockedFilename(string path)
        {
            var folder = TrimSeparators(path);
            return FolderLocked(folder) ? folder : folder + LockedSuffix;
        }

        /// <summary>
        /// Everyone gets full control of the file or folder (a folder passes it on to what it
        /// holds).
        /// </summary>
        public static void AllowAccessToEveryone(string path)
        {
            AddRule(path, Everyone, FileSystemRights.FullControl, AccessControlType.Allow);
        }

        public static void AddDirectorySecurity(string path, string account, FileSystemRights rights, AccessControlType controlType)
        {
            AddRule(path, new NTAccount(account), rights, controlType);
        }

        /// <summary>
        /// The user running the program gets full control of the folder, passed on to everything
        /// made in it later, so the rules added after this one cannot shut that user out of it.
        /// </summary>
        public static void AddImplicitDirectorySecurity(string path)
        {
            AddRule(path, new NTAccount(WindowsIdentity.GetCurrent().Name), FileSystemRights.FullControl, AccessControlType.Allow);
        }

        /// <summary>
        /// No one may delete the folder or anything in it.
        /// </summary>
        public static void LockDirectoryDelete(string path)
        {
            AddRule(path, Everyone, FileSystemRights.Delete | FileSystemRights.DeleteSubdirectoriesAndFiles, AccessControlType.Deny);
        }

        /// <summary>
        /// Takes every rule set on the folder itself away (inherited rules stay), so a lock no
        /// longer stops its contents being deleted.
        /// </summary>
        public static void ClearDirectorySecurity(string path)
        {
            ChangeSecurity(path, security =>
            {
                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                    security.RemoveAccessRuleSpecific(rule);
            });
        }

        /// <summary>
        /// Removes the mark Windows puts on downloaded files (the Zone.Identifier stream), which
        /// makes it refuse or warn about them. Other systems keep no such mark.
        /// </summary>
        public static void Unblock(string file)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                DeleteFile(file + ":Zone.Identifier");
        }

        private static void AddRule(string path, IdentityReference identity, FileSystemRights rights, AccessControlType controlType)
        {
            var inheritance = Directory.Exists(path) ? InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit : InheritanceFlags.None;
            ChangeSecurity(path, security => security.AddAccessRule(new FileSystemAccessRule(identity, rights, inheritance, PropagationFlags.None, controlType)));
        }

        private static void ChangeSecurity(string path, Action<FileSystemSecurity> change)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    var security = Directory.GetAccessControl(path);
                    change(security);
                    Directory.SetAccessControl(path, security);
                }
                else
                {
                    var security = File.GetAccessControl(path);
                    change(security);
                    File.SetAccessControl(path, security);
                }
            }
            catch (PlatformNotSupportedException)
            {
                // No access-control lists here: the path keeps the file system's own permissions.
            }
        }

        private static string TrimSeparators(string path)
        {
            return (path ?? "").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteFile(string fileName);
    }
}
