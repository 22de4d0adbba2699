/*
 * Wraps one or more BatchCommand objects in a list. The implicit conversion lets a single command
 * be passed wherever a BatchCommandList is expected.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.CloudContract
{
    public sealed class BatchCommandList
    {
        public List<BatchCommand> Commands { get; set; }

        public static implicit operator BatchCommandList(BatchCommand command)
        {
            return Create(command);
        }

        public static BatchCommandList Create(params BatchCommand[] commands)
        {
            return new BatchCommandList { Commands = commands.ToList() };
        }
    }
}
