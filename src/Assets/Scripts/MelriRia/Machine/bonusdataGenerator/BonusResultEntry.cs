/*
 * Pairs a bonus entry type with an untyped value, both set only by the constructor.
 */
using UnityEngine;

namespace MelriRia
{
    public class BonusResultEntry
    {
        public BonusResultEntry(BonusEntryType entryType, object entryValue)
        {
            EntryType = entryType;
            // EntryValue is stored as object, so readers must cast it according to EntryType.
            EntryValue = entryValue;
        }
        BonusEntryType mEntryType;
        public BonusEntryType EntryType
        {
            get { return mEntryType; }
            private set { mEntryType = value; }
        }
        object mEntryValue;
        public object EntryValue
        {
            get { return mEntryValue; }
            private set { mEntryValue = value; }
        }
    }
}
