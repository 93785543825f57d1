/*
 * Builds an end-of-battle recap for each character from the game logger's classified logs, then
 * stores the recaps, an MVP and mission objective flags on the battle model. Battle duration is
 * summed from battle state changes and environment pause and resume events using
 * realtimeSinceStartup, so paused time is left out. When preGameOver fires, soldier config logs
 * are first mapped to recap slots, then health, kill and status logs are folded into those slots,
 * then per-second rates and the MVP are computed. Objective flags come last because they read the
 * allies list written just before. A lost battle clears all flags; a won one keeps
 * NO_COMPANIONS_KIA unless an ally recap is dead and BATTLE_UNDER_TIMEOUT unless duration exceeds
 * the mission timeout.
 */
using Fentanor.AI.Core.Msa;
using RenleTia;
using Valmetec.Model;
using Valmetec.Service;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MissionObjective = CyneTor.Enum.ObjectiveFlagEnum;
using LogClassification = CyneTor.Enum.LoggerClassifierMask;
namespace CyneTor.Service{public class SaveBattleRecapService:AbstractService{BattleModel _battleModel;CampaignModel _campaignModel;PlayerModel _playerModel;EventModel _eventModel;GameLoggerModel _gameLoggerModel;
/// <summary>
/// Several agent ids can point to one recap index: agents sharing a soldier config id on the same
/// team are merged into a single CharacterRecap, so their stats add into one entry.
/// </summary>
Environment _environment;readonly int MVP_POINTS_FOR_VICTORY=5;Dictionary<uint,SoldierConfig> _agentIdToSoldierConfig=new Dictionary<uint,SoldierConfig>();Dictionary<uint,int> _agentIdToRecapIndex=new Dictionary<uint,int>();
/// <summary>
/// _battleStartedTime marks the start of the current unpaused running stretch, _battleDuration sums
/// the finished stretches, and _isInBattle tells the pause handlers whether a stretch is open.
/// </summary>
List<CharacterRecap> _characterRecaps=new List<CharacterRecap>();float _battleStartedTime;float _battleDuration;bool _isInBattle;public override void Start(){updateMode=ServiceUpdateMode.RARELY;_battleModel=WaitModel<BattleModel>();
// ModelsReady binds the game-over and battle-state handlers on the battle model that Start
// obtained.
_campaignModel=WaitModel<CampaignModel>();_playerModel=WaitModel<PlayerModel>();_eventModel=WaitModel<EventModel>();_gameLoggerModel=GetModel<GameLoggerModel>();}public override void ModelsReady(){_battleModel.preGameOver.Bind(PreGameOverHandler);
// If environment 0 already exists when this runs, its added event was missed, so it is hooked
// directly here; _environment only holds the most recently added environment.
_battleModel.battleStateChanged.Bind(BattleStateChanged);EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);EnvironmentManager.instance.environmentRemoved.Bind(OnEnvironmentRemoved);if(EnvironmentManager.instance.GetEnvironment(0)!=null){OnEnvironmentAdded(0);
}}void OnEnvironmentAdded(int index){_environment=EnvironmentManager.instance.GetEnvironment(index);_environment.paused.Bind(OnEnvironmentPaused);_environment.resumed.Bind(OnEnvironmentResumed);}void OnEnvironmentRemoved(int index)
{_environment.paused.Unbind(OnEnvironmentPaused);_environment.resumed.Unbind(OnEnvironmentResumed);_environment=null;}void PreGameOverHandler(bool a){UpdateAgentIdToSoldierConfig();SaveCharacterRecaps();ComputeMissionObjective();}void UpdateAgentIdToSoldierConfig()
{_agentIdToSoldierConfig.Clear();_agentIdToRecapIndex.Clear();_characterRecaps.Clear();List<int>l=_gameLoggerModel.data.ClassedData((int)LogClassification.SOLDIER_CONFIG_LOG);for(int i=l.Count,j=0;j<i;j++){SoldierConfigLog
scl=_gameLoggerModel.data.all[l[j]]as SoldierConfigLog;if(scl==null||scl.isStashed)continue;_agentIdToSoldierConfig.Add(scl.sourceId,scl.config);AddCharacterRecap(scl);}}void AddCharacterRecap(SoldierConfigLog log)
{if(_agentIdToRecapIndex.ContainsKey(log.sourceId))return;string teamName=log.HasClassifier(LoggerClassifierMask.BLUE)?TeamHelper.BLUE:TeamHelper.RED;int index=_characterRecaps.FindIndex(recap=>recap.soldierConfig.id
==log.config.id&&recap.teamName==teamName);if(index<0){CharacterRecap recap=new CharacterRecap();recap.soldierConfig=log.config;recap.teamName=teamName;index=_characterRecaps.Count;_characterRecaps.Add(recap);}_agentIdToRecapIndex
.Add(log.sourceId,index);}void SaveCharacterRecaps(){List<int>l=_gameLoggerModel.data.ClassedData((int)LogClassification.HEALTH_CHANGE_LOG);int length=l==null?0:l.Count;for(int i=0;i<length;i++){HealthChangeLog
hcl=_gameLoggerModel.data.all[l[i]]as HealthChangeLog;if(!_agentIdToRecapIndex.Keys.Contains(hcl.targetId))continue;if(hcl.healthChange<0){_characterRecaps[_agentIdToRecapIndex[hcl.targetId]].damage+=Mathf.Abs(hcl.healthChange);
// A negative change is counted by its magnitude, e.g. -30 adds 30, while a zero or positive change
// adds to heal on the target's recap; logs whose target is not a mapped agent were skipped above.
if(_agentIdToRecapIndex.ContainsKey(hcl.sourceId))_characterRecaps[_agentIdToRecapIndex[hcl.sourceId]].damageTaken+=Mathf.Abs(hcl.healthChange);}else{_characterRecaps[_agentIdToRecapIndex[hcl.targetId]].heal+=hcl.healthChange;}}l=_gameLoggerModel.data.ClassedData((int)LogClassification.KILL_LOG
);length=l==null?0:l.Count;for(int i=0;i<length;i++){KillLog kl=_gameLoggerModel.data.all[l[i]]as KillLog;if(!_agentIdToRecapIndex.Keys.Contains(kl.targetId))continue;_characterRecaps[_agentIdToRecapIndex[kl.targetId]].kill++;
// Only ROOT, STUN, SILENCE and BLIND statuses add their duration to the source agent's
// ccAppliedDuration; other statuses and unmapped sources are ignored.
if(_agentIdToRecapIndex.ContainsKey(kl.sourceId))_characterRecaps[_agentIdToRecapIndex[kl.sourceId]].isDead=true;}l=_gameLoggerModel.data.ClassedData((int)LogClassification.STATUS_LOG);length=l==null?0:l.Count;for(int i=0;i<length;i++){StatusLog sl=_gameLoggerModel.data.all[l[i]]
as StatusLog;if(sl.status!=StatusEnum.ROOT&&sl.status!=StatusEnum.STUN&&sl.status!=StatusEnum.SILENCE&&sl.status!=StatusEnum.BLIND)continue;if(_agentIdToRecapIndex.ContainsKey(sl.sourceId))_characterRecaps[_agentIdToRecapIndex[sl.sourceId]].ccAppliedDuration+=sl.duration;}
// Rates are computed for both teams, but the MVP is drawn only from blue recaps. ComputeMVP starts
// each of n recaps at 4n points, subtracts one for each other recap with more damage,
// ccAppliedDuration, heal or damageTaken, adds 5 to recaps of the winning side, then picks at
// random among those tied for the top score. With 3 blues, a recap beaten twice goes 12 to 10, or
// 15 after a victory.
List<CharacterRecap>blues=_characterRecaps.Where(recap=>recap.teamName==TeamHelper.BLUE).ToList();List<CharacterRecap>reds=_characterRecaps.Where(recap=>recap.teamName==TeamHelper.RED).ToList();ComputePerSecond(blues);ComputePerSecond(reds);_battleModel.mvpCharacterRecap
=ComputeMVP(blues);_battleModel.mvpCharacterRecap.isMvp=true;_battleModel.alliesCharacterRecaps=blues;_battleModel.enemiesCharacterRecaps=reds;}void ComputePerSecond(List<CharacterRecap>characterRecaps){for(int
i=0;i<characterRecaps.Count;i++){CharacterRecap recap=characterRecaps[i];recap.damagePerSecond=recap.damage/_battleDuration;recap.healPerSecond=recap.heal/_battleDuration;recap.damageTakenPerSecond=recap.damageTaken
/_battleDuration;}}CharacterRecap ComputeMVP(List<CharacterRecap>characterRecaps){for(int length=characterRecaps.Count,i=0;i<length;i++){CharacterRecap recap=characterRecaps[i];recap.mvpPoints+=length*4;for(int j=0;j<length;j++)
{if(i==j)continue;CharacterRecap recapInsideLoop=characterRecaps[j];if(recap.damage<recapInsideLoop.damage)recap.mvpPoints--;if(recap.ccAppliedDuration<recapInsideLoop.ccAppliedDuration)recap.mvpPoints--;if(recap.heal<recapInsideLoop.heal)
recap.mvpPoints--;if(recap.damageTaken<recapInsideLoop.damageTaken)recap.mvpPoints--;}}for(int i=0;i<characterRecaps.Count;i++){CharacterRecap recap=characterRecaps[i];if(_battleModel.battleWon&&recap.teamName==TeamHelper.BLUE
||!_battleModel.battleWon&&recap.teamName==TeamHelper.RED){recap.mvpPoints+=MVP_POINTS_FOR_VICTORY;}}List<CharacterRecap>mvpCharacterRecaps=new List<CharacterRecap>();int max=0;for(int i=0;i<characterRecaps.Count;i++){CharacterRecap
recap=characterRecaps[i];if(recap.mvpPoints>=max){if(recap.mvpPoints>max){max=recap.mvpPoints;mvpCharacterRecaps.Clear();}mvpCharacterRecaps.Add(recap);}}return mvpCharacterRecaps[UnityEngine.Random.Range(0,mvpCharacterRecaps.Count
)];}void ComputeMissionObjective(){int objective=(int)(MissionObjective.BATTLE_ONGOING|MissionObjective.NO_COMPANIONS_KIA|MissionObjective.BATTLE_UNDER_TIMEOUT);if(!_battleModel.battleWon)_battleModel.missionObjective=0;
else{for(int count=_battleModel.alliesCharacterRecaps.Count,i=0;i<count;i++){if(_battleModel.alliesCharacterRecaps[i].isDead){objective&=~(int)MissionObjective.NO_COMPANIONS_KIA;break;}}float timeout=0f;if(_playerModel.selectedGameModeEnum
==GameModeEnum.CAMPAIGN||_playerModel.selectedGameModeEnum==GameModeEnum.NONE)timeout=_campaignModel.currentMissionConfig.objectiveTimeOut;else timeout=_eventModel.currentMissionConfig.objectiveTimeOut;if(_battleModel.battleDuration
>timeout)objective&=~(int)MissionObjective.BATTLE_UNDER_TIMEOUT;_battleModel.missionObjective=(byte)objective;}}void BattleStateChanged(BattleStateEnum battleState){if(battleState==BattleStateEnum.NONE)_battleDuration=0f;
else if(battleState==BattleStateEnum.BATTLE_RUNNING){_battleStartedTime=Time.realtimeSinceStartup;_isInBattle=true;}else if(battleState==BattleStateEnum.END_WAVE){_battleDuration+=Time.realtimeSinceStartup-_battleStartedTime;
// END_WAVE adds the open stretch and publishes the total; a pause adds the stretch so far and a
// resume restarts the clock. Running at 10 s, paused at 25 s, resumed at 40 s, END_WAVE at 50 s
// gives 15 + 10 = 25 s. Only NONE resets the total, so several waves accumulate.
_isInBattle=false;_battleModel.battleDuration=_battleDuration;}}void OnEnvironmentPaused(Environment a){if(_isInBattle)_battleDuration+=Time.realtimeSinceStartup-_battleStartedTime;}void OnEnvironmentResumed(Environment a
){if(_isInBattle)_battleStartedTime=Time.realtimeSinceStartup;}public override void Update(){}public override void Destroy(){if(EnvironmentManager.instance.environmentAdded.HasCallback(OnEnvironmentAdded))EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
// Each unbind runs only where HasCallback reports a binding, and the battle model handlers only
// when _battleModel was set.
if(EnvironmentManager.instance.environmentRemoved.HasCallback(OnEnvironmentRemoved))EnvironmentManager.instance.environmentRemoved.Unbind(OnEnvironmentRemoved);if(_battleModel!=null){if(_battleModel.preGameOver.HasCallback(PreGameOverHandler))
_battleModel.preGameOver.Unbind(PreGameOverHandler);if(_battleModel.battleStateChanged.HasCallback(BattleStateChanged))_battleModel.battleStateChanged.Unbind(BattleStateChanged);}}}}
