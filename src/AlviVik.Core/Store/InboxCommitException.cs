/*
 * Reports a part file that is gone, keeping its name in PartName.
 */
namespace AlviVik.Core.Store;

public sealed partial class InboxCommitException
{
    public InboxCommitException(string partName)
        : base("the part file " + partName + " is gone")
    {
        PartName = partName;
    }
}
