/*
 * Wraps one integer Id in a serializable class, and the parameterless constructor leaves Id at
 * zero.
 */
using System;

namespace LorvaTo.Client
{
    [Serializable]
    public class MomoObjectWithId
    {
        public int Id;

        public MomoObjectWithId(int id)
        {
            Id = id;
        }

        public MomoObjectWithId()
        {
        }
    }
}
