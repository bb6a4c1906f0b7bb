namespace Tangent.Game
{
	public abstract partial class Skill
	{
		/// <summary>
		/// The runner that uses the skill.
		/// </summary>
		protected TomRunnerController OwnerCharacter
		{
			get { return GetOwner() as TomRunnerController; }
		}
	}
}
