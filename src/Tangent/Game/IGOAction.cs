namespace Tangent.Game
{
	/// <summary>
	/// An action owned by an InGameObject.
	/// </summary>
	public abstract class IGOAction : Action
	{
		public new InGameObject GetOwner()
		{
			return base.GetOwner() as InGameObject;
		}
	}
}
