// Replacement for the RDS random distribution library: a table of weighted entries that draws rdsCount of them, with replacement, using the engine's seedable random.
using System.Collections.Generic;

namespace rds
{
    public interface IRDSObject
    {
        double rdsProbability { get; set; }
    }

    public class RDSTable : IRDSObject
    {
        readonly List<IRDSObject> entries = new List<IRDSObject>();

        public RDSTable() { }

        public double rdsProbability { get; set; }

        /// <summary>How many entries rdsResult draws.</summary>
        public int rdsCount { get; set; }

        public void AddEntry(IRDSObject entry) { entries.Add(entry); }

        /// <summary>rdsCount entries, each chosen with a chance proportional to its rdsProbability; nothing for an empty table.</summary>
        public virtual IEnumerable<IRDSObject> rdsResult
        {
            get
            {
                var result = new List<IRDSObject>();
                double total = 0;
                IRDSObject last = null;
                foreach (var e in entries)
                    if (e.rdsProbability > 0)
                    {
                        total += e.rdsProbability;
                        last = e;
                    }
                for (int i = 0; i < rdsCount && last != null; i++)
                {
                    double roll = UnityEngine.Random.value * total;
                    IRDSObject pick = last;
                    foreach (var e in entries)
                        if (e.rdsProbability > 0 && (roll -= e.rdsProbability) < 0)
                        {
                            pick = e;
                            break;
                        }
                    result.Add(pick);
                }
                return result;
            }
        }
    }
}
