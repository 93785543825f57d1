namespace CyneTor.Enum
{
	/// <summary>
	/// Members take implicit values from 0 in declaration order, so inserting or reordering one
	/// shifts every later value; STOPPED is the 0 default.
	/// </summary>
	public enum AbilityStateEnum
	{
		STOPPED, // Base/default state
		COOLINGDOWN, // Just started cooling down, rendering is not 100% sure
		COOLDOWN_ENDED, // Cooldown just ended, ready to stop/use again
		INTERRUPTED, // The character was interrupted, can neither renew the ability nor continue channeling
		WAITING_FOR_QUEUE, // The ability is ready to use again, but other abilities are channeling before it. Waiting in queue to see what abilities finishes first
		WAITING_FOR_CHANNEL, // The ability is ready, but not in the front of the queue. One or more abilities are channeling before it
		CHANNELING, // This ability is channeling itself. Actions/wait queue normal
		WAITING_FOR_START, // The ability has reached the front of the queue, but cannot channel without the current ability finish first
		RUNNING // The ability is being executed
	}
}
