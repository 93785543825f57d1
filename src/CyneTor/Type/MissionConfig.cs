/*
 * Mission configuration built from flat values, filling fields inherited from
 * AbstractMissionConfig along with its own placement, wave display, reward and linking data.
 */
using UnityEngine;
using CyneTor.Helper;
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class MissionConfig : AbstractMissionConfig
    {
        public uint         index;
        public uint         chapterId;

        public int          displayedWavesCount = 3;
        /// <summary>
        /// This default is always overwritten by the constructor's argument.
        /// </summary>
        public int          extraAlly = int.MinValue;

        public string       rewardReferenceId = string.Empty;
        public uint         reward;

        /// <summary>
        /// Neither mission id is set by the constructor; both stay 0 unless assigned later.
        /// </summary>
        public uint         previousMissionId;
        public uint         nextMissionId;
        
        public MissionConfig(uint missionId, uint index, uint chapterId, string name,
                             int battleId, int arenaId,
                             float timeOut, float objectiveTimeOut, bool surpiseWave, int energyPriceAmount, int simulationPriceAmount,
                             uint reward, int extraAlly)
        {
            this.missionId              = missionId;
            this.index                  = index;
            this.chapterId              = chapterId;

            this.name                   = name;
            this.battleId               = battleId;
            this.arenaId                = arenaId;
            // displayedWavesCount is 2 when surpiseWave is set and 3 otherwise, replacing the
            // field default.
            this.displayedWavesCount    = surpiseWave == true ? 2 : 3;

            this.timeOut                = timeOut;
            this.objectiveTimeOut       = objectiveTimeOut;

            // Both prices take their item id from ItemIdHelper's type map, so the energy and
            // simulate currency types must be present in it; only the amounts come from the
            // arguments.
            this.entryPrice             = new Price()
            {
                itemId = ItemIdHelper.itemTypeToItemId[ItemTypeEnum.ENERGY],
                amount = energyPriceAmount
            };

            this.simulationPrice        = new Price()
            {
                itemId = ItemIdHelper.itemTypeToItemId[ItemTypeEnum.SIMULATE_CURRENCY],
                amount = simulationPriceAmount
            };

            this.reward              = reward;
            this.extraAlly              = extraAlly;
        }
    }
}
