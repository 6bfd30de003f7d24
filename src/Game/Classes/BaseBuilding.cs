using uFrame.Kernel;
using UniRx;

namespace Game.Classes
{
	/// <summary>
	/// A building raised in levels. Workers going to it walk to its entry points (MapEntity
	/// entryPoints) and bring nothing back from it. OnSceneLoaded runs when the game scene holding it
	/// has loaded.
	/// </summary>
	public class BaseBuilding : ResourceRepairable
	{
		public override void Awake()
		{
			base.Awake();
			this.OnEvent<SceneLoaderEvent>().Where(x => x.SceneRoot is GameScene && x.State == SceneState.Loaded).Subscribe(x => OnSceneLoaded());
		}

		public virtual void OnSceneLoaded()
		{
		}
	}
}
