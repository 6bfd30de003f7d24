namespace Game.Classes.Pool
{
	/// <summary>
	/// Pools are keyed by GetPoolName; fetch and release tell the instance it is taken or back.
	/// </summary>
	public interface IPoolable
	{
		string GetPoolName();
		void OnPoolFetch();
		void OnPoolRelease();
	}
}
