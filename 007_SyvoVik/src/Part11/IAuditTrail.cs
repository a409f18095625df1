/*
 * Declares an audit trail contract whose write and backup methods each return a bool for success
 * or failure.
 */
namespace SyvoVik.Part11
{
    public interface IAuditTrail
    {
        bool WriteData(string userId, string userName, SaveRecord record, string hash);

        bool WriteEvent(string userId, System.DateTime time, string description, string type, System.Guid guid);

        string DataDirectory { get; set; }

        bool Backup(string fileName);
    }
}
