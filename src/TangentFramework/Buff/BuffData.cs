namespace TangentFramework.Buff
{
	/// <summary>
	/// One ability acting on a runner: its effect and values, the behaviour that triggers it (none
	/// for one that always acts), and, once triggered, until when it acts. A base-stat buff comes
	/// from the character itself and stays when the others are cleared.
	/// </summary>
	public class BuffData
	{
		public ItemTableMgr.Ability_Effect effect;
		public ItemTableMgr.Ability_TriggerCondition condition;
		public ItemAbilityValueInfo value;
		public bool isBaseStat;
		/// <summary>
		/// Acts exactly while its condition holds, rather than for a time once triggered.
		/// </summary>
		public bool isConstant;
		public float activeUntil = -1f;
		public float nextTriggerTime;

		/// <summary>
		/// Given the amount when the buff triggers.
		/// </summary>
		public System.Action<float> onTrigger;
		/// <summary>
		/// Asked each frame whether the behaviour that triggers the buff happened.
		/// </summary>
		public System.Func<bool> checkCondition;
		/// <summary>
		/// Told when the buff starts and stops acting.
		/// </summary>
		public System.Action<bool> onActive;

		/// <summary>
		/// The buff's amount on a base value: a share of it when the value is a percentage (in
		/// hundredths of a percent), else the value itself.
		/// </summary>
		public float GetValue(long baseValue)
		{
			return value.UseAblePercent == 1 ? baseValue * value.Value2 * 0.0001f : value.Value2;
		}
	}
}
