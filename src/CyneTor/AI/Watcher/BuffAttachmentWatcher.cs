/*
 * Tags watching agents when a buff passing two filters is added to a watched agent's StatModule.
 * SetParams reads the filters from optional data. The inherited watcher calls BindSignals and
 * UnbindSignals to hook each module's buffAdded signal. OnBuffAdded tests the buff and tags every
 * agent listed as watching the buff's owner.
 */
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Type;

namespace CyneTor.AI.Watcher
{
	public class BuffAttachmentWatcher : AbstractAllSoldierWatcher<StatModule>
	{
		private Symbol _watchBuffSymbol = new Symbol()// true == watch Buff, false == watch Debuff, Not Set == watch both
		{
			name = "WatchBuff"
		};

		private Symbol _watchDuplicableSymbol = new Symbol()// true == duplicables, false == no, Not Set == watch both
		{
			name = "WatchDuplicable"
		};

		private BuffEnum _buffsWatched;
		private DuplicableEnum _duplicableWatched;

		public BuffAttachmentWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new BuffAttachmentWatcher();
		}

		protected override void SetParams()
		{
			base.SetParams();
			// Reset to ALL first, so a missing WatchBuff entry filters no buff type.
			_buffsWatched = BuffEnum.ALL;
			if (HasData<bool>(_watchBuffSymbol))
			{
				_buffsWatched = AccessData<bool>(_watchBuffSymbol) ? BuffEnum.BUFF : BuffEnum.DEBUFF;
			}

			// With no WatchDuplicable entry the field keeps its previous value, the enum's default
			// on a fresh instance.
			if (HasData<bool>(_watchDuplicableSymbol))
			{
				_duplicableWatched = AccessData<bool>(_watchDuplicableSymbol) ? DuplicableEnum.DUPLICABLE : DuplicableEnum.NOT_DUPLICABLE;
			}
		}

		protected override void BindSignals(StatModule module)
		{
			// The HasCallback guard stops a repeated bind from adding the handler twice.
			if (module != null && !module.buffAdded.HasCallback(OnBuffAdded))
			{
				module.buffAdded.Bind(OnBuffAdded);
			}
		}

		protected override void UnbindSignals(StatModule module)
		{
			if (module != null && module.buffAdded.HasCallback(OnBuffAdded))
			{
				module.buffAdded.Unbind(OnBuffAdded);
			}
		}

		private void OnBuffAdded(StatModule module, Buff buff)
		{
			// Example: WatchBuff set to false gives DEBUFF, so a buff that is not a debuff returns
			// here.
			if(!buff.isDebuff && _buffsWatched == BuffEnum.DEBUFF)
			{
				return;
			}
			if (buff.isDebuff && _buffsWatched == BuffEnum.BUFF)
			{
				return;
			}

			if (buff.isDuplicable && _duplicableWatched == DuplicableEnum.NOT_DUPLICABLE)
			{
				return;
			}
			if (!buff.isDuplicable && _duplicableWatched == DuplicableEnum.DUPLICABLE)
			{
				return;
			}

			// Agents are tagged only if their id is in the list mapped from the buffed agent's id.
			for (int i = _watchingAgents.Count, j = 0; j < i; j++)
			{
				if (_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[j].id))
				{
					AddTag(_watchingAgents[j], _tagName);
				}
			}
		}
	}
}
