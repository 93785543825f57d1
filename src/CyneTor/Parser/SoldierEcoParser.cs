/*
 * Parses soldier economy tables: XP thresholds per level, and per-tier token and currency costs
 * for each rank. ParseLevels places XP values into an array indexed by level. ParseTiers first
 * works out how many rank columns exist by probing the first tier's keys, then reads those columns
 * from every tier in rank order. Neither method catches exceptions.
 */
using UnityEngine;
using System.Collections.Generic;
using CyneTor.Model;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser
{
    public class SoldierEcoParser
    {
        public SoldierEcoParser()
        {
        }

        static public void ParseLevels(string json, List<int> tresholds)
        {
            var parser = JSON.CreateFromText(json);

            var SerializedLevels = parser.ToJSONList(CyneTor.Helper.SoldierEcoHelper.SOLDIER_LEVEL_ROOT);
            int length = SerializedLevels.Count;
            // One slot more than the entry count, so levels 1..length fit with index 0 reserved;
            // for example, entries for levels 1, 2 and 3 give [0, xp1, xp2, xp3]. A level above
            // length throws, and levels that no entry mentions stay 0.
            int[] levels = new int[length + 1];
            for (int i = 0; i < length; ++i)
            {
                levels[SerializedLevels[i].ToInt(CyneTor.Helper.SoldierEcoHelper.SOLDIER_LEVEL)] = SerializedLevels[i].ToInt(CyneTor.Helper.SoldierEcoHelper.SOLDIER_XP);
            }
            // Level 0 is forced to 0 XP even if an entry names level 0.
            levels[0] = 0;
            // Appends to the caller's list instead of replacing its contents.
            tresholds.AddRange(levels);
        }

        static public void ParseTiers(string json, Dictionary<uint, TierConfig> tierIdToTierConfig, ref int soldierRankMax)
        {
            var parser = JSON.CreateFromText(json);
            var SerializedTierList = parser.ToJSONList(CyneTor.Helper.SoldierEcoHelper.SOLDIER_TIERS_ROOT);
            List<string> TokensTokenList = new List<string>();
            List<string> TokensCostList = new List<string>();

            int length = SerializedTierList.Count;
            string TokensToken = string.Empty;
            string TokensCost = string.Empty;

            int id = 1;
            // Builds the rank column names: the first pass only prepares the rank 1 names, the
            // second adds them without checking the key, and later passes add rank n only if the
            // first tier has its token key; if that tier has ranks 1 to 3, the loop stops on the
            // missing rank 4 key with three names.
            while (TokensTokenList.Count == 0 || SerializedTierList[0].fields.ContainsKey(TokensToken))
            {
                if (id != 1)
                {
                    TokensTokenList.Add(TokensToken);
                    TokensCostList.Add(TokensCost);
                }
                id++;
                TokensToken = string.Format(CyneTor.Helper.SoldierEcoHelper.SOLDIER_RANK_TOKEN, id - 1);
                TokensCost = string.Format(CyneTor.Helper.SoldierEcoHelper.SOLDIER_RANK_COST, id - 1);
            }

            // The maximum rank equals the number of rank columns found above.
            soldierRankMax = TokensTokenList.Count;

            for (int i = 0; i < length; ++i)
            {
                var tierConfig = new TierConfig();
                int start = 1;
                // Index 0 is a zero placeholder, so tokens[r] and currency[r] line up with rank r.
                tierConfig.tokens.Add(0);
                tierConfig.currency.Add(0);

                for (int j = 0; j < TokensTokenList.Count; ++j)
                {
                    int rank = SerializedTierList[i].ToInt(TokensTokenList[j]);
                    // Every rank whose token value is 0 moves the start rank to the rank after it,
                    // so the last such rank wins; token values [0, 0, 5, 10] for ranks 1 to 4 give
                    // startRank 3.
                    if (rank == 0)
                    {
                        start = j + 2;
                    }
                    tierConfig.tokens.Add(SerializedTierList[i].ToInt(TokensTokenList[j]));
                    tierConfig.currency.Add(SerializedTierList[i].ToInt(TokensCostList[j]));
                }

                tierConfig.id = SerializedTierList[i].ToUInt(CyneTor.Helper.SoldierEcoHelper.SOLDIER_TIER_ID_CRC);
                tierConfig.referenceId = SerializedTierList[i].ToString(CyneTor.Helper.SoldierEcoHelper.SOLDIER_TIER_ID);
                tierConfig.startRank = start;

                // Keyed by the tier CRC id; a duplicate id overwrites the earlier tier.
                tierIdToTierConfig[tierConfig.id] = tierConfig;
            }
        }
    }
}
