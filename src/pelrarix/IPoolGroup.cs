/*
 * Contract for a named set of pools that are destroyed together.
 */
using System.Collections.Generic;

namespace pelrarix
{
    public interface IPoolGroup
    {
        string Name { get; }

        List<IPool> Pools { get; }

        void Destroy();
    }
}
