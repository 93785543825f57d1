/*
 * Reads tutorial data from one JSON text and returns a map from chain CRC to TutorialConfig. It
 * runs four passes in a fixed order: chains, then info steps, then prerequisites, then triggers.
 * The order matters because steps and triggers are attached to chains by dictionary lookup, and
 * triggers also look up prerequisites built in the third pass. There is no error handling, so a
 * step or trigger that names an unknown chain or prerequisite throws KeyNotFoundException and the
 * whole parse fails. Last, each chain's triggers are sorted by count.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using Json;
using Json.Parser;


namespace CyneTor.Parser
{
  public static class TutorialInfoParser
  {
    /// <summary>
    /// Field names read from the JSON; every field whose name ends in _CRC is read as an unsigned
    /// number.
    /// </summary>
    public const string TUTORIAL_DEFINE = "Tutorial_Define";
    public const string TRIGGER_DEFINE = "Trigger_Define";
    public const string TRIGGER_TYPE_DEFINE = "Trigger_Type_Define";
    public const string PREREQUISITE_DEFINE = "Prerequisite_Define";
    public const string TUTORIAL_INFO = "Tutorial_Info";
    public const string TRIGGER_ID = "Trigger_ID_CRC";
    public const string COUNT = "Count";
    public const string TYPE = "Type_CRC";
    public const string PAUSE_BATLLE = "Pause_Battle";
    public const string ITEM = "Item";
    public const string CONDITION = "Condition";
    public const string TRIGGER_CONDITION = "Condition_CRC";
    public const string CONDITION_REF = "ConditionRef_CRC";
    public const string VALUE = "Value";
    public const string PREREQUISITE_ID = "Prerequisite_ID_CRC";
    public const string CHAIN_ID = "Chain_ID";
    public const string CHAIN_ID_CRC = "Chain_ID_CRC";
    public const string SKIPPABLE = "Skippable";
    public const string ONCE_ONLY = "Once_Only";
    public const string RETROACTIVE = "Retroactive";
    public const string COMPLETION_TRACKED = "Completion_Tracked";
    public const string ORDER = "Order";
    public const string ANCHOR_HORIZONTAL = "Horizontal_Anchor_CRC";
    public const string ANCHOR_VERTICAL = "Vertical_Anchor_CRC";
    public const string SPRITE = "Sprite";
    public const string POINTER = "Pointer";
    public const string POINTER_SCALE = "Pointer_Scale";
    public const string MASK = "Mask";
    public const string MASK_RADIUS = "Mask_Radius";
    public const string DIALOGUE_KEY = "Dialogue_Key";
    public const string STATE = "State";
    public const string INPUT = "Input";
    public const string UNLOCK_STATE = "Unlock_State";
    public const uint NULL_CRC = 2289594750;

    public static Dictionary<uint, TutorialConfig> Parse(string data)
    {
      Dictionary<uint, TutorialConfig> chainIdToChain = new Dictionary<uint, TutorialConfig>();
      JSON root = JSON.CreateFromText(data);

      // Parse tutorial define
      List<JSON> serializedTutorials = root.ToJSONList(TUTORIAL_DEFINE);
      for (int i = 0; i < serializedTutorials.Count; i++)
      {
        TutorialConfig tutorial = new TutorialConfig();
        tutorial.chainId = serializedTutorials[i].ToUInt(CHAIN_ID_CRC);
        tutorial.chainReferenceId = serializedTutorials[i].ToString(CHAIN_ID);
        tutorial.skippable = serializedTutorials[i].ToBoolean(SKIPPABLE);
        tutorial.onceOnly = serializedTutorials[i].ToBoolean(ONCE_ONLY);
        tutorial.retroactive = serializedTutorials[i].ToBoolean(RETROACTIVE);
        tutorial.completionTracked = serializedTutorials[i].ToBoolean(COMPLETION_TRACKED);
        // A repeated chain CRC replaces the earlier chain; nothing is lost with it, since no steps
        // or triggers are attached yet.
        chainIdToChain[tutorial.chainId] = tutorial;
      }

      // Parse tutorial info
      List<JSON> serializedInfos = root.ToJSONList(TUTORIAL_INFO);
      for (int i = 0; i < serializedInfos.Count; i++)
      {
        TutorialInfoConfig info = new TutorialInfoConfig();
        info.chainId = serializedInfos[i].ToUInt(CHAIN_ID_CRC);
        info.order = serializedInfos[i].ToInt(ORDER);
        info.spritePath = serializedInfos[i].ToString(SPRITE);
        info.inputName = serializedInfos[i].ToString(CONDITION);
        // The input name is the Condition text plus an optional numeric suffix. Condition "Tap"
        // with ConditionRef_CRC 5 gives "Tap_5", while a ConditionRef of 0 leaves "Tap".
        if (serializedInfos[i].ToUInt(CONDITION_REF) > 0)
        {
          info.inputName += "_" + serializedInfos[i].ToUInt(CONDITION_REF);
        }
        info.pointer = serializedInfos[i].ToBoolean(POINTER);
        info.pointerScale = serializedInfos[i].ToFloat(POINTER_SCALE);
        info.mask = serializedInfos[i].ToBoolean(MASK);
        info.maskRadius = serializedInfos[i].ToFloat(MASK_RADIUS);
        info.dialogueKey = serializedInfos[i].ToString(DIALOGUE_KEY);
        // The raw anchor numbers are cast straight to UIAnchorEnum with no check, so a number with
        // no matching member is kept as it is, without error.
        info.horizontalAnchorEnum = (UIAnchorEnum)serializedInfos[i].ToUInt(ANCHOR_HORIZONTAL);
        info.verticalAnchorEnum = (UIAnchorEnum)serializedInfos[i].ToUInt(ANCHOR_VERTICAL);
        // Steps are appended in file order; the order field is stored but not used for sorting
        // here.
        chainIdToChain[info.chainId].infos.Add(info);
      }

      // Parse prerequisite
      List<JSON> serializedPrereqs = root.ToJSONList(PREREQUISITE_DEFINE);
      // Several rows may share one prerequisite id. They are merged into one config, and each row
      // adds one chain requirement.
      Dictionary<uint, TutorialPrerequisiteConfig> prereqIdToPrereq = new Dictionary<uint, TutorialPrerequisiteConfig>();
      for (int i = 0; i < serializedPrereqs.Count; i++)
      {
        uint prereqId = serializedPrereqs[i].ToUInt(PREREQUISITE_ID);
        int prereqCount = serializedPrereqs[i].ToInt(COUNT);
        uint prereqChainId = serializedPrereqs[i].ToUInt(CHAIN_ID_CRC);
        // This is an exact, case-sensitive match, so any other text, including "Complete", counts
        // as not complete.
        bool state = (serializedPrereqs[i].ToString(STATE) == "complete");
        uint missionId = serializedPrereqs[i].ToUInt(CampaignHelper.MISSION_ID);


        TutorialPrerequisiteChain tuto = new TutorialPrerequisiteChain();
        tuto.count = prereqCount;
        tuto.chainId = prereqChainId;
        tuto.complete = state;

        TutorialPrerequisiteConfig prereq;
        if (!prereqIdToPrereq.TryGetValue(prereqId, out prereq))
        {
          prereq = new TutorialPrerequisiteConfig();
          prereq.id = prereqId;
          prereqIdToPrereq[prereqId] = prereq;
        }

        // A mission id of 0 means the row names no mission. For a repeated mission id, the first
        // row's unlock state is kept and later ones are ignored.
        if (missionId != 0 && !prereq.missionIdToUnlockState.ContainsKey(missionId))
        {
          prereq.missionIdToUnlockState.Add(missionId, serializedPrereqs[i].ToBoolean(UNLOCK_STATE));
        }

        prereq.chains.Add(tuto);
      }


      // Parse trigger
      List<JSON> serializedTriggers = root.ToJSONList(TRIGGER_DEFINE);
      for (int i = 0; i < serializedTriggers.Count; i++)
      {
        TutorialTriggerConfig trigger = new TutorialTriggerConfig();
        trigger.id = serializedTriggers[i].ToUInt(TRIGGER_ID);
        trigger.count = serializedTriggers[i].ToInt(COUNT);
        trigger.pauseBattle = serializedTriggers[i].ToBoolean(PAUSE_BATLLE);
        // The type CRC is cast directly to the enum; a value with no branch below falls through to
        // the warning.
        trigger.triggerType = (TutorialTriggerTypeEnum)serializedTriggers[i].ToUInt(TYPE);
        // Each trigger type builds a condition with different key and value types.
        // ApplicationState and Popup compare an uppercased item name with a boolean. PlayerLevel
        // uses a fixed key of 0 with an integer value. MissionSelected and RewardScreen use a
        // fixed key of 0 with an uppercased string value. Wave keys on the item read as a uint.
        if (trigger.triggerType == TutorialTriggerTypeEnum.ApplicationState)
        {
          trigger.triggerCheck = new TutorialTriggerCondition<string, bool>
            ( serializedTriggers[i].ToString(ITEM).ToUpper()
            , serializedTriggers[i].ToBoolean(VALUE)
            , (TutorialTriggerCondition) serializedTriggers[i].ToUInt(TRIGGER_CONDITION));
        }
        else if (trigger.triggerType == TutorialTriggerTypeEnum.PlayerLevel)
        {
          trigger.triggerCheck = new TutorialTriggerCondition<int, int>
            (0
            , serializedTriggers[i].ToInt(VALUE)
            , (TutorialTriggerCondition) serializedTriggers[i].ToUInt(TRIGGER_CONDITION));
        }
        else if (trigger.triggerType == TutorialTriggerTypeEnum.MissionSelected)
        {
          trigger.triggerCheck = new TutorialTriggerCondition<int, string>
            (0
            , serializedTriggers[i].ToString(VALUE).ToUpper()
            , (TutorialTriggerCondition) serializedTriggers[i].ToUInt(TRIGGER_CONDITION));
        }
        else if (trigger.triggerType == TutorialTriggerTypeEnum.Wave)
        {
          trigger.triggerCheck = new TutorialTriggerCondition<uint, int>
            (serializedTriggers[i].ToUInt(ITEM)
            , serializedTriggers[i].ToInt(VALUE)
            , (TutorialTriggerCondition) serializedTriggers[i].ToUInt(TRIGGER_CONDITION));
        }
        else if (trigger.triggerType == TutorialTriggerTypeEnum.Popup)
        {
          trigger.triggerCheck = new TutorialTriggerCondition<string, bool>
            (serializedTriggers[i].ToString(ITEM).ToUpper()
            , serializedTriggers[i].ToBoolean(VALUE)
            , (TutorialTriggerCondition) serializedTriggers[i].ToUInt(TRIGGER_CONDITION));
        }
        else if (trigger.triggerType == TutorialTriggerTypeEnum.RewardScreen)
        {
          trigger.triggerCheck = new TutorialTriggerCondition<int, string>
            ( 0
            , serializedTriggers[i].ToString(VALUE).ToUpper()
            , (TutorialTriggerCondition) serializedTriggers[i].ToUInt(TRIGGER_CONDITION));
        }
        else
        {
          // The trigger is still attached below, with no condition assigned.
          Debug.LogWarning("Unmanaged trigger type " + trigger.triggerType);
        }


        // Every trigger must name a prerequisite id created in the pass above, or this indexer
        // throws KeyNotFoundException.
        trigger.prerequisite = prereqIdToPrereq[serializedTriggers[i].ToUInt(PREREQUISITE_ID)];
        trigger.chain_id = serializedTriggers[i].ToUInt(CHAIN_ID_CRC);
        chainIdToChain[trigger.chain_id].triggers.Add(trigger);
      }

      foreach (TutorialConfig tutorial in chainIdToChain.Values)
      {
        if (tutorial.triggers.Count > 1) {
          // List.Sort is not stable, so triggers with equal counts may end in any order. Chains
          // with zero or one trigger are skipped, since there is nothing to order.
          tutorial.triggers.Sort(delegate(TutorialTriggerConfig t1, TutorialTriggerConfig t2) {
            return t1.count.CompareTo(t2.count);
          });
        }
      }

      return chainIdToChain;
    }
  }
}
