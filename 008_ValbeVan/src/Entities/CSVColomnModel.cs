/*
 * Numbers each new instance from a counter shared by all instances, starting at 0 after
 * ResetIndex; call ResetIndex before building each new set of columns.
 */
using System;

namespace ValbeVan.Entities
{
    public class CSVColomnModel
    {
        /// <summary>
        /// The last index handed out; -1 means none yet, so the next instance gets 0.
        /// </summary>
        private static int _index = -1;

        public CSVColomnModel()
        {
            _index++;
            Index = _index;
        }
        public int Index { get; private set; }
        public int ColumnIndex { get; set; }
        public string Sample { get; set; }

        public static void ResetIndex()
        {
            _index = -1;
        }
    }
}
