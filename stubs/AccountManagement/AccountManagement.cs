// Stand-in for System.DirectoryServices.AccountManagement (part of the .NET Framework on Windows;
// Mono ships no such assembly): the principals the program reads, taken from the Unix accounts the
// way Mono maps Windows identities (WindowsIdentity is the Unix user, WindowsPrincipal roles are
// Unix groups). UserPrincipal.Current is the process's user in /etc/passwd; its DisplayName is the
// full name of the GECOS field, else the user name. GetGroups gives the user's primary group and
// every group of /etc/group that lists the user. A group's Sid is S-1-22-2-<gid> (the SID usual for
// Unix groups), except group root (gid 0), which is BUILTIN\Administrators (S-1-5-32-544), as Mono
// maps WindowsBuiltInRole.Administrator to group root. PrincipalContext.ValidateCredentials checks a
// user's password through PAM (libpam, service "other"). Accounts kept elsewhere than these files
// (LDAP, NIS) are not seen.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine
    }

    public abstract class Principal
    {
        public string Name { get; protected set; }
        public SecurityIdentifier Sid { get; protected set; }
    }

    public class GroupPrincipal : Principal
    {
        internal GroupPrincipal(string name, int gid)
        {
            Name = name;
            Sid = new SecurityIdentifier(gid == 0 ? "S-1-5-32-544" : "S-1-22-2-" + gid);
        }
    }

    public class UserPrincipal : Principal
    {
        private readonly int _gid;

        private UserPrincipal(string[] passwd)
        {
            Name = passwd[0];
            Sid = new SecurityIdentifier("S-1-22-1-" + passwd[2]);
            _gid = int.Parse(passwd[3]);
            var fullName = passwd[4].Split(',')[0];
            DisplayName = fullName.Length > 0 ? fullName : Name;
        }

        public string DisplayName { get; }

        public static UserPrincipal Current
        {
            get
            {
                var name = WindowsIdentity.GetCurrent().Name;
                var entry = Entries("/etc/passwd").FirstOrDefault(e => e[0] == name);
                if (entry == null)
                    throw new InvalidOperationException("No account " + name + " in /etc/passwd");
                return new UserPrincipal(entry);
            }
        }

        public IEnumerable<Principal> GetGroups()
        {
            return Entries("/etc/group")
                .Where(e => int.Parse(e[2]) == _gid || e[3].Split(',').Contains(Name))
                .Select(e => new GroupPrincipal(e[0], int.Parse(e[2])))
                .ToList();
        }

        /// <summary>The colon-separated fields of each line of an account file.</summary>
        private static IEnumerable<string[]> Entries(string file)
        {
            return File.ReadAllLines(file)
                .Where(line => line.Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split(':'))
                .Where(fields => fields.Length >= 4)
                .Select(fields => fields.Length >= 5 ? fields : fields.Concat(new[] { "" }).ToArray());
        }
    }

    public class PrincipalContext : IDisposable
    {
        private const int Success = 0;
        private const int PromptEchoOff = 1;
        private const int PromptEchoOn = 2;

        public PrincipalContext(ContextType contextType)
        {
        }

        /// <summary>True when PAM accepts the password for the user.</summary>
        public bool ValidateCredentials(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || password == null)
                return false;
            // PAM asks through the conversation function; every prompt is answered with the password.
            Conversation answer = (int count, IntPtr messages, out IntPtr responses, IntPtr data) =>
            {
                var size = Marshal.SizeOf(typeof(PamResponse));
                var block = Marshal.AllocHGlobal(size * count);
                for (var i = 0; i < count; i++)
                {
                    var message = Marshal.PtrToStructure<PamMessage>(Marshal.ReadIntPtr(messages, i * IntPtr.Size));
                    var prompt = message.Style == PromptEchoOff || message.Style == PromptEchoOn;
                    Marshal.StructureToPtr(new PamResponse { Text = prompt ? Marshal.StringToHGlobalAnsi(password) : IntPtr.Zero }, block + i * size, false);
                }
                responses = block;
                return Success;
            };
            var conversation = new PamConversation { Function = answer };
            if (pam_start("other", userName, ref conversation, out var handle) != Success)
                return false;
            var result = pam_authenticate(handle, 0);
            pam_end(handle, result);
            GC.KeepAlive(answer);
            return result == Success;
        }

        public void Dispose()
        {
        }

        private delegate int Conversation(int count, IntPtr messages, out IntPtr responses, IntPtr data);

        [StructLayout(LayoutKind.Sequential)]
        private struct PamConversation
        {
            public Conversation Function;
            public IntPtr Data;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PamMessage
        {
            public int Style;
            public IntPtr Text;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PamResponse
        {
            public IntPtr Text;
            public int Code;
        }

        [DllImport("libpam.so.0")]
        private static extern int pam_start(string service, string user, ref PamConversation conversation, out IntPtr handle);

        [DllImport("libpam.so.0")]
        private static extern int pam_authenticate(IntPtr handle, int flags);

        [DllImport("libpam.so.0")]
        private static extern int pam_end(IntPtr handle, int status);
    }
}
