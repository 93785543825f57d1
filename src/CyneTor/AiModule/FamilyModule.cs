/*
 * Holds another agent as this agent's parent and raises parentChanged whenever an agent with a
 * different id is assigned.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;

namespace CyneTor.AiModule
{
	public class FamilyModule : AbstractModule
	{
		private Agent _parent;
		/// <summary>
		/// uint.MaxValue means no parent has been set. Reset nulls the parent but leaves this id as
		/// it was.
		/// </summary>
		private uint _parentId = uint.MaxValue;

		private Signal<FamilyModule> _parentChanged = new Signal<FamilyModule>();
		public Signal<FamilyModule> parentChanged { get { return _parentChanged; } }

		public FamilyModule()
		{
		}

		public uint parentId { get { return _parentId; } }

		public Agent parent
		{
			set
			{
				// Compares ids, so assigning another object with the same id changes nothing.
				// value must not be null, since its id is read.
				if (_parent == null || _parent.id != value.id)
				{
					_parentId = value.id;
					_parent = value;
					_parentChanged.Execute(this);
				}
			}
			get { return _parent; }
		}

		public override System.Type Type()
		{
			return typeof(FamilyModule);
		}

		public override void Initialize(Environment environment)
		{}

		public override void Reset()
		{
			_parentChanged.Dispose();
			_parent = null;
		}

		public override void Pause()
		{}

		public override void Resume()
		{}

		public override void Update(Environment environment)
		{}
	}
}
