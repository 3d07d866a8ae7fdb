// Stands in for IUTCPhysicsIgnored of the uConstruct building-system add-on: the mark of an
// object the building physics may ignore. A plain stand-in: nothing here asks it.

namespace uConstruct.Core.Physics
{
    public interface IUTCPhysicsIgnored
    {
    }
}
