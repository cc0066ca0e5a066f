using System.Collections.Generic;

namespace SydaVan
{
    /// <summary>
    /// AI settings of a unit asset: the behaviour actions (e.g. Action_KeepDistance, Action_MoveRandom)
    /// that the unit runs one after another, in a loop, between its attacks.
    /// </summary>
    public class UnitAIDataConfig
    {
        public List<ActionBase> mActionList = new List<ActionBase>();
    }
}
