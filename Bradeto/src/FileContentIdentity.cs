/*
 * Holds a content id, a last-change time and a size for a file, and decides whether two such
 * identities describe the same content.
 */
using System;

namespace Bradeto
{
    public class FileContentIdentity
    {
        private string _ContentId;
        private DateTime _LastChange;
        private long _Size;

        public FileContentIdentity(string aContentId, DateTime aLastChange, long aSize)
        {
            _ContentId = aContentId;
            _LastChange = aLastChange;
            _Size = aSize;
        }

        public string ContentId
        {
            get { return _ContentId; }
        }

        /// <summary>
        /// A match needs ordinal-equal ContentId strings and a pair of timestamps that passes
        /// SameOrOneHourApart. A null aOther throws NullReferenceException.
        /// </summary>
        public bool IsSame(FileContentIdentity aOther)
        {

            if (_ContentId != aOther.ContentId)
            {
                return false;
            }

            if (!_LastChange.SameOrOneHourApart(aOther._LastChange))
            {
                return false;
            }
            return true;

        }
    }
}
