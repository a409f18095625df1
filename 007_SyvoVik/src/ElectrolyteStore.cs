/*
 * Keeps the electrolyte list sorted by code after each add, delete and update; Electrolytes must
 * already hold a list, since nothing here creates one. Codes is a snapshot filled only by
 * UpdateCodes, so it is null before the first call and does not follow later edits until
 * UpdateCodes runs again.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class ElectrolyteStore
    {
        public ElectrolyteStore() { }

        [ProtoMember(10)]
        public List<Electrolyte> Electrolytes { get; set; }
            
        private List<string> _codes;
        public List<string> Codes { get { return _codes; } }
       
        public void UpdateCodes()
        {
            GenerateCodes();
        }

        public Electrolyte Get(string code)
        {
            // First electrolyte whose code matches exactly, or null.
            return Electrolytes.FirstOrDefault(electrolyte => electrolyte.Code == code);
        }

        public void Add(Electrolyte electrolyte)
        {
            Electrolytes.Add(electrolyte);
            SortElectrolytes();
        }

        private void GenerateCodes()
        {
            _codes = Electrolytes.Select(electrolyte => electrolyte.Code).ToList();
        }

        private void SortElectrolytes()
        {
            // Replaces the list with a new sorted one, so earlier references to the old list stop
            // seeing changes.
            Electrolytes = Electrolytes.OrderBy(element => element.Code).ToList();
        }

        public void Delete(string code)
        {
            // An unknown code removes nothing, and the list is still re-sorted.
            var electrolyte = Electrolytes.FirstOrDefault(e => e.Code == code);
            if (electrolyte != null)
            {
                Electrolytes.Remove(electrolyte);
            }
            SortElectrolytes();
        }

        /// <summary>
        /// Removes the first entry with the given code and then adds the new one, so the code
        /// itself may change.
        /// </summary>
        public void Update(string code, Electrolyte electrolyte)
        {
            Delete(code);
            Add(electrolyte);
        }
    }
}
