/*
 * Serializable holders for a stage's price and income, each starting with an empty ResourceList,
 * plus two types that carry no data.
 */
using System;

namespace game
{
    [Serializable]
    public class StagePrice
    {
        public ResourceList Resources = new ResourceList();
    }

    [Serializable]
    public class StageIncom
    {
        public ResourceList Resources = new ResourceList();
    }

    [Serializable]
    public class RequiredWorker
    {
    }

    [Serializable]
    public class Interaction
    {
    }
}
