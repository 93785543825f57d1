/*
 * Stores unlockable configs indexed two ways: one config per unlockable type, and for each upgrade
 * metric the list of configs tied to it.
 */
using UnityEngine;
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Type;

namespace CyneTor.Model
{
    public class UnlockableModel : Valmetec.Model.AbstractStateModel
    {
        public UnlockableModel() : base()
        {
        }

        public Dictionary<UnlockableTypeEnum, UnlockableConfig> unlockableTypeToUnlockableConfigs = new Dictionary<UnlockableTypeEnum, UnlockableConfig>();
        public Dictionary<UpgradeMetricEnum, List<UnlockableConfig>> upgradeMetricToUnlockableConfigs = new Dictionary<UpgradeMetricEnum, List<UnlockableConfig>>();
    }
}
