/*
 * Inherits every member of WageView and adds nothing of its own.
 */
using ValbeVan.Data;

namespace ValbeVan.Entities
{
    public class MiscAllowanceModel : WageView
    {
        public MiscAllowanceModel()
        {
        }
    }

}
